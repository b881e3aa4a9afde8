/*
 * Shows and hides a UI element by easing its anchored position, CanvasGroup alpha and uniform
 * scale between a shown and a hidden state, with each part switched on in the inspector.
 * SetShowing starts a timed transition that Update advances each frame through per-direction
 * animation curves, while ForceState jumps straight to a state. The position saved on first
 * initialization is the shown position. The object is activated when a show starts and deactivated
 * only after a hide finishes, right after the completion callback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class HideableElement : MonoBehaviour
{
    public bool ShouldShow => _shouldShow;

    /// <summary>
    /// During a transition this reports the state being left. For example, while hiding,
    /// _shouldShow is false but Showing stays true until Update finishes.
    /// </summary>
    public bool Showing => _transitioning ? !_shouldShow : _shouldShow;

    public bool Transitioning => _transitioning;

    public bool AttachedToDialog => _attachedToDialog;

    [SerializeField]
    private bool _attachedToDialog = true;
    [SerializeField]
    private Vector3 _hiddenPosition;
    [SerializeField]
    private bool _animatePosition = true;
    [SerializeField]
    private AnimationCurve _positionInCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [SerializeField]
    private AnimationCurve _positionOutCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [SerializeField]
    private bool _animateAlpha = false;
    [SerializeField]
    private AnimationCurve _alphaInCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [SerializeField]
    private AnimationCurve _alphaOutCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [SerializeField]
    private bool _animateScale = false;
    [SerializeField]
    private AnimationCurve _scaleInCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [SerializeField]
    private AnimationCurve _scaleOutCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [SerializeField]
    private bool _startHidden = true;

    private CanvasGroup _canvasGroup;
    private RectTransform _rectTransform;

    private Vector3 _initialPosition;
    private Vector3 _startPosition;
    private Vector3 _targetPosition;

    private float _time;
    private float _transitionTime;
    private bool _transitioning;
    private bool _shouldShow;

    private Action _onComplete;

    private bool _initialized;

    /// <summary>
    /// Runs from Awake and again from each public entry point, because Awake does not run on an
    /// inactive object until it is activated; whichever call comes first does the setup once.
    /// </summary>
    private void EnsureInitialized()
    {
        if (!_initialized)
        {
            _shouldShow = !_startHidden;

            if (_animateAlpha)
            {
                // The CanvasGroup is only looked up when alpha animation is on, so alpha code
                // elsewhere is guarded by the same flag.
                _canvasGroup = GetComponent<CanvasGroup>();
                if (_canvasGroup == null)
                {
                    _canvasGroup = gameObject.AddComponent<CanvasGroup>();
                } 
                _canvasGroup.alpha = _shouldShow ? 1.0f : 0.0f;
            }

            if (_animateScale)
            {
                SetScale(_shouldShow ? 1.0f : 0.0f);
            }

            _rectTransform = GetComponent<RectTransform>();
            // Captured before the move below, so the position the element has in the scene becomes
            // its shown position.
            _initialPosition = _rectTransform.anchoredPosition3D;

            if (!_shouldShow && _animatePosition)
            {
                _rectTransform.anchoredPosition3D = _hiddenPosition;
            }

            _initialized = true;
        }
    }

    private void SetScale(float scale)
    {
        transform.localScale = new Vector3(scale, scale, scale);
    }

    private void Awake()
    {
        EnsureInitialized();
    }

    public void SetShowing(bool showing, float transitionTime, Action onComplete = null)
    {
        EnsureInitialized();

        // Asking for the state already targeted is ignored, and its onComplete is never called.
        if (showing != _shouldShow)
        {
            // Start transition
            _shouldShow = showing;
            _transitioning = true;
            _transitionTime = transitionTime;
            _time = 0.0f;
            _onComplete = onComplete;

            if (_animatePosition)
            {
                // Starting from the current position lets an interrupted transition reverse from
                // where it is. _time still restarts at 0, so alpha and scale restart from their
                // full 0 or 1 endpoint.
                _startPosition = _rectTransform.anchoredPosition3D;
                _targetPosition = showing ? _initialPosition : _hiddenPosition;
            }

            if (_shouldShow)
            {
                // Ensure our object is active
                gameObject.SetActive(true);
            }
        }
    }

    public void ToggleShowing(float transitionTime)
    {
        SetShowing(!_shouldShow, transitionTime);
    }

    // Forces the given state immediately instead of transitioning
    public void ForceState(bool showing)
    {
        EnsureInitialized();

        _shouldShow = showing;
        _transitioning = false;
        _time = 0.0f;

        if (_animatePosition)
        {
            _rectTransform.anchoredPosition3D = showing ? _initialPosition : _hiddenPosition;
        }
        if (_animateAlpha)
        {
            _canvasGroup.alpha = showing ? 1.0f : 0.0f;
        }
        if (_animateScale)
        {
            SetScale(showing ? 1.0f : 0.0f);
        }
        gameObject.SetActive(_shouldShow);
    }

    void Update()
    {
        if (_transitioning)
        {
            // _time runs from 0 to 1 over transitionTime seconds; with 0.5 s and 0.016 s frames it
            // gains 0.032 a frame and completes after about 32 frames.
            _time += Time.deltaTime / _transitionTime;
            if (_time >= 1.0f)
            {
                // Clamp to target values
                if (_animatePosition)
                {
                    _rectTransform.anchoredPosition3D = _targetPosition;
                }
                if (_animateAlpha)
                {
                    _canvasGroup.alpha = _shouldShow ? 1.0f : 0.0f;
                }
                if (_animateScale)
                {
                    SetScale(_shouldShow ? 1.0f : 0.0f);
                }
                _transitioning = false;
                if (_onComplete != null) _onComplete();
                if (!_shouldShow)
                {
                    gameObject.SetActive(false);
                }
            }
            else
            {
                // Animate
                if (_animatePosition)
                {
                    float t = (_shouldShow ? _positionInCurve : _positionOutCurve).Evaluate(_time);
                    // The curve value is used unclamped here, so curves that overshoot move the
                    // element past its target.
                    _rectTransform.anchoredPosition3D = Vector2.LerpUnclamped(_startPosition, _targetPosition, t);
                }
                if (_animateAlpha)
                {
                    float t = (_shouldShow ? _alphaInCurve : _alphaOutCurve).Evaluate(_time);
                    // Alpha uses clamped Lerp, so curve values outside 0..1 are cut off, unlike
                    // position and scale.
                    _canvasGroup.alpha = Mathf.Lerp(_shouldShow ? 0.0f : 1.0f, _shouldShow ? 1.0f : 0.0f, t);
                }
                if (_animateScale)
                {
                    float t = (_shouldShow ? _scaleInCurve : _scaleOutCurve).Evaluate(_time);
                    SetScale(Mathf.LerpUnclamped(_shouldShow ? 0.0f : 1.0f, _shouldShow ? 1.0f : 0.0f, t));
                }
            }
        }
    }
}
