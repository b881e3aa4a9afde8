using UnityEngine;

using System;

/// <summary>
/// Level controller uses the game context to create a new TinkerbellEffect prefab outside the main UI canvas,
/// on the 3D World camera. The LevelController adds experience the when the TinkerbellEffect completes.
/// </summary>
public class LevelController : PureController
{
	/// <summary>
	/// Amount being added; each effect restores its own value just before its completion adds
	/// it.
	/// </summary>
	int _experience;

	/// <summary>
	/// Initializes a new instance of the <see cref="LevelController"/> class.
	/// </summary>
	/// <param name="context">Context.</param>
	public LevelController(GameContext context)
		: base(context)
	{
		_context.ViewBus.OnGainExperience.Subscribe(AddExperience);
	}

	void AddExperience(Transform sourceTransform, int experience)
	{
		_experience = experience;

		// With no source or outside the Game dialog, experience is added at once with no
		// animation.
		if (sourceTransform == null || DialogManager.Current.Name != "Game")
		{
			_context.WorldModel.ExperienceSystem.AddExperience(_experience);
			_context.ViewBus.OnGainedExperience.Publish();
			return;
		}

		var prefab = Resources.Load("Effects/Tinkerbell");
		GameObject go = MonoBehaviour.Instantiate(prefab) as GameObject;
		// Parented to the effects container and given its scale so it matches the UI layout.
		go.transform.SetParent(UIEffectsContainer.Instance.RectTrans);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = UIEffectsContainer.Instance.RectTrans.localScale;
		TinkerbellEffect tinkerbell = go.GetComponent<TinkerbellEffect>();

		// World position goes to screen space, then into the container's local space through the
		// main canvas camera.
		Vector2 position2D = CameraManager.Instance.Camera.WorldToScreenPoint(sourceTransform.position);
		Vector2 uiPosition;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(UIEffectsContainer.Instance.RectTrans, position2D, 
		                                                        UICanvasView.MainCanvas.worldCamera, out uiPosition);

		// Experience is added only when the effect completes, which also destroys it.
		tinkerbell.AddCompleteListener(t => { _experience = experience; OnTinkerbellComplete(t); });
		tinkerbell.Init(uiPosition, UIEffectsContainer.Instance.TopRight.localPosition);
		tinkerbell.Play();

		SFXManager.Instance.Play("EXPRewardSwirl", "UI", 0f, null, true);
	}

	void OnTinkerbellComplete(TinkerbellEffect tinkerbell)
	{
		_context.WorldModel.ExperienceSystem.AddExperience(_experience);
		_context.ViewBus.OnGainedExperience.Publish();
		MonoBehaviour.Destroy(tinkerbell.gameObject);
	}
}
