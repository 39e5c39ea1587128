// Stand-in for XNA Framework 3.1: DrawableGameComponent. Initialize calls LoadContent once the
// graphics device exists; Dispose calls UnloadContent.
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class DrawableGameComponent : GameComponent, IDrawable
    {
        bool initialized;
        bool visible = true;
        int drawOrder;

        public DrawableGameComponent(Game game)
            : base(game)
        {
        }

        public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }

        /// <summary>
        /// Unlike XNA, setting Visible or DrawOrder here raises no VisibleChanged or
        /// DrawOrderChanged event, and this stub has neither event.
        /// </summary>
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        public int DrawOrder
        {
            get { return drawOrder; }
            set { drawOrder = value; }
        }

        public override void Initialize()
        {
            base.Initialize();
            if (!initialized)
            {
                initialized = true;
                if (GraphicsDevice != null)
                    LoadContent();
            }
        }

        public virtual void Draw(GameTime gameTime)
        {
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                UnloadContent();
            base.Dispose(disposing);
        }
    }
}
