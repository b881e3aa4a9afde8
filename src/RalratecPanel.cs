/*
 * HUD element for petting the Ralratec the camera is locked on. While shown, it listens to drags
 * and raycasts each drag point to see if the finger is on a RalratecActor. A drag that starts on
 * the actor begins finger tracking and a head or body pet animation, chosen from the recorded hit
 * point. Update gives a pet reward every two seconds of petting and ends the pet after _petTimeout
 * without a touch on the actor. Unscaled realtimeSinceStartup is used, so time scale does not
 * affect these timers.
 */
using Selrivia.Input;
using UnityEngine;


public class RalratecPanel : HudElement, InputGesture.DragListener
{
    [SerializeField]
    private GameObject _touchArea;

    [SerializeField]
    private float _petTimeout;

    private Vector3 _worldHitPoint;

    private RalratecActor _actor;
    private string _currentPetArea;
    private float _lastTime;
    private float _startTime;
    private bool _petStarted;
    private bool _pressDown;
    private bool _trackFinger;

    /// <summary>
    /// Only a change in visibility does work. Repeated calls with the same value just return.
    /// </summary>
    private bool _wasShowing;

    protected override bool OnModeChange(HeadsUpDisplay.Mode mode, bool showing)
    {
        if (showing != _wasShowing)
        {
            // The actor is read again from the camera's lock target on each transition. It is null
            // when the locked object is not a RalratecActor.
            _actor = CameraManager.Instance.LockedOnObject as RalratecActor;
            if (showing)
            {
                InputManager.AddDragListener(this);
            }
            else
            {
                // Listener removal waits 0.01 s, while adding is immediate.
                WaitFor.Wait(0.01f, () =>
                {
                    InputManager.RemoveDragListener(this);
                });
            }
            _touchArea.SetActive(showing);
            _wasShowing = showing;
        }
        return showing;
    }

    void Update()
    {
        if (_petStarted)
        {
            // Rewards come at 2 s, 4 s, and so on, of continuous petting, because the start time
            // restarts after each reward.
            if ((Time.realtimeSinceStartup - _startTime) > 2.0f)
            {
                if (_actor)
                {
                    _actor.GivePetReward();
                    _actor.RemoveHappyEffect();
                }
                _startTime = Time.realtimeSinceStartup;
            }

            // _lastTime is refreshed only while the finger is on the actor, so lifting or sliding
            // off ends the pet once _petTimeout has passed.
            if (Time.realtimeSinceStartup - _lastTime > _petTimeout)
            {
                _currentPetArea = string.Empty;
                _petStarted = false;
                _actor.InterruptPetAnimation();
            }
        }
       
    }

    public void OnDragStart(int pointerId, Vector3 position)
    {
        if(HandleTappedRalratecCollider(position, true))
        {
            _pressDown = true;
            _trackFinger = true;
            _actor.StartTrackingFinger(RalratecActor.TrackingObject.Other);
            _lastTime = Time.realtimeSinceStartup;
            // A new touch during an ongoing pet keeps the current area, effect and reward timer.
            if(!_petStarted)
            {
                SetPetArea();
                _actor.StartHappyEffect(HintUILogic.HintType.PET);
                _startTime = Time.realtimeSinceStartup;
            }
        }
    }

    public void OnDragUpdate(int pointerId, Vector3 position, Vector3 delta)
    {
        if(_pressDown)
        {
            if(_trackFinger)
            {
                // Leaving the collider stops tracking but keeps the press, so sliding back on can
                // resume tracking.
                if(!HandleTappedRalratecCollider(position))
                {
                    _trackFinger = false;
                }
            }
            else
            {
                // Re-entry records the hit point so SetPetArea can choose head or body from the
                // new contact.
                if(HandleTappedRalratecCollider(position, true))
                {
                    _trackFinger = true;
                    _actor.StartTrackingFinger(RalratecActor.TrackingObject.Other);
                    if (!_petStarted)
                    {
                        SetPetArea();
                    }
                }
            }

            if(_trackFinger)
            {
                _actor.SetTrackingPosition(position);
                _lastTime = Time.realtimeSinceStartup;
            }
        }
    }

    /// <summary>
    /// Runs for every drag end, including drags that never touched the actor.
    /// </summary>
    public void OnDragEnd(int pointerId, Vector3 position)
    {
        _trackFinger = false;
        _actor.StopTrackingFinger();
        _pressDown = false;
    }

    private void SetPetArea()
    {
        SphereCollider col = _actor.Collider;
        Vector3 inverseHit = col.transform.InverseTransformPoint(_worldHitPoint);
        string area = string.Empty;

        // The hit is compared in the collider's local space. With a centre y of 0.5, a local hit
        // at y 0.7 counts as head and 0.3 counts as body.
        if (inverseHit.y >= col.center.y)
        {
            area = "head";
        }
        else
        {
            area = "body";
        }
        // The same area again does not restart the animation. Switching between head and body
        // does.
        if(_currentPetArea != area)
        {
            _currentPetArea = area;
            _petStarted = true;
            _actor.StartPetAnimation(area);
        }
    }

    private bool HandleTappedRalratecCollider(Vector3 position, bool recordHitPoint = false)
    {
        RalratecActor actor = GetHitWorldRalratecCollider(position, recordHitPoint);
        if(actor)
        {
            return true;
        }
        return false;
    }

    private RalratecActor GetHitWorldRalratecCollider(Vector3 position, bool recordHit = false)
    {
        // Uses the main camera's culling mask, so any rendered collider in front blocks the actor.
        // Only the exact collider's GameObject is checked for RalratecActor, not its parents.
        RaycastHit hit = GetRaycastHit(position, Camera.main.cullingMask);
        if (hit.collider != null)
        {
            if(recordHit)
            {
                _worldHitPoint = hit.point;
            }

            return hit.collider.gameObject.GetComponent<RalratecActor>();
        }

        return null;
    }

    /// <summary>
    /// Returns an empty hit with a null collider when nothing is struck within the far clip
    /// distance.
    /// </summary>
    private RaycastHit GetRaycastHit(Vector3 position, int layerMask)
    {
        RaycastHit hit = new RaycastHit();
        Ray ray = Camera.main.ScreenPointToRay(position);
        if (Physics.Raycast(ray, out hit, Camera.main.farClipPlane, layerMask))
        {
            return hit;
        }
        return hit;
    }
}
