/*
 * On entering its state, picks a random petting index that differs from the one in the FSM
 * variable PetIndex and saves it back. It then stores the base trigger plus that index in
 * StateName and fires that trigger on the owner's Animator.
 */
using HutongGames.PlayMaker;

[ActionCategory("Hanazuki")]
public class SelectRandomPettingIdle : FsmStateAction {

	[RequiredField]
	public FsmInt maxIndex;
	
	[RequiredField]
	[CheckForComponent(typeof(RalratecStateMachineCallbacks))]
	[Tooltip("The Ralratec gameobject")]
	public FsmOwnerDefault ralratecGameObject;

	[RequiredField]
	[Tooltip("The base trigger name")]
	public FsmString baseTrigger;

	private RalratecStateMachineCallbacks stateMachineCallbacks;

	public override void OnEnter() {
		stateMachineCallbacks = ralratecGameObject.GameObject.Value.GetComponent<RalratecStateMachineCallbacks> ();
		UnityEngine.Animator anim = stateMachineCallbacks.GetAnimator ();

		int prevIndex = Fsm.Variables.GetFsmInt ("PetIndex").Value;
		int index = -1;
		// Integer Range excludes maxIndex, and repeats are allowed when maxIndex is 1 or less, so
		// the retry cannot spin forever; with maxIndex 3 and previous 1, the result is 0 or 2.
		while (index == -1) {
			index = UnityEngine.Random.Range (0, maxIndex.Value);
			//try again if index is the same as prevIndex
			if (maxIndex.Value > 1 && index == prevIndex)
				index = -1;
		}
		Fsm.Variables.GetFsmInt ("PetIndex").Value = index;
		Fsm.Variables.GetFsmString ("StateName").Value = baseTrigger + index.ToString ();
		stateMachineCallbacks.GetAnimator ().SetTrigger (baseTrigger + index.ToString ());
	}
}
