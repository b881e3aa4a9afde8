using UnityEngine;

namespace Hazuki
{
	/// <summary>
	/// Base of the onboarding steps. Each step is a dialog laid over the world that records its
	/// section in the world model, leaves the HUD as the world set it, and on leaving hides its
	/// lines and lifts any input block it asked OnboardingManager for.
	/// </summary>
	public class OnboardingDialog : HanazukiDialog
	{
		/// <summary>
		/// The WorldModel.OnboardingSection this step stands for.
		/// </summary>
		[SerializeField]
		private int _section;

		protected GameContext Context
		{
			get { return GameContext.Instance; }
		}

		protected WorldModel WorldModel
		{
			get { return Context.WorldModel; }
		}

		public override void Show(object message)
		{
			WorldModel.OnboardingSection = _section;
			base.Show(message);
		}

		public override void Hide()
		{
			OnboardingManager.Instance.HideAllText();
			base.Hide();
		}

		public override void OnHidden()
		{
			base.OnHidden();
			OnboardingManager.Instance.EnableInput();
		}

		/// <summary>
		/// The step overlays the world, so the HUD keeps its current (or pending) mode.
		/// </summary>
		protected override HeadsUpDisplay.Mode GetTargetMode()
		{
			return HeadsUpDisplay.Instance.CurrentMode;
		}
	}
}
