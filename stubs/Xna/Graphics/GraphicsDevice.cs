// Stand-in for XNA Framework 3.1: GraphicsDevice. Nothing is drawn. The device is the Xbox one: a
// 1280x720 back buffer whose title-safe area is the inner 80%. What a player would read is printed:
// SpriteBatch.DrawString records each visible string into the current frame, and Present joins the
// frame's distinct strings in draw order with " | " into one line, written to standard output when
// it differs from the last line written. The loading screen draws and presents from a worker thread,
// so the frame is guarded by a lock.
using System;
using System.Collections.Generic;
using System.Text;

namespace Microsoft.Xna.Framework.Graphics
{
    public class GraphicsDevice : IDisposable
    {
        const int BackBufferWidth = 1280;
        const int BackBufferHeight = 720;

        /// <summary>
        /// The line built by the last Present (empty when nothing readable was drawn).
        /// </summary>
        internal static string LastScreenLine;

        readonly object screenLock = new object();
        readonly List<string> frameStrings = new List<string>();
        string lastLineWritten;

        Viewport viewport;
        PresentationParameters presentationParameters = new PresentationParameters();
        DisplayMode displayMode = new DisplayMode();
        RenderState renderState = new RenderState();
        DepthStencilBuffer depthStencilBuffer;
        VertexDeclaration vertexDeclaration;
        VertexStreamCollection vertices = new VertexStreamCollection();
        ClipPlaneCollection clipPlanes = new ClipPlaneCollection();
        SamplerStateCollection samplerStates = new SamplerStateCollection();
        bool isDisposed;

        internal GraphicsDevice()
        {
            presentationParameters.BackBufferWidth = BackBufferWidth;
            presentationParameters.BackBufferHeight = BackBufferHeight;
            presentationParameters.BackBufferFormat = SurfaceFormat.Color;
            viewport = BackBufferViewport();
            depthStencilBuffer = new DepthStencilBuffer(this, BackBufferWidth, BackBufferHeight, DepthFormat.Depth24Stencil8);
            LastScreenLine = null;
        }

        static Viewport BackBufferViewport()
        {
            Viewport backBuffer = new Viewport();
            backBuffer.Width = BackBufferWidth;
            backBuffer.Height = BackBufferHeight;
            backBuffer.MaxDepth = 1;
            return backBuffer;
        }

        public Viewport Viewport
        {
            get { return viewport; }
            set { viewport = value; }
        }

        public PresentationParameters PresentationParameters { get { return presentationParameters; } }

        public DisplayMode DisplayMode { get { return displayMode; } }

        public RenderState RenderState { get { return renderState; } }

        public DepthStencilBuffer DepthStencilBuffer
        {
            get { return depthStencilBuffer; }
            set { depthStencilBuffer = value; }
        }

        public VertexDeclaration VertexDeclaration
        {
            get { return vertexDeclaration; }
            set { vertexDeclaration = value; }
        }

        public VertexStreamCollection Vertices { get { return vertices; } }

        public ClipPlaneCollection ClipPlanes { get { return clipPlanes; } }

        public SamplerStateCollection SamplerStates { get { return samplerStates; } }

        public bool IsDisposed { get { return isDisposed; } }

        public void Clear(Color color)
        {
        }

        public void Clear(ClearOptions options, Color color, float depth, int stencil)
        {
        }

        /// <summary>
        /// As in XNA, setting a render target makes the viewport cover it; null goes back to the
        /// back buffer.
        /// </summary>
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
            if (renderTargetIndex != 0)
                return;

            if (renderTarget == null)
            {
                viewport = BackBufferViewport();
            }
            else
            {
                Viewport target = new Viewport();
                target.Width = renderTarget.Width;
                target.Height = renderTarget.Height;
                target.MaxDepth = 1;
                viewport = target;
            }
        }

        public void ResolveBackBuffer(ResolveTexture2D resolveTarget)
        {
        }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
        }

        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices,
            short[] indexData, int indexOffset, int primitiveCount) where T : struct
        {
        }

        /// <summary>
        /// Records a string drawn with a visible colour into the current frame.
        /// </summary>
        internal void AddScreenString(string text)
        {
            lock (screenLock)
            {
                frameStrings.Add(text);
            }
        }

        /// <summary>
        /// Ends the frame: its distinct strings, in draw order, make the screen line.
        /// </summary>
        public void Present()
        {
            lock (screenLock)
            {
                StringBuilder line = new StringBuilder();
                HashSet<string> seen = new HashSet<string>();
                foreach (string text in frameStrings)
                {
                    // One console line per frame: line breaks inside a string become spaces.
                    string shown = text.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ').Trim();
                    if (shown.Length == 0 || !seen.Add(shown))
                        continue;
                    if (line.Length > 0)
                        line.Append(" | ");
                    line.Append(shown);
                }
                frameStrings.Clear();

                LastScreenLine = line.ToString();
                if (LastScreenLine.Length > 0 && LastScreenLine != lastLineWritten)
                {
                    Console.WriteLine(LastScreenLine);
                    lastLineWritten = LastScreenLine;
                }
            }
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }
}
