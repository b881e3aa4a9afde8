/*
 * Animates the camera rig between preset poses, each giving a local position, an Euler rotation
 * and a field of view. A Zoom request captures the current pose as the start, picks the preset
 * target in SetPinchCameraZoomType and restarts the transition clock. Update then eases from start
 * to target and publishes the end event once. A move made with allowInteruption false blocks
 * further zooms and interruptions until Update sees the clock finish, while interruptible moves
 * are snapped to their end when the camera is moved.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraDollyView : ViewBehaviour
{
    [SerializeField]
    private Transform _referenceTransform;
    [SerializeField]
    private Transform _PinchMoverParent;
    [SerializeField]
    public Camera _mainCamera;

    [SerializeField]
    private CameraPositionValues _defaultZoomedOut;
    [SerializeField]
    private CameraPositionValues _defaultZoomedIn;
    [SerializeField]
    private CameraPositionValues _bigBadZoomedIn;
    [SerializeField]
    private CameraPositionValues _ralratecZoomedIn;
    [SerializeField]
    private CameraPositionValues _medTreeZoomedIn;
    [SerializeField]
    private CameraPositionValues _largeTreeZoomedIn;

    private static CameraDollyView s_Instance = null;

    private Quaternion _initialRotation;
    private Quaternion _referenceTransformRotation;

    private bool _rotationActive;

    private Vector3 _startPinchPosition;
    private Quaternion _startPinchRotation;
    private Vector3 _targetPinchPosition;
    private Quaternion _targetPinchRotation;

    private float _startFOV;
    private float _targetFOV;

    private Quaternion _startRotation;
    private Quaternion _targetRotation;
    private float _transitionLength;

    /// <summary>
    /// Starting at 1 with a zero length means no transition runs until Zoom sets one.
    /// </summary>
    private float _currentTransitionTime = 1f;

    private CameraZoomType _CurrrentZoomType;
    public CameraZoomType CameraZoom { get { return _CurrrentZoomType; } }

    private bool _allowInteruption = true;
    public bool IsInteruptible { get { return _allowInteruption; } }

    /// <summary>
    /// Found by name on first use and then cached. Returns null while no object named CameraRoot
    /// exists, and also when the found object lacks this component.
    /// </summary>
    public static CameraDollyView Instance {
        get {
            if (s_Instance == null) {
                GameObject go = GameObject.Find("CameraRoot");
                if (go == null) {
                    return null;
                }
                s_Instance = go.GetComponent<CameraDollyView>();
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// Starts on the default zoomed-out pose without animating; the reference rotation captured
    /// here is later combined with each requested target rotation.
    /// </summary>
    private void Awake()
    {
        _referenceTransformRotation = _referenceTransform.rotation;

        _PinchMoverParent.transform.localPosition = _defaultZoomedOut.Position;
        Quaternion rotTemp = new Quaternion();
        rotTemp.eulerAngles = _defaultZoomedOut.Rotation;
        _PinchMoverParent.transform.rotation = rotTemp;
        _mainCamera.fieldOfView = _defaultZoomedOut.fov;

        _CurrrentZoomType = CameraZoomType.DEFAULT_ZOOMEDOUT;

        _allowInteruption = true;
    }

    protected override void Init()
    {
        _viewBus.OnDollyZoom.Subscribe(Zoom);
        _viewBus.OnCameraMoved.Subscribe(InterruptZoom);
    }

    public Transform PinchMoverParentTrans { get { return _PinchMoverParent; } }

    void Update() {
        // A duration of zero or less never enters this branch, so such a zoom moves nothing and
        // publishes no end event.
        if (_currentTransitionTime < _transitionLength) {
            _currentTransitionTime += Time.deltaTime;
            // Clamping on the frame the clock passes the end publishes the end event once, and
            // that same frame still applies the exact target below.
            if (_currentTransitionTime > _transitionLength) {
                _currentTransitionTime = _transitionLength;
                _viewBus.OnDollyZoomLevelChangeEnd.Publish(_CurrrentZoomType);
            }

            // Ease-out curve: at half the duration sin(π/4) ≈ 0.71, so the pose is already 71% of
            // the way there.
            float normalizedTime = Mathf.Sin((_currentTransitionTime / _transitionLength) * Mathf.PI * 0.5f);

            if (_rotationActive) {
                transform.localRotation = Quaternion.Lerp(_startRotation, _targetRotation, normalizedTime);
            }

            _PinchMoverParent.transform.localPosition = Vector3.Lerp(_startPinchPosition, _targetPinchPosition, normalizedTime);
            _PinchMoverParent.transform.localRotation = Quaternion.Lerp(_startPinchRotation, _targetPinchRotation, normalizedTime);

            _mainCamera.fieldOfView = Mathf.Lerp(_startFOV, _targetFOV, normalizedTime);

        } else {
            // Interruption is allowed again only after the transition ends, which is what releases
            // a non-interruptible move's lock.
            _allowInteruption = true;
        }
    }

    private void Zoom(CameraDollyInstructions dollyInstructions) {
        // Requests that arrive during a non-interruptible move are dropped, not queued.
        if (_allowInteruption) {
            _viewBus.OnDollyZoomLevelChangeBegin.Publish(dollyInstructions.cameraZoomType);

            _allowInteruption = dollyInstructions.allowInteruption;

            _currentTransitionTime = 0f;
            _transitionLength = dollyInstructions.duration;

            SetPinchCameraZoomType(dollyInstructions.cameraZoomType, dollyInstructions.duration);

            if (dollyInstructions.targetRotation.HasValue) {
                _startRotation = transform.rotation;
                // The requested rotation is composed with the reference rotation saved in Awake.
                _targetRotation = dollyInstructions.targetRotation.GetValueOrDefault() * _referenceTransformRotation;
                _rotationActive = true;
            } else {
                _rotationActive = false;
            }
        }
    }

    //When a new camera move is requested we can allow this one to immediately complete. Might not be the best result stylistically, 
    //but at least the player will be able to manipulate the camera and not just think its stuck and freeze up.

    private void InterruptZoom() {
        // Only interruptible moves still under way are snapped; otherwise moving the camera leaves
        // the transition alone.
        if (_allowInteruption && _currentTransitionTime < _transitionLength) {
            // Jumping time to the end, applying the final pose here and publishing the end event.
            _currentTransitionTime = _transitionLength;
            if (_rotationActive) {
                transform.localRotation = _targetRotation;
            }
            _PinchMoverParent.transform.localPosition = _targetPinchPosition;
            _PinchMoverParent.transform.localRotation = _targetPinchRotation;
            _mainCamera.fieldOfView = _targetFOV;
            _viewBus.OnDollyZoomLevelChangeEnd.Publish(_CurrrentZoomType);
        }
    }

    //taking the length here so I don't have to refactor the whole camera-dolly system to coroutines
    public void SetPinchCameraZoomType(CameraZoomType type, float length) {
        //apply our own pinch move to simple lerping parameters
        _CurrrentZoomType = type;

        // The current pose becomes the start, so a move begun mid-transition carries on from where
        // the camera is. This method only sets endpoints; motion needs the transition clock that
        // Zoom resets.
        _startPinchPosition = _PinchMoverParent.transform.localPosition;
        _startPinchRotation = _PinchMoverParent.transform.localRotation;

        _startFOV = _mainCamera.fieldOfView;

        switch (type) {
            case CameraZoomType.DEFAULT_ZOOMEDOUT:
                _targetPinchPosition = _defaultZoomedOut.Position;
                _targetPinchRotation = new Quaternion();
                _targetPinchRotation.eulerAngles = _defaultZoomedOut.Rotation;

                _targetFOV = _defaultZoomedOut.fov;
                break;
            case CameraZoomType.DEFAULT_ZOOMEDIN:
                _targetPinchPosition = _defaultZoomedIn.Position;
                _targetPinchRotation = new Quaternion();
                _targetPinchRotation.eulerAngles = _defaultZoomedIn.Rotation;

                _targetFOV = _defaultZoomedIn.fov;
                break;
            case CameraZoomType.BIGBAD_ZOOMEDIN:
                _targetPinchPosition = _bigBadZoomedIn.Position;
                _targetPinchRotation = new Quaternion();
                _targetPinchRotation.eulerAngles = _bigBadZoomedIn.Rotation;

                _targetFOV = _bigBadZoomedIn.fov;
                break;
            case CameraZoomType.RALRATEC_ZOOMEDIN:
                _targetPinchPosition = _ralratecZoomedIn.Position;
                _targetPinchRotation = new Quaternion();
                _targetPinchRotation.eulerAngles = _ralratecZoomedIn.Rotation;

                _targetFOV = _ralratecZoomedIn.fov;
                break;
            case CameraZoomType.MEDTREE_ZOOMEDIN:
                _targetPinchPosition = _medTreeZoomedIn.Position;
                _targetPinchRotation = new Quaternion();
                _targetPinchRotation.eulerAngles = _medTreeZoomedIn.Rotation;

                _targetFOV = _medTreeZoomedIn.fov;
                break;
            case CameraZoomType.LARGETREE_ZOOMEDIN:
                _targetPinchPosition = _largeTreeZoomedIn.Position;
                _targetPinchRotation = new Quaternion();
                _targetPinchRotation.eulerAngles = _largeTreeZoomedIn.Rotation;

                _targetFOV = _largeTreeZoomedIn.fov;
                break;
            // Unknown types target the start pose, so the camera holds still.
            default:
                _targetPinchPosition = _startPinchPosition;
                _targetPinchRotation = _startPinchRotation;

                _targetFOV = _startFOV;
                break;
        }
    }
}
