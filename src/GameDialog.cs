using System;
using UnityEngine;

public class GameDialog : HanazukiDialog
{
	HeadsUpDisplay.Mode _hemakMode;

	void Awake()
	{
		// This keeps the last requested ralratec mode for GetTargetMode.
		HZPureEventBus.Instance.OnTargetRalratecMode.Subscribe(m => _hemakMode = m);
	}


	// Onboarding code
	public override string InterruptWithOtherDialog()
	{
		// The bracelet prompt is shown only when the player has never answered it, and only after
		// the fixed date.
		if (!GameContext.Instance.WorldModel.HasBracelet.HasValue && DateTime.Now > new DateTime(2017, 10, 1))
		{   
			return "ConnectBracelet";
		}

		if (!GameContext.Instance.WorldModel.HasBeenOnboarded)
		{   
			return "OnboardingIntro";
		}
	
		// assumption here is the big bad can't be there without a third treasure
		if (!GameContext.Instance.WorldModel.HasHadBigBad && GameContext.Instance.WorldModel.BigBads.Count > 0)
		{
		    return "OnboardingBigBad";
		}

		return base.InterruptWithOtherDialog();
	}

	public override void Show(object message)
	{
        base.Show(message);
	}

	protected override HeadsUpDisplay.Mode GetTargetMode()
	{
	    var lockedObject = CameraManager.Instance.LockedOnObject;

		if (lockedObject is RalratecActor)
		{
			var ralratecMode = _hemakMode;
			// Any mode other than the three ralratec modes falls back to feeding while a ralratec is
			// focused.
			if (ralratecMode != HeadsUpDisplay.Mode.RalratecDressing && 
				ralratecMode != HeadsUpDisplay.Mode.RalratecFeeding && 
				ralratecMode != HeadsUpDisplay.Mode.RalratecTalking)
			{
				ralratecMode = HeadsUpDisplay.Mode.RalratecFeeding;
			}	

			return ralratecMode;
		}
		
		if (lockedObject is TreeTile)
		{
			return HeadsUpDisplay.Mode.Tree;
		}
		
		if (lockedObject is ChickenPlantTile)
		{
			return HeadsUpDisplay.Mode.ChickenPlant;
		}

		return HeadsUpDisplay.Mode.Game;
	}

	void Update()
	{
		// Each spawn condition is rechecked every frame, and the Transitioning check keeps
		// ReplaceDialog from throwing.
		if (HeadsUpDisplay.Instance.CurrentMode == HeadsUpDisplay.Mode.Game &&
			!DialogManager.Transitioning &&
			GameContext.Instance.WorldModel.BigBads.Count == 0 &&
			BigBadController.Instance.ShouldShowBigBad &&
			GameContext.Instance.WorldModel.HasThirdTreasure)
		{
			BigBadController.Instance.SpawnBigBad();

			// The first big bad swaps to its onboarding dialog, which also matches the
			// InterruptWithOtherDialog redirect.
			if (!GameContext.Instance.WorldModel.HasHadBigBad)
			{
				DialogManager.ReplaceDialog("OnboardingBigBad");
			}
		}
	}
}
