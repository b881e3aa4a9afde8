// Stand-in for UnityEngine.AnimatorStateInfo (Unity engine): what an Animator reports about a layer's current state.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int shortNameHash, int fullPathHash, float normalizedTime, float length)
        {
            this.shortNameHash = shortNameHash;
            this.fullPathHash = fullPathHash;
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        public int shortNameHash { get; }
        public int fullPathHash { get; }

        /// <summary>Loops played so far: the integer part counts loops, the fraction is the progress.</summary>
        public float normalizedTime { get; }

        /// <summary>Seconds one loop of the state takes.</summary>
        public float length { get; }

        /// <summary>True for the state's name or its full path ("Base Layer.Name").</summary>
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == shortNameHash || hash == fullPathHash;
        }
    }
}
