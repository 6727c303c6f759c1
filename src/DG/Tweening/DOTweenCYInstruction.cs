using DG.Tweening;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Yield instructions for waiting on DOTween tweens inside coroutines.
    /// </summary>
    public static class DOTweenCYInstruction
    {
        /// <summary>Waits until the tween is killed or complete. Used with <code>yield return</code></summary>
        public class WaitForCompletion : CustomYieldInstruction
        {
            readonly Tween t;
            public override bool keepWaiting { get {
                    // Also stops waiting if the tween is killed before completing.
                    return t.active && !t.IsComplete();
                } }
            public WaitForCompletion(Tween tween) { t = tween; }
        }

        /// <summary>Waits until the tween is killed or rewinded. Used with <code>yield return</code></summary>
        public class WaitForRewind : CustomYieldInstruction
        {
            readonly Tween t;
            public override bool keepWaiting { get {
                    // Position times loops reaching zero means it has rewound to the start.
                    return t.active && (!t.playedOnce || (t.position * (t.CompletedLoops() + 1)) > 0);
                } }
            public WaitForRewind(Tween tween) { t = tween; }
        }

        /// <summary>Waits until the tween is killed. Used with <code>yield return</code></summary>
        public class WaitForKill : CustomYieldInstruction
        {
            readonly Tween t;
            public override bool keepWaiting { get {
                    return t.active;
                } }
            public WaitForKill(Tween tween) { t = tween; }
        }

        /// <summary>Waits until the tween has completed the set amount of loops (even if the tween is killed). Used with <code>yield return</code></summary>
        public class WaitForElapsedLoops : CustomYieldInstruction
        {
            readonly Tween t;
            readonly int elapsedLoops;
            public override bool keepWaiting { get {
                    // A killed tween also ends the wait even if the loop count was not reached.
                    return t.active && t.CompletedLoops() < elapsedLoops;
                } }
            public WaitForElapsedLoops(Tween tween, int elapsedLoops)
            {
                t = tween;
                this.elapsedLoops = elapsedLoops;
            }
        }

        /// <summary>Waits until the tween has reached the set position (loops included; even if the tween is killed). Used with <code>yield return</code></summary>
        public class WaitForPosition : CustomYieldInstruction
        {
            readonly Tween t;
            readonly float position;
            public override bool keepWaiting { get {
                    // Progress is position times completed loops plus one, e.g. position 0.5 after
                    // one loop counts as 1.0.
                    return t.active && t.position * (t.CompletedLoops() + 1) < this.position;
                } }
            public WaitForPosition(Tween tween, float position)
            {
                t = tween;
                this.position = position;
            }
        }

        /// <summary>Waits until the tween has started (meaning it completed its optional delay). Used with <code>yield return</code></summary>
        public class WaitForStart : CustomYieldInstruction
        {
            readonly Tween t;
            public override bool keepWaiting { get {
                    // Ends once the optional delay has passed and the tween has played.
                    return t.active && !t.playedOnce;
                } }
            public WaitForStart(Tween tween) { t = tween; }
        }
    }
}
