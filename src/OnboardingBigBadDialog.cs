using UnityEngine;
using Hazuki;

/// <summary>
/// Onboarding step for the first big bad: GameDialog swaps to it when the first big bad spawns,
/// or redirects to it while one is still there. the guide explains the attack and leaves world
/// input on so the player can defend the tree. When the last big bad is defeated the world has
/// had its big bad, which ends the easy first fight in BigBadController, and the game resumes.
/// </summary>
public class OnboardingBigBadDialog : OnboardingDialog
{
	public override void Show(object message)
	{
		base.Show(message);

		Context.EventBus.OnLastBigBadDefeated.Subscribe(OnBigBadDefeated);
	}

	public override void OnShown()
	{
		OnboardingManager.Instance.SetHanazukiShowing(true);
		OnboardingManager.Instance.ShowText("onboarding_bigbad_1", OnboardingManager.Placement.Left, BigBad2);
	}

	public override void Hide()
	{
		Context.EventBus.OnLastBigBadDefeated.Unsubscribe(OnBigBadDefeated);

		base.Hide();
	}

	void BigBad2()
	{
		OnboardingManager.Instance.ShowText("onboarding_bigbad_2", OnboardingManager.Placement.Left, () => {
			OnboardingManager.Instance.HideAllText();
			OnboardingManager.Instance.SetHanazukiShowing(false);
		});
	}

	void OnBigBadDefeated(BigBadModel bigBad)
	{
		WorldModel.HasHadBigBad = true;
		SaveController.SaveWorldBackup();

		OnboardingManager.Instance.SetHanazukiShowing(true);
		OnboardingManager.Instance.ShowText("onboarding_bigbad_3", OnboardingManager.Placement.Left, () => {
			OnboardingManager.Instance.HideAllText();
			OnboardingManager.Instance.SetHanazukiShowing(false);
			DialogManager.ReplaceDialog("Game");
		});
	}
}
