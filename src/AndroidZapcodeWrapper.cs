using System;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Drives the native zapcodescan scanner through AndroidZapcode: starts and stops the camera, loads
/// the target, and reads each frame's codes and RGB565 preview. When the camera waits on the
/// user's permission, the native callback (which may come on another thread) is picked up on the
/// main thread by a coroutine the starter runs, and the starter is told the outcome.
/// </summary>
public class AndroidZapcodeWrapper
{
	/// <summary>
	/// The owner: told when a camera that had to wait for permission starts or is refused, and
	/// runs the coroutine that waits for that answer.
	/// </summary>
	public interface CoroutineStarter
	{
		void OnCameraStarted();
		void OnPermissionFailed();
		Coroutine StartCoroutine(IEnumerator routine);
	}

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void CameraStatusCallback(ZapcodeWrapper.CameraStatus status);

	/// <summary>
	/// Held statically so the collector keeps the delegate alive while native code has its
	/// pointer; the callback is static for AOT, so it reaches the wrapper through _current.
	/// </summary>
	static CameraStatusCallback _callbackHolder;
	static AndroidZapcodeWrapper _current;

	private CoroutineStarter _starter;
	private volatile int _pendingStatus = (int)ZapcodeWrapper.CameraStatus.ZS_CAMERA_WAITING;
	private bool _waiting;

	public AndroidZapcodeWrapper(CoroutineStarter starter)
	{
		_starter = starter;
	}

	/// <summary>
	/// Prefers the rear camera. A start that waits for permission is finished by WaitForCamera.
	/// </summary>
	public void StartCamera()
	{
		_current = this;
		if (_callbackHolder == null)
		{
			_callbackHolder = new CameraStatusCallback(OnCameraStatus);
		}

		ZapcodeWrapper.CameraOrientation orientation = AndroidZapcode.zs_hasCamera(ZapcodeWrapper.CameraOrientation.REAR_FACING) != 0
			? ZapcodeWrapper.CameraOrientation.REAR_FACING
			: ZapcodeWrapper.CameraOrientation.FRONT_FACING;

		AndroidZapcode.zs_setPreviewDataEnabled(1);

		_pendingStatus = (int)ZapcodeWrapper.CameraStatus.ZS_CAMERA_WAITING;
		ZapcodeWrapper.CameraStatus status = AndroidZapcode.zs_startCamera(orientation, Marshal.GetFunctionPointerForDelegate(_callbackHolder));

		if (status == ZapcodeWrapper.CameraStatus.ZS_CAMERA_FAILURE)
		{
			_starter.OnPermissionFailed();
		}
		else if (status == ZapcodeWrapper.CameraStatus.ZS_CAMERA_WAITING && !_waiting)
		{
			_waiting = true;
			_starter.StartCoroutine(WaitForCamera());
		}
	}

	public void StopCamera()
	{
		_waiting = false;
		AndroidZapcode.zs_stopCamera();
	}

	[AOT.MonoPInvokeCallback(typeof(CameraStatusCallback))]
	static void OnCameraStatus(ZapcodeWrapper.CameraStatus status)
	{
		if (_current != null)
		{
			_current._pendingStatus = (int)status;
		}
	}

	/// <summary>
	/// Checks once a frame for the native answer; a stop ends the wait without telling anyone.
	/// </summary>
	IEnumerator WaitForCamera()
	{
		while (_waiting && _pendingStatus == (int)ZapcodeWrapper.CameraStatus.ZS_CAMERA_WAITING)
		{
			yield return null;
		}

		if (!_waiting)
		{
			yield break;
		}
		_waiting = false;

		if (_pendingStatus == (int)ZapcodeWrapper.CameraStatus.ZS_CAMERA_SUCCESS)
		{
			_starter.OnCameraStarted();
		}
		else
		{
			_starter.OnPermissionFailed();
		}
	}

	/// <summary>
	/// Captures the frame; only a new frame (updateResult 1) carries codes and a preview.
	/// </summary>
	public ZSFrame GetLatestFrame()
	{
		ZSFrame frame = new ZSFrame();
		frame.updateResult = AndroidZapcode.zs_updateFrame();
		if (frame.updateResult != 1)
		{
			return frame;
		}

		frame.zapcodeCount = AndroidZapcode.zs_getFrameZapcodeCount();
		frame.width = AndroidZapcode.zs_getFramePreviewWidth();
		frame.height = AndroidZapcode.zs_getFramePreviewHeight();
		if (frame.width != 0 && frame.height != 0)
		{
			frame.preview = AndroidZapcode.zs_getFramePreviewData();
		}

		return frame;
	}

	/// <summary>
	/// The value of a code in the frame last captured.
	/// </summary>
	public ulong GetZapCode(int index)
	{
		return AndroidZapcode.zs_getFrameZapcodeValue(index);
	}

	/// <summary>
	/// Clears earlier targets and loads the named one from StreamingAssets.
	/// </summary>
	public void SetTarget(string target)
	{
		AndroidZapcode.zs_clearTargets();
		string path = System.IO.Path.Combine(Application.streamingAssetsPath, target);
		if (AndroidZapcode.zs_addTarget(path, 1) == 0)
		{
			Debug.LogError("Failed to load Zappar Target '" + target + "'");
		}
	}
}
