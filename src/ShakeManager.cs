/*
 * Groups the configured shake events by name when the component wakes. Post plays every shake
 * registered under a name on the required CameraShaker, and a name with no shakes does nothing.
 * Events must be filled in before Awake, since the lookup is built only then.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(CameraShaker))]
public class ShakeManager : MonoBehaviour {
	
	[SerializeField]
	private ShakeEvents _effectEvents;

	private Dictionary<string, List<ShakeEvent>> _eventDictionary;
	private CameraShaker _cameraShaker;

	public ShakeEvents Events {
		get {
			return _effectEvents;
		}
	}

	void Awake () {
		_cameraShaker = GetComponent<CameraShaker>();

		_eventDictionary = new Dictionary<string, List<ShakeEvent>>();
		
		foreach(ShakeEvent shakeEvent in _effectEvents.Events){
			// Several entries can share a name, and all of them then play together on Post.
			if(!_eventDictionary.ContainsKey(shakeEvent._eventName)){
				_eventDictionary.Add(shakeEvent._eventName, new List<ShakeEvent>());
			}

			_eventDictionary[shakeEvent._eventName].Add(shakeEvent);
		}
	}

	public void Post(string eventName, Transform targetTransform){
		
		List<ShakeEvent> events = null;
		
		if(_eventDictionary.TryGetValue(eventName, out events)){
			// Every shake for the name is started at once, in configuration order.
			for(int i=0; i < events.Count; i++){
				ShakeEvent evt = events[i];
				_cameraShaker.ShakeCamera(evt._shakeCurve, evt._duration, evt._scaleModifier);
			}
		}
	}
}
