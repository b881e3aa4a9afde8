/*
 * Tree tile model whose HitPoints stay within 0..1. It registers with TimeKeeper when built,
 * decays its hit points exponentially as time passes, and publishes OnFoliageChange after each
 * change.
 */
using System;

public class TreeModel : TileModel, ITimeTracking {

	public TreeModel() { TimeKeeper.Register(this); }
	public TreeModel(Mood mood, IParent parent) : base(mood, parent) { TimeKeeper.Register(this); }

    public int Level { get; set; }
    public bool DailyReward { get; set; }

    public float HitPoints {
        get;
        set;
    }

    public void AdjustHitPoints(float value) {
        HitPoints = UnityEngine.Mathf.Clamp01(HitPoints + value);
        if (GameContext.Instance != null)
        {
            GameContext.Instance.EventBus.OnFoliageChange.Publish(Mood);
        }
    }

    public void PassTime(TimeSpan time) {
        float minutes = (float)time.TotalMinutes / GameContext.Instance.Constants.TreeHappinessTick;
        // Each TreeHappinessTick of elapsed time multiplies hit points by e^-decay. With decay 0.5
        // over two ticks, 0.8 becomes 0.8 × e^-1, about 0.29.
        HitPoints *= UnityEngine.Mathf.Pow((float)Math.E, -GameConstants.Instance.TreeHappinessDecay * minutes);
        HitPoints = UnityEngine.Mathf.Clamp01(HitPoints);
        if(GameContext.Instance != null)
        {
            GameContext.Instance.EventBus.OnFoliageChange.Publish(Mood);
        }
    }
}
