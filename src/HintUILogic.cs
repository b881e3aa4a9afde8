/*
 * Base for per-object hint controllers. Update runs the subclass's Logic only while active, and
 * Show and Hide flip that flag and publish show or hide for the anchor. Subclasses pace their
 * requests with _lastRequestTime and _cooldownRequest.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintUILogic
{
	// Request enum
	public enum HintType { FRUIT, GEM, AUDIO, GOOP, HIDESEEK, PET, DRESSUP, HUNTSTART, THANKYOU, HELP, NONE};

	//
	// Protected
	//

	protected HZViewEventBus _viewBus;
	
	protected Transform _hintAnchor;
	/// <summary>
	/// Seconds of Time.realtimeSinceStartup; it starts at 0, so until something stamps it the
	/// cooldown counts from application start.
	/// </summary>
	protected float _lastRequestTime;
	
	protected float _cooldownRequest;
	protected bool _active;

	// Constructor
	public HintUILogic (HZViewEventBus viewBus, Transform anchor)
	{
		_viewBus = viewBus;
		_hintAnchor = anchor;
		_active = true;
	}

	public void Update()
	{
		if (_active)
			Logic ();
	}

	// Functions
	public void Active(bool value)
	{
		_active = value;
	}

	public virtual void Show()
	{
		_active = true;
		_lastRequestTime = Time.realtimeSinceStartup;
		_viewBus.OnShowHintUI.PublishIfValid (_hintAnchor);
	}
	
	public virtual void Hide()
	{
		_active = false;
		_viewBus.OnHideHintUI.PublishIfValid (_hintAnchor);
	}

	protected virtual void Logic()
	{
	}

	protected virtual void SetCoolDownTimer()
	{
	}

	protected bool CoolDownHasElapsed()
	{
		// Strict comparison: with the last request at 100 s and a 30 s cooldown, this turns true
		// only after 130 s.
		if(Time.realtimeSinceStartup - _lastRequestTime > _cooldownRequest)
			return true;
		return false;
	}

	protected void SendSingleHintRequest(SingleHintRequest request)
	{
		_viewBus.OnSingleHintRequest.PublishIfValid(request);
	}
	
	protected void SendDoubleHintRequest(DoubleHintRequest request)
	{
		_viewBus.OnDoubleHintRequest.PublishIfValid(request);
	}
}
