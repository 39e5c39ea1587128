// Stand-in for XNA Framework 3.1: GraphicsResource, the base of textures, buffers, effects and the
// like. Nothing is held on a real device, so Dispose only marks the object.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class GraphicsResource : IDisposable
    {
        GraphicsDevice graphicsDevice;
        bool isDisposed;

        internal GraphicsResource(GraphicsDevice graphicsDevice)
        {
            this.graphicsDevice = graphicsDevice;
        }

        public GraphicsDevice GraphicsDevice { get { return graphicsDevice; } }

        public bool IsDisposed { get { return isDisposed; } }

        public void Dispose()
        {
            isDisposed = true;
        }
    }
}
