// Stand-in for spine-unity (SkeletonAnimation, Spine.AnimationState). Skeletons are not drawn: an
// animation set on a track completes on the next frame, raising Complete once (loopCount 1); a
// looping one then stays current without raising Complete again.
using System.Collections.Generic;
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
    public Spine.AnimationState state;

    /// <summary>The animation current on track 0; null when none.</summary>
    public string AnimationName
    {
        get { return state == null ? null : state.Current(0); }
    }

    void Awake()
    {
        Reset();
    }

    /// <summary>Starts again with a new, empty AnimationState.</summary>
    public void Reset()
    {
        state = new Spine.AnimationState();
    }
}

namespace Spine
{
    public class AnimationState
    {
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        public event CompleteDelegate Complete;

        private readonly Dictionary<int, string[]> tracks = new Dictionary<int, string[]>();

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // A one-element array: the track entry, told apart by reference, holding the name.
            var entry = new[] { animationName };
            tracks[trackIndex] = entry;
            StandIns.NextFrame.Run(() =>
            {
                // An animation replaced on its track before then does not complete.
                if (tracks[trackIndex] == entry && Complete != null)
                {
                    Complete(this, trackIndex, 1);
                }
            });
        }

        internal string Current(int trackIndex)
        {
            string[] entry;
            return tracks.TryGetValue(trackIndex, out entry) ? entry[0] : null;
        }
    }
}
