/*
 * Drives the statically linked native zapcode scanner on iOS through static methods and fields.
 * StartCamera stores the caller's two handlers, hands a permission callback to native code and
 * acts at once on a success or failure status. A waiting status leaves the outcome to that
 * callback. The callback does not run the handlers itself but queues them in pendingActions, and
 * they run only when Update drains the queue, so Update has to be called regularly. Frames are
 * read through GetLatestFrame, then through GetZapCode for each index below the frame's
 * zapcodeCount.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

public static class IOSZapcodeWrapper
{
	[DllImport("__Internal")]
	private static extern void ioszap_addTargetWithName(string name, int enableTracking);

	[DllImport("__Internal", CallingConvention=CallingConvention.StdCall)]
	private static extern int ioszap_startCameraWithPermissionCallback(PermissionCallbackDelegate pcb);

	[DllImport("__Internal")]
	private static extern int zs_updateFrame();

	[DllImport("__Internal")]
	private static extern IntPtr zs_getFramePreviewData();

	[DllImport("__Internal")]
	private static extern int zs_getFramePreviewWidth();

	[DllImport("__Internal")]
	private static extern int zs_getFramePreviewHeight();

	[DllImport("__Internal")]
	private static extern void zs_clearTargets();

	[DllImport("__Internal")]
	private static extern int zs_addTarget([MarshalAs(UnmanagedType.LPStr)] string path, int enableTracking);

	[DllImport("__Internal")]
	private static extern int zs_numTargetsLoaded();

	[DllImport("__Internal")]
	private static extern int zs_getFrameZapcodeCount();

	[DllImport("__Internal")]
	private static extern ulong zs_getFrameZapcodeValue(int index);

	[DllImport("__Internal")]
	private static extern void zs_stopCamera();

	/// <summary>
	/// Queue.Synchronized makes Enqueue and Dequeue lock the queue, so the native callback can add
	/// work from whatever thread it runs on.
	/// </summary>
	public static Queue pendingActions = Queue.Synchronized(new Queue());

	public delegate void OnCameraStarted();
	public delegate void OnPermissionFailed();

	public static void Update()
	{
		// Count is read again on each pass, so actions queued by an action that is running also
		// run in the same call.
		while (pendingActions.Count > 0) 
		{
			var action = pendingActions.Dequeue() as Action;
			action();
		}
	}

	public static void Enqueue(Action action)
	{
		pendingActions.Enqueue(action);
	}

	[UnmanagedFunctionPointer(CallingConvention.StdCall)]
	public delegate void PermissionCallbackDelegate(ZapcodeWrapper.CameraStatus status);

	/// <summary>
	/// Kept in a static field because a delegate reachable only from native code could be collected
	/// while the native side still holds its function pointer.
	/// </summary>
	public static PermissionCallbackDelegate permissionCallbackDelegateHolder;
	public static OnCameraStarted onCameraStartedDelegate;
	public static OnPermissionFailed onPermissionFailedDelegate;
	/// <summary>
	/// Mono's ahead-of-time compilation on iOS needs this attribute to produce a native entry point
	/// for a static method handed to unmanaged code.
	/// </summary>
	[AOT.MonoPInvokeCallback(typeof(PermissionCallbackDelegate))]
	public static void OnCameraPermissionChanged(ZapcodeWrapper.CameraStatus cameraStatus)
	{
		UnityEngine.Debug.Log("OnPermissionChanged: " + cameraStatus);
		if (cameraStatus == ZapcodeWrapper.CameraStatus.ZS_CAMERA_SUCCESS)
		{
			Enqueue(() => onCameraStartedDelegate());
		}
		else if (cameraStatus == ZapcodeWrapper.CameraStatus.ZS_CAMERA_FAILURE)
		{
			Enqueue(() => onPermissionFailedDelegate());
		}
	}

	public static void StartCamera(OnCameraStarted onCameraStarted, OnPermissionFailed onPermissionFailed)
	{
		permissionCallbackDelegateHolder = new PermissionCallbackDelegate(OnCameraPermissionChanged);
		onCameraStartedDelegate = onCameraStarted;
		onPermissionFailedDelegate = onPermissionFailed;
		// A ZS_CAMERA_WAITING result matches neither branch below, so neither handler runs until
		// OnCameraPermissionChanged reports a final status.
		ZapcodeWrapper.CameraStatus status = (ZapcodeWrapper.CameraStatus) ioszap_startCameraWithPermissionCallback(permissionCallbackDelegateHolder);

		if (status == ZapcodeWrapper.CameraStatus.ZS_CAMERA_SUCCESS)
		{
			onCameraStarted();
		}
		else if (status == ZapcodeWrapper.CameraStatus.ZS_CAMERA_FAILURE)
		{
			onPermissionFailed();
		}
	}

	public static void StopCamera()
	{
		zs_stopCamera();
	}

	public static void SetTarget(string target)
	{
		// Clearing first leaves the named file as the only loaded target.
		zs_clearTargets();
		// The file is looked up under the StreamingAssets folder, and the second argument of 1
		// turns tracking on.
		string path = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, target);
		if (0 == zs_addTarget(path, 1))
		{
			UnityEngine.Debug.LogError("Failed to load Zappar Target '" + target + "'");
		}
	}

	public static ZSFrame GetLatestFrame()
	{
		ZSFrame frame = new ZSFrame();

		// The zs_updateFrame method must be called once at the start of each frame and returns an integer
		// code reporting if a new frame has been captured
		frame.updateResult = zs_updateFrame();
		// Any result other than 1, which ZapcodeManager labels a new frame, gives null so the
		// caller skips this frame.
		if (frame.updateResult != 1)
		{
			return null;
		}
		// Detected codes can be read
		frame.zapcodeCount = zs_getFrameZapcodeCount();
	
		// And the preview data retrieved
		frame.width = zs_getFramePreviewWidth();
		frame.height = zs_getFramePreviewHeight();

		// With a zero dimension the frame comes back with preview left at IntPtr.Zero but with
		// zapcodeCount already filled in.
		if (frame.height == 0 || frame.width == 0)
		{
			return frame;
		}

		frame.preview = zs_getFramePreviewData();

		return frame;
	}

	public static ulong GetZapCode(int index)
	{
		return zs_getFrameZapcodeValue(index);
	}
}
