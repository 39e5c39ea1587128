/*
 * Shows a list of text lines that start low and drift upward on their own, while the left stick on
 * any gamepad scrolls them faster up or down. The constructor fills TextList through AddLine,
 * which numbers each line so Draw can place it at id times 40 plus the shared YOffSet. Update
 * times everything with Environment.TickCount. It moves YOffSet, fades the controller hint icons
 * out one second after the last stick movement, and fades the text away after a face, Start or
 * Back button is pressed, calling ExitScreen once the text alpha drops below zero. LoadContent
 * turns off automatic particle drawing so Draw can render particles itself, and UnloadContent
 * turns it back on.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
#endregion

namespace GameStateManagement
{
    class CreditScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Opacity of the controller hint icons; Update moves it by 0.02 per call toward DestAlpha.
        /// </summary>
        float alpha = 0f;

        ContentManager content;
        SpriteBatch spriteBatch;

        Texture2D xboxButtonA;
        Texture2D xboxButtonB;
        Texture2D xboxButtonX;
        Texture2D xboxButtonY;
        Texture2D xboxDPad;
        Texture2D xboxLeftThumbstick;

        /// <summary>
        /// Lines in the order they were added; each id is the line's 1-based position, which Draw
        /// multiplies by 40 to space the rows.
        /// </summary>
        public List<TextLine> TextList = new List<TextLine>();
        /// <summary>
        /// Count of lines added so far, which AddLine uses as the next id.
        /// </summary>
        int TotalText = 0;

        /// <summary>
        /// Vertical scroll offset in pixels, added to every line's y; decreasing it moves the text
        /// up. Starting at 750 puts the first line (id 1) 790 pixels below the top of the
        /// title-safe area.
        /// </summary>
        int YOffSet = 750;

        /// <summary>
        /// Tick count when the screen was built; button presses are ignored until 500 ms after it,
        /// so a held button cannot start the fade-out right away.
        /// </summary>
        public int TimeSinceStart;
        /// <summary>
        /// Tick count of the last stick scroll; the hint icons stay visible for one second after
        /// it.
        /// </summary>
        int TimeSinceMove;
        /// <summary>
        /// Target for alpha: 1 within one second of a stick scroll, otherwise 0.
        /// </summary>
        float DestAlpha = 1f;

        PlayerIndex playerIndex;

        /// <summary>
        /// Tick count of the last automatic 2-pixel scroll step; it starts at 0, so the first
        /// active Update normally takes a step.
        /// </summary>
        int TimeSinceLastMove;

        /// <summary>
        /// Opacity of the credit text; it rises by 0.005 per update, so going from 0 to full takes
        /// about 200 updates.
        /// </summary>
        float TextAlpha = 0f;

        /// <summary>
        /// Target for TextAlpha; a button press sets it to 0, and the screen exits once TextAlpha
        /// falls below zero.
        /// </summary>
        float TextDestAlpha = 1f;
        #endregion

        #region Initialization
        /// <summary>
        /// Constructor.
        /// </summary>
        public CreditScreen(PlayerIndex pi)
        {
            // Zero transition times make the screen appear and leave at once, so the visible fades
            // come from alpha and TextAlpha.
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
            TransitionOnTime = TimeSpan.FromSeconds(0.0);

            playerIndex = pi;

            
            // Each call appends one line with the next id; empty strings still take up a 40-pixel
            // row, so they work as spacers.
            AddLine("CREDITS");
            AddLine("");
            AddLine("");
            AddLine("Programming");
            AddLine("RenlaVia");
            AddLine("");
            AddLine("Art");
            AddLine("RenlaVia");
            AddLine("Tank models and ground and block textures are from TurboSquid.com");
            AddLine("Bullet image rendered with a model from TurboSquid.com");
            AddLine("Sky sphere texture from TurboSquid.com");
            AddLine("");
            AddLine("Sound");
            AddLine("Shoot, Trumpet Charge, and Explosion sounds are from SoundSnap.com");
            AddLine("Background music also from SoundSnap.com");
            AddLine("");
            AddLine("-->The following sounds are from Freesound.org<--");
            AddLine("");
            AddLine("Extra Ammo Sound Effect (carbonfiber15) by SoundAuthorA");
            AddLine("http://www.freesound.org/samplesViewSingle.php?id=55338");
            AddLine("");
            AddLine("Extra Life Sound Effect (fanfare1) by SoundAuthorB");
            AddLine("http://www.freesound.org/samplesViewSingle.php?id=49477");
            AddLine("");
            AddLine("Pellet Sound Effect (54 Tambourine) by SoundAuthorC");
            AddLine("http://www.freesound.org/samplesViewSingle.php?id=22757");
            AddLine("");
            AddLine("Bullet Speed Boost Sound Effect (shields1) by SoundAuthorD");
            AddLine("http://www.freesound.org/samplesViewSingle.php?id=46492");
            AddLine("");
            AddLine("Game Over Sound Effect (gong) by SoundAuthorE");
            AddLine("http://www.freesound.org/samplesViewSingle.php?id=46649");
            AddLine("");
            AddLine("Speed Boost Sound Effect (rbh Le Mans passby 03) by SoundAuthorF");
            AddLine("http://www.freesound.org/samplesViewSingle.php?id=1928");
            AddLine("");
            AddLine("Level Complete Applause Sound Effect (rbh Applause 03 big) by SoundAuthorF");
            AddLine("http://www.freesound.org/samplesViewSingle.php?id=1923");
            AddLine("");
            AddLine("Block Bullet Hit Sound (flak_hit) by SoundAuthorG");
            AddLine("http://www.freesound.org/samplesViewSingle.php?id=51466");
            AddLine("");
            AddLine("Block Destruction Sound (rocketexpl) by SoundAuthorH");
            AddLine("http://www.freesound.org/samplesViewSingle.php?id=47252");
            AddLine("");
            AddLine("Sounds from freesound.org are licensed under the");
            AddLine("Creative Commons Sampling Plus 1.0 license.");
            AddLine("www.creativecommons.org");
            AddLine("");
            AddLine("Special Thanks");
            AddLine("ContributorA, creator of the HighscoresComponent");
            AddLine("ContributorB, for helping fix the shadow system");
            AddLine("ContributorC, for helping implement shadowed mesh instancing");
            AddLine("ContributorD, for extensive testing");
            AddLine("");
            AddLine("Special Features");
            AddLine("If you have purchased the full version, press the left");
            AddLine("thumbstick at the main menu for a nice screensaver.");
            AddLine("");
            AddLine("Thanks for playing!");
            AddLine("Check out our other game, A Game of Tennis,");
            AddLine("available now on Xbox LIVE Community Games!");
            AddLine("");
            AddLine("Visit us at www.RenneTia.example!");
            
            
            // Both timers start here, so the 500 ms input guard and the one-second hint display
            // are counted from construction.
            TimeSinceStart = Environment.TickCount;
            TimeSinceMove = Environment.TickCount;
        }

        /// <summary>
        /// Appends text as a new TextLine whose id is 1 on the first call, 2 on the second and so
        /// on.
        /// </summary>
        void AddLine(string text)
        {
            TotalText++;
            TextLine newLine = new TextLine();
            newLine.text = text;
            newLine.id = TotalText;
            TextList.Add(newLine);
        }

        /// <summary>
        /// One credit line: its text and its 1-based row number.
        /// </summary>
        public class TextLine
        {
            public string text;
            public int id;
        }
        
        public override void LoadContent()
        {
            // The ContentManager is created only once and reused if LoadContent runs again;
            // UnloadContent frees the textures it loaded.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            xboxButtonA = content.Load<Texture2D>("xboxControllerButtonA");
            xboxButtonB = content.Load<Texture2D>("xboxControllerButtonB");
            xboxButtonX = content.Load<Texture2D>("xboxControllerButtonX");
            xboxButtonY = content.Load<Texture2D>("xboxControllerButtonY");
            xboxDPad = content.Load<Texture2D>("xboxControllerDPad");
            xboxLeftThumbstick = content.Load<Texture2D>("xboxControllerLeftThumbstick");

            ScreenManager.SyncComponentList();
            // Draw renders particles itself through ParticleSystem_ManualDraw, so automatic
            // drawing stays off until UnloadContent turns it back on.
            ScreenManager.ParticleSystem_SetAutoDraw(false);
            // Stops the time spent loading from being treated as one long frame that the game must
            // catch up on.
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            // Turns automatic particle drawing back on for the screens that follow, then frees
            // every texture this screen loaded.
            ScreenManager.ParticleSystem_SetAutoDraw(true);
            content.Unload();
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (IsActive)
            {
                // The auto-scroll step is timed in real milliseconds, but the alpha fades move a
                // fixed amount per Update, so their speed depends on the update rate.
                int now = Environment.TickCount;

                // At most one 2-pixel step every 25 ms, which scrolls the text upward at about 80
                // pixels per second.
                if (now > TimeSinceLastMove + 25)
                {
                    TimeSinceLastMove = now;

                    YOffSet -= 2;
                }

                if (Environment.TickCount > TimeSinceMove + 1000)
                {
                    DestAlpha = 0f;
                }
                else
                {
                    DestAlpha = 1f;
                }

                // At 0.02 per update, a full fade of the hint icons takes about 50 updates.
                if (alpha < DestAlpha)
                {
                    alpha += 0.02f;
                }

                if (alpha > DestAlpha)
                {
                    alpha -= 0.02f;
                }

                // Text fades in slowly at 0.005 per update and fades out four times faster at
                // 0.02.
                if (TextAlpha < TextDestAlpha)
                {
                    TextAlpha += 0.005f;
                }

                if (TextAlpha > TextDestAlpha)
                {
                    TextAlpha -= 0.02f;
                }

                // Only the fade-out can push TextAlpha below zero, so this runs after a
                // button-triggered fade; starting from 1, that takes about 50 updates.
                if (TextAlpha < 0f)
                {
                    ExitScreen();
                }
                
                // All four gamepads are polled, not only the one passed in, so any player can
                // scroll or leave.
                for (PlayerIndex pi = PlayerIndex.One; pi <= PlayerIndex.Four; pi++)
                {
                    GamePadState gamepad = GamePad.GetState(pi);

                    // Buttons take effect only after 500 ms have passed since construction.
                    if (now > TimeSinceStart + 500)
                    {
                        if (gamepad.IsButtonDown(Buttons.A) || gamepad.IsButtonDown(Buttons.B) || gamepad.IsButtonDown(Buttons.X) || gamepad.IsButtonDown(Buttons.Y) || gamepad.IsButtonDown(Buttons.Start) || gamepad.IsButtonDown(Buttons.Back))
                        {
                            TextDestAlpha = 0f;
                        }
                    }

                    GamePadThumbSticks sticks = gamepad.ThumbSticks;
                    // With the stick more than halfway up or the D-pad up, 4 pixels are added per
                    // update, which pushes the text down against the 2-pixel auto-scroll; pushing
                    // down subtracts 4 and speeds the upward scroll. Each pad pushed adds its own
                    // 4 pixels.
                    if (sticks.Left.Y > 0.5f || gamepad.IsButtonDown(Buttons.DPadUp))
                    {
                        YOffSet += 4;
                        TimeSinceMove = Environment.TickCount;
                    }

                    if (gamepad.ThumbSticks.Left.Y < -0.5f || gamepad.IsButtonDown(Buttons.DPadDown))
                    {
                        YOffSet -= 4;
                        TimeSinceMove = Environment.TickCount;
                    }
                }
            }

        }

        
        /// <summary>
        /// Input is read straight from GamePad in Update, so this method only checks its argument.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            
        }

        /// <summary>
        /// Draws the credits screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Particles are drawn first, so the text and icons appear on top of them.
            ScreenManager.ParticleSystem_ManualDraw(gameTime);

            Rectangle safeRect = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();
            
            foreach (TextLine line in TextList)
            {
                // Each line is centred by subtracting half its measured width, then drawn twice:
                // first a black copy shifted by one pixel as a shadow, then the white text. Row y
                // is the safe-area top plus id times 40 plus YOffSet; for id 4 with YOffSet 750
                // that gives 910.
                spriteBatch.DrawString(ScreenManager.Font, line.text, new Vector2(safeRect.X + safeRect.Width / 2 - ScreenManager.Font.MeasureString(line.text).X / 2 + 1, safeRect.Y + (line.id * 40) + YOffSet + 1), new Color(Color.Black, TextAlpha));
                spriteBatch.DrawString(ScreenManager.Font, line.text, new Vector2(safeRect.X + safeRect.Width / 2 - ScreenManager.Font.MeasureString(line.text).X / 2, safeRect.Y + (line.id * 40) + YOffSet), new Color(Color.White, TextAlpha));

            }

            Vector2 helperDisplayPos = new Vector2(safeRect.X, safeRect.Y);

            int helperRectSize = 40;
            int helperHeight = 40;
            int helperYPadding = 4;
            int helperTextX = 90;

            int helperYOffset = 40;
            int helperTextOffset = 0;

            // The Continue hint shows the A and B icons side by side, 40 pixels apart and 44
            // pixels below the safe-area top, with the label 90 pixels in from the left.
            Rectangle helperRect = new Rectangle((int)helperDisplayPos.X, (int)helperDisplayPos.Y + helperYOffset + helperYPadding, helperRectSize, helperHeight);

            Rectangle helperRectSecond = new Rectangle((int)helperDisplayPos.X + 40, (int)helperDisplayPos.Y + helperYOffset + helperYPadding, helperRectSize, helperHeight);

            // Both hints use the same alpha, so they fade out together after one second without
            // stick movement.
            Color color = new Color(Color.White, alpha);

            spriteBatch.Draw(xboxButtonA, helperRect, color);
            spriteBatch.Draw(xboxButtonB, helperRectSecond, color);
            spriteBatch.DrawString(ScreenManager.Font, "Continue", new Vector2(helperDisplayPos.X + helperTextX, helperDisplayPos.Y + helperYOffset), color);
            #region Helper 2
            helperTextOffset = 0;
            // The Move hint sits at the very top of the safe area, above the Continue hint.
            Rectangle helperRect2 = new Rectangle((int)helperDisplayPos.X, (int)helperDisplayPos.Y + helperTextOffset, 40, 40);
            Rectangle helperRect2Second = new Rectangle((int)helperDisplayPos.X + 40, (int)helperDisplayPos.Y + helperTextOffset, 40, 40);

            spriteBatch.Draw(xboxLeftThumbstick, helperRect2, color);
            spriteBatch.Draw(xboxDPad, helperRect2Second, color);
            spriteBatch.DrawString(ScreenManager.Font, "Move", new Vector2(helperDisplayPos.X + helperTextX, helperDisplayPos.Y + helperTextOffset), color);
            #endregion

            spriteBatch.End();

            // While the screen is transitioning, the back buffer is darkened by the inverse of
            // TransitionAlpha.
            if (TransitionPosition > 0f)
            {
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }
        }

        #endregion
    }
}
