// Stand-in for the UniTask plug-in: UniTask.Delay/WaitUntil/WhenAll and the per-frame loop that completes them (game time, main thread).
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming { Initialization, EarlyUpdate, FixedUpdate, PreUpdate, Update, PreLateUpdate, PostLateUpdate }

    public readonly partial struct UniTask
    {
        public static UniTask CompletedTask => default;

        /// <summary>Completes after that much game time (scaled unless ignoreTimeScale), counted from the next frame.</summary>
        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => Delay(TimeSpan.FromMilliseconds(millisecondsDelay), ignoreTimeScale, delayTiming, cancellationToken);

        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            var p = new Promise();
            if (cancellationToken.IsCancellationRequested) { p.TrySetCanceled(cancellationToken); return new UniTask(p); }
            // delayTiming is ignored here: every check runs at EngineHost.OnUpdate, whatever
            // PlayerLoopTiming is asked for. A negative delay completes on the first frame, where
            // UniTask throws ArgumentOutOfRangeException.
            float wait = (float)delayTimeSpan.TotalSeconds, elapsed = 0f;
            FrameLoop.Add(() =>
            {
                if (cancellationToken.IsCancellationRequested) { p.TrySetCanceled(cancellationToken); return true; }
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                if (elapsed < wait) return false;
                p.TrySetResult();
                return true;
            });
            return new UniTask(p);
        }

        /// <summary>Completes on the first frame (from the next one) where predicate is true.</summary>
        public static UniTask WaitUntil(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            var p = new Promise();
            if (cancellationToken.IsCancellationRequested) { p.TrySetCanceled(cancellationToken); return new UniTask(p); }
            // timing is ignored here as well, so the predicate is polled at EngineHost.OnUpdate.
            FrameLoop.Add(() =>
            {
                if (cancellationToken.IsCancellationRequested) { p.TrySetCanceled(cancellationToken); return true; }
                bool ok;
                try { ok = predicate(); }
                catch (Exception e) { p.TrySetException(e); return true; }
                if (ok) p.TrySetResult();
                return ok;
            });
            return new UniTask(p);
        }

        /// <summary>Completes when every task has; fails with the first error met.</summary>
        public static UniTask WhenAll(IEnumerable<UniTask> tasks)
        {
            var list = new List<UniTask>(tasks);
            var p = new Promise();
            int left = list.Count;
            if (left == 0) return CompletedTask;
            foreach (var t in list)
            {
                var awaiter = t.GetAwaiter();
                awaiter.OnCompleted(() =>
                {
                    try { awaiter.GetResult(); }
                    catch (Exception e) { p.TrySetException(e); }
                    if (--left == 0) p.TrySetResult();
                });
            }
            return new UniTask(p);
        }
    }

    /// <summary>Checks run once a frame (at EngineHost.OnUpdate) until they report done.</summary>
    internal static class FrameLoop
    {
        static readonly List<Func<bool>> items = new List<Func<bool>>();
        static bool hooked;

        public static void Add(Func<bool> step)
        {
            if (!hooked)
            {
                hooked = true;
                EngineHost.OnUpdate += Run;
                EngineHost.OnReset += () => items.Clear();
            }
            items.Add(step);
        }

        static void Run()
        {
            // Checks added while this runs wait for the next frame.
            var now = items.ToArray();
            var done = new HashSet<Func<bool>>();
            foreach (var step in now)
            {
                bool finished;
                try { finished = step(); }
                catch (Exception e) { Debug.LogException(e); finished = true; }
                if (finished) done.Add(step);
            }
            if (done.Count > 0) items.RemoveAll(done.Contains);
        }
    }
}

