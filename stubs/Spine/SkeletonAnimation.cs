// Stand-in for the 2D skeletal animation plug-in's SkeletonAnimation component: its animation state advances with the frame loop; renders nothing.
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        /// <summary>Each component's state, kept outside its fields so that a copy made by Instantiate gets its own.</summary>
        private static readonly ConditionalWeakTable<SkeletonAnimation, AnimationState> _states = new ConditionalWeakTable<SkeletonAnimation, AnimationState>();

        /// <summary>The animation state of this skeleton.</summary>
        public AnimationState state
        {
            get { return _states.GetValue(this, _ => new AnimationState()); }
        }

        void Update()
        {
            state.Update();
        }
    }
}
