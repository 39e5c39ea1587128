// Stand-in for XNA Framework 3.1: the Graphics enums the game uses (3.1 names and values).
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum Blend
    {
        Zero = 1,
        One = 2,
        SourceColor = 3,
        InverseSourceColor = 4,
        SourceAlpha = 5,
        InverseSourceAlpha = 6,
        DestinationAlpha = 7,
        InverseDestinationAlpha = 8,
        DestinationColor = 9,
        InverseDestinationColor = 10,
        SourceAlphaSaturation = 11,
        BlendFactor = 14,
        InverseBlendFactor = 15,
    }

    public enum BlendFunction
    {
        Add = 1,
        Subtract = 2,
        ReverseSubtract = 3,
        Min = 4,
        Max = 5,
    }

    [Flags]
    public enum BufferUsage
    {
        None = 0,
        WriteOnly = 8,
        Points = 64,
    }

    [Flags]
    public enum ClearOptions
    {
        Target = 1,
        DepthBuffer = 2,
        Stencil = 4,
    }

    [Flags]
    public enum ColorWriteChannels
    {
        None = 0,
        Red = 1,
        Green = 2,
        Blue = 4,
        Alpha = 8,
        All = 15,
    }

    public enum CompareFunction
    {
        Never = 1,
        Less = 2,
        Equal = 3,
        LessEqual = 4,
        Greater = 5,
        NotEqual = 6,
        GreaterEqual = 7,
        Always = 8,
    }

    public enum CullMode
    {
        None = 1,
        CullClockwiseFace = 2,
        CullCounterClockwiseFace = 3,
    }

    public enum DepthFormat
    {
        Unknown = -1,
        Depth15Stencil1 = 56,
        Depth16 = 54,
        Depth24 = 51,
        Depth24Stencil4 = 50,
        Depth24Stencil8 = 48,
        Depth24Stencil8Single = 49,
        Depth32 = 52,
    }

    public enum DeviceType
    {
        Hardware = 1,
        Reference = 2,
        NullReference = 4,
    }

    public enum FillMode
    {
        Point = 1,
        WireFrame = 2,
        Solid = 3,
    }

    public enum PrimitiveType
    {
        PointList = 1,
        LineList = 2,
        LineStrip = 3,
        TriangleList = 4,
        TriangleStrip = 5,
        TriangleFan = 6,
    }

    [Flags]
    public enum QueryUsages
    {
        None = 0,
        Filter = 0x20000,
        PostPixelShaderBlending = 0x80000,
        SrgbRead = 0x10000,
        SrgbWrite = 0x40000,
        VertexTexture = 0x100000,
        WrapAndMip = 0x200000,
    }

    public enum ResourceType
    {
        DepthStencilBuffer = 1,
        Texture3DVolume = 2,
        Texture2D = 3,
        Texture3D = 4,
        TextureCube = 5,
        VertexBuffer = 6,
        IndexBuffer = 7,
        RenderTarget = 8,
    }

    public enum SaveStateMode
    {
        None = 0,
        SaveState = 1,
    }

    public enum ShaderProfile
    {
        PS_1_1 = 0,
        PS_1_2 = 1,
        PS_1_3 = 2,
        PS_1_4 = 3,
        PS_2_0 = 4,
        PS_2_A = 5,
        PS_2_B = 6,
        PS_2_SW = 7,
        PS_3_0 = 8,
        XPS_3_0 = 9,
        VS_1_1 = 10,
        VS_2_0 = 11,
        VS_2_A = 12,
        VS_2_SW = 13,
        VS_3_0 = 14,
        XVS_3_0 = 15,
        Unknown = 16,
    }

    public enum SpriteBlendMode
    {
        None = 0,
        AlphaBlend = 1,
        Additive = 2,
    }

    [Flags]
    public enum SpriteEffects
    {
        None = 0,
        FlipHorizontally = 1,
        FlipVertically = 256,
    }

    public enum SpriteSortMode
    {
        Deferred = 0,
        Immediate = 1,
        Texture = 2,
        BackToFront = 3,
        FrontToBack = 4,
    }

    public enum StencilOperation
    {
        Keep = 1,
        Zero = 2,
        Replace = 3,
        IncrementSaturation = 4,
        DecrementSaturation = 5,
        Invert = 6,
        Increment = 7,
        Decrement = 8,
    }

    /// <summary>
    /// XNA's SurfaceFormat has further members, such as Rgba1010102 and Rg32, that this stub does
    /// not define.
    /// </summary>
    public enum SurfaceFormat
    {
        Unknown = -1,
        Color = 1,
        Bgr32 = 2,
        Bgr565 = 3,
        Bgra5551 = 4,
        Bgra4444 = 6,
        Alpha8 = 15,
        Rgba32 = 20,
        Dxt1 = 28,
        Dxt3 = 30,
        Dxt5 = 32,
        Single = 34,
        HalfSingle = 35,
        Vector2 = 36,
        Vector4 = 37,
        HalfVector2 = 38,
        HalfVector4 = 39,
    }

    public enum TextureAddressMode
    {
        Wrap = 1,
        Mirror = 2,
        Clamp = 3,
        Border = 4,
        MirrorOnce = 5,
    }

    [Flags]
    public enum TextureUsage
    {
        None = 0,
        AutoGenerateMipMap = 1024,
        Linear = 0x40000000,
        Tiled = unchecked((int)0x80000000),
    }

    public enum VertexElementFormat
    {
        Single = 0,
        Vector2 = 1,
        Vector3 = 2,
        Vector4 = 3,
        Color = 4,
        Byte4 = 5,
        Short2 = 6,
        Short4 = 7,
        Unused = 17,
    }

    public enum VertexElementMethod
    {
        Default = 0,
        UV = 4,
        LookUp = 5,
        LookUpPresampled = 6,
    }

    public enum VertexElementUsage
    {
        Position = 0,
        BlendWeight = 1,
        BlendIndices = 2,
        Normal = 3,
        PointSize = 4,
        TextureCoordinate = 5,
        Tangent = 6,
        Binormal = 7,
        TessellateFactor = 8,
        Color = 10,
        Fog = 11,
        Depth = 12,
        Sample = 13,
    }
}
