// Stand-in for XNA Framework 3.1: what the device reports about itself - the adapter, display mode,
// presentation parameters and viewport (the Xbox's 1280x720, title-safe area the inner 80%) - and
// IGraphicsDeviceService.

namespace Microsoft.Xna.Framework.Graphics
{
    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    public sealed class GraphicsAdapter
    {
        static readonly GraphicsAdapter defaultAdapter = new GraphicsAdapter();

        readonly DisplayMode currentDisplayMode = new DisplayMode();

        GraphicsAdapter()
        {
        }

        public static GraphicsAdapter DefaultAdapter { get { return defaultAdapter; } }

        public DisplayMode CurrentDisplayMode { get { return currentDisplayMode; } }

        /// <summary>
        /// The stand-in device supports every format.
        /// </summary>
        public bool CheckDeviceFormat(DeviceType deviceType, SurfaceFormat adapterFormat, TextureUsage usage,
            QueryUsages queryUsages, ResourceType resourceType, SurfaceFormat checkFormat)
        {
            return true;
        }
    }

    public class DisplayMode
    {
        internal DisplayMode()
        {
        }

        public int Width { get { return 1280; } }
        public int Height { get { return 720; } }
        public SurfaceFormat Format { get { return SurfaceFormat.Color; } }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public SurfaceFormat BackBufferFormat { get; set; }
    }

    public struct Viewport
    {
        int x;
        int y;
        int width;
        int height;
        float minDepth;
        float maxDepth;

        public int X { get { return x; } set { x = value; } }
        public int Y { get { return y; } set { y = value; } }
        public int Width { get { return width; } set { width = value; } }
        public int Height { get { return height; } set { height = value; } }
        public float MinDepth { get { return minDepth; } set { minDepth = value; } }
        public float MaxDepth { get { return maxDepth; } set { maxDepth = value; } }

        public float AspectRatio
        {
            get { return height == 0 ? 0 : (float)width / height; }
        }

        /// <summary>
        /// On the Xbox the title-safe area is the inner 80% of the viewport.
        /// </summary>
        public Rectangle TitleSafeArea
        {
            get { return new Rectangle(x + width / 10, y + height / 10, width * 8 / 10, height * 8 / 10); }
        }
    }
}
