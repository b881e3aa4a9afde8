/*
 * While its state is active, sends the selected event on every frame that the selected bool is
 * true. It never calls Finish, so leaving the state is up to that event's transition.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Hanazuki")]
	public class IfSelected : FsmStateAction 
	{

		[RequiredField]
		[CheckForComponent(typeof(RalratecStateMachineCallbacks))]
		public FsmOwnerDefault ralratecGameObject;

		[RequiredField]
		public FsmBool selected;

		[RequiredField]
		public FsmEvent selectedEvent;

		RalratecStateMachineCallbacks _ralratecCallbacks;
		
		public override void OnEnter() {
			_ralratecCallbacks = ralratecGameObject.GameObject.Value.GetComponent<RalratecStateMachineCallbacks>();
		}

		public override void OnUpdate() {
			if (selected.Value) {
				Fsm.Event(selectedEvent);
			}
		}

	}
}
