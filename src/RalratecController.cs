/*
 * Turns the input of giving fruit to a Ralratec into an OnFedFruitToRalratec event on the event
 * bus.
 */
using UnityEngine;

/// <summary>
/// RalratecController.
/// </summary>
public class RalratecController : PureController
{
	public RalratecController (GameContext context) : base (context)
	{
		_inputBus.OnGiveFruitToRalratec.Subscribe(OnFruitGivenToRalratec);
	}

	void OnFruitGivenToRalratec(FruitModel fruit, RalratecModel ralratec)
	{
		_eventBus.OnFedFruitToRalratec.Publish(fruit, ralratec);
	}
}
