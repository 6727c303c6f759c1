// Stand-in for the Spine runtime (namespace Spine): AnimationState, TrackEntry, Skeleton, SkeletonData,
// Animation and the few types that src's Spine/SpineTypes.cs names (only what the game's scripts call).
// There is no skeleton data here: any animation name may be set or found, and each animation lasts
// TrackEntry.DefaultDuration seconds of track time.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public string Name { get; }
        public float duration;

        public Animation(string name, float duration)
        {
            Name = name;
            this.duration = duration;
        }
    }

    public class SkeletonData
    {
        /// <summary>The animations that FindAnimation has given so far (there is no data to list).</summary>
        public List<Animation> Animations { get; } = new List<Animation>();

        /// <summary>Any name is taken to exist, lasting TrackEntry.DefaultDuration.</summary>
        public Animation FindAnimation(string animationName)
        {
            foreach (Animation a in Animations)
                if (a.Name == animationName)
                    return a;
            var animation = new Animation(animationName, TrackEntry.DefaultDuration);
            Animations.Add(animation);
            return animation;
        }
    }

    public class Skeleton
    {
        public readonly SkeletonData data = new SkeletonData();

        public SkeletonData Data { get { return data; } }
    }

    /// <summary>One animation playing on one track.</summary>
    public class TrackEntry
    {
        public const float DefaultDuration = 1f;

        public Animation Animation { get; internal set; }
        public bool Loop { get; internal set; }
        /// <summary>Multiplies the skeleton's time scale for this entry.</summary>
        public float timeScale = 1f;
        public float TrackTime { get; internal set; }

        public event AnimationState.TrackEntryDelegate Complete;

        /// <summary>Advances track time; raises Complete each time an animation period ends
        /// (once for a non-looping entry).</summary>
        internal void Advance(float delta)
        {
            float duration = Animation.duration;
            float before = TrackTime;
            TrackTime += delta * timeScale;
            if (duration <= 0f)
                return;
            if (Loop)
            {
                int periods = (int)(TrackTime / duration) - (int)(before / duration);
                for (int i = 0; i < periods; i++)
                    Complete?.Invoke(this);
            }
            else if (before < duration && TrackTime >= duration)
            {
                Complete?.Invoke(this);
            }
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (tracks.Count <= trackIndex)
                tracks.Add(null);
            var entry = new TrackEntry
            {
                Animation = new Animation(animationName, TrackEntry.DefaultDuration),
                Loop = loop,
            };
            tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>Advances every track by delta seconds (already scaled by the skeleton's time scale).</summary>
        public void Update(float delta)
        {
            foreach (var entry in tracks.ToArray())
                entry?.Advance(delta);
        }
    }

    /// <summary>Named by src's TextureLoader interface.</summary>
    public class AtlasPage
    {
    }

    /// <summary>Named by src's SpineEventDelegate.</summary>
    public class Event
    {
    }
}
