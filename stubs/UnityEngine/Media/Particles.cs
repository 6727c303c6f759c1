// Stand-in for the Unity engine: particle systems and animation curves (play state and values are held; nothing is simulated).
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public sealed class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get => ps.m_Duration; set => ps.m_Duration = value; }
            public bool loop { get => ps.m_Loop; set => ps.m_Loop = value; }
            public MinMaxGradient startColor { get => ps.m_StartColor; set => ps.m_StartColor = value; }
        }

        /// <summary>
        /// Particle lifetime is fixed here; Unity reads it from the system's start lifetime
        /// setting.
        /// </summary>
        const float StartLifetime = 5f;
        internal float m_Duration = 5f;
        internal bool m_Loop = true;
        internal MinMaxGradient m_StartColor = Color.white;
        bool playing, paused;
        float startedAt, pausedAt;

        public MainModule main => new MainModule(this);
        [Obsolete] public Color startColor { get => m_StartColor.color; set => m_StartColor = value; }
        [Obsolete] public float startRotation { get; set; }

        float Elapsed => (paused ? pausedAt : Time.time) - startedAt;

        // A system that does not loop plays for its duration plus its particles' lifetime.
        public bool isPlaying => playing && !paused && (m_Loop || Elapsed < m_Duration + StartLifetime);
        public float time => playing && m_Duration > 0 ? Elapsed % m_Duration : 0f;

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            if (paused) { startedAt += Time.time - pausedAt; paused = false; }
            else if (!isPlaying) startedAt = Time.time;
            playing = true;
            if (withChildren) foreach (var c in Children()) c.Play(false);
        }

        public void Pause() => Pause(true);
        public void Pause(bool withChildren)
        {
            if (playing && !paused) { paused = true; pausedAt = Time.time; }
            if (withChildren) foreach (var c in Children()) c.Pause(false);
        }

        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        /// <summary>
        /// The stop behavior is only passed down to children; in Unity StopEmittingAndClear also
        /// removes the live particles.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            playing = false; paused = false;
            if (withChildren) foreach (var c in Children()) c.Stop(false, stopBehavior);
        }

        /// <summary>
        /// Empty because no particles exist here; in Unity Clear removes all live particles.
        /// </summary>
        public void Clear() { }
        public void Clear(bool withChildren) { }

        ParticleSystem[] Children()
        {
            var all = GetComponentsInChildren<ParticleSystem>(true);
            return Array.FindAll(all, c => !ReferenceEquals(c, this));
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public Material trailMaterial { get; set; }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys ?? new Keyframe[0];
            Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
        }

        public int length => keys.Length;

        // Linear between keys, held flat before the first and after the last.
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    var a = keys[i - 1]; var b = keys[i];
                    float span = b.time - a.time;
                    // Unity blends between keys along a cubic curve shaped by each key's tangents,
                    // so its values between keys differ from this straight line unless the
                    // tangents make the curve linear.
                    return span <= 0f ? b.value : a.value + (b.value - a.value) * (time - a.time) / span;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
