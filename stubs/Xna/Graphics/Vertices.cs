// Stand-in for XNA Framework 3.1: vertex formats, vertex declarations and vertex buffers, with the
// 3.1 constructors. A vertex buffer keeps its size in bytes; nothing is drawn, so no vertex data is kept.

namespace Microsoft.Xna.Framework.Graphics
{
    public struct VertexElement
    {
        public short Stream;
        public short Offset;
        public VertexElementFormat VertexElementFormat;
        public VertexElementMethod VertexElementMethod;
        public VertexElementUsage VertexElementUsage;
        public byte UsageIndex;

        public VertexElement(short stream, short offset, VertexElementFormat elementFormat,
            VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex)
        {
            Stream = stream;
            Offset = offset;
            VertexElementFormat = elementFormat;
            VertexElementMethod = elementMethod;
            VertexElementUsage = elementUsage;
            UsageIndex = usageIndex;
        }
    }

    public class VertexDeclaration : GraphicsResource
    {
        /// <summary>
        /// The elements are ignored in this stub, unlike XNA, which builds the declaration from
        /// them.
        /// </summary>
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
            : base(graphicsDevice)
        {
        }
    }

    public class VertexBuffer : GraphicsResource
    {
        readonly int sizeInBytes;
        readonly BufferUsage bufferUsage;

        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage)
            : base(graphicsDevice)
        {
            this.sizeInBytes = sizeInBytes;
            this.bufferUsage = usage;
        }

        public int SizeInBytes { get { return sizeInBytes; } }

        public BufferUsage BufferUsage { get { return bufferUsage; } }

        /// <summary>
        /// Nothing is drawn, so the vertices are not kept.
        /// </summary>
        public void SetData<T>(T[] data) where T : struct
        {
        }
    }

    public struct VertexPositionTexture
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;

        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
        };

        public VertexPositionTexture(Vector3 position, Vector2 textureCoordinate)
        {
            Position = position;
            TextureCoordinate = textureCoordinate;
        }

        public static int SizeInBytes { get { return 20; } }
    }

    /// <summary>
    /// Unlike XNA, this stub gives the struct no constructor taking position, normal and texture
    /// coordinate, so the three fields must be set one by one.
    /// </summary>
    public struct VertexPositionNormalTexture
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;

        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
        };

        public static int SizeInBytes { get { return 32; } }
    }
}
