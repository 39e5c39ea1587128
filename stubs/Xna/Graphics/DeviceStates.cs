// Stand-in for XNA Framework 3.1: the device state objects (RenderState, clip planes, sampler states,
// vertex streams). They only keep what is written, starting from the Direct3D defaults.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// XNA's fog and texture-wrap states have no counterpart in this stub.
    /// </summary>
    public class RenderState
    {
        internal RenderState()
        {
        }

        public bool AlphaBlendEnable { get; set; }
        public BlendFunction AlphaBlendOperation { get; set; } = BlendFunction.Add;
        public Blend AlphaDestinationBlend { get; set; } = Blend.Zero;
        public CompareFunction AlphaFunction { get; set; } = CompareFunction.Always;
        public Blend AlphaSourceBlend { get; set; } = Blend.One;
        public bool AlphaTestEnable { get; set; }
        public Color BlendFactor { get; set; } = Color.White;
        public BlendFunction BlendFunction { get; set; } = BlendFunction.Add;
        public ColorWriteChannels ColorWriteChannels { get; set; } = ColorWriteChannels.All;
        public ColorWriteChannels ColorWriteChannels1 { get; set; } = ColorWriteChannels.All;
        public ColorWriteChannels ColorWriteChannels2 { get; set; } = ColorWriteChannels.All;
        public ColorWriteChannels ColorWriteChannels3 { get; set; } = ColorWriteChannels.All;
        public StencilOperation CounterClockwiseStencilDepthBufferFail { get; set; } = StencilOperation.Keep;
        public StencilOperation CounterClockwiseStencilFail { get; set; } = StencilOperation.Keep;
        public CompareFunction CounterClockwiseStencilFunction { get; set; } = CompareFunction.Always;
        public StencilOperation CounterClockwiseStencilPass { get; set; } = StencilOperation.Keep;
        public CullMode CullMode { get; set; } = CullMode.CullCounterClockwiseFace;
        public float DepthBias { get; set; }
        public bool DepthBufferEnable { get; set; } = true;
        public CompareFunction DepthBufferFunction { get; set; } = CompareFunction.LessEqual;
        public bool DepthBufferWriteEnable { get; set; } = true;
        public Blend DestinationBlend { get; set; } = Blend.Zero;
        public FillMode FillMode { get; set; } = FillMode.Solid;
        public bool MultiSampleAntiAlias { get; set; } = true;
        public int MultiSampleMask { get; set; } = -1;
        public float PointSize { get; set; } = 1;
        public float PointSizeMax { get; set; } = 64;
        public float PointSizeMin { get; set; } = 1;
        public bool PointSpriteEnable { get; set; }
        public int ReferenceAlpha { get; set; }
        public int ReferenceStencil { get; set; }
        public bool ScissorTestEnable { get; set; }
        public bool SeparateAlphaBlendEnabled { get; set; }
        public float SlopeScaleDepthBias { get; set; }
        public Blend SourceBlend { get; set; } = Blend.One;
        public StencilOperation StencilDepthBufferFail { get; set; } = StencilOperation.Keep;
        public bool StencilEnable { get; set; }
        public StencilOperation StencilFail { get; set; } = StencilOperation.Keep;
        public CompareFunction StencilFunction { get; set; } = CompareFunction.Always;
        public int StencilMask { get; set; } = -1;
        public StencilOperation StencilPass { get; set; } = StencilOperation.Keep;
        public int StencilWriteMask { get; set; } = -1;
        public bool TwoSidedStencilMode { get; set; }
    }

    public sealed class ClipPlane
    {
        internal ClipPlane()
        {
        }

        public Plane Plane { get; set; }
        public bool IsEnabled { get; set; }
    }

    public sealed class ClipPlaneCollection
    {
        readonly ClipPlane[] planes = new ClipPlane[32];

        internal ClipPlaneCollection()
        {
            for (int i = 0; i < planes.Length; i++)
                planes[i] = new ClipPlane();
        }

        public ClipPlane this[int index] { get { return planes[index]; } }
    }

    /// <summary>
    /// XNA's SamplerState also has AddressW, filter, mip-map and anisotropy settings; this stub
    /// keeps only the two address modes.
    /// </summary>
    public sealed class SamplerState
    {
        internal SamplerState()
        {
        }

        public TextureAddressMode AddressU { get; set; } = TextureAddressMode.Wrap;
        public TextureAddressMode AddressV { get; set; } = TextureAddressMode.Wrap;
    }

    public sealed class SamplerStateCollection
    {
        readonly SamplerState[] samplers = new SamplerState[16];

        internal SamplerStateCollection()
        {
            for (int i = 0; i < samplers.Length; i++)
                samplers[i] = new SamplerState();
        }

        public SamplerState this[int index] { get { return samplers[index]; } }
    }

    public sealed class VertexStream
    {
        internal VertexStream()
        {
        }

        public VertexBuffer VertexBuffer { get; private set; }
        public int OffsetInBytes { get; private set; }
        public int VertexStride { get; private set; }

        public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride)
        {
            VertexBuffer = vb;
            OffsetInBytes = offsetInBytes;
            VertexStride = vertexStride;
        }
    }

    public sealed class VertexStreamCollection
    {
        readonly VertexStream[] streams = new VertexStream[16];

        internal VertexStreamCollection()
        {
            for (int i = 0; i < streams.Length; i++)
                streams[i] = new VertexStream();
        }

        public VertexStream this[int index] { get { return streams[index]; } }
    }
}
