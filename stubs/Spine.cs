// Stand-in for the Spine runtime (Spine, Spine.Unity): only what the game calls. With no skeleton
// data, every animation lasts one second.
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        internal float start = Time.time;
        public bool IsComplete => Time.time - start >= 1;
    }

    // Nothing is drawn, so a track keeps no state beyond the entry's start time.
    public class AnimationState
    {
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) => new TrackEntry();
        public void ClearTrack(int trackIndex) { }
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
