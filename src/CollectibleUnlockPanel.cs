using UnityEngine;

public class CollectibleUnlockPanel : ConstellationPanel
{
	public UnityEngine.UI.Image DismissButtonBackingImage;

	private RalratecActor mRalratec;
	private bool mOutfitUnlocked;

	public CollectibleUnlockPanel()
	{
	}

	public override void Initialize()
	{
	}

	/// <summary>
	/// Removes constellations and returns to Game before focusing, so the focus lands in the game
	/// view.
	/// </summary>
	public void Dismiss()
	{
		GameContext.Instance.EventBus.OnRemoveConstellations.Publish();
		GameContext.Instance.ViewBus.OnChangePanel.PublishIfValid("Game", false);
		
        if (mOutfitUnlocked && mRalratec != null)
		{
            // Tapping the ralratec only follows a successful focus; otherwise it is logged and
            // skipped.
            if (!GameContext.Instance.ViewBus.OnFocusRalratec.PublishIfValid(mRalratec))
            {
                Debug.LogWarning("Warning: Unable to focus on ralratec after unlock: " + mRalratec.Mood.ToString());
            }
            else
            {
                GameContext.Instance.InputBus.OnTapRalratec.Publish(mRalratec.RalratecModel);
            }
		}
	}

    void OnMoodChange(Mood mood)
	{
		DismissButtonBackingImage.color = MoodColors.GetColor(mood);
	}

    /// <summary>
    /// value and ralratec are stored together; Dismiss needs both a true flag and a non-null ralratec.
    /// </summary>
    void OnOutfitUnlocked(bool value, RalratecActor ralratec)
	{
		DismissButtonBackingImage.color = MoodColors.GetColor(ralratec.Mood);

		mOutfitUnlocked = value;
		mRalratec = ralratec;
	}
}
