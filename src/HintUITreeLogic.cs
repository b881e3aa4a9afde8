/*
 * Sends a goop hint for a tree whose health is below the configured threshold, at most once per
 * random 120 to 300 second cooldown. It publishes a hide for the anchor when health rises above
 * the threshold.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HintUITreeLogic : HintUILogic
{
	public HintUITreeLogic(HZViewEventBus viewBus, Transform anchor, Mood mood, float health, bool hasTree) : base(viewBus, anchor)
	{
		_mood = mood;
		_health = health;
		_hasTree = hasTree;
		
		_healthThreshold = GameContext.Instance.Constants.TreeHealthThreshold;
		_cooldownRequest = UnityEngine.Random.Range (30f, 240f);
	}

	//
	// Protected
	//
	protected override void Logic()
	{
		// Health exactly at the threshold neither sends here nor hides in UpdateHealth, which acts
		// only above it.
		if(_hasTree && CoolDownHasElapsed() && _health < _healthThreshold)
		{
			_lastRequestTime = Time.realtimeSinceStartup;
			SetCoolDownTimer();
			
			SendSingleHintRequest (new SingleHintRequest(_hintAnchor, HintType.GOOP, _mood, 5f, 1, false));
		}
	}
	
	protected override void SetCoolDownTimer()
	{
		_cooldownRequest = UnityEngine.Random.Range (120f, 300f);
	}

	public void UpdateHealth(float value)
	{
		_health = value;
		if(_health > _healthThreshold)
			_viewBus.OnHideHintUI.PublishIfValid(_hintAnchor);
	}
	
	public void UpdateHasTree(bool value)
	{
		// A tree that just appeared restarts the cooldown from now instead of firing at once.
		if(!_hasTree && value)
			_lastRequestTime = Time.realtimeSinceStartup;
		
		_hasTree = value;
	}

	//
	// Private
	//
	
	private float _health;
	private float _healthThreshold;
	private Mood _mood;
	private bool _hasTree;
}
