/*
 * Shows the player's level number and a radial fill of progress toward the next level, with a dot
 * rotated to the fill's edge. Start reads the experience system and subscribes to
 * gained-experience events. Each event restarts FillRoutine, which animates through any levels
 * gained and then up to the current percentage. When the meter is inactive, or its object is
 * disabled mid-animation, UpdateFill jumps straight to the final values instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LevelMeter : HudElement 
{
	[SerializeField]
	private Image _filler;
	[SerializeField]
	private Text _level;
	[SerializeField]
	private ParticleSystem _levelBurst;

	[SerializeField]
	private ParticleSystem _expBurst;

	[SerializeField]
	private GameObject _meterDot;

	private Animator _animator;
	private LevelSystem _experenceSystem;
	private IEnumerator _fillRoutine;
	private float _lastFill;
	private int _lastLevel;

	private void Start()
	{
		_experenceSystem = GameContext.Instance.WorldModel.ExperienceSystem;
		// The meter displays Level + 1, and _lastLevel holds that displayed number.
		_lastLevel = _experenceSystem.Level + 1;
		_level.text = _lastLevel.ToString();
		_lastFill = _experenceSystem.CurrentLevelExperiencePercent();
		_filler.fillAmount = _lastFill;
		// The dot turns -360 degrees times the fill, so a fill of 0.25 puts it at -90 degrees.
		_meterDot.transform.localEulerAngles = new Vector3(0, 0, -360 * _filler.fillAmount);

		GameContext.Instance.ViewBus.OnGainedExperience.Subscribe(
			delegate
			{
				UpdateFill(true);
			});

		_animator = GetComponent<Animator>();
	}

	protected override bool OnModeChange(HeadsUpDisplay.Mode mode, bool showing)
	{
		bool isShowing =  base.OnModeChange(mode, showing);

		// The meter stays hidden until onboarding is done and while any BigBads exist.
		return isShowing && GameContext.Instance.WorldModel.HasBeenOnboarded && GameContext.Instance.WorldModel.BigBads.Count < 1; 
	}

	private void OnDisable()
	{
		// A fill cut short by hiding the meter jumps to its final state, as when inactive.
		if(_fillRoutine != null)
		{
			UpdateFill(false);
		}
	}

	/// <summary>
	/// Any running fill is stopped first, so a new experience event restarts the animation from the
	/// current displayed fill.
	/// </summary>
	private void UpdateFill(bool animate)
	{
		if(_fillRoutine != null)
		{
			StopCoroutine(_fillRoutine);
			_fillRoutine = null;
		}

		if(animate && gameObject.activeInHierarchy)
		{
			_fillRoutine = FillRoutine();
			StartCoroutine(_fillRoutine);
		}
		else
		{
			_lastLevel = _experenceSystem.Level + 1;
			_lastFill = _experenceSystem.CurrentLevelExperiencePercent();
			_level.text = _lastLevel.ToString();
			_filler.fillAmount = _lastFill;
			_meterDot.transform.localEulerAngles = new Vector3(0, 0, -360 * _filler.fillAmount);
		}
	}

	private IEnumerator FillRoutine()
	{
		_animator.SetTrigger("Clicked");
		SFXManager.Instance.Play("EXPRewardBurst","UI", 0f, null, true);

		int currentLevel = _experenceSystem.Level + 1;
		float tofill = 0;
		// When a level was gained, the first phase fills to 1. Otherwise only the experience burst
		// plays and the first phase is skipped.
		if(_lastLevel < currentLevel)
		{
			tofill = 1;
		}
		else
		{
			_expBurst.Play(true);
		}
		float starttime = Time.realtimeSinceStartup;
		float start = _lastFill;
		float end = tofill - _lastFill;
		float percent = 0;
		// Worked example: from fill 0.6 with one level gained, the fill eases from 0.6 to 1 over
		// 0.5 seconds of real time. It then resets to 0 and the level text increments.
		while(_lastLevel < currentLevel)
		{
			percent = (Time.realtimeSinceStartup - starttime) / 0.5f;
			if(percent > 1)
			{
				_level.gameObject.AnimateAlphaTo(1, 0.01f, EaseMode.Out, EaseType.Exponential, 0f, 0.2f, null);
				_level.gameObject.AnimateScaleTo(new Vector3(1,1,1), 0.5f, EaseMode.Out, EaseType.OverAndBack, new Vector3(0,0,0), 0.2f, null);

				percent = 1;
				_levelBurst.Play(true);
				_lastLevel++;
				_lastFill = 0f;
				_filler.fillAmount = 0f;
				_meterDot.transform.localEulerAngles = new Vector3(0, 0, -360 * _filler.fillAmount);
				_level.text = _lastLevel.ToString();
			}
			else
			{
				_lastFill = start + (end * Ease.QuadEaseInOut(percent, 0.0f, 1f, 1.0f));
				_filler.fillAmount = _lastFill;
				_meterDot.transform.localEulerAngles = new Vector3(0, 0, -360 * _filler.fillAmount);
			}
			yield return null;
		}

		tofill = _experenceSystem.CurrentLevelExperiencePercent();
		starttime = Time.realtimeSinceStartup;
		start = _lastFill;
		end = tofill - _lastFill;
		percent = 0;
		// The fill eases from the current value to the new percentage over 0.5 seconds. If the
		// target is not above the current fill, the loop never runs.
		while(_lastFill < tofill)
		{
			percent = (Time.realtimeSinceStartup - starttime) / 0.5f;
			if(percent > 1)
			{
				percent = 1;
			}
			_lastFill = start + (end * Ease.QuadEaseInOut(percent, 0.0f, 1f, 1.0f));
			_filler.fillAmount = _lastFill;
			_meterDot.transform.localEulerAngles = new Vector3(0, 0, -360 * _filler.fillAmount);
			yield return null;
		}
	}
}
