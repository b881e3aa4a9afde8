/*
 * Watches one Animator layer each frame and sends an event once a named state has played through.
 * OnEnter clears the tracking flag, resolves the Animator, and finishes early if the target or the
 * component is missing. OnUpdate counts the state as played only after it has been seen below the
 * normalized-time target and then either reaches that target or is left.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("Hanazuki")]
	public class GetAnimatorHasPlayedState : FsmStateAction {
		
		[RequiredField]
		[CheckForComponent(typeof(Animator))]
		[Tooltip("The target.")]
		public FsmOwnerDefault fsmOwner;
		
		[RequiredField]
		[Tooltip("The layer's index")]
		public FsmInt layerIndex;
		
		[RequiredField]
		[Tooltip("The state in which to call the event")]
		public FsmString stateName;
		
		[HasFloatSlider(0,10)]
		[Tooltip("Call event after these many loops of the state")]
		public FsmFloat normalizedTime;
		
		[RequiredField]
		public FsmEvent sendEvent;
		
		Animator _animator;
		/// <summary>
		/// Set only while the state runs below the target time, so a state already past the target
		/// when tracking starts never triggers the event.
		/// </summary>
		bool _hasBeenInState = false;

		public override void Reset()
		{  
			layerIndex = 0;
			stateName = null;
			normalizedTime = 1;
		}
		
		// Code that runs on entering the state.
		public override void OnEnter()
		{
			_hasBeenInState = false;
			
			GameObject go = Fsm.GetOwnerDefaultTarget(fsmOwner);
			if (go == null)
			{
				Finish();
				return;
			}
			
			_animator = go.GetComponent<Animator>();
			if (_animator == null)
			{
				Finish();
				return;
			}
		}
		// Code that runs every frame.
		public override void OnUpdate()
		{
			AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(layerIndex.Value);
			
			if (stateInfo.IsName(stateName.Value))
			{
				// With the default target of 1, a frame at 0.4 marks the state as seen and a later
				// frame at 1.0 sends the event. Targets above 1 count loops.
				if (stateInfo.normalizedTime >= normalizedTime.Value)
				{
					if (_hasBeenInState)
					{
						Fsm.Event(sendEvent);
						Finish();
					}
				}
				else
				{
					_hasBeenInState = true;
				}
			}
			else
			{
				//if we get here, we're already out of the animation
				if (_hasBeenInState)
				{
					Fsm.Event(sendEvent);
					Finish();
				}
			}
		}
	}
}
