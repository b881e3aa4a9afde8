/*
 * Drives an orbit camera around a world sphere centred at the origin by building Instruction
 * values (focus point, orientation, distance, tilt angle) and applying them to the transform.
 * Update combines several sources: drag input and the fling speed after a drag rotate the current
 * instruction, TransitionTo eases from the last instruction to a target along a curve, object
 * tracking regenerates the target every frame, and a separate sky transition moves a child
 * transform up or down. ZoomIn, ZoomOut, LockOn and UnlockCamera switch Mode and start transitions
 * whose callbacks run when Update or TeleportToEndOfTransition finishes them. Update does nothing
 * until GameContext constants exist, and it recomputes music volume from mode and sky height every
 * frame.
 */
using Selrivia.Input;
using System;
using UnityEngine;

public class CameraManager : DragFallback
{
    public enum Mode
    {
        ZoomedOut,
        ZoomedIn,
        LockedOn
    }

    /// <summary>
    /// Camera pose described relative to a focus point; normal caches the focus direction and is
    /// zero when the focus is the origin.
    /// </summary>
    public struct Instruction
    {
        public readonly Vector3 focus;
        public readonly Vector3 normal;
        public readonly Quaternion orientation;
        public readonly float distance;
        public readonly float angle;

        public Instruction(Vector3 focus, Quaternion orientation, float distance, float angle)
        {
            this.focus = focus;
            this.normal = focus.normalized;
            this.orientation = orientation;
            this.distance = distance;
            this.angle = angle;
        }

        /// <summary>
        /// With a focus on both ends, a's orientation is first carried from a's normal to b's
        /// normal so both are expressed against the same surface direction. They are slerped, then
        /// carried from b's normal to the interpolated focus direction, so the view turns with the
        /// focus as it travels across the sphere. Slerping the focus vectors moves it along an arc
        /// and also blends its length. If either end has no focus, as with ZoomOut's zero-focus
        /// target, a plain quaternion lerp is used.
        /// </summary>
        public static Instruction Lerp(Instruction a, Instruction b, float t)
        {
            var f = Vector3.Slerp(a.focus, b.focus, t);

            Quaternion o;
            Vector3 aNormal, bNormal;
            if (a.HasFocus() && b.HasFocus())
            {
                aNormal = a.normal;
                bNormal = b.normal;

                var rotateOut = Quaternion.FromToRotation(aNormal, bNormal) * a.orientation;
                var rotateIn = b.orientation;
                var lerpedRotation = Quaternion.Slerp(rotateOut, rotateIn, t);

                o = Quaternion.FromToRotation(bNormal, f.normalized) * lerpedRotation;
            }
            else
            {
                o = Quaternion.Lerp(a.orientation, b.orientation, t);
            }

            var d = Mathf.Lerp(a.distance, b.distance, t);
            var an = Mathf.Lerp(a.angle, b.angle, t);

            return new Instruction(f, o, d, an);
        }

        public bool HasFocus()
        {
            // Squared length above 0.01 means the focus is more than 0.1 units from the origin;
            // ZoomOut and initialization use Vector3.zero to mean no focus.
            return focus.sqrMagnitude > 0.01f;
        }

        /// <summary>
        /// The camera sits distance along the orientation's forward axis from the focus, and that
        /// offset is tilted by angle around the orientation's left axis. It then looks back at the
        /// focus with the orientation's up. Example: distance 10 and angle 0 put it 10 units out
        /// along forward.
        /// </summary>
        public void Apply(Transform transform)
        {
            var forward = orientation * Vector3.forward;
            var offset = forward * distance;
            var yawOffset = Quaternion.AngleAxis(angle, orientation * Vector3.left) * offset;

            transform.position = focus + yawOffset;
            transform.rotation = Quaternion.LookRotation(focus - transform.position, orientation * Vector3.up);
        }

        /// <summary>
        /// Uses the same position math as Apply without touching a transform, so the two must stay
        /// identical.
        /// </summary>
        public Vector3 GetCameraPosition()
        {
            var forward = orientation * Vector3.forward;
            var offset = forward * distance;
            var yawOffset = Quaternion.AngleAxis(angle, orientation * Vector3.left) * offset;
            return focus + yawOffset;
        }

        /// <summary>
        /// Rotating focus and orientation together orbits the whole pose around the origin while
        /// keeping distance and tilt.
        /// </summary>
        public Instruction Rotate(Quaternion rotation)
        {
            return new Instruction(rotation * focus, rotation * orientation, distance, angle);
        }
    }

    /// <summary>
    /// _lastInstruction is where a transition started, _currentInstruction the pose last applied,
    /// and _targetInstruction where the transition ends.
    /// </summary>
    Instruction _lastInstruction;
    Instruction _currentInstruction;
    Instruction _targetInstruction;
    Action _onComplete;
    /// <summary>
    /// _time is normalized progress from 0 to 1. A positive _transitionTime means a transition is
    /// running, and setting it to 0 ends one.
    /// </summary>
    float _time;
    float _transitionTime;

    /// <summary>
    /// _targetSpeed is the idle drift, in screen pixels per second, that _currentSpeed eases toward
    /// while no pointer is down; _dampVelocity is SmoothDamp's running state.
    /// </summary>
    Vector2 _targetSpeed;
    Vector2 _currentSpeed;
    Vector2 _dampVelocity;

    /// <summary>
    /// Time and pixel movement gathered since the latest drag start, divided on release to get the
    /// fling speed.
    /// </summary>
    float _dragTime;
    Vector2 _dragTotal;

    /// <summary>
    /// _hasDragged stays true from the first drag update until every pointer is released, and it
    /// suppresses fling rotation meanwhile.
    /// </summary>
    int _pointerCount;
    bool _hasDragged;

    bool _initialized;

    /// <summary>
    /// Sky-height transition state, kept apart from the camera pose: start and target heights of
    /// _skyBooster, normalized progress and a callback.
    /// </summary>
    float _skyTransitionTime = 2f;
    bool _skyTransitioning;
    float _skyStart;
    float _skyTarget;
    float _skyTime;
    Action _skyComplete;

    Mode _mode;
    object _lockedOnObject;
    Transform _trackedObject;

    Camera _camera;

    /*** INSPECTOR VALUES ***/

    // DEBUG ONLY
    [SerializeField]
    Transform _targetDebug = null;
    [SerializeField]
    Transform _moodBurst = null;

    [SerializeField]
    Transform _skyBooster = null;
    [SerializeField]
    AnimationCurve _transitionCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    [SerializeField]
    float _skyHeight = 30f;
    [SerializeField]
    Vector2 _drift = new Vector2(30f, 0f);

    public static CameraManager Instance { get; private set; }

    /// <summary>
    /// True during either a camera transition or a sky transition.
    /// </summary>
    public bool Transitioning { get { return _transitionTime > 0f || _skyTransitioning; } }
    
    /// <summary>
    /// Any height above zero counts, including partway through a sky transition.
    /// </summary>
    public bool IsInSky { get { return _skyBooster.localPosition.y > 0f; } }

    public Mode CurrentMode { get { return _mode; } }
    public object LockedOnObject { get { return _lockedOnObject; } }
    public Transform TrackedObject { get { return _trackedObject; } }

    public Camera Camera { get { return _camera; } }
    public bool LockRotation { get; set; }

    public Vector3 CurrentFocus
    {
        get
        {
            if (_mode == Mode.ZoomedOut)
            {
                // When zoomed out the focus is at the origin, so the camera's direction from the
                // origin is projected onto the world surface. Example: camera at (0,0,50) with
                // radius 10 gives (0,0,10).
                return (_currentInstruction.GetCameraPosition() - _currentInstruction.focus).normalized * Constants.WorldRadius;
            }
            else
            {
                return _currentInstruction.focus;
            }
        }
    }

    GameConstants Constants
    {
        get
        {
            return GameContext.Instance.Constants;
        }
    }

    /// <summary>
    /// True when the point is farther from the camera than the world centre is; squared distances
    /// avoid square roots.
    /// </summary>
    public bool IsPastCenter(Vector3 point)
    {
        float o = Vector3.SqrMagnitude(_currentInstruction.GetCameraPosition() - Vector3.zero);
        float p = Vector3.SqrMagnitude(_currentInstruction.GetCameraPosition() - point);
        return p > o;
    }

    /// <summary>
    /// Occlusion is tested in 3D against the world sphere centred at the origin.
    /// </summary>
    public bool IsPointVisible(Vector3 point)
    {
        // The segment from the point to the camera is tested, so the result depends on the current
        // pose.
        if (SectionCrossesSphere(point, _currentInstruction.GetCameraPosition(), Constants.WorldRadius))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True when the segment's closest approach to the origin lies strictly between its ends and
    /// inside the sphere, so a point on the near surface is not counted as blocked.
    /// </summary>
    static bool SectionCrossesSphere(Vector3 start, Vector3 end, float radius)
    {
        // Writes |start + t·d|² = r² as a quadratic a·t² + b·t + c; tMid is its vertex (closest
        // approach) and a positive discriminant means the line enters the sphere. Example: start
        // (0,0,10), end (0,0,-20), radius 5 gives a 900, b -600, c 75, tMid 0.33 and discriminant
        // 90000, so it is blocked.
        var d = end - start;
        var a = Vector3.Dot(d, d);
        var b = 2f * Vector3.Dot(start, d);
        var c = Vector3.Dot(start, start) - radius * radius;
        // A zero-length segment, with the point at the camera, counts as not blocked and avoids
        // dividing by zero.
        if (a < float.Epsilon)
        {
            return false;
        }
        var tMid = -b / (2f * a);
        return tMid > 0f && tMid < 1f && b * b - 4f * a * c > 0f;
    }

    void Awake()
    {
        // Instance is assigned in Awake, so the most recently awakened manager wins.
        Instance = this;
        _camera = GetComponentInChildren<Camera>();
    }

    void Start()
    {
        // The camera starts fully in the sky with the drift speed as target, so the globe spins
        // from the first frames.
        _skyBooster.localPosition = new Vector3(0f, _skyHeight, 0f);
        _targetSpeed = _drift;

        _mode = Mode.ZoomedOut;
    }

    void Update()
    {
        // Ensure game constants are there before initializing.
        if (!_initialized)
        {
            if (Constants != null)
            {
                // Initial pose has no focus and identity orientation, putting the camera at
                // (0,0,ZoomOutDistance) looking at the origin.
                ApplyInstruction(new Instruction(Vector3.zero, Quaternion.identity, Constants.ZoomOutDistance, 0f));
                _initialized = true;
            }
            else
            {
                return;
            }
        }

        if (_pointerCount > 0)
        {
            // The player has their finger pressed, start timing the drag.
            _dragTime += Time.deltaTime;
        }
        else
        {
            // Not being dragged, slow camera to reach the target.
            _currentSpeed = Vector2.SmoothDamp(_currentSpeed, _targetSpeed, ref _dampVelocity, 0.5f, float.MaxValue, Time.deltaTime);
        }

        // Speed is in pixels per second, so multiplying by deltaTime gives this frame's pixels;
        // the scroll factor 40 is half the 80 used for direct drags. Skipped mid-gesture and while
        // locked on.
        if (!_hasDragged && _currentSpeed.magnitude > Mathf.Epsilon && CurrentMode != Mode.LockedOn)
        {
            // In case the game wants to apply "spin" to the rotation.
            ApplyRotation(_currentSpeed * Time.deltaTime, new Vector2(40, 40));
        }

        // Update the position and rotation of the camera.
        if (_transitionTime > 0f)
        {
            // Only the target is refreshed; _lastInstruction stays fixed, so the blend keeps
            // converging on a moving object.
            if (_trackedObject != null)
            {
                // If it's tracking an object, we need to keep changing the target instruction.
                _targetInstruction = GenerateTrackedInstruction();
            }

            // In the middle of a transition.
            _time += Time.deltaTime / _transitionTime;

            if (_time >= 1f)
            {
                // Clearing the time before applying and calling back ensures the pose lands
                // exactly on the target, and a callback that starts a new transition is not
                // overwritten.
                _transitionTime = 0f;
                ApplyInstruction(_targetInstruction);

                // Completed, invoke the callback.
                if (_onComplete != null)
                {
                    _onComplete();
                }
            }
            else
            {
                // The curve remaps linear progress; the default eases in and out.
                var t = _transitionCurve.Evaluate(_time);
                ApplyInstruction(Instruction.Lerp(_lastInstruction, _targetInstruction, t));
            }
        }
        else if (_trackedObject != null)
        {
			// The user is not controlling the camera and we are tracking the little dreamer.
            // Generate the next instruction to throttle as we move.
            ApplyInstruction(GenerateTrackedInstruction());
        }

        // Is there a sky transition happening?
        if (_skyTransitioning)
        {
            _skyTime += Time.deltaTime / _skyTransitionTime;

            if (_skyTime >= 1f)
            {
                // Cleared before the callback so the callback can start another sky transition.
                _skyTransitioning = false;
                _skyBooster.localPosition = new Vector3(0f, _skyTarget, 0f);

                if (_skyComplete != null)
                {
                    _skyComplete();
                }
            }
            else
            {
                var t = _transitionCurve.Evaluate(_skyTime);

                _skyBooster.localPosition = new Vector3(0f, Mathf.Lerp(_skyStart, _skyTarget, t), 0f);
            }
        }

        if(CurrentMode == Mode.LockedOn || CurrentMode == Mode.ZoomedIn)
        {
            MusicManager.Instance.Volume = 0.5f;
        }
        else
        {
            MusicManager.Instance.Volume = 0.3f;
        }

        // Base volume is 0.3, plus 0.2 when zoomed in or locked on. Sky height then pushes it
        // toward 0.6, or toward 0.1 while the ScanZapCode dialog is current. Examples: zoomed out
        // and fully in the sky gives 0.3 + 1×0.3 = 0.6; zoomed in, half height, during that dialog
        // gives 0.5 + 0.5×(0.1−0.5) = 0.3.
        float volume = 0.3f;
        if(CurrentMode == Mode.LockedOn || CurrentMode == Mode.ZoomedIn)
        {
            volume += 0.2f;
        }

        float skyY = _skyBooster.localPosition.y;
        // Fraction of full sky height, from 0 on the ground to 1 at _skyHeight.
        float skyModifier = skyY / _skyHeight;

        float maxVolumeModifier = 0.6f - volume;

        if(DialogManager.Current.Name == "ScanZapCode")
        {
            maxVolumeModifier = 0.1f - volume;
        }

        if(skyModifier > 0f)
        {
            volume += skyModifier * maxVolumeModifier;
        }

        MusicManager.Instance.Volume = volume;

    }

    /// <summary>
    /// Every change of the current pose passes through here, so the debug marker and mood burst
    /// always follow it.
    /// </summary>
    void ApplyInstruction(Instruction instruction)
    {
        _currentInstruction = instruction;
        _currentInstruction.Apply(transform);

        if (_targetDebug != null)
        {
            _targetDebug.position = instruction.focus;
            _targetDebug.rotation = instruction.orientation;
        }

        if(_moodBurst != null)
        {
            _moodBurst.rotation = instruction.orientation;
        }
    }

    /// <summary>
    /// Ignored during sky transitions or while LockRotation is set.
    /// </summary>
    public void ApplyRotation(Vector2 delta, Vector2 scrollSpeed)
    {
        if (_skyTransitioning || LockRotation)
        {
            return;
        }

        // Pixel deltas become degrees as a fraction of screen size times scrollSpeed. Example:
        // dragging half the screen width at speed 80 turns 40 degrees.
        var scrollX = (delta.x / Screen.width) * scrollSpeed.x;
        var scrollY = (delta.y / Screen.height) * scrollSpeed.y;

        // Vertical movement pitches around the camera's right axis and horizontal movement yaws
        // around its up axis; rotating the instruction orbits the pose around the globe.
        var rotation = Quaternion.AngleAxis(-scrollY, transform.rotation * Vector3.right);
        rotation *= Quaternion.AngleAxis(scrollX, transform.rotation * Vector3.up);

        ApplyInstruction(_currentInstruction.Rotate(rotation));
    }

    /// <summary>
    /// StopMomentum abandons any running transition without its callback, and the new one starts
    /// from the current pose. Any pending onComplete is replaced without being called. Returns the
    /// chosen duration.
    /// </summary>
    float TransitionTo(Instruction instruction, float minTransitionTime = 0.85f, float maxTransitionTime = 2.5f, Action onComplete = null)
    {
        StopMomentum();

        _lastInstruction = _currentInstruction;
        _targetInstruction = instruction;

        float angleDeltaA = Vector3.Angle(_lastInstruction.focus.normalized, _targetInstruction.focus.normalized);
        float angleDeltaB = Quaternion.Angle(_lastInstruction.orientation, _targetInstruction.orientation);

        // Duration scales with the larger of the focus angle and the orientation angle, out of 180
        // degrees. Example: 90° and 30° with the defaults give scale 0.5 and 0.85 + 0.5×1.65 =
        // 1.675 s.
        float scale = Mathf.Clamp01(Math.Abs(Mathf.Max(angleDeltaA, angleDeltaB)) / 180f);

        _time = 0f;
        _transitionTime = Mathf.Lerp(minTransitionTime, maxTransitionTime, scale);
        _onComplete = onComplete;
        return _transitionTime;
    }

    Instruction GenerateTrackedInstruction()
    {
        // trackedObject might have moved since the last frame.
        var focus = _trackedObject.position.normalized * Constants.LittleDreamerHeight;

        // rotate 90 counter-clockwise
        var orientation = Quaternion.AngleAxis(90f, focus.normalized) * _trackedObject.rotation;

        return new Instruction(focus, orientation, Constants.LittleDreamerDistance, Constants.LittleDreamerAngle);
    }

    public float StartTracking(Transform trackedObject)
    {
        _trackedObject = trackedObject;
        // Starts a transition to the current tracked pose and returns its duration; Update keeps
        // regenerating the pose afterwards.
        return TransitionTo(GenerateTrackedInstruction());
    }

    public void StopTracking()
    {
        _trackedObject = null;
    }

    public void StopMomentum()
    {
        // Also cancels a running transition without invoking its callback.
        _transitionTime = 0f;
        _currentSpeed = Vector2.zero;
    }

    public override void OnDown(int pointerId, Vector3 position)
    {
    }

    public override void OnDragStart(int id, Vector3 position)
    {
        // Each drag start increments the count and each drag end decrements it, so simultaneous
        // pointers are tracked together.
        _pointerCount++;
        _dragTime = 0f;
        _dragTotal = Vector2.zero;
    }

    public override void OnDragUpdate(int id, Vector3 position, Vector3 delta)
    {
        // Accumulated even while locked on, so a long drag can still trigger the deselect check on
        // release.
        _dragTotal += new Vector2(delta.x, delta.y);
        _hasDragged = true;

        if (_mode == Mode.LockedOn)
        {
            return;
        }

        ApplyRotation(new Vector2(delta.x, delta.y), new Vector2(80, 80));
    }

    public override void OnDragEnd(int id, Vector3 position)
    {
        _pointerCount--;

        // Fling speed is average pixels per second of the drag; a drag with no elapsed frame time
        // gives no fling.
        _currentSpeed = _dragTime > 0f ? _dragTotal / _dragTime : Vector2.zero;

        // Last pointer, not dragging anymore.
        if (_pointerCount == 0)
        {
            _hasDragged = false;
        }

        // Deselect if the camera is being dragged a lot.
        if (!WorldInput.Instance.PreventDeselect
            && _mode == Mode.LockedOn
            && !(_lockedOnObject is RalratecActor)
            && !(_lockedOnObject is HideSeekRalratecTile)
            && !ItemsTray.Instance.IsArrowShowing
            && _dragTotal.magnitude > Screen.width * 0.2f)
        {
            // The drag must exceed 20% of the screen width, e.g. more than 216 pixels on a
            // 1080-pixel-wide screen.
            SelectableController.Instance.Deselect();
        }
    }

    void ChangeHeight(bool isInSky, float transitionTime, Action onComplete = null)
    {
        var current = _skyBooster.localPosition.y;
        var target = isInSky ? _skyHeight : 0f;
        // If already at the target height, no transition starts and the callback runs immediately.
        if (current != target)
        {
            // Important: must be set before actually transitioning.
            _skyTransitioning = true;
            _skyStart = current;
            _skyTarget = target;
            _skyTime = 0f;
            _skyComplete = onComplete;
            // Overwrites the 2-second default for this and later sky transitions.
            _skyTransitionTime = transitionTime;
        }
        else if (onComplete != null)
        {
            onComplete();
        }
    }

    public void GoToSky(float transitionTime, Action onComplete = null)
    {
        ChangeHeight(true, transitionTime, onComplete);
    }

    public void ReturnFromSky(float transitionTime, Action onComplete = null)
    {
        ChangeHeight(false, transitionTime, onComplete);
    }

    public float ZoomIn(Tile hitTile, bool normalizeOrientation = true, Action onComplete = null, bool fast = false)
    {
        return ZoomIn(hitTile.transform, normalizeOrientation, onComplete, fast);
    }

    public float ZoomIn(Transform hitTile, bool normalizeOrientation = true, Action onComplete = null, bool fast = false)
    {
        // The sound plays only when leaving the zoomed-out view after onboarding.
        if(_mode == Mode.ZoomedOut && GameContext.Instance.WorldModel.HasBeenOnboarded)
        {
            SFXManager.Instance.Play("ZoomIn", "Camera", 0.25f, null);
        }
        _targetSpeed = Vector2.zero;

        // Focus is projected onto the world surface along the tile's direction from the origin.
        var focus = hitTile.position.normalized * Constants.WorldRadius;
        // With normalizeOrientation, the orientation is built from the tile's up axis and the
        // camera's forward, then corrected by a fixed Euler rotation; otherwise the tile's own
        // rotation is used.
        var orientation = normalizeOrientation ? Quaternion.LookRotation(hitTile.up, transform.forward) * Quaternion.Euler(90f, 90f, 90f) : hitTile.rotation;
        
        var minT = fast ? 0.6f : 1f;
        var maxT = fast ? 1.2f : 2f;
        var t = TransitionTo(new Instruction(focus, orientation, Constants.ZoomInDistance, Constants.ZoomInAngle), minT, maxT, onComplete);

        // Mode changes immediately, before the transition completes.
        _mode = Mode.ZoomedIn;
        return t;
    }

    public void ZoomOut(Action onComplete = null)
    {
        // Acts only from ZoomedIn while not in or moving to the sky.
        if (_mode == Mode.ZoomedIn && !_skyTransitioning && !IsInSky)
        {
            SFXManager.Instance.Play("ZoomOut", "Camera", 0.5f, null);
            _targetSpeed = _drift;
            _mode = Mode.ZoomedOut;

            // Orbit towards the north pole still.
            var rotation = Quaternion.AngleAxis(90f, transform.right);

            // The zero focus makes Lerp fall back to a plain quaternion blend, and the 90° turn
            // about the camera's right axis tilts the final pose.
            TransitionTo(new Instruction(Vector2.zero, rotation * _currentInstruction.orientation, Constants.ZoomOutDistance, 0f), onComplete: onComplete);
        }
        // Not zoomed in, ignore the request to zoom out, but invoke the callback.
        else if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// Focus is the object's raw position, not projected onto the surface. ReturnFromSky starts its
    /// own 2-second sky transition, during which ApplyRotation is ignored.
    /// </summary>
    float LockOn(Transform transform, float distance, float angle, Action onComplete = null, bool fast = false)
    {
        if(_mode == Mode.ZoomedOut && GameContext.Instance.WorldModel.HasBeenOnboarded)
        {
            SFXManager.Instance.Play("ZoomIn", "Camera", 0.25f, null);
        }
        // Ensure we're not in the sky when locking on.
        ReturnFromSky(2f);
        
        _mode = Mode.LockedOn;

        var minT = fast ? 0.6f : 1f;
        var maxT = fast ? 1.2f : 2f;

        return TransitionTo(new Instruction(transform.position, transform.rotation, distance, angle), minT, maxT, onComplete);
    }

    public float LockOn(Selectable selectable, Action onComplete = null, bool fast = false)
    {
        // Kept so LockedOnObject and the deselect-on-drag check can test its type.
        _lockedOnObject = selectable;
        
        return LockOn(selectable.FocusTarget, selectable.CameraDistance, selectable.CameraAngle, onComplete, fast);
    }

    public float UnlockCamera(Action onComplete = null)
    {
        // Returns 0 without starting a transition when not locked on.
        if (_mode == Mode.LockedOn)
        {
            _mode = Mode.ZoomedIn;
            _targetSpeed = Vector2.zero;
            _lockedOnObject = null;

            // Pulls the focus back onto the world surface at the standard zoom-in distance and
            // angle.
            var focus = _currentInstruction.focus.normalized * Constants.WorldRadius;
            var orientation = _currentInstruction.orientation;
            return TransitionTo(new Instruction(focus, orientation, Constants.ZoomInDistance, Constants.ZoomInAngle), onComplete: onComplete);
        }
        else
        {
            return 0f;
        }
    }

    public void SilentUnlockCamera()
    {
        // Same mode change as UnlockCamera, but the camera stays where it is.
        if (_mode == Mode.LockedOn)
        {
            _mode = Mode.ZoomedIn;
            _targetSpeed = Vector2.zero;
            _lockedOnObject = null;
        }
    }

    /// <summary>
    /// Finishes both transitions at once; the camera callback runs before the sky callback.
    /// </summary>
    public void TeleportToEndOfTransition()
    {
        if (_transitionTime > 0f)
        {
            // Complete transition.
            ApplyInstruction(_targetInstruction);
            _transitionTime = 0f;

            if (_onComplete != null)
            {
                _onComplete();
            }
        }

        if (_skyTransitioning)
        {
            _skyTransitioning = false;
            _skyBooster.localPosition = new Vector3(0f, _skyTarget, 0f);

            if (_skyComplete != null)
            {
                _skyComplete();
            }
        }
    }
}
