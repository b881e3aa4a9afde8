/*
 * Sends an event once an Animator state has played through on a given layer, taking the state name
 * from the FSM's StateName variable each time the state is entered. OnEnter resets tracking,
 * resolves the Animator and copies the name. OnUpdate needs the state to be seen below the
 * normalized-time target before reaching that target or leaving the state counts as done.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("Hanazuki")]
	public class GetStateAndCheckIfCompleted : FsmStateAction 
	{
		
		[RequiredField]
		[CheckForComponent(typeof(Animator))]
		[Tooltip("The target.")]
		public FsmOwnerDefault fsmOwner;
		
		[RequiredField]
		[Tooltip("The layer's index")]
		public FsmInt layerIndex;

        public FsmString stateName;

		[HasFloatSlider(0,10)]
		[Tooltip("Call event after these many loops of the state")]
		public FsmFloat normalizedTime;
		
		[RequiredField]
		public FsmEvent sendEvent;
		
		Animator _animator;
		bool _hasBeenInState = false;

		public override void Reset()
		{  
			layerIndex = 0;
			stateName = null;
			normalizedTime = 1;
           
		}
		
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

            // Overwrites the inspector value on every entry, so the state checked is whatever
            // StateName holds at the moment of entry.
            stateName.Value = Fsm.Variables.GetFsmString("StateName").Value;
		}
		
		public override void OnUpdate()
		{
			AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(layerIndex.Value);
			
			if (stateInfo.IsName(stateName.Value))
			{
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
