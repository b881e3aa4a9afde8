// Stand-in for PlayMaker's ActionHelpers (HutongGames.PlayMaker.Actions): lookups shared by actions.
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public static class ActionHelpers
    {
        /// <summary>The PlayMakerFSM on the GameObject whose FsmName matches (any, when no name is given); null if none.</summary>
        public static PlayMakerFSM GetGameObjectFsm(GameObject go, string fsmName)
        {
            foreach (PlayMakerFSM fsm in go.GetComponents<PlayMakerFSM>())
            {
                if (string.IsNullOrEmpty(fsmName) || fsm.FsmName == fsmName)
                {
                    return fsm;
                }
            }
            return null;
        }
    }
}
