/*
 * Opens the first loot box received after the component is enabled: it publishes an open request
 * for that box and switches to the "TreasureRecieved" panel.
 */
using UnityEngine;

public class OnLootBoxObtainedAutoOpenAndSetPanel : ViewBehaviour
{
	protected override void Init()
	{

	}

	void OnEnable()
	{
		// Skips subscribing while no context is set, and OnDisable makes the same check before
		// unsubscribing.
		if (_context == null)
		{
			return;
		}

		_eventBus.OnLootBoxReceived.Subscribe(AutoOpenNextReceivedLootBox);
	}

	void OnDisable()
	{
		if (_context == null)
		{
			return;
		}
		_eventBus.OnLootBoxReceived.Unsubscribe(AutoOpenNextReceivedLootBox);
	}

	private void AutoOpenNextReceivedLootBox(LootBoxModel lootBox)
	{
		// Unsubscribes first so that later boxes are not opened on their own until the next
		// OnEnable.
		_eventBus.OnLootBoxReceived.Unsubscribe(AutoOpenNextReceivedLootBox);
		_inputBus.OnOpenLootBox.Publish(lootBox);
		_viewBus.OnChangePanel.Publish("TreasureRecieved", false);
	}
}
