/*
 * On entering its state, resets the FSM's PetIndex to -1, then sends PetBody when the PetArea
 * variable is exactly "body", and PetHead otherwise.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Hanazuki")]
	public class GetAndTriggerPettingAnimation : FsmStateAction {
		
		[RequiredField]
		[CheckForComponent(typeof(RalratecStateMachineCallbacks))]
		[Tooltip("The Ralratec gameobject")]
		public FsmOwnerDefault ralratecGameObject;
		
		Animator _animator;
		
		RalratecStateMachineCallbacks stateMachineCallbacks;
		
		public override void OnEnter() {
			
			stateMachineCallbacks = ralratecGameObject.GameObject.Value.GetComponent<RalratecStateMachineCallbacks>();
			var animator = stateMachineCallbacks.GetAnimator();
			
			Fsm.Variables.GetFsmInt("PetIndex").Value = -1;
			
			var petArea = Fsm.Variables.GetFsmString("PetArea").Value;
			
			// Any other value, including an empty string or a different casing, goes to PetHead.
			if (petArea == "body")
			{
				Fsm.Event("PetBody");
			}
			else
			{
				Fsm.Event("PetHead");
			}
		}
		
	}
}
