/*
 * Subscribes to view-bus channels so that each raised event posts a shake event, named after its
 * channel, to the ShakeManager on the same object. At runtime, Init runs BridgeEvents once to
 * subscribe. In the editor, setting the inspector toggle makes OnValidate clear the ShakeManager's
 * event-name list, add a placeholder entry, and rerun BridgeEvents in registration mode before
 * resetting the toggle.
 */
using UnityEngine;
using System;
using Selrivia.Events;

// this class links view events to the ShakeManager

[RequireComponent(typeof(ShakeManager))]
public class ShakeEventBridge : ViewBehaviour {
	[SerializeField]
	ShakeManager _shakeManager;

	/// <summary>
	/// While true, each Bridge call registers the channel instead of subscribing to it.
	/// </summary>
	public bool _pushToAddShakeEvents;

	void BridgeEvents(){
		// full list of events to sync
		Bridge(_viewBus.OnTriedToGrowTreeFromWrongTreasure);
		Bridge			(_viewBus.OnBigBadInitiatedAttack);
		Bridge			(_viewBus.OnTreeRadiatedEnergy);
	}

	protected override void Init(){ BridgeEvents(); }

	void OnValidate() { // happens on both entry of play mode + hot recompile. both are quite handy, except event signature won't be refreshed on hotrecompile
		// Falls back to the required sibling ShakeManager when no reference is assigned.
		if (_shakeManager == null)
			_shakeManager = GetComponent<ShakeManager>();

		if (_pushToAddShakeEvents){
			_shakeManager.Events.EventNames.Clear();
			_shakeManager.Events.EventNames.Add("-- Missing or unset --");

			BridgeEvents();

			// Resetting the toggle lets later validations skip the rebuild and lets Bridge
			// subscribe normally.
			_pushToAddShakeEvents = false;
			Debug.Log("Added events to ShakeEvents (click to select in inspector)", _shakeManager.Events);
		}
	}

	static string GetSignature(object parmFunc){
		return string.Empty;
	}

	static string[] GetSignatureVariations(string signature){
		// Expands a placeholder into one entry per possible value, so "<Mood>" gives every Mood
		// enum name and any other input gives one empty string.
		if (signature == "<Mood>")
			return Enum.GetNames(typeof(Mood));
		else if (signature == "<TileType>")
			return new [] {"Ralratec", "Fruit", "Decoration", "Tree"};
		else
			return new [] { string.Empty };
	}

	static string PrefixParam(string param){
		if (string.IsNullOrEmpty(param))
			return string.Empty;
		
		return "/" + param;
	}

	void PostEvent(string eventName, Transform targetTransform = null){
		_shakeManager.Post(eventName, targetTransform);
	}

	static Func<Mood, string> ReadMood = (Mood mood)=>{
		return "/" + mood.ToString();
	};

	static Func<Tile, string> ReadTileType = (Tile tile)=>{
		// Uses the full type name, so FruitModel in the global namespace yields "/Fruit".
		return "/" + tile.TileModel.GetType().ToString().Replace("Model", string.Empty);
	};

	static Func<Tile, string> ReadTileMood = (Tile tile)=>{
		return "/" + tile.TileModel.Mood.ToString();
	};

	void RegisterEventSignature(IChannel channel, object parmFunc1 = null, object parmFunc2 = null){
	}

	void Bridge (Channel channel){
		if (!_pushToAddShakeEvents)
			channel.Subscribe(()=>{ PostEvent(channel.Name); });
		else
			RegisterEventSignature(channel);
	}

	void Bridge<T>(Channel<T> channel){
		if (!_pushToAddShakeEvents)
			channel.Subscribe((T t)=>{ PostEvent(channel.Name);});
		else
			RegisterEventSignature(channel);
	}

	void Bridge<T, U>(Channel<T,U> channel){
		if (!_pushToAddShakeEvents)
			channel.Subscribe((T t, U u)=>{ PostEvent(channel.Name);});
		else
			RegisterEventSignature(channel);
	}

	/// <summary>
	/// The reader's text is appended to the name, so channel "X" with a reader returning "/y" posts
	/// "X/y".
	/// </summary>
	void Bridge<T>(Channel<T> channel, Func<T,string> read){
		if (!_pushToAddShakeEvents)
			channel.Subscribe((T parm1)=>{ PostEvent(channel.Name + read(parm1));});
		else
			RegisterEventSignature(channel, read);
	}

	void Bridge<T,U>(Channel<T,U> channel, Func<T,string> readParm1, Func<U,string> readParm2){
		if (!_pushToAddShakeEvents)
			channel.Subscribe((T parm1, U parm2)=>{PostEvent(channel.Name + readParm1(parm1) + readParm2(parm2));});
		else
			RegisterEventSignature(channel, readParm1, readParm2);
	}
}
