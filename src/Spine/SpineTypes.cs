/*
 * Declares Spine runtime contracts and modes: blend modes, timelines that target a bone or slot by
 * index, updatable and ordered constraints, renderer handles, mix blend and direction, position,
 * rotate and spacing modes, texture loading and wrapping, and transform inheritance flags.
 */
namespace Spine
{
    public enum BlendMode
    {
        Normal,
        Additive,
        Multiply,
        Screen,
    }

    public interface IBoneTimeline
    {
        int BoneIndex { get; }
    }

    public interface IUpdatable
    {
        void Update();
    }

    public interface IConstraint : IUpdatable
    {
        int Order { get; }
    }

    public interface IHasRendererObject
    {
        object RendererObject { get; set; }
    }

    public interface ISlotTimeline
    {
        int SlotIndex { get; }
    }

    public enum MixBlend
    {
        Setup,
        First,
        Replace,
        Add,
    }

    public enum MixDirection
    {
        In,
        Out,
    }

    public enum PositionMode
    {
        Fixed,
        Percent,
    }

    public enum RotateMode
    {
        Tangent,
        Chain,
        ChainScale,
    }

    public enum SpacingMode
    {
        Length,
        Fixed,
        Percent,
    }

    public interface TextureLoader
    {
        void Load(AtlasPage page, string path);

        void Unload(object texture);
    }

    public enum TextureWrap
    {
        MirroredRepeat,
        ClampToEdge,
        Repeat,
    }

    /// <summary>
    /// Flags: OnlyTranslation (7) equals NoRotationOrReflection (1) combined with
    /// NoScaleOrReflection (6). Bit 4 has no name of its own.
    /// </summary>
    [System.Flags]
    public enum TransformMode
    {
        Normal = 0,
        OnlyTranslation = 7,
        NoRotationOrReflection = 1,
        NoScale = 2,
        NoScaleOrReflection = 6,
    }
}
