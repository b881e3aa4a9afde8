using UnityEngine;

/// <summary>
/// The idea of this state machine behaviour is to randomise the [the integer id for the length of idle animations]
/// and in turn, randomise the idle animations within the animator.
/// </summary>
public class AnimationRandomiser : StateMachineBehaviour 
{
	/// <summary>
	/// This is the exclusive upper bound of the random pick. With 3, IdleIndex is set to 0, 1 or 2.
	/// </summary>
	public int animationCount = 1;
	private int idleIndexHash = Animator.StringToHash("IdleIndex");
	
	public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash) 
	{
		animator.SetInteger(idleIndexHash, Random.Range(0, animationCount));
	}
}
