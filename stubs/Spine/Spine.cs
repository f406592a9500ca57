// Stand-in for the spine-unity runtime (Spine, Spine.Unity; not rebuilt): a skeleton of named
// bones that the host's part gives it, bone positions, and the tracks of the animation state.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        internal readonly List<Bone> bones = new List<Bone>();

        public Bone FindBone(string boneName)
        {
            return bones.FirstOrDefault(b => b.name == boneName);
        }
    }

    public class Bone
    {
        internal string name;
        internal Bone parent;

        public float X { get; set; }
        public float Y { get; set; }
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
        public float WorldX { get; private set; }
        public float WorldY { get; private set; }

        /// <summary>Computes the world position from the parent's and the local position.</summary>
        public void Update()
        {
            WorldX = (parent != null ? parent.WorldX : 0f) + X;
            WorldY = (parent != null ? parent.WorldY : 0f) + Y;
        }
    }

    public class Animation
    {
        internal Animation(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
    }

    public class AnimationState
    {
        private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return tracks[trackIndex] = new TrackEntry { Animation = new Animation(animationName), Loop = loop };
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return tracks.TryGetValue(trackIndex, out TrackEntry entry) ? entry : null;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        // Runtime state, not serialized: each object, a clone too, has its own skeleton.
        [System.NonSerialized]
        public Skeleton skeleton = new Skeleton();
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public Spine.AnimationState AnimationState { get; } = new Spine.AnimationState();
    }

    public static class SkeletonExtensions
    {
        public static void SetPosition(this Bone bone, Vector2 position)
        {
            bone.X = position.x;
            bone.Y = position.y;
        }

        public static Vector2 WorldToLocal(this Bone bone, Vector2 worldPosition)
        {
            return new Vector2(worldPosition.x - bone.WorldX, worldPosition.y - bone.WorldY);
        }
    }
}

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Gives the skeleton a bone at the local position (under parent, if any).</summary>
        public static Spine.Bone AddBone(Spine.Skeleton skeleton, string name, Vector2 position, Spine.Bone parent = null)
        {
            Spine.Bone bone = new Spine.Bone { name = name, parent = parent, X = position.x, Y = position.y };
            bone.Update();
            skeleton.bones.Add(bone);
            return bone;
        }
    }
}
