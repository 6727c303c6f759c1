/*
 * Declares the interfaces Spine's Unity components expose for reaching animation state, skeleton
 * components, data assets and renderers. It also declares the three bone-update events of an
 * animated skeleton and the buffers passed to mesh generation callbacks, plus an example
 * body-state enum and a playable event callback.
 */
namespace Spine.Unity
{
    public interface IAnimationStateComponent
    {
        AnimationState AnimationState { get; }
    }

    public interface IHasSkeletonComponent
    {
        ISkeletonComponent SkeletonComponent { get; }
    }

    public interface IHasSkeletonDataAsset
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
    }

    public interface IHasSkeletonRenderer
    {
        SkeletonRenderer SkeletonRenderer { get; }
    }

    public interface ISkeletonAnimation
    {
        event UpdateBonesDelegate UpdateLocal;
        event UpdateBonesDelegate UpdateWorld;
        event UpdateBonesDelegate UpdateComplete;

        Skeleton Skeleton { get; }
    }

    public interface ISkeletonComponent
    {
        SkeletonDataAsset SkeletonDataAsset { get; }

        Skeleton Skeleton { get; }
    }

    /// <summary>
    /// A struct passed by value, so each MeshGeneratorDelegate call gets its own copy of
    /// vertexCount and the array references, while the arrays themselves stay shared.
    /// </summary>
    public struct MeshGeneratorBuffers
    {
        public int vertexCount;
        public UnityEngine.Vector3[] vertexBuffer;
        public UnityEngine.Vector2[] uvBuffer;
        public UnityEngine.Color32[] colorBuffer;
        public MeshGenerator meshGenerator;
    }

    public delegate void MeshGeneratorDelegate(MeshGeneratorBuffers buffers);

    public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);
}

namespace Spine.Unity.Examples
{
    public enum SpineBeginnerBodyState
    {
        Idle,
        Running,
        Jumping,
    }
}

namespace Spine.Unity.Playables
{
    public delegate void SpineEventDelegate(Spine.Event e);
}
