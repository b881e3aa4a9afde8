using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Health meter over a mood tree: the bar eases toward the tree's hit points while open, and its
/// fill effect plays when the tree's daily reward is given.
/// </summary>
public class MoodTreeMeter : MonoBehaviour
{
	public GameObject Container;
	public Image MeterIcon;
	public Image HealthBarFill;
	public RectTransform HealthBar;

	public GameObject MeterFilledFX;

	/// <summary>
	/// Bar width in UI units: an empty meter is 65 wide, a full one 502.
	/// </summary>
	private const float MAX_HEALTH = 502;
	private const float MIN_HEALTH = 65;

	private TreeModel _model;
	private float _currentHealthPerc;
	private bool _meterOpen = false;

	void Start()
	{
		// A meter opened before it started stays open.
		if (!_meterOpen)
		{
			Container.SetActive(false);
		}
		MeterFilledFX.SetActive(false);
	}

	/// <summary>
	/// The tree's hit points, 0 to 1; 0 before a model is set.
	/// </summary>
	public float Health
	{
		get { return _model != null ? _model.HitPoints : 0f; }
	}

	public bool IsOpen
	{
		get { return _meterOpen; }
	}

	public void SetModel(TreeModel model)
	{
		_model = model;

		Color primaryColor = MoodColors.GetColor(model.Mood);
		MeterIcon.color = primaryColor;
		HealthBarFill.color = primaryColor;
	}

	public void Update()
	{
		if (!_meterOpen)
		{
			return;
		}

		// Closes 20% of the remaining gap each frame and snaps once within 0.01.
		float target = Health;
		_currentHealthPerc += (target - _currentHealthPerc) * 0.2f;
		if (Mathf.Abs(target - _currentHealthPerc) < 0.01f)
		{
			_currentHealthPerc = target;
		}
		HealthBar.sizeDelta = new Vector2((_currentHealthPerc * (MAX_HEALTH - MIN_HEALTH)) + MIN_HEALTH, HealthBar.sizeDelta.y);
	}

	/// <summary>
	/// The bar starts from empty on every open, so it animates up to the tree's health.
	/// </summary>
	public void Open()
	{
		if (_meterOpen) return;

		MeterFilledFX.SetActive(false);
		_currentHealthPerc = 0;
		Container.SetActive(true);
		_meterOpen = true;
	}

	public void Close()
	{
		_meterOpen = false;
		Container.SetActive(false);
		MeterFilledFX.SetActive(false);
	}

	/// <summary>
	/// Only the effect: the reward itself is handed out by the tree.
	/// </summary>
	public void PlayMeterFilledFX()
	{
		// Toggling off then on restarts the effect even if it was still active.
		MeterFilledFX.SetActive(false);
		MeterFilledFX.SetActive(true);
		SFXManager.Instance.Play("MeterFilled", "UI", 0f, null, true);
	}
}
