// Stand-in for the Unity engine: Animator and the legacy Animation (parameters and the played state are held; nothing moves).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public Bounds localBounds { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();
        string state = "Entry";

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool keepAnimatorControllerStateOnDisable { get; set; }

        public void Play(string stateName) => state = stateName;
        public void Play(string stateName, int layer) => state = stateName;
        /// <summary>
        /// The layer and normalized time are ignored here; Unity starts the state at that
        /// normalized time on that layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => state = stateName;

        /// <summary>
        /// Triggers stay set here because nothing consumes them; Unity resets a trigger once a
        /// transition uses it.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;

        // One clip plays on the layer: the controller's first clip, or a one-second clip named after the state.
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : null;
            var clip = clips != null && clips.Length > 0 ? clips[0] : new AnimationClip { name = state };
            return new[] { new AnimatorClipInfo { clip = clip, weight = 1f } };
        }

        public void Rebind()
        {
            bools.Clear();
            triggers.Clear();
            state = "Entry";
        }
    }

    public sealed class Animation : Behaviour
    {
        public AnimationClip clip { get; set; }
        public bool Play() => clip != null;
    }
}
