using System.Collections;
using UnityEngine;
using Hazuki;

/// <summary>
/// First onboarding step, reached through GameDialog's redirect on a world not yet onboarded:
/// world input is blocked while the guide and the Little Dreamer introduce themselves, then the
/// mood panel opens. Confirming a mood there gives the first treasure, and MoodConfirmButton
/// replaces this dialog with "TreasureRecieved", whose tap leads on to "OnboardingTreasure".
/// </summary>
public class OnboardingIntroDialog : OnboardingDialog
{
	[SerializeField]
	private GameObject _moodPanel;

	[SerializeField]
	private MoodConfirmButton _moodConfirmButton;

	[SerializeField]
	private float _delay = 1f;

	public override void Show(object message)
	{
		// The panel waits for the introduction lines.
		_moodPanel.SetActive(false);

		base.Show(message);

		OnboardingManager.Instance.DisableInput();
		Context.EventBus.OnOnboardingIntroStart.Publish();
	}

	public override void OnShown()
	{
		OnboardingManager.Instance.SetHanazukiShowing(true);
		StartCoroutine(LittleDreamer1());
	}

	public override void Hide()
	{
		Context.EventBus.OnOnboardingIntroComplete.Publish();

		base.Hide();
	}

	IEnumerator LittleDreamer1()
	{
		yield return new WaitForSeconds(_delay);

		OnboardingManager.Instance.ShowText("onboarding_littledreamer_1", OnboardingManager.Placement.Left, LittleDreamer2);
	}

	void LittleDreamer2()
	{
		OnboardingManager.Instance.ShowText("onboarding_littledreamer_2", OnboardingManager.Placement.Left, LittleDreamer3);
	}

	void LittleDreamer3()
	{
		OnboardingManager.Instance.ShowText("onboarding_littledreamer_3", OnboardingManager.Placement.Left, LittleDreamer4);
	}

	void LittleDreamer4()
	{
		OnboardingManager.Instance.ShowText("onboarding_littledreamer_4", OnboardingManager.Placement.Left, LittleDreamer5);
	}

	void LittleDreamer5()
	{
		OnboardingManager.Instance.ShowText("onboarding_littledreamer_5", OnboardingManager.Placement.Left, LittleDreamer6);
	}

	/// <summary>
	/// The mood prompt sits in the centre, where MoodConfirmButton also puts its feedback when a
	/// mood is refused.
	/// </summary>
	void LittleDreamer6()
	{
		_moodConfirmButton.SetGivesTreasure(true);
		_moodPanel.SetActive(true);
		OnboardingManager.Instance.ShowText("onboarding_littledreamer_6", OnboardingManager.Placement.Center, OnboardingManager.Instance.HideAllText);
	}
}
