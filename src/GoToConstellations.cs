/*
 * On click, switches the view from the world to the constellations through ConstellationManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GoToConstellations : MonoBehaviour, IPointerClickHandler {
    [SerializeField] private float _transitionTime = 2.0f;

    public void OnPointerClick(PointerEventData eventData) {
		ConstellationManager.Instance.WorldToConstellation();
	}

}
