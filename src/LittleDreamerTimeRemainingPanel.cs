/*
 * Shows a short-lived panel with the time left until the little dreamer is ready, as one rounded
 * number plus a unit word. Open starts a five-second visibility countdown and refreshes the text,
 * and Update counts down both that and a one-second refresh delay. When the countdown runs out,
 * the panel closes with a fade. While that fade runs, isClosing makes both Open and Close return
 * early, until OnFadeOutComplete clears it and deactivates the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LittleDreamerTimeRemainingPanel :MonoBehaviour
{
	public Text TimeCount;
	public Text TimeLabel;

	private const float TIMER_UPDATE_INTERVAL = 1f;
	private float updateDelay;

	private const float OPEN_TIME = 5;
	private float openTime;

	private bool isClosing;

	public bool IsOpen { get { return _isOpen; } }
	private bool _isOpen;

	public void Open()
	{
		if (isClosing)
			return;
		
		_isOpen = true;

		openTime = OPEN_TIME;

		UpdateTime();

		gameObject.SetActive(true);

		gameObject.FadeIn(0.2f, EaseMode.In, EaseType.Quadratic);
	}

	public void Close(bool animate = false)
	{
		if (isClosing)
			return;
		
		_isOpen = false;

		if (animate)
		{
			gameObject.FadeOut(0.25f, EaseMode.Out, EaseType.Exponential, OnFadeOutComplete);
			isClosing = true;
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	private void OnFadeOutComplete()
	{
		isClosing = false;
		gameObject.SetActive(false);
	}


	public void Update()
	{
		// Update only runs while the object is active, so the text refreshes about once per second
		// only while the panel is shown.
		if (updateDelay < 0)
			UpdateTime();
		else
			updateDelay -= Time.deltaTime;

		if (_isOpen)
		{
			if(openTime < 0)
				Close(true);
			else
				openTime -= Time.deltaTime;
		}
	}

	private void UpdateTime()
	{
		// A zero wait leaves the text as it was and just reschedules the next check.
		if (GameContext.Instance.WorldModel.LittleDreamerWait == 0)
		{
			updateDelay = TIMER_UPDATE_INTERVAL;
			return;
		}

		TimeSpan time = GameContext.Instance.WorldModel.GetLittleDreamerTime();
		double days = time.TotalDays;
		double hours = time.TotalHours;
		double minutes = time.TotalMinutes;
		double seconds = time.TotalSeconds;

		// The largest unit that reaches 1 is chosen and rounded, so 1.6 days shows "2 days" and
		// 0.4 days (9.6 hours) shows "10 hours".
		if (days >= 1)
		{
			float value = Mathf.Round((float)days);
			TimeCount.text = value.ToString();
			TimeLabel.text = "day" + PluralSuffix(value);
		}
		else if (days < 1 && hours >= 1)
		{
			float value = Mathf.Round((float)hours);
			TimeCount.text = value.ToString();
			TimeLabel.text = "hour" + PluralSuffix(value);
		}
		else if (minutes >= 1 && hours < 1)
		{
			float value = Mathf.Round((float)minutes);
			TimeCount.text = value.ToString();
			TimeLabel.text = "minute" + PluralSuffix(value);
		}
		else
		{
			float value = Mathf.Round((float)seconds);
			TimeCount.text = value.ToString();
			TimeLabel.text = "second" + PluralSuffix(value);

			// Under half a second the count rounds to 0, so the panel fades itself out instead of
			// showing "0 seconds".
			if (value < 1)
				Close(true);
		}

		updateDelay = TIMER_UPDATE_INTERVAL;
	}

	private string PluralSuffix(float value)
	{
		// Only a rounded value of exactly 1 gets no suffix, so 0 gives "seconds" and 1 gives
		// "second".
		if (value < 2 && value >= 1)
			return string.Empty;

		return "s";
	}
}
