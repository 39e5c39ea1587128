/*
 * A popup shown while an asynchronous network operation runs. It takes no input; Update polls the
 * operation, and once it has completed raises OperationCompleted with its IAsyncResult, so the
 * handler can call the matching End method, and exits. Draw shows a "please wait" text.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    class NetworkBusyScreen : GameScreen
    {
        /// <summary>
        /// Set to null once the operation has completed, so the event is raised only once.
        /// </summary>
        IAsyncResult asyncResult;

        public event EventHandler<OperationCompletedEventArgs> OperationCompleted;

        public NetworkBusyScreen(IAsyncResult asyncResult)
        {
            this.asyncResult = asyncResult;

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.1);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if ((asyncResult != null) && asyncResult.IsCompleted)
            {
                // The handler runs before this screen exits, so it can still reach ScreenManager
                // through the sender.
                if (OperationCompleted != null)
                {
                    OperationCompleted(this, new OperationCompletedEventArgs(asyncResult));
                }

                ExitScreen();

                asyncResult = null;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darken whatever is underneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            string message = "Networking...\nPlease wait";

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textPosition = (viewportSize - font.MeasureString(message)) / 2;

            Color color = new Color(255, 255, 255, TransitionAlpha);

            spriteBatch.Begin();
            spriteBatch.DrawString(font, message, textPosition, color);
            spriteBatch.End();
        }
    }
}
