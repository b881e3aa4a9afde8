// Stand-in for the 2D skeletal animation plug-in's AnimationState and TrackEntry: keeps the animation set on each track and reports it complete; draws nothing.
using System.Collections.Generic;

namespace Spine
{
    /// <summary>An animation playing on a track.</summary>
    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        public string AnimationName { get; internal set; }
        public bool Loop { get; internal set; }
        /// <summary>Set once Complete has been raised for it.</summary>
        public bool IsComplete { get; internal set; }
    }

    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    /// <summary>
    /// A non-looping animation counts as played through on the first Update after it was set:
    /// Complete is raised then (a looping one never completes).
    /// </summary>
    public class AnimationState
    {
        private readonly Dictionary<int, TrackEntry> _tracks = new Dictionary<int, TrackEntry>();

        public event TrackEntryDelegate Complete;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry { TrackIndex = trackIndex, AnimationName = animationName, Loop = loop };
            _tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>Advances one frame: completes the non-looping animations not yet completed.</summary>
        internal void Update()
        {
            List<TrackEntry> completed = new List<TrackEntry>();
            foreach (TrackEntry entry in _tracks.Values)
            {
                if (!entry.Loop && !entry.IsComplete)
                {
                    entry.IsComplete = true;
                    completed.Add(entry);
                }
            }
            foreach (TrackEntry entry in completed)
            {
                TrackEntryDelegate handlers = Complete;
                if (handlers != null)
                {
                    handlers(entry);
                }
            }
        }
    }
}
