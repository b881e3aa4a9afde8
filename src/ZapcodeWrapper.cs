/*
 * Sends camera, frame and target calls on to an AndroidZapcodeWrapper, passing itself to it as the
 * CoroutineStarter. It relays camera events and coroutine requests to the Listener given to its
 * constructor.
 */
using UnityEngine;
using System.Collections;

public class ZapcodeWrapper : AndroidZapcodeWrapper.CoroutineStarter
{
	public enum CameraOrientation
	{
		REAR_FACING,
		FRONT_FACING
	}

	/// <summary>
	/// Native status ints are cast straight to this enum, so the member order has to stay as it is:
	/// failure 0, success 1, waiting 2.
	/// </summary>
	public enum CameraStatus
	{
		ZS_CAMERA_FAILURE,
		ZS_CAMERA_SUCCESS,
		ZS_CAMERA_WAITING
	};

	public interface Listener
	{
		void OnCameraStarted();
		void OnCameraStopped();
		void OnIOSCameraPermissionDenied();
		Coroutine StartCoroutine(IEnumerator routine);
	}

	private Listener listener;
	private AndroidZapcodeWrapper androidWrapper;

	public ZapcodeWrapper(Listener zapcodeListener)
	{
		listener = zapcodeListener;
		androidWrapper = new AndroidZapcodeWrapper(this);
	}

	public void StartCamera()
	{
		androidWrapper.StartCamera();
		// Reports the camera as started as soon as the Android call returns, so the listener
		// enters CAMERA_STARTED at once.
		listener.OnCameraStarted();
	}

	public void StopCamera()
	{
		androidWrapper.StopCamera();
		// Reports the camera as stopped, so the listener goes back to IDLE and stops polling
		// frames.
		listener.OnCameraStopped();
	}

	public ZSFrame GetLatestFrame()
	{
		return androidWrapper.GetLatestFrame();
	}

	public ulong GetZapCode(int index)
	{
		return androidWrapper.GetZapCode(index);
	}

	public void Update()
	{
    }

	public void SetTarget(string target)
	{
		androidWrapper.SetTarget(target);
	}

	#region AndroidZapcodeWrapper.CoroutineStarter methods
	/// <summary>
	/// Called back through the CoroutineStarter interface and passed on to the listener.
	/// </summary>
	public void OnCameraStarted()
	{
		listener.OnCameraStarted();
	}

	public void OnPermissionFailed()
	{

	}

	public Coroutine StartCoroutine(IEnumerator routine)
	{
		return listener.StartCoroutine(routine);
	}

	#endregion
}
