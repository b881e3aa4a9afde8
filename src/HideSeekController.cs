using UnityEngine;

using System;

/// <summary>
/// Hide and seek controller. Driven by <see cref="HideSeekModel"/>.
/// </summary>
public class HideSeekController : PureController
{
	/// <summary>
	/// Initializes a new instance of the <see cref="HideSeekController"/> class.
	/// </summary>
	/// <param name="context">Context.</param>
	public HideSeekController(GameContext context)
		: base(context)
	{
		// Tapping forwards to the model itself, which holds the hide and seek state.
		_inputBus.OnHideSeekTapped.Subscribe(OnHideSeekTapped);
		_eventBus.OnHideAndSeekPrize.Subscribe(ClaimHideSeekPrize);
	}

	/// <summary>
	/// Raises the hide seek tapped event.
	/// </summary>
	private void OnHideSeekTapped(HideSeekModel model)
	{
		model.OnTapped();
	}

	/// <summary>
	/// Claims the tapped hide seek prize.
	/// </summary>
	private void ClaimHideSeekPrize()
	{
		Debug.Log("---- TODO claim hide and seek prize");
	}
}
