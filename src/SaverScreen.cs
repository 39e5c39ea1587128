/*
 * Shows a popup message over darkened screens, waits two seconds, then imports the current
 * player's scores, saves them and closes itself. Update adds up elapsed time and runs the save
 * once, guarded by a flag. Draw centres the message on a gradient panel that fades with the
 * transition.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion


namespace GameStateManagement
{
    class SaverScreen : GameScreen
    {

        #region Fields
        TimeSpan delayBeforeSaving = new TimeSpan(0, 0, 2);
        /// <summary>
        /// Set before the save runs, so updates during the exit transition do not import and save
        /// again.
        /// </summary>
        bool saveStarted = false;

        TimeSpan waitingTime = new TimeSpan(0, 0, 0);

        string message = "Updating scores & saving...\nPlease don't turn off your console";
        Texture2D gradientTexture;
        #endregion



        #region Initialization
        /// <summary>
        /// Constructor.
        /// </summary>
        public SaverScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }
        #endregion

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            gradientTexture = content.Load<Texture2D>("gradient");
        }


        #region Handle Input


        /// <summary>
        /// Input is ignored, so the player cannot dismiss the popup before the save runs.
        /// </summary>
        public override void HandleInput(InputState input)
        {
        }


        #endregion
        #region Update


        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // mimicks pauseScreen update
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            
            waitingTime += gameTime.ElapsedGameTime;
            // Needs more than two seconds of game time in total; with the 0.2 s fade-in, the
            // message is fully shown for about 1.8 s before the save starts.
            if (!(saveStarted) && (waitingTime > delayBeforeSaving))
            {
                saveStarted = true;
                ScreenManager.scores.importFromHighScoresComponent(ScreenManager.playerName);
                ScreenManager.saveScores();
                ExitScreen();
            }


        }


        #endregion

        #region Draw


        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(message);
            // Centres the text: a 400 by 60 message in a 1280 by 720 viewport starts at (440,
            // 330).
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The panel pads the text by 32 px on the left and right and 16 px on the top and
            // bottom, which gives (408, 314, 464, 92) for that example.
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - 32,
                                                          (int)textPosition.Y - 16,
                                                          (int)textSize.X + 64,
                                                          (int)textSize.Y + 32);

            // Fade the popup alpha during transitions.
            Color color = new Color(255, 255, 255, TransitionAlpha);

            spriteBatch.Begin();

            // Draw the background rectangle.
            spriteBatch.Draw(gradientTexture, backgroundRectangle, color);

            // Draw the message box text.
            spriteBatch.DrawString(font, message, textPosition, color);

            spriteBatch.End();
        }
        #endregion
    }
}
