/*
 * Turns pointer input on the constellation screen into event bus messages. Pressing and releasing
 * on the same ConstellationMap collider selects that constellation, and drags larger than a small
 * threshold are published as deltas. Hits are found by raycasting from CameraUI into the 3D
 * physics scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ConstellationMapPanel : ViewBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler {

	public Camera CameraUI;

	private ConstellationMap mConstellation;
	private float mDragThreshold;
	private bool mTouchStart;
	
	protected override void Init () {
		// 0.025% of the screen width, for example 0.27 px on a 1080-wide screen.
		mDragThreshold = Screen.width * 0.00025f;
	}
	
	public void OnPointerDown( PointerEventData eventData) {
		mTouchStart = true;
		mConstellation = GetHitComponent<ConstellationMap>(eventData.position);
		_eventBus.OnConstellationScreenTouch.Publish(eventData.position);
	}
	
	public void OnPointerUp (PointerEventData eventData) {
		mTouchStart = false;
		
		ConstellationMap constellationButton = GetHitComponent<ConstellationMap>(eventData.position);
		
		// Any drag in between clears mConstellation, so a release selects only when the pointer
		// did not drag.
		if(mConstellation != null && mConstellation == constellationButton) {
			Debug.Log("Constellation Clicked and released on: " + mConstellation.Info.name);
			_eventBus.OnConstellationSelect.Publish(mConstellation.Info.name);
			_viewBus.OnConstellationSelection.Publish(mConstellation.Info.name, mConstellation.Info.mood);
		}
		
		// The release delta is published whether or not anything was selected.
		_eventBus.OnConstellationScreenRelease.Publish(eventData.delta);
	}

	public void OnDrag( PointerEventData eventData) {
		if(mTouchStart) {
			if(mConstellation != null) {
				mConstellation = null;
			}
			// Filter out drag events that are too small
			if(eventData.delta.magnitude >= mDragThreshold) {
				_eventBus.OnConstellationScreenDrag.Publish(eventData.delta);
			}
		}
	}
	
	public void OnButtonWorld() {
		_viewBus.OnChangePanel.PublishIfValid("Game", false);
		_viewBus.OnSetContextualMenu.PublishIfValid(ContextualMenuType.World);
		_eventBus.OnRemoveConstellations.Publish();  
	}

	/// <summary>
	/// Returns default (null for components) when nothing is hit, and also when the hit object has
	/// no T.
	/// </summary>
	T GetHitComponent<T>(Vector3 position) {
		RaycastHit hit = GetRaycastHit(position);
		
		if (hit.collider != null) {
			return hit.transform.GetComponent<T>();
		}
		
		return default(T);
	}
	
	RaycastHit GetRaycastHit(Vector3 position) {

		RaycastHit hit = new RaycastHit();
		Ray ray = CameraUI.ScreenPointToRay(position);
		
		Debug.DrawRay(position, CameraUI.transform.forward, Color.red);

		// The ray's length is limited to the camera's far clip plane.
		if (Physics.Raycast(ray, out hit, CameraUI.farClipPlane)) {
			return hit;
		}
		
		return hit;
	}
	
}
