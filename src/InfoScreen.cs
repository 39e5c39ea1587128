/*
 * Shows a full-screen controls overlay that fades in, waits for a face, Start or Back button on
 * any pad, then fades out and removes itself. LoadContent builds the overlay with fixed labels and
 * turns off automatic particle drawing, so Draw can paint particles beneath the overlay;
 * UnloadContent turns it back on and releases the Back prompt. Input comes from polling gamepads
 * in Update rather than from HandleInput.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    class InfoScreen : GameScreen
    {
        ContentManager content;

        HowToPlay mHowToPlay;

        int TimeSinceStart;

        /// <summary>
        /// Each active update moves Alpha toward DestAlpha: up by 0.02, about 50 updates from 0 to
        /// 1, and down by 0.04, about 25 updates back to 0.
        /// </summary>
        float Alpha;
        float DestAlpha = 1;

        public InfoScreen()
        {
            TransitionOnTime  = TimeSpan.FromSeconds(0);
            TransitionOffTime = TimeSpan.FromSeconds(0);

            TimeSinceStart = Environment.TickCount;
        }

        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            // A fixed 1280x720 region is given to the overlay whatever the device's viewport is.
            Viewport infoViewPort = new Viewport();
            infoViewPort.X = 0;
            infoViewPort.Y = 0;
            infoViewPort.Width = 1280;
            infoViewPort.Height = 720;

            mHowToPlay = new HowToPlay(content, infoViewPort, ScreenManager.Game.GraphicsDevice);

                mHowToPlay.AButtonText = "Shoot";
                mHowToPlay.LeftThumbStickText = "Turn";
                mHowToPlay.DPadText = "Turn";
                mHowToPlay.RightThumbStickText = "Rotate Camera/Click to Recenter";
                mHowToPlay.XButtonText = "Gift Life (Multiplayer Only)";
                mHowToPlay.RightShoulderText = "Cycle Camera";

            ScreenManager.buttonComponent.AddPrompt("b", "Back", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.BottomLeft);

            ScreenManager.SyncComponentList();
            ScreenManager.ParticleSystem_SetAutoDraw(false);

            // Resets elapsed time so the time spent loading is not counted as one long frame.
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            content.Unload();
            ScreenManager.ParticleSystem_SetAutoDraw(true);
            ScreenManager.buttonComponent.ReleasePrompts();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive)
            {
                if (Alpha < DestAlpha) Alpha += 0.02f;
                if (Alpha > DestAlpha) Alpha -= 0.04f;
                // The screen exits only after a press has set DestAlpha to 0 and the fade has
                // reached zero.
                if (DestAlpha == 0 && Alpha <= 0) ExitScreen();


                if (Environment.TickCount >= TimeSinceStart + 500)
                {
                    for (PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++)
                    {
                        GamePadState state = GamePad.GetState(p);
                        // Once 500 ms have passed since construction, any listed button on any pad
                        // starts the fade-out and sets MainMenuALPHA to 1 on every screen, this
                        // one included.
                        if (state.IsButtonDown(Buttons.A) || state.IsButtonDown(Buttons.B) || state.IsButtonDown(Buttons.X) || state.IsButtonDown(Buttons.Y) || state.IsButtonDown(Buttons.Start) || state.IsButtonDown(Buttons.Back))
                        {
                            DestAlpha = 0;

                            foreach (GameScreen g in ScreenManager.GetScreens())
                                g.MainMenuALPHA = 1;
                        }
                    }
                }
            }
        }

        public override void HandleInput(InputState input)
        {
            // Only the null check; dismissal is handled by polling in Update.
            if (input == null)
                throw new ArgumentNullException("input");
        }

        public override void Draw(GameTime gameTime)
        {
            // Particles are drawn by hand first, so the overlay covers them.
            ScreenManager.ParticleSystem_ManualDraw(gameTime);

            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            mHowToPlay.Draw(spriteBatch, Alpha);

            spriteBatch.End();

            // While transitioning, the back buffer fades by the inverse of TransitionAlpha: 0
            // gives full black, and 255 gives none.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
    }
}
