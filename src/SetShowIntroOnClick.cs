using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Clicking this element turns off the intro flag on the shared world model; it does nothing else.
/// </summary>
public class SetShowIntroOnClick : ViewBehaviour, IPointerClickHandler {
	
	//Called by the view cotrol subsystem, after all ViewBehaviours are added to the game
	protected override void Init(){
	}

	public void OnPointerClick(PointerEventData eventData){
		_worldModel.ShowIntro = false;

		return;
	}
}
