/*
 * PlayMaker actions that post Fabric audio events by name. The play, stop, pause and unpause
 * actions post once and finish at once. The pitch and volume actions post a starting value on
 * entry and, when everyFrame is set, add a change on each update, either per frame or scaled by
 * elapsed seconds. Every post in these classes is guarded by Fabric.EventManager.IsInitialised, so
 * with no event manager the one-shot actions finish without sound. The pitch and volume actions
 * keep the running value, the resolved target object and the last real-time stamp in private
 * fields from OnEnter through OnUpdate.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// This will send a play event for the specified Event Name
	/// </summary>
	[ActionCategory("Fabric"), Tooltip("This will send a play event with the eventName specified.")]
	public class SendFabricPlayEvent : FsmStateAction
	{
		[RequiredField, Tooltip("The event name to send.")]
		public FsmString eventName;
		
		
		/// <summary>
		/// Called by PlayMaker when the action is added or reset; the name starts empty, so one
		/// must be entered before the event can target anything.
		/// </summary>
		public override void Reset()
		{
			eventName = string.Empty;
		}
		
		public override void OnEnter()
		{
			// With no Fabric EventManager, Instance is never touched and nothing is posted.
			if (Fabric.EventManager.IsInitialised()) {
				Fabric.EventManager.Instance.PostEvent(eventName.Value, Fabric.EventAction.PlaySound); 
			}
			// Finish runs whether or not the event was posted, so the state never waits on this
			// action.
			Finish();
		}
	}
	
	/// <summary>
	/// This will send a stop event for the specified Event Name
	/// </summary>
	[ActionCategory("Fabric"), Tooltip("This will send a stop event with the eventName specified.")]
	public class SendFabricStopEvent : FsmStateAction
	{	
		[RequiredField, Tooltip("The event name to send.")]
		public FsmString eventName;
		
		public override void Reset()
		{
			eventName = string.Empty;
		}
		
		public override void OnEnter()
		{
			// Same guard-then-finish order as the play action; only the EventAction differs.
			if (Fabric.EventManager.IsInitialised()) {
				Fabric.EventManager.Instance.PostEvent(eventName.Value, Fabric.EventAction.StopSound);	
			}
			Finish();
		}
	}	
	
	/// <summary>
	/// This will send a pause event for the specified Event Name
	/// </summary>
	[ActionCategory("Fabric"), Tooltip("This will send a pause event with the eventName specified.")]
	public class SendFabricPauseEvent : FsmStateAction
	{	
		[RequiredField, Tooltip("The event name to send.")]
		public FsmString eventName;
		
		public override void Reset()
		{
			eventName = string.Empty;
		}
		
		public override void OnEnter()
		{
			if (Fabric.EventManager.IsInitialised()) {
				Fabric.EventManager.Instance.PostEvent(eventName.Value, Fabric.EventAction.PauseSound);
			}			
			Finish();
		}
	}	
	
	/// <summary>
	/// This will send an unpause event for the specified Event Name
	/// </summary>
	[ActionCategory("Fabric"), Tooltip("This will send an unpause event with the eventName specified.")]
	public class SendFabricUnpauseEvent : FsmStateAction
	{	
		[RequiredField, Tooltip("The event name to send.")]
		public FsmString eventName;
		
		public override void Reset()
		{
			eventName = string.Empty;
		}
		
		public override void OnEnter()
		{
			if (Fabric.EventManager.IsInitialised()) {
				Fabric.EventManager.Instance.PostEvent(eventName.Value, Fabric.EventAction.UnpauseSound);	
			}
			Finish();
		}
	}	
	
	
	/// <summary>
	/// Changes the pitch for the eventName
	/// </summary>
	[ActionCategory("Fabric"), Tooltip("Set Pitch for a Fabric Event.")]
	public class SetFabricPitch : FsmStateAction
	{	
		/// <summary>
		/// Owner default: either the FSM's own GameObject or one chosen in the inspector, resolved
		/// in OnEnter.
		/// </summary>
		[Tooltip("The object the event should trigger from.")]
		public FsmOwnerDefault gameObject;
		
        [RequiredField, Tooltip("The event name to send.")]
		public FsmString eventName;
		
        [HasFloatSlider(0, 2), RequiredField, Tooltip("The pitch to set for the event.")]
		public FsmFloat initialPitch;
		
        [HasFloatSlider(-1, 1), RequiredField, Tooltip("The pitch transition for the event.")]
		public FsmFloat pitchTransition;
		
		[Tooltip("If this action should execute for every frame.")]
		public FsmBool everyFrame;

        [Tooltip("If the pitch should transition over a second")]
        public FsmBool perSecond;
        [Tooltip("Ignore TimeScale. Useful if the game is paused.")]
        public FsmBool realTime;

        /// <summary>
        /// Target resolved once in OnEnter and reused by every OnUpdate; it stays null if Fabric
        /// was not initialised on entry.
        /// </summary>
        GameObject go;
        /// <summary>
        /// Running pitch: starts at initialPitch and adds the transition on each update with no
        /// clamping to the slider range, e.g. initial 1 and transition 0.1 per frame reach 1.5
        /// after five updates.
        /// </summary>
        float currentPitch;
        /// <summary>
        /// Real-time stamp of the previous step, read only when both perSecond and realTime are
        /// set.
        /// </summary>
        float lastUpdateTime;

		public override void Reset()
		{
			gameObject = null;
			eventName = string.Empty;
			initialPitch = 1.0f;
			pitchTransition = 0.0f;
			everyFrame = false;
            perSecond = false;
            // OnEnter overwrites this with initialPitch whenever Fabric is initialised on entry.
            currentPitch = 1.0f;
		}
		
		public override void OnEnter()
		{	
			if (Fabric.EventManager.IsInitialised()){
                // Stamped on entry so the first real-time update measures the time since the state
                // began.
                lastUpdateTime = FsmTime.RealtimeSinceStartup;
				currentPitch = initialPitch.Value;
				go = Fsm.GetOwnerDefaultTarget(gameObject);
				// Passing go applies the pitch to the event on that object.
				Fabric.EventManager.Instance.PostEvent(eventName.Value, Fabric.EventAction.SetPitch, currentPitch, go);
			}
			// Without everyFrame the action finishes after this single post and gets no updates;
			// with it, the action stays active until the state exits or Fabric is gone.
			if (!everyFrame.Value) {
				Finish();
			}
		}
		
		public override void OnUpdate()
		{
			if (Fabric.EventManager.IsInitialised()) {
                // Unscaled, the full transition is added every frame; with perSecond it is
                // multiplied by elapsed seconds, e.g. 0.5 per second at 60 fps adds about 0.0083
                // per frame.
                float pitchChange = pitchTransition.Value;

                if (perSecond.Value)
                {
                    if (realTime.Value)
                    {
                        // Real time ignores Time.timeScale, so the change keeps running while the
                        // game is paused with timeScale 0.
                        float currentTime = FsmTime.RealtimeSinceStartup;
                        float deltaTime = (currentTime - lastUpdateTime);
                        pitchChange *= deltaTime;

                        lastUpdateTime = currentTime;
                    }
                    else
                    {
                        // Scaled frame time: with timeScale 0 the change is zero and the pitch
                        // holds.
                        pitchChange *= Time.deltaTime;
                    }
                }

                currentPitch += pitchChange;

                Fabric.EventManager.Instance.PostEvent(eventName.Value, Fabric.EventAction.SetPitch, currentPitch, go);
			} else {
				// If Fabric is no longer initialised, the action finishes instead of posting.
				Finish();
			}
		}
	}	
	
		/// <summary>
	/// Changes the volume for the eventName
	/// </summary>
	[ActionCategory("Fabric"), Tooltip("Set Volume for a Fabric Event.")]
	public class SetFabricVolume : FsmStateAction
	{	
		[Tooltip("The object the event should trigger from.")]
		public FsmOwnerDefault gameObject;
		
        [RequiredField, Tooltip("The event name to send.")]
		public FsmString eventName;
		
        [HasFloatSlider(0, 1), RequiredField, Tooltip("The volume to set for the event.")]
		public FsmFloat initialVolume;
		
        [HasFloatSlider(-1, 1), RequiredField, Tooltip("The volume transition for the event.")]
		public FsmFloat volumeTransition;
		
		[Tooltip("If this action should execute for every frame.")]
		public FsmBool everyFrame;

        [Tooltip("If the pitch should transition over a second")]
        public FsmBool perSecond;
        [Tooltip("Ignore TimeScale. Useful if the game is paused.")]
        public FsmBool realTime;

        GameObject go;
        /// <summary>
        /// Running volume, accumulated the same way as the pitch action's; this code does not clamp
        /// it to the 0–1 slider range.
        /// </summary>
        float currentVolume;
        float lastUpdateTime;

		public override void Reset()
		{
			gameObject = null;
			eventName = string.Empty;
			initialVolume = 1.0f;
			volumeTransition = 0.0f;
			everyFrame = false;
            perSecond = false;
		}
		
		public override void OnEnter()
		{	
			if (Fabric.EventManager.IsInitialised()){
                // Stamped on entry for the same reason as in the pitch action.
                lastUpdateTime = FsmTime.RealtimeSinceStartup;
				currentVolume = initialVolume.Value;
				go = Fsm.GetOwnerDefaultTarget(gameObject);
				Fabric.EventManager.Instance.PostEvent(eventName.Value, Fabric.EventAction.SetVolume, currentVolume, go);
			}
			if (!everyFrame.Value) {
				Finish();
			}
		}
		
		public override void OnUpdate()
		{
			if (Fabric.EventManager.IsInitialised()) {
                // Same scaling rules as the pitch action: raw per update, or multiplied by elapsed
                // real or scaled seconds when perSecond is set.
                float volumeChange = volumeTransition.Value;

                if (perSecond.Value)
                {
                    if (realTime.Value)
                    {
                        float currentTime = FsmTime.RealtimeSinceStartup;
                        float deltaTime = (currentTime - lastUpdateTime);
                        volumeChange *= deltaTime;

                        lastUpdateTime = currentTime;
                    }
                    else
                    {
                        volumeChange *= Time.deltaTime;
                    }
                }

                currentVolume += volumeChange;

                // Posted on every update, even when the change is zero.
                Fabric.EventManager.Instance.PostEvent(eventName.Value, Fabric.EventAction.SetVolume, currentVolume, go);
			} else {
				Finish();
			}
		}
	}
}
