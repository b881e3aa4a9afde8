/*
 * PlayMaker action that posts any Fabric EventAction by name, sending the pitch value for
 * SetPitch, the volume value for SetVolume and no value otherwise. With everyFrame, it posts again
 * on every update.
 */
using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// This will send any Fabric Event over 
/// </summary>
[ActionCategory("Fabric")]
public class SendFabricEvent : FsmStateAction
{
	[UnityEngine.Tooltip("The type of event to send")]
	public Fabric.EventAction eventType;

	[UnityEngine.Tooltip("The event name to send.")]
	public FsmString eventName;
	
    [HasFloatSlider(0, 1)]
	[UnityEngine.Tooltip("The volume for the event")]
	public FsmFloat volume;

    [HasFloatSlider(0, 2)]
	[UnityEngine.Tooltip("The pitch for the event")]
	public FsmFloat pitch;
	
	[UnityEngine.Tooltip("Fire event every frame")]
	public FsmBool everyFrame;
	
	public override void Reset()
	{
		eventName = string.Empty;
		eventType = Fabric.EventAction.PlaySound;
		volume = 1.0f;
		pitch = 1.0f;
		everyFrame = false;
	}

    public override void OnEnter()
    {
		if (Fabric.EventManager.IsInitialised()) {
			doEvent();
		}

		// Without everyFrame the action finishes after one post and OnUpdate is not run.
		if (!everyFrame.Value) {
			Finish();
		}
    }

    public override void OnUpdate()
    {
		doEvent ();
    }

    void doEvent()
    {
		// Only SetPitch and SetVolume use the float overload; for every other action, the volume
		// and pitch fields are ignored.
		switch (eventType) {
		case Fabric.EventAction.SetPitch:
				Fabric.EventManager.Instance.PostEvent(eventName.Value, eventType, pitch.Value);
				break;
		case Fabric.EventAction.SetVolume:
				Fabric.EventManager.Instance.PostEvent(eventName.Value, eventType, volume.Value);
				break;
		default:
			Fabric.EventManager.Instance.PostEvent(eventName.Value, eventType);
			break;
		}
    }
}
