// Stand-in for Spine runtimes (spine-csharp `Spine`, spine-unity 3.x `Spine.Unity`): plain holders of the colors, skeleton data assets and animation names they are given; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    /// <summary>
    /// Empty here, while spine-csharp's SkeletonData holds bones, slots, skins and animations.
    /// </summary>
    public class SkeletonData
    {
    }

    public class Skeleton
    {
        public float r = 1f, g = 1f, b = 1f, a = 1f;
        private readonly SkeletonData data;

        public Skeleton(SkeletonData data)
        {
            this.data = data;
        }

        public SkeletonData Data { get { return data; } }
    }

    public class TrackEntry
    {
        public int TrackIndex;
        public string AnimationName;
        public bool Loop;
        public float Delay;
    }

    public class AnimationState
    {
        public readonly List<TrackEntry> Tracks = new List<TrackEntry>();

        public void ClearTracks()
        {
            Tracks.Clear();
        }

        /// <summary>
        /// Records any name. spine-csharp throws when the skeleton data has no such animation, and
        /// here nothing ever plays.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = new TrackEntry { TrackIndex = trackIndex, AnimationName = animationName, Loop = loop, Delay = delay };
            Tracks.Add(entry);
            return entry;
        }
    }
}

namespace Spine.Unity
{
    public class AtlasAsset : ScriptableObject
    {
        public void Reset()
        {
        }
    }

    public class SkeletonDataAsset : ScriptableObject
    {
        public AtlasAsset[] atlasAssets = new AtlasAsset[0];
        private SkeletonData skeletonData;

        public void Reset()
        {
            skeletonData = null;
        }

        /// <summary>
        /// Always gives one cached empty SkeletonData and ignores quiet, while spine-unity loads
        /// the data from the asset's files.
        /// </summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData == null)
                skeletonData = new SkeletonData();
            return skeletonData;
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public Skeleton skeleton;

        public virtual void Awake()
        {
            Initialize(false);
        }

        public virtual void Initialize(bool overwrite)
        {
            if (skeleton != null && !overwrite)
                return;
            skeleton = new Skeleton(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : null);
        }
    }

    public class SkeletonAnimator : SkeletonRenderer
    {
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        private Spine.AnimationState state;

        public Spine.AnimationState AnimationState
        {
            get
            {
                if (state == null)
                    state = new Spine.AnimationState();
                return state;
            }
        }
    }

    public static class SkeletonExtensions
    {
        public static void SetColor(this Skeleton skeleton, Color color)
        {
            skeleton.r = color.r;
            skeleton.g = color.g;
            skeleton.b = color.b;
            skeleton.a = color.a;
        }
    }
}
