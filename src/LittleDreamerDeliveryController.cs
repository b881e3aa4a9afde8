/*
 * Passes TreasureDrop and DeliveryComplete calls on to the assigned DeliveryLittleDreamer's
 * matching handlers.
 */
using UnityEngine;

public class LittleDreamerDeliveryController : MonoBehaviour 
{
	public DeliveryLittleDreamer LittleDreamer;

	public void TreasureDrop()
	{
		LittleDreamer.OnTreasureDrop();
	}

	public void DeliveryComplete()
	{
		LittleDreamer.OnDeliveryComplete();
	}
}
