/*
 * Shared timing for panel transitions. PlayIn or PlayOut stamps initTime, sets curTime back by the
 * delay and sets endTime one duration after initTime. Update then advances curTime each frame.
 * Subclasses override Transition for per-frame work, which runs only after the delay, and
 * OnComplete for end work, which raises TransitionComplete. Panel compares InDuration and
 * OutDuration to pick its longest transition and listens on TransitionComplete.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class PanelTransitionBase : MonoBehaviour
{
	public bool isInitialized
	{
		get
		{
			return initialized;
		}
		private set
		{
			initialized = value;
		}
	}

	/// <summary>
	/// Total time including delay; for example, inDelay 0.2 plus inDuration 0.5 gives 0.7.
	/// </summary>
	public float InDuration { get { return inDelay + inDuration; } }
	public float OutDuration { get { return outDelay + outDuration; } }
	public bool isTransitioning
	{
		get;
		private set;
	}
	public UnityEvent TransitionComplete
	{
		get
		{
			return _transitionComplete;
		}
	}
	public UnityEvent TransitionUpdate
	{
		get
		{
			return _transitionUpdate;
		}
	}

	public float inDuration = .5f;
	public float inDelay = 0f;
	public float outDuration = .5f;
	public float outDelay = 0f;

	bool initialized = false;

	protected float initTime;
	protected float curTime;
	protected float endTime;

	UnityEvent _transitionComplete = new UnityEvent();
	UnityEvent _transitionUpdate = new UnityEvent();

	void Awake()
	{
		if (!initialized)
		{
			Initialize();
		}
	}

	protected virtual void Initialize()
	{
		initialized = true;
	}

	/// <summary>
	/// Transition In.
	/// </summary>
	public virtual void PlayIn()
	{
		initTime = Time.time;
		// Starting curTime behind initTime by the delay holds off Transition. With initTime 10 and
		// inDelay 0.2, curTime starts at 9.8 and endTime is 10.5, so progress runs 0 to 1 over the
		// 0.5 seconds after the delay.
		curTime = initTime - inDelay;
		endTime = inDuration + initTime;

		isTransitioning = true;
	}

	/// <summary>
	/// Transition Out.
	/// </summary>
	public virtual void PlayOut()
	{
		initTime = Time.time;
		curTime = initTime - outDelay;
		endTime = outDuration + initTime;

		isTransitioning = true;
	}

	void Update()
	{
		if (isTransitioning)
		{
			curTime += Time.deltaTime;

			if (curTime > initTime)
			{
				Transition();
			}

			// Checked after Transition on the same frame, so the final frame may draw progress
			// above 1. isTransitioning is cleared first so OnComplete fires once per play.
			if (curTime >= endTime)
			{
				isTransitioning = false;
				OnComplete();
			}
		}
	}

	/// <summary>
	/// Handles the transition of transition.
	/// </summary>
	protected virtual bool Transition()
	{
		_transitionUpdate.Invoke();
		return true;
	}

	/// <summary>
	/// Completes the transition of this transition object.
	/// </summary>
	public virtual bool OnComplete()
	{
		_transitionComplete.Invoke();
		return true;
	}

	public override string ToString()
	{
		return string.Format("[PanelTransitionBase: IsInitialized={0}, InDuration={1}, OutDuration={2}, IsTransitioning={3}, TransitionComplete={4}]", isInitialized, InDuration, OutDuration, isTransitioning, TransitionComplete);
	}
}
