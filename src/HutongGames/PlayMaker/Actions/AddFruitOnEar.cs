/*
 * PlayMaker action that, on entering its state, gets the callbacks component from the chosen
 * Ralratec object and asks it to add a fruit of the chosen mood to its ear.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Hanazuki")]
	[Tooltip("Adds a fruit on the ear of the Ralratec.")]
	public class AddFruitOnEar : FsmStateAction {
		
		
		[RequiredField]
		[CheckForComponent(typeof(RalratecStateMachineCallbacks))]
		[Tooltip("The Ralratec gameobject")]
		public FsmOwnerDefault ralratecGameObject;
		
		[RequiredField]
		[ObjectType (typeof(Mood))]
		[Tooltip("The fruit mood")]
		public FsmEnum fruitMood;
		
		public override void OnEnter() {
			
			var stateMachineCallbacks = ralratecGameObject.GameObject.Value.GetComponent<RalratecStateMachineCallbacks>();
			stateMachineCallbacks.AddFruitOnEar((Mood)fruitMood.Value);
			
		}
	}
}
