// Stands in for Spine's runtime (Spine, Spine.Unity): SkeletonGraphic only records the animation it was told to play.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        readonly string _name;
        public bool Loop { get; }

        internal TrackEntry(string name, bool loop)
        {
            _name = name;
            Loop = loop;
        }

        public override string ToString() => _name;
    }

    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> _tracks = new Dictionary<int, TrackEntry>();

        /// <summary>
        /// Takes any name, whereas Spine's runtime throws when the skeleton data has no animation
        /// of that name.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) =>
            _tracks[trackIndex] = new TrackEntry(animationName, loop);

        public TrackEntry GetCurrent(int trackIndex) => _tracks.TryGetValue(trackIndex, out TrackEntry e) ? e : null;
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        public Spine.AnimationState AnimationState { get; } = new Spine.AnimationState();
    }
}
