/*
 * On entering its state, reads the FSM's Cheer bool: if it is set, clears it and sends the cheer
 * event, otherwise sends the no-cheer event.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Hanazuki")]
	public class CheerAnimation : FsmStateAction {
		
		[RequiredField]
		public FsmEvent _noCheerEvent;
		[RequiredField]
		public FsmEvent _cheerEvent;
		
		
		public override void OnEnter() {
			var cheer = Fsm.GetFsmBool("Cheer").Value;
			
			
			if (cheer)
			{
				Fsm.GetFsmBool("Cheer").Value = false;
				Fsm.Event(_cheerEvent);
			}
			else
			{
				Fsm.Event(_noCheerEvent);
			}
			
		}
    }
}
