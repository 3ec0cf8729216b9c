/*
 * Shared Spine enums and small interfaces: blend, mix and path modes, texture wrap and bone
 * transform modes, an Update contract that constraints extend with an Order, and a loader that
 * loads and unloads textures for atlas pages.
 */
using System;

namespace Spine
{
    public enum BlendMode
    {
        Normal,
        Additive,
        Multiply,
        Screen
    }

    public interface IUpdatable
    {
        void Update();
    }

    public interface IConstraint : IUpdatable
    {
        /// <summary>
        /// Order is an int, so implementations can be compared and sorted by it.
        /// </summary>
        int Order { get; }
    }

    public enum MixDirection
    {
        In,
        Out
    }

    public enum MixPose
    {
        Setup,
        Current,
        CurrentLayered
    }

    public enum PositionMode
    {
        Fixed,
        Percent
    }

    public enum RotateMode
    {
        Tangent,
        Chain,
        ChainScale
    }

    public enum SpacingMode
    {
        Length,
        Fixed,
        Percent
    }

    public interface TextureLoader
    {
        void Load(AtlasPage page, string path);
        /// <summary>
        /// Unload takes a plain object, so the loader must know its own texture type.
        /// </summary>
        void Unload(object texture);
    }

    public enum TextureWrap
    {
        MirroredRepeat,
        ClampToEdge,
        Repeat
    }

    /// <summary>
    /// Flag values combine bitwise: OnlyTranslation 7 is 1 | 2 | 4, NoRotationOrReflection plus
    /// NoScale plus bit 4, and NoScaleOrReflection 6 is 2 | 4; bit 4 has no name of its own.
    /// </summary>
    [Flags]
    public enum TransformMode
    {
        Normal = 0,
        OnlyTranslation = 7,
        NoRotationOrReflection = 1,
        NoScale = 2,
        NoScaleOrReflection = 6
    }
}
