/*
 * Per-mood ralratec state: location, outfit, hint data and hit points kept within 0..1. The model
 * registers with TimeKeeper when built. PassTime decays its hit points exponentially and then
 * publishes a meter change for its mood.
 */
using System;

public class RalratecModel : ITimeTracking
{
    public ScheduledEvent<RalratecModel, FruitModel> CurrentBuildTimer { get; set; }

    public RalratecModel() {
        TimeKeeper.Register(this);
    }

    /// <summary>
    /// True while a build timer is set.
    /// </summary>
    public bool IsBuilding { get { return CurrentBuildTimer != null; } }
    public Mood Mood { get; set; }
    public GroundModel Ground { get; set; }
    public GroundModel InitialGround { get; set; }
    public HintUIRalratecLogic.RalratecLogicData LogicData { get; set; }
    public DateTime LastPlayedHideSeek { get; set; }
    public string OutfitID { get; set; }
    public bool DailyReward { get; set; }

    public RalratecModel(Mood mood, GroundModel ground) {
        Mood = mood;
        Ground = ground;
        InitialGround = ground;
        TimeKeeper.Register(this);
    }

    public float HitPoints { get; set; }

    public void AdjustHitPoints(float value) { 
        HitPoints = UnityEngine.Mathf.Clamp01(HitPoints + value);
    }

    public void PassTime(TimeSpan time) {
        float minutes = (float)time.TotalMinutes / GameContext.Instance.Constants.RalratecHappinessTick;
        // Splits elapsed minutes into RalratecHappinessTick units and multiplies by e^-decay for
        // each unit. For example, decay 1 over one tick turns 0.5 into about 0.18.
        HitPoints *= UnityEngine.Mathf.Pow((float)Math.E, -GameConstants.Instance.RalratecHappinessDecay * minutes);
        HitPoints = UnityEngine.Mathf.Clamp01(HitPoints);
        if (GameContext.Instance != null)
        {
            GameContext.Instance.EventBus.OnRalratecMeterChange.Publish(Mood, 0);
        }
    }
}
