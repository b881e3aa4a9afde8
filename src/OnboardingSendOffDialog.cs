using System.Collections;
using UnityEngine;
using Hazuki;

/// <summary>
/// Last onboarding step, reached from the constellation panel's return to the world: the guide
/// points at the Little Dreamer timer, then the world is marked onboarded, saved, and the game
/// starts. LittleDreamerTimer3 is the later reminder to tap the Little Dreamer once it is back.
/// </summary>
public class OnboardingSendOffDialog : OnboardingDialog
{
	const string LITTLE_DREAMER_TIMER_3 = "onboarding_littledreamer_timer_3";

	[SerializeField]
	private float _delay = 1f;

	public override void Show(object message)
	{
		base.Show(message);

		OnboardingManager.Instance.DisableInput();
	}

	public override void OnShown()
	{
		OnboardingManager.Instance.SetHanazukiShowing(true);
		StartCoroutine(LittleDreamerTimer1());
	}

	IEnumerator LittleDreamerTimer1()
	{
		yield return new WaitForSeconds(_delay);

		OnboardingManager.Instance.ShowText("onboarding_littledreamer_timer_1", OnboardingManager.Placement.Left, LittleDreamerTimer2);
	}

	void LittleDreamerTimer2()
	{
		OnboardingManager.Instance.ShowText("onboarding_littledreamer_timer_2", OnboardingManager.Placement.Left, SendOff);
	}

	/// <summary>
	/// Saved at once, since a world found not onboarded at start is thrown away.
	/// </summary>
	void SendOff()
	{
		OnboardingManager.Instance.HideAllText();
		OnboardingManager.Instance.SetHanazukiShowing(false);

		WorldModel.HasBeenOnboarded = true;
		LocalyticsManager.TagCompletedOnboarding();
		SaveController.SaveWorldBackup();

		// The tree kept the camera locked while the world was not onboarded; released here, the
		// Game dialog finds nothing locked and the HUD goes to Game mode.
		CameraManager.Instance.UnlockCamera();
		DialogManager.ReplaceDialog("Game");
	}

	/// <summary>
	/// Called each time the HUD enters game mode, or the Little Dreamer appears, while the
	/// third treasure is still to come: tells the player to tap the Little Dreamer. It waits while
	/// another line is showing, and the same line is not restarted.
	/// </summary>
	public static void LittleDreamerTimer3()
	{
		if (OnboardingManager.Instance.CurrentText != null)
		{
			return;
		}

		OnboardingManager.Instance.SetHanazukiShowing(true);
		OnboardingManager.Instance.ShowText(LITTLE_DREAMER_TIMER_3, OnboardingManager.Placement.Left, () => {
			OnboardingManager.Instance.HideAllText();
			OnboardingManager.Instance.SetHanazukiShowing(false);
		});
	}
}
