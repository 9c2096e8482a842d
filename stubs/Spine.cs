// Stand-in for the Spine runtime (Spine, Spine.Unity): only what the game calls. With no skeleton
// data, every animation lasts one second.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        internal float start = Time.time;
        public bool IsComplete => Time.time - start >= 1;
    }

    public class AnimationState
    {
        Dictionary<int, string> tracks = new Dictionary<int, string>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            tracks[trackIndex] = animationName;
            return new TrackEntry();
        }

        public void ClearTrack(int trackIndex) => tracks.Remove(trackIndex);
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public AnimationState state;
        void Awake() => state = new AnimationState();
    }
}
