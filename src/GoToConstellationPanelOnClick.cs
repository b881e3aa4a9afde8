/*
 * On click, publishes the constellations-enter event on the game event bus.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GoToConstellationPanelOnClick : MonoBehaviour, IPointerClickHandler {
	public void OnPointerClick(PointerEventData eventData) {
		GameContext.Instance.EventBus.OnConstellationsEnter.Publish();
	}
}
