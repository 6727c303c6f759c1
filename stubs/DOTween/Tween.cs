// Stand-in for the DOTween plug-in: Tween, Tweener and Sequence, their timing, loops, eases and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    /// <summary>
    /// These are only some of the plug-in's Ease values, in another order, so the same name can
    /// have another number (Ease.InQuad is 2 here).
    /// </summary>
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce }
    /// <summary>
    /// The plug-in's LoopType.Incremental is absent.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// Only Fast exists; the plug-in also has FastBeyond360, WorldAxisAdd and LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast }

    /// <summary>A tween: a timeline of one duration (per loop), with an optional delay and loops.</summary>
    public abstract class Tween
    {
        // Read by src's DOTweenCYInstruction.
        public bool active = true;
        public bool playedOnce;
        public float position;                 // time inside the current loop, delay excluded

        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;               // -1 = forever
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal bool autoKill = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal int completedLoops;
        internal Sequence parent;
        internal bool startupDone;
        internal float fullPos;                // time from the start, delay included
        internal TweenCallback onStart, onUpdate, onComplete;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : delay + duration * loops;

        /// <summary>Moves this tween to a time from its start (delay included), applying values and firing callbacks.</summary>
        internal void SetTime(float to)
        {
            if (to < 0) to = 0;
            if (to > FullDuration) to = FullDuration;
            fullPos = to;
            bool reachesEnd = loops >= 0 && to >= FullDuration;
            if (to < delay && !reachesEnd)
            {
                // Still waiting (or rewound into the delay): a started tween shows its start.
                if (startupDone) ShowStart();
                position = 0; completedLoops = 0; isComplete = false;
                return;
            }
            if (!startupDone) { startupDone = true; Startup(); }
            if (!playedOnce) { playedOnce = true; Fire(onStart); }

            int loopIndex;
            float inLoop;
            if (duration <= 0f)
            {
                completedLoops = loops < 0 ? 1 : loops;
                loopIndex = Math.Max(0, completedLoops - 1); inLoop = 0f;
                position = 0f; reachesEnd = true;
            }
            else if (reachesEnd)
            {
                completedLoops = loops;
                loopIndex = loops - 1; inLoop = duration;
                position = duration;
            }
            else
            {
                float t = to - delay;
                completedLoops = (int)(t / duration);
                position = t - completedLoops * duration;
                loopIndex = completedLoops; inLoop = position;
            }
            bool backwards = loopType == LoopType.Yoyo && (loopIndex % 2) == 1;
            float p = duration <= 0f ? (backwards ? 0f : 1f) : (backwards ? duration - inLoop : inLoop) / duration;
            Apply(loopIndex, p);
            Fire(onUpdate);
            if (reachesEnd && !isComplete)
            {
                isComplete = true;
                Fire(onComplete);
            }
            else if (!reachesEnd) isComplete = false;
        }

        /// <summary>Applies the value at a fraction (0..1, before easing) of loop number loopIndex.</summary>
        internal abstract void Apply(int loopIndex, float fraction);
        internal virtual void Startup() { }
        /// <summary>Puts the target(s) back to the start values.</summary>
        internal abstract void ShowStart();

        internal float Eased(float t)
        {
            if (curve != null) return curve.Evaluate(t);
            return EaseCurves.Evaluate(ease, t);
        }

        internal void Rewind()
        {
            if (startupDone) ShowStart();
            fullPos = 0f; position = 0f; completedLoops = 0;
            playedOnce = false;
            isComplete = false;
        }

        internal virtual void DoKill()
        {
            active = false;
            isPlaying = false;
        }

        internal static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>A tween that drives one value from its start (read when it starts) to an end value.</summary>
    public class Tweener : Tween
    {
        internal Action startup;               // reads the start value
        internal Action<float> apply;          // sets the value at an eased fraction

        internal Tweener(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
        }

        internal override void Startup() { startup?.Invoke(); }

        internal override void Apply(int loopIndex, float fraction)
        {
            if (!startupDone) return;
            apply?.Invoke(Eased(fraction));
        }

        internal override void ShowStart() { Apply(0, 0f); }
    }

    /// <summary>A timeline of nested tweens and callbacks.</summary>
    public sealed class Sequence : Tween
    {
        sealed class Item { public float start; public Tween tween; public TweenCallback callback; public bool fired; }

        readonly List<Item> items = new List<Item>();
        float lastAppendStart;
        float cursor;                          // sequence-local time last applied to the children
        int lastLoop;

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t) { lastAppendStart = duration; return Put(duration, t); }
        public Sequence Join(Tween t) { return Put(lastAppendStart, t); }
        public Sequence Insert(float atPosition, Tween t) { return Put(atPosition, t); }
        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) { return InsertCallback(duration, callback); }
        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            items.Add(new Item { start = atPosition, callback = callback });
            if (atPosition > duration) duration = atPosition;
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            foreach (var it in items) it.start += interval;
            lastAppendStart += interval;
            duration += interval;
            return this;
        }

        Sequence Put(float at, Tween t)
        {
            if (t == null || !t.active || t.parent != null) return this;
            t.parent = this;
            t.isPlaying = false;
            items.Add(new Item { start = at, tween = t });
            float fullLen = t.loops < 0 ? t.delay + t.duration : t.FullDuration;
            if (t.loops < 0) t.loops = 1;      // an endless tween nested in a sequence plays once
            if (at + fullLen > duration) duration = at + fullLen;
            return this;
        }

        internal override void Apply(int loopIndex, float fraction)
        {
            float p = duration * Eased(fraction);
            if (loopIndex != lastLoop)
            {
                // Finish the loop that was running, then (Restart) go back to the start.
                bool wasBackwards = loopType == LoopType.Yoyo && (lastLoop % 2) == 1;
                MoveTo(wasBackwards ? 0f : duration);
                if (loopType == LoopType.Restart) RewindChildren();
                lastLoop = loopIndex;
            }
            MoveTo(p);
        }

        void MoveTo(float p)
        {
            bool forward = p >= cursor;
            cursor = p;
            int n = items.Count;
            for (int k = 0; k < n; k++)
            {
                var it = items[forward ? k : n - 1 - k];
                if (it.callback != null)
                {
                    if (forward && !it.fired && p >= it.start) { it.fired = true; Fire(it.callback); }
                    else if (!forward && p < it.start) it.fired = false;
                    continue;
                }
                var t = it.tween;
                if (!t.active) continue;
                float local = p - it.start;
                if (local < 0f) local = 0f;
                if (local > t.FullDuration) local = t.FullDuration;
                if (!t.startupDone && local <= 0f && !(forward && p >= it.start && t.FullDuration <= 0f)) continue;
                if (local != t.fullPos || !t.startupDone) t.SetTime(local);
            }
        }

        void RewindChildren()
        {
            MoveTo(0f);
            foreach (var it in items) it.fired = false;
        }

        internal override void ShowStart() { RewindChildren(); lastLoop = 0; }

        /// <summary>True if a nested tween's target object was destroyed.</summary>
        internal bool HasDeadTarget()
        {
            foreach (var it in items)
                if (it.tween != null && (it.tween.target is UnityEngine.Object o && o == null || it.tween is Sequence s && s.HasDeadTarget())) return true;
            return false;
        }

        internal override void DoKill()
        {
            base.DoKill();
            foreach (var it in items) if (it.tween != null) it.tween.DoKill();
        }
    }

    static class EaseCurves
    {
        internal static float Evaluate(Ease e, float t)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
                case Ease.InOutBack:
                    {
                        const float s2 = s * 1.525f;
                        float u = t * 2f;
                        if (u < 1f) return 0.5f * (u * u * ((s2 + 1f) * u - s2));
                        u -= 2f;
                        return 0.5f * (u * u * ((s2 + 1f) * u + s2) + 2f);
                    }
                case Ease.InBounce: return 1f - Bounce(1f - t);
                case Ease.OutBounce: return Bounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) * 0.5f : Bounce(2f * t - 1f) * 0.5f + 0.5f;
                default: return t * (2f - t);   // OutQuad, DOTween's default
            }
        }

        static float Bounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
