using UnityEngine;

/// <summary>
/// This state machine behaviour used for plaing audio at the correct animation times.
/// </summary>
public class PlayAudioOnState : StateMachineBehaviour 
{
	public string _fabricEventId;
	
	/// <summary>
	/// Posts on every entry into the state, so a state that is entered repeatedly posts each time.
	/// </summary>
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Fabric.EventManager.Instance.PostEvent(_fabricEventId);
		
	}
}
