/*
 * Declares an integer-ordered material replacer and a mask contract whose GetReplacement results
 * are handed back through ReleaseReplacement.
 */
using UnityEngine;

namespace SoftMasking
{
    public interface IMaterialReplacer
    {
        int order { get; }

        Material Replace(Material material);
    }

    public interface ISoftMask
    {
        bool isAlive { get; }

        bool isMaskingEnabled { get; }

        Material GetReplacement(Material original);

        void ReleaseReplacement(Material replacement);

        void UpdateTransformChildren(Transform transform);
    }
}
