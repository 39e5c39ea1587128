// Stand-in for XNA Framework 3.1: textures, render targets and depth buffers. A texture keeps its
// size and its pixels (opaque white), so Width, Height and GetData come back right.
// The pixels are made on first use, so large render targets cost nothing until they are read.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class Texture : GraphicsResource
    {
        int levelOfDetail;

        internal Texture(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }

        public int LevelOfDetail
        {
            get { return levelOfDetail; }
            set { levelOfDetail = value; }
        }
    }

    public class Texture2D : Texture
    {
        readonly int width;
        readonly int height;
        readonly SurfaceFormat format;
        Color[] pixels;

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
            : this(graphicsDevice, width, height, SurfaceFormat.Color)
        {
        }

        internal Texture2D(GraphicsDevice graphicsDevice, int width, int height, SurfaceFormat format)
            : base(graphicsDevice)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        public int Width { get { return width; } }
        public int Height { get { return height; } }
        public SurfaceFormat Format { get { return format; } }

        Color[] Pixels
        {
            get
            {
                if (pixels == null)
                {
                    pixels = new Color[width * height];
                    Array.Fill(pixels, Color.White);
                }
                return pixels;
            }
        }

        /// <summary>
        /// Copies the pixels into data (T is Color).
        /// </summary>
        public void GetData<T>(T[] data) where T : struct
        {
            Array.Copy(Pixels, data, Math.Min(data.Length, width * height));
        }
    }

    /// <summary>
    /// A texture the back buffer is copied into with GraphicsDevice.ResolveBackBuffer.
    /// </summary>
    public class ResolveTexture2D : Texture2D
    {
        public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(graphicsDevice, width, height, format)
        {
        }
    }

    public abstract class RenderTarget : GraphicsResource
    {
        internal RenderTarget(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }
    }

    public class RenderTarget2D : RenderTarget
    {
        readonly int width;
        readonly int height;
        readonly SurfaceFormat format;
        Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(graphicsDevice)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        public int Width { get { return width; } }
        public int Height { get { return height; } }
        public SurfaceFormat Format { get { return format; } }

        /// <summary>
        /// The texture holding what was rendered: always the same texture, of the target's size.
        /// </summary>
        public Texture2D GetTexture()
        {
            if (texture == null)
                texture = new Texture2D(GraphicsDevice, width, height, format);
            return texture;
        }
    }

    public class DepthStencilBuffer : GraphicsResource
    {
        readonly int width;
        readonly int height;
        readonly DepthFormat format;

        public DepthStencilBuffer(GraphicsDevice graphicsDevice, int width, int height, DepthFormat format)
            : base(graphicsDevice)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        public int Width { get { return width; } }
        public int Height { get { return height; } }
        public DepthFormat Format { get { return format; } }
    }
}
