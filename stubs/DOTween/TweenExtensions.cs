// Stand-in for the DOTween plug-in: the chainable settings (SetEase, SetLoops, OnComplete...) and the controls (Kill, Pause, Play...) of a tween.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) { t.ease = ease; t.curve = null; }
            return t;
        }

        /// <summary>
        /// Only the curve is stored and ease keeps its old value, whereas DOTween also switches the
        /// tween's ease to its internal custom setting.
        /// </summary>
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t != null) t.curve = animCurve;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && !t.startupDone && t.parent == null) t.loops = loops == 0 ? 1 : (loops < 0 ? -1 : loops);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && !t.startupDone && t.parent == null) t.loopType = loopType;
            return SetLoops(t, loops);
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.startupDone && t.parent == null) t.delay = delay;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t != null) t.autoKill = autoKillOnCompletion;
            return t;
        }

        /// <summary>
        /// Only a null tween is skipped, so the callback is stored even on a killed tween;
        /// DOTween's settings leave an inactive tween unchanged.
        /// </summary>
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }
    }

    /// <summary>Controls of a tween. A null or killed tween is ignored, as the plug-in does.</summary>
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete) t.Complete();
            t.DoKill();
        }

        public static void Complete(this Tween t)
        {
            if (t == null || !t.active || t.parent != null || t.loops < 0) return;
            if (!t.isComplete) t.SetTime(t.FullDuration);
            t.isPlaying = false;
            if (t.autoKill) t.DoKill();
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.parent == null) t.isPlaying = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.parent == null && !t.isComplete) t.isPlaying = true;
            return t;
        }

        public static void Restart(this Tween t)
        {
            if (t == null || !t.active || t.parent != null) return;
            t.Rewind();
            t.isPlaying = true;
        }

        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.isPlaying;
        public static bool IsComplete(this Tween t) => t != null && t.active && t.isComplete;
        public static int CompletedLoops(this Tween t) => t == null ? 0 : t.completedLoops;

        /// <summary>For a coroutine: waits until the tween completes or is killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => t == null ? null : new TweenWait(() => t.active && !t.isComplete);

        sealed class TweenWait : CustomYieldInstruction
        {
            readonly System.Func<bool> wait;
            public TweenWait(System.Func<bool> wait) { this.wait = wait; }
            public override bool keepWaiting => wait();
        }
    }
}
