// Stand-in for PlayMaker's FsmTime (HutongGames.PlayMaker): real time read from the engine stand-in's clock.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public static class FsmTime
    {
        /// <summary>Seconds since start, unaffected by the time scale.</summary>
        public static float RealtimeSinceStartup
        {
            get { return Time.realtimeSinceStartup; }
        }
    }
}
