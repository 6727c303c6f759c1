// Stand-in for the DOTween plug-in: the DOTween and DOVirtual statics and the tween manager on the frame loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            var s = new Sequence();
            TweenManager.Add(s);
            return s;
        }

        /// <summary>Kills every running tween whose target (or id) is targetOrId; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in TweenManager.Roots())
                if (Equals(t.target, targetOrId)) { t.Kill(complete); n++; }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            int n = 0;
            foreach (var t in TweenManager.Roots()) { t.Kill(complete); n++; }
            return n;
        }

        /// <summary>True if a live tween (playing or paused) has this target.</summary>
        public static bool IsTweening(object targetOrId)
        {
            foreach (var t in TweenManager.Roots())
                if (Equals(t.target, targetOrId)) return true;
            return false;
        }

        internal static int Restart(object target)
        {
            int n = 0;
            foreach (var t in TweenManager.Roots())
                if (Equals(t.target, target)) { t.Restart(); n++; }
            return n;
        }

        /// <summary>Tweens a value read by getter and written by setter.</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => TweenManager.Value(null, getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k);
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float v = from;
            return TweenManager.Value(null, () => v, x => { v = x; onVirtualUpdate?.Invoke(x); }, to, duration, (a, b, k) => a + (b - a) * k);
        }

        public static Tween DelayedCall(float delay, TweenCallback callback)
            => DOTween.Sequence().AppendInterval(delay).OnComplete(callback);
    }

    /// <summary>Holds the root tweens and advances them each frame, after the MonoBehaviour Updates.</summary>
    static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                EngineHost.OnUpdate += Update;
                EngineHost.OnReset += () => { foreach (var x in tweens) x.DoKill(); tweens.Clear(); };
            }
            tweens.Add(t);
        }

        internal static List<Tween> Roots()
        {
            var list = new List<Tween>();
            foreach (var t in tweens) if (t.active && t.parent == null) list.Add(t);
            return list;
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            // Tweens created while this runs (in callbacks) start on the next frame.
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.parent != null || !t.isPlaying) continue;
                if (t.target is UnityEngine.Object o && o == null || t is Sequence s && s.HasDeadTarget()) { t.DoKill(); continue; }   // target destroyed
                try { t.SetTime(t.fullPos + dt); }
                catch (Exception e) { Debug.LogException(e); t.DoKill(); continue; }   // a failing setter stops its tween
                if (t.active && t.isComplete)
                {
                    t.isPlaying = false;
                    if (t.autoKill) t.DoKill();
                }
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        /// <summary>A tween of one value from its value at start-up to end.</summary>
        internal static Tweener Value<T>(object target, DOGetter<T> get, DOSetter<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            var tw = new Tweener(target, duration);
            T start = default;
            tw.startup = () => start = get();
            tw.apply = k => set(lerp(start, end, k));
            Add(tw);
            return tw;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>The path data of DOPath tweens (src imports this namespace; it calls no path tween).</summary>
    public class Path { }
}
