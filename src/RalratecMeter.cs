/*
 * Shows a Ralratec's happiness bar, tinted by its mood. The bar width eases towards
 * model.HitPoints, read as a fraction from 0 to 1. Open chooses a treasure, gem or heart icon from
 * the daily state in ResetController. The first time the bar reaches full while the daily flag is
 * unset, PlayMeterFilledFX records the reward, publishes experience and a daily-reward event, and
 * swaps the icon to a heart. SetModel must run before Open or SetMeterIcon because both read the
 * model.
 */
using UnityEngine;
using UnityEngine.UI;

public class RalratecMeter : MonoBehaviour
{
	public enum RewardMode
	{
		HEART = 0,
		GEM,
		TREASURE
	}

	public GameObject Container;
	public Image MeterIcon;
	public Image HealthBarFill;
	public Image HealthBarGradient;
	public Image HealthBarBacking;
	public RectTransform HealthBar;

	public GameObject MeterFilledFX;

	[SerializeField]
	private Sprite _heartSprite;

	[SerializeField]
	private Sprite _treasureSprite;

	[SerializeField]
	private Sprite _gemSprite;

	/// <summary>
	/// Animated fraction drawn by the bar, which chases targetHealthPerc.
	/// </summary>
	private float currentHealthPerc;
	private float targetHealthPerc;
	private RalratecModel model;

	/// <summary>
	/// True once today's fill reward has been given for this mood. It is loaded from
	/// ResetController in SetModel and Open.
	/// </summary>
	private bool hasPlayedMeterFilledFX = false;

	/// <summary>
	/// Bar width in UI units: a fraction of 0 draws 65 wide, and a fraction of 1 draws 502.
	/// </summary>
	private const float MAX_HEALTH = 502;
	private const float MIN_HEALTH = 65;

	private bool _meterOpen = false;

	void Start()
	{
		Container.gameObject.SetActive(false);
		MeterFilledFX.SetActive(false);
	}

    public float HappyPercent
    {
        get
        {
            return targetHealthPerc;
        }
    }

    public bool Full
    {
        get
        {
            // Uses a 0.95 threshold, lower than the 1 the filled effect needs.
            return targetHealthPerc >= 0.95f;
        }
    }

    public void SetModel(RalratecModel model)
	{
		// Mood.Count is skipped and the previous model is kept.
		if (model.Mood == Mood.Count)
		{
			return;
		}

		this.model = model;

		Color primaryColor = MoodColors.GetColor(model.Mood);
		Color chargeColor = MoodColors.GetColor(model.Mood, 0.8f);
		Color chargeGradientColor = MoodColors.GetSecondaryBrightColor(model.Mood);

		MeterIcon.color = primaryColor;
		HealthBarFill.color = primaryColor;
		HealthBarBacking.color = chargeColor;
		HealthBarGradient.color = chargeGradientColor;


		float healthPerc = model.HitPoints;
		targetHealthPerc = healthPerc;
		hasPlayedMeterFilledFX = ResetController.RalratecDailyReward(model.Mood);
	}

    public void SetMeterIcon(RewardMode mode)
    {
        Sprite sprite = null;
        Color color = MoodColors.GetColor(model.Mood);

        // Until a treasure hunt has happened, the treasure icon is shown whatever mode is
        // requested.
        if (!GameContext.Instance.WorldModel.HasTreasureHunted)
        {
            mode = RewardMode.TREASURE;
        }

        switch (mode)
        {
            case RewardMode.GEM:
                sprite = _gemSprite;
                // The gem sprite is drawn untinted, while the other icons take the mood colour.
                color = Color.white;
                break;
            case RewardMode.TREASURE:
                sprite = _treasureSprite;
                break;
            default:
                sprite = _heartSprite;
                break;
        }

        MeterIcon.sprite = sprite;
        MeterIcon.color = color;
    }

    public void Update()
	{
		if (!_meterOpen)
		{
			return;
		}

		// Closes 20% of the remaining gap each frame, so going from 0 to 1 gives 0.2, 0.36, 0.488,
		// and so on. It snaps to the target once the gap is under 0.01. The rate depends on frame
		// rate.
		currentHealthPerc += (targetHealthPerc - currentHealthPerc) * 0.2f;
		if (Mathf.Abs(targetHealthPerc - currentHealthPerc) < 0.01f)
		{
			currentHealthPerc = targetHealthPerc;
		}
		float maxDelta = (MAX_HEALTH - MIN_HEALTH);
		// A fraction of 0.5 gives 0.5 × 437 + 65 = 283.5 wide.
		HealthBar.sizeDelta = new Vector2((currentHealthPerc*maxDelta)+MIN_HEALTH, HealthBar.sizeDelta.y);

		if (currentHealthPerc >= 1 && !hasPlayedMeterFilledFX)
		{

			PlayMeterFilledFX();

		}

	}

	private void PlayMeterFilledFX()
	{
		// Switching the object off and then on restarts the effect even if it was already active.
		MeterFilledFX.SetActive(false);
		MeterFilledFX.SetActive(true);
        ResetController.RalratecDailyReward(true, model.Mood);
		hasPlayedMeterFilledFX = true;
		// The flag is stored in both ResetController and the model, so the effect does not replay
		// until the daily state is cleared.
		model.DailyReward = hasPlayedMeterFilledFX;
        SetMeterIcon(RewardMode.HEART);
		GameContext.Instance.ViewBus.OnGainExperience.PublishIfValid(MeterFilledFX.gameObject.transform, GameConstants.Instance.DailyRalratecEXP);
        HZPureEventBus.Instance.OnRalratecDailyReward.PublishIfValid(model.Mood);
        LocalyticsManager.TagRalratecMeterFill(model.Mood);
        SFXManager.Instance.Play("MeterFilled", "UI", 0f, null, true);
    }

	public void Open()
	{
        if (_meterOpen) return;

        // The reset check runs before the daily flags are read, so Open sees the current period's
        // state.
        ResetController.CheckReset();
        hasPlayedMeterFilledFX = ResetController.RalratecDailyReward(model.Mood);
        bool hunted = ResetController.RalratecSelectedForHunt(model.Mood);

        if (hunted && !hasPlayedMeterFilledFX)
        {
            SetMeterIcon(RewardMode.TREASURE);
        }
        else if (!hasPlayedMeterFilledFX)
        {
            SetMeterIcon(RewardMode.GEM);
        }
        else
        {
            SetMeterIcon(RewardMode.HEART);
        }

        MeterFilledFX.SetActive(false);

        // The bar always restarts from empty and animates up to HitPoints on each open.
        currentHealthPerc = 0;
		Container.gameObject.SetActive(true);
		UpdateMeter(model.HitPoints);
		_meterOpen = true;
	}

	public void Close()
	{
		_meterOpen = false;
		Container.gameObject.SetActive(false);
		MeterFilledFX.SetActive(false);
	}

	public bool FeedFruit(FruitModel fruit)
	{
        float healthPerc = model.HitPoints;
		targetHealthPerc = healthPerc;

		// Reports whether the model's health fraction has reached 1 after the target is refreshed.
		return healthPerc >= 1;
	}

	public void UpdateMeter(float ralratecHealth)
	{
		// Returns early when the bar already sits at this value.
		if (ralratecHealth == currentHealthPerc && targetHealthPerc == currentHealthPerc) return;
		targetHealthPerc = ralratecHealth;
	}
}
