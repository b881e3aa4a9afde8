/*
 * Unity component that owns a ZapcodeWrapper and sets its target in Awake. While the camera is
 * started, it polls the wrapper on each Update for a new frame, publishes that frame's nonzero
 * codes on OnZapcodeDetectedInFrame and copies the preview into cameraImage's texture. The
 * listener methods switch the state between IDLE and CAMERA_STARTED, which gates the polling, and
 * announce each camera change on the view event bus.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ZapcodeManager : MonoBehaviour, ZapcodeWrapper.Listener
{
	public static ZapcodeManager Instance { get; private set;}
	
	public RawImage cameraImage;

	private enum State
	{
		IDLE,
		CAMERA_STARTED
	}

	private ZapcodeWrapper _zapcodeWrapper;
	private State currentState = State.IDLE;

	void Awake()
	{
		// The last instance to run Awake replaces Instance.
		Instance = this;
		_zapcodeWrapper = new ZapcodeWrapper(this);
		_zapcodeWrapper.SetTarget("hz-circle");
	}

	// Update is called once per frame
	void Update ()
	{
        _zapcodeWrapper.Update();
		
		// Frames are read only after OnCameraStarted has set this state.
		if(currentState == State.CAMERA_STARTED)
		{
			UpdatePreviewFrameTexture();
		}
	}

	public void StartCamera()
	{
		HZViewEventBus.Instance.OnZapcodeCameraStarting.Publish();
		_zapcodeWrapper.StartCamera();
	}

	public void StopCamera()
	{
		_zapcodeWrapper.StopCamera();
		HZViewEventBus.Instance.OnZapcodeCameraStopped.Publish();
	}

	private void UpdatePreviewFrameTexture()
	{
		ZSFrame latestFrame = _zapcodeWrapper.GetLatestFrame();
		if (latestFrame != null)
		{
			int width = latestFrame.width;
			int height = latestFrame.height;
			
			if(latestFrame.updateResult == 1) //NEW_FRAME
			{
				for (int i = 0; i < latestFrame.zapcodeCount; i++)
				{
					ulong zapCode = _zapcodeWrapper.GetZapCode(i);
					if (zapCode != 0)
					{
						// A zero code is skipped; for a nonzero one, the value is read from the
						// wrapper a second time for publishing.
						HZViewEventBus.Instance.OnZapcodeDetectedInFrame.Publish(_zapcodeWrapper.GetZapCode(i));
					}
				}

				if (width * height != 0)
				{
					// Copy raw RGB565 data into the the preview texture
					Texture2D texture = (Texture2D)((cameraImage.texture) ? 
						cameraImage.texture : new Texture2D(width, height, TextureFormat.RGB565, false));
					texture.LoadRawTextureData(latestFrame.preview, width * height * ZSFrame.bytesPerPixel);
					texture.Apply();

					// Stretches the V extent to keep the preview's aspect: a 1080 x 1920 image
					// with a 640 x 480 preview gives 1.778 x 1.333, about 2.37.
					float height2width = cameraImage.rectTransform.rect.height / cameraImage.rectTransform.rect.width;
					float texture2buffer = ((float)width / (float)height);
					float vHeightModifier = height2width * texture2buffer;
					
					if(UnityEngine.Screen.orientation == ScreenOrientation.LandscapeRight)
					{
						// Landscape right starts U at 1 with width -1, mirroring the image
						// horizontally; the other orientations start V at 1 with a negative
						// height, flipping it vertically.
						cameraImage.uvRect = new Rect(1, 0f, -1.0f, vHeightModifier);
					}
					else
					{
						cameraImage.uvRect = new Rect(0f, 1f, 1.0f, -vHeightModifier);
					}

					cameraImage.texture = (Texture) texture;
				}
			}
		}
	}

	#region ZapcodeWrapper.Listener methods
	public void OnCameraStarted()
	{
		currentState = State.CAMERA_STARTED;
		HZViewEventBus.Instance.OnZapcodeCameraStarted.Publish();
	}

	public void OnCameraStopped()
	{
		currentState = State.IDLE;
		HZViewEventBus.Instance.OnZapcodeCameraStopped.Publish();
	}

	public void OnIOSCameraPermissionDenied()
	{
		print("OnIOSCameraPermissionDenied called");
		HZViewEventBus.Instance.OnZapcodeCameraPermissionDenied.Publish();
	}

	/// <summary>
	/// Explicit interface implementation that forwards to MonoBehaviour.StartCoroutine.
	/// </summary>
	Coroutine ZapcodeWrapper.Listener.StartCoroutine(IEnumerator routine)
	{
		return base.StartCoroutine(routine);
	}
	#endregion
}
