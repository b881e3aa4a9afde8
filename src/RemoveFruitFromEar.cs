/*
 * On entering its state, asks the owner's callbacks component to remove the fruit from its ear,
 * looking the component up on every entry without calling Finish.
 */
using HutongGames.PlayMaker;

[ActionCategory("Hanazuki")]
[Tooltip("Removes a fruit from the ear of the Ralratec.")]
public class RemoveFruitFromEar : FsmStateAction
{
    [RequiredField]
    [CheckForComponent(typeof(RalratecStateMachineCallbacks))]
    [Tooltip("The Ralratec gameobject")]
    public FsmOwnerDefault ralratecGameObject;

    public override void OnEnter()
    {
        ralratecGameObject.GameObject.Value.GetComponent<RalratecStateMachineCallbacks>().RemoveFruitFromEar();
    }
}
