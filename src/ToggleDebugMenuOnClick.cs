/*
 * Destroys its own GameObject as soon as it wakes, so it does not stay in the scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ToggleDebugMenuOnClick : MonoBehaviour, IPointerClickHandler {
	private DebugTools _debugWindow = null;

	void Awake () {
		Destroy(gameObject);
	}

	public void OnPointerClick(PointerEventData eventData){
	}
	

}
