using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;

namespace GameStateManagement
{
    internal class UpsellMessageBoxScreen : GameScreen
    {
        private string message;
        private Texture2D gradientTexture;

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        public UpsellMessageBoxScreen(string message)
        {
#if GAMEPADINPUT
            this.message = message + "\n    ok        cancel";
#else
            this.message = message + "\n (enter)ok   (escape)cancel";
#endif

            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            gradientTexture = content.Load<Texture2D>("gradient");
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex))
            {
                // upon 'OK' of paying for thr premium set
                try
                {
                    Guide.ShowMarketplace(ControllingPlayer.Value);
                    ExitScreen();
                }
                catch
                {
                    // Throws an exception if there is no internet connection, ignore the exception
                    // Return to the menu screen
                    ScreenManager.fallBack("I'm sorry, an error has occured during purchasing\nPlease try again");
                }
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens that were drawn beneath the popup.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 10);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(message);
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            const int hPad = 32;
            const int vPad = 16;

            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - hPad,
                                                          (int)textPosition.Y - vPad,
                                                          (int)textSize.X + hPad * 2,
                                                          (int)textSize.Y + vPad * 2);

            // Fade the popup alpha during transitions.
            Color color = new Color(255, 255, 255, TransitionAlpha);

            spriteBatch.Begin();

            // Draw the background rectangle.
            spriteBatch.Draw(gradientTexture, backgroundRectangle, color);

            // Draw the message box text.
            spriteBatch.DrawString(font, message, textPosition, color);

#if GAMEPADINPUT
            textPosition.Y = backgroundRectangle.Bottom - 80;
            spriteBatch.DrawString(ScreenManager.buttonsFont, "&", textPosition, Color.White, 0,
                   Vector2.Zero, 0.5f, SpriteEffects.None, 0);
            textPosition.X += 130;
            spriteBatch.DrawString(ScreenManager.buttonsFont, ")", textPosition, Color.White, 0,
                   Vector2.Zero, 0.5f, SpriteEffects.None, 0);
#endif

            spriteBatch.End();
        }
    }
}
