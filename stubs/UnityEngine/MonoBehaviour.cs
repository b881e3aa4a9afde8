// Stand-in for UnityEngine.MonoBehaviour (Unity engine): a script; the Engine calls its messages and runs its coroutines and Invokes.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Lifecycle state kept by the Engine.
        internal bool m_Awoken;
        internal bool m_OnEnableCalled;
        internal bool m_Started;

        /// <summary>Runs routine up to its first yield now, then on through the frames. Like Unity, refuses on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if ((object)m_GameObject == null || !m_GameObject.IsLive || m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, routine, null); }

        public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.StopCoroutines(this, null, routine); }

        public void StopAllCoroutines() { Engine.StopCoroutines(this, null, null); }

        /// <summary>Calls the method named methodName on this script after time seconds (scaled game time).</summary>
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }

        public static void print(object message) { Debug.Log(message); }
    }
}
