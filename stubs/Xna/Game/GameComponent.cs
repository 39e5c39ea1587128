// Stand-in for XNA Framework 3.1: GameComponent.
using System;

namespace Microsoft.Xna.Framework
{
    public class GameComponent : IGameComponent, IUpdateable, IDisposable
    {
        Game game;
        bool enabled = true;
        int updateOrder;

        public GameComponent(Game game)
        {
            this.game = game;
        }

        public Game Game { get { return game; } }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    OnEnabledChanged(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler EnabledChanged;

        /// <summary>
        /// Unlike XNA, setting UpdateOrder raises no UpdateOrderChanged event.
        /// </summary>
        public int UpdateOrder
        {
            get { return updateOrder; }
            set { updateOrder = value; }
        }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        protected virtual void OnEnabledChanged(object sender, EventArgs args)
        {
            if (EnabledChanged != null)
                EnabledChanged(this, args);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// As in XNA, disposing a component takes it out of its game's components.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // XNA also raises a Disposed event here; this stub has none.
            if (disposing && game != null)
                game.Components.Remove(this);
        }
    }
}
