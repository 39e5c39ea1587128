// Stand-in for XNA Framework 3.1: GraphicsDeviceManager. Registers itself as IGraphicsDeviceService
// and creates the (fixed 1280x720) device when the game initializes.
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GraphicsDeviceManager : IGraphicsDeviceService
    {
        GraphicsDevice graphicsDevice;

        int preferredBackBufferWidth = 800;
        int preferredBackBufferHeight = 600;
        SurfaceFormat preferredBackBufferFormat = SurfaceFormat.Color;
        ShaderProfile minimumPixelShaderProfile;

        public GraphicsDeviceManager(Game game)
        {
            // XNA also registers it as IGraphicsDeviceManager; this stub does not.
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
        }

        public GraphicsDevice GraphicsDevice { get { return graphicsDevice; } }

        public int PreferredBackBufferWidth
        {
            get { return preferredBackBufferWidth; }
            set { preferredBackBufferWidth = value; }
        }

        public int PreferredBackBufferHeight
        {
            get { return preferredBackBufferHeight; }
            set { preferredBackBufferHeight = value; }
        }

        public SurfaceFormat PreferredBackBufferFormat
        {
            get { return preferredBackBufferFormat; }
            set { preferredBackBufferFormat = value; }
        }

        public ShaderProfile MinimumPixelShaderProfile
        {
            get { return minimumPixelShaderProfile; }
            set { minimumPixelShaderProfile = value; }
        }

        internal void CreateDevice()
        {
            // The preferred settings are ignored here; XNA creates the device from them.
            graphicsDevice = new GraphicsDevice();
        }
    }
}
