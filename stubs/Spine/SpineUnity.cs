// Stand-in for spine-unity (namespace Spine.Unity): SkeletonGraphic, SkeletonAnimation, SkeletonRenderer,
// SkeletonDataAsset, MeshGenerator and WaitForSpineAnimationComplete (only what the game's scripts call).
// A component's animation state advances in its Update by the frame's game time times its timeScale.
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Spine.Unity
{
    /// <summary>Per-component runtime state, kept outside the component so that Instantiate does not share it.</summary>
    internal static class SpineRuntime
    {
        private static readonly ConditionalWeakTable<object, AnimationState> states = new ConditionalWeakTable<object, AnimationState>();
        private static readonly ConditionalWeakTable<object, Skeleton> skeletons = new ConditionalWeakTable<object, Skeleton>();

        public static AnimationState StateOf(object owner)
        {
            return states.GetValue(owner, _ => new AnimationState());
        }

        public static Skeleton SkeletonOf(object owner)
        {
            return skeletons.GetValue(owner, _ => new Skeleton());
        }
    }

    public class SkeletonDataAsset : ScriptableObject
    {
    }

    public class MeshGenerator
    {
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public Skeleton Skeleton { get { return SpineRuntime.SkeletonOf(this); } }

        public Skeleton skeleton { get { return Skeleton; } }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1f;

        public AnimationState AnimationState { get { return SpineRuntime.StateOf(this); } }

        public AnimationState state { get { return AnimationState; } }

        void Update()
        {
            AnimationState.Update(Time.deltaTime * timeScale);
        }
    }

    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        public float timeScale = 1f;

        public AnimationState AnimationState { get { return SpineRuntime.StateOf(this); } }

        public Skeleton Skeleton { get { return SpineRuntime.SkeletonOf(this); } }

        void Update()
        {
            AnimationState.Update(Time.deltaTime * timeScale);
        }
    }

    /// <summary>Keeps a coroutine waiting until the entry raises Complete.</summary>
    public class WaitForSpineAnimationComplete : CustomYieldInstruction
    {
        private bool done;

        public WaitForSpineAnimationComplete(TrackEntry trackEntry)
        {
            if (trackEntry == null)
                done = true;
            else
                trackEntry.Complete += OnComplete;
        }

        private void OnComplete(TrackEntry entry)
        {
            done = true;
            entry.Complete -= OnComplete;
        }

        public override bool keepWaiting { get { return !done; } }
    }
}
