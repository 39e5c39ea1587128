/*
 * Shows a popup box holding a volume bar and a cursor. Any of the four gamepads can raise or lower
 * the background music volume, and a confirm or cancel button closes the popup. LoadContent seeds
 * curVolume from BackgroundMusicComponent.MaxVolume. Update changes it by 0.01 on each frame a
 * direction is held and writes it back every frame, and Draw places the cursor along the bar by
 * that fraction. On exit the value is also stored as a whole percentage in
 * ScreenManager.Options[12], and every drawn element fades with the screen transition through
 * GetAlpha.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;

namespace GameStateManagement
{
    /// <summary>
    /// The volume screen allows the player to set the volume of the
    /// background music.
    /// </summary>
    public class VolumeOptionScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Volume as a fraction; Update keeps it within 0..1.
        /// </summary>
        float curVolume;

        /// <summary>
        /// Created on the first LoadContent and reused if content is loaded again.
        /// </summary>
        ContentManager content;

        //The bar that the cursor moves across
        Texture2D volumeBar;

        //The cursor
        Texture2D vSwitch;

        //Used to fade in and out some text
        Texture2D blank;

        //Used to make sure that the
        //screen is popped off when
        //the player is done editing the
        //volume.  If the player holds
        //down the key to get to the volume
        //screen, it opens and closes it
        //way too fast.
        int TimeSinceStart;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public VolumeOptionScreen()
        {
            // Half a second each way. GetAlpha turns the resulting transition alpha into the fade
            // of every element drawn here.
            TransitionOffTime = TimeSpan.FromSeconds(.5);
            TransitionOnTime = TimeSpan.FromSeconds(.5);

            //This screen stays on top of
            //the main pause screen.
            IsPopup = true;

            // Environment.TickCount counts milliseconds. Update compares against this value to
            // ignore the exit buttons for the first 500 ms.
            TimeSinceStart = Environment.TickCount;
        }

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            if(content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }
            // Starting from the music's current volume makes the cursor open where the volume
            // already is.
            curVolume = BackgroundMusicComponent.MaxVolume;

            volumeBar = content.Load<Texture2D>("volumebar");
            blank = content.Load<Texture2D>("blank");
            vSwitch = content.Load<Texture2D>("switch");

            base.LoadContent();
        }

        #endregion
        #region Update and Draw
        /// <summary>
        /// Updates the background music based on what the user has control
        /// over and sees.
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="otherScreenHasFocus"></param>
        /// <param name="coveredByOtherScreen"></param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
 
            // Each of the four pads is read in turn and applies its own step, so the same
            // direction held on two pads moves the volume by 0.02 in one frame.
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                GamePadState cur;
                cur = GamePad.GetState(i);

                // Stick directions are read as buttons, so tilting the left stick steps the volume
                // just like the D-pad. At 0.01 per update, going from 0 to 1 takes 100 updates of
                // holding.
                if (cur.IsButtonDown(Buttons.LeftThumbstickRight) || cur.IsButtonDown(Buttons.LeftThumbstickUp)
                    || cur.IsButtonDown(Buttons.DPadRight) || cur.IsButtonDown(Buttons.DPadUp))
                {
                    curVolume += .01f;
                }

                if (cur.IsButtonDown(Buttons.LeftThumbstickLeft) || cur.IsButtonDown(Buttons.LeftThumbstickDown)
                    || cur.IsButtonDown(Buttons.DPadLeft) || cur.IsButtonDown(Buttons.DPadDown))
                {
                    curVolume -= .01f;
                }

                // Clamping runs after each pad's change, so the value is back in 0..1 before the
                // next pad adds to it. For example, 0.995 + 0.01 = 1.005 is cut back to 1.
                if (curVolume <= 0)
                {
                    curVolume = 0;
                }

                if (curVolume > 1)
                {
                    curVolume = 1;
                }

                //The 500 is to make sure the screen exits only when the user
                //is done editing.  If the screen was opened up by holding down
                //the B button, it would instantly close.
                if (Environment.TickCount > TimeSinceStart + 500)
                {
                    //Any of the confirm/cancel buttons will exit the screen.
                    if ((cur.IsButtonDown(Buttons.A)
                        || cur.IsButtonDown(Buttons.B)
                        || cur.IsButtonDown(Buttons.Start)
                        || cur.IsButtonDown(Buttons.Back)))
                    {
                        // Stored as a truncated whole percent: 0.5 gives 50 and 0.999 gives 99.
                        ScreenManager.Options[12] = (int)(curVolume * 100);
                        ExitScreen();
                    }
                }
            }

            // Because the value is written back every frame, and not only on exit, the music
            // follows the cursor while the player is still adjusting it.
            BackgroundMusicComponent.MaxVolume = curVolume;
        }

        /// <summary>
        /// Draw information about the volume for the background music.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            ScreenManager.SpriteBatch.Begin();

            //get the destination rectangle for the "game screen."
            //used to get the position of the box on the screen.
            Rectangle vp;
            // TitleSafeArea keeps the 600 by 300 box inside the part of the screen a TV is
            // expected to show; the box is then centred on this area's middle.
            vp = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;

            //get the center of the box in which we're drawing the "secondary" screen
            Point screenCenter = new Point(vp.X + vp.Width / 2, vp.Y + vp.Height / 2);

            //set up the starting point for drawing our box
            Point startPos = new Point(screenCenter.X - 300, screenCenter.Y - 150);

            //set up a rectangle that we'll draw the outlined box into
            Rectangle boxRect = new Rectangle(startPos.X, startPos.Y, (600), (300));

            //draw the box
            DrawOutlinedBox(ScreenManager.SpriteBatch, blank, boxRect, 2, 6, Color.CornflowerBlue, Color.Wheat);

            // The label sits 20 pixels in from the box's top-left corner and is drawn with the
            // one-pixel shadow from DrawOutlinedString.
            DrawOutlinedString(ScreenManager.SpriteBatch, ScreenManager.Font, "Volume:", new Vector2(boxRect.X + 20, boxRect.Y + 20),
               Color.White, Color.Black);

            // The bar is drawn twice: first in black, shifted one pixel right and down as a
            // shadow, then in white on top. Both copies are placed so the bar's centre sits on the
            // box centre.
            ScreenManager.SpriteBatch.Draw(volumeBar,
                new Vector2(screenCenter.X - volumeBar.Width / 2 + 1, screenCenter.Y - volumeBar.Height / 2 + 1),
                    new Color(Color.Black, GetAlpha(1)));

            ScreenManager.SpriteBatch.Draw(volumeBar,
                    new Vector2(screenCenter.X - volumeBar.Width / 2, screenCenter.Y - volumeBar.Height / 2),
                        new Color(Color.White, GetAlpha(1)));

            // The cursor's left edge starts at the bar's left edge minus half the switch texture's
            // width, then moves right by bar width times volume. For example, a 400-pixel bar at
            // volume 0.25 moves it 100 pixels in. It is drawn at 0.85 scale from a top-left
            // origin.
            ScreenManager.SpriteBatch.Draw(vSwitch, new Vector2(screenCenter.X - volumeBar.Width / 2 - vSwitch.Width / 2 + (volumeBar.Width * curVolume),
                screenCenter.Y - volumeBar.Height / 2), null, new Color(Color.White, GetAlpha(1)), 0.0f,
                new Vector2(0, 0), .85f, SpriteEffects.None, 0f);

            ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Draws a "sliding rectangle" but without the sliding into and
        /// out of the screen.  This, instead, is a "fading rectangle."
        /// </summary>
        /// <param name="spriteBatch"></param>
        /// <param name="blankTexture2D"></param>
        /// <param name="rectangle"></param>
        /// <param name="OutlineSize"></param>
        /// <param name="ShadowSize"></param>
        /// <param name="BackgroundColor"></param>
        /// <param name="OutlineColor"></param>
        private void DrawOutlinedBox(SpriteBatch spriteBatch,
            Texture2D blankTexture2D, Rectangle rectangle,
            int OutlineSize, int ShadowSize,
            Color BackgroundColor, Color OutlineColor)
        {
            //Sets up the outlined box to use the proper alphas
            BackgroundColor = new Color(BackgroundColor, GetAlpha(.85f));
            // Both colours are capped at 0.85 opacity, so even a fully shown box lets a little of
            // the screen behind it through.
            OutlineColor = new Color(OutlineColor, GetAlpha(.85f));

            //Draws the shadow for the box
            spriteBatch.Draw(blankTexture2D, new Rectangle(rectangle.X + ShadowSize, rectangle.Y + ShadowSize, rectangle.Width, rectangle.Height), new Color(Color.Black, GetAlpha(.3f)));

            //Draws the background of the box
            spriteBatch.Draw(blankTexture2D, rectangle, BackgroundColor);

            //Draws the outline of the box, along the left side
            spriteBatch.Draw(blankTexture2D, new Rectangle(rectangle.X,
                rectangle.Y, OutlineSize, rectangle.Height), OutlineColor);

            //Draws the outline of the box, along the right side
            spriteBatch.Draw(blankTexture2D, new Rectangle(rectangle.X + rectangle.Width - OutlineSize,
                rectangle.Y, OutlineSize, rectangle.Height), OutlineColor);

            //Draws the top of the outline for the box
            spriteBatch.Draw(blankTexture2D, new Rectangle(rectangle.X, rectangle.Y,
                rectangle.Width, OutlineSize), OutlineColor);

            //Draws the bottom of the outline for the box
            spriteBatch.Draw(blankTexture2D, new Rectangle(rectangle.X, rectangle.Y + rectangle.Height - OutlineSize,
               rectangle.Width, OutlineSize), OutlineColor);
        }

        /// <summary>
        /// A basic method that will draw a different color in the background
        /// of the text that is slightly offset in hopes that it will help
        /// make the prompts more visible against backgrounds whose dominant
        /// colors are the same as the text.
        /// </summary>
        /// <param name="spriteBatch"></param>
        /// <param name="font"></param>
        /// <param name="text"></param>
        /// <param name="position"></param>
        /// <param name="textColor"></param>
        /// <param name="backColor"></param>
        private void DrawOutlinedString(SpriteBatch spriteBatch,
            SpriteFont font, string text, Vector2 position, Color textColor, Color backColor)
        {
            //offset the draw call by a bit, drawing a new color.
            Vector2 offsetPos = position;
            // A one-pixel offset right and down turns the dark copy into a drop shadow. It is
            // drawn first so the readable text lands on top of it.
            offsetPos.X += 1;
            offsetPos.Y += 1;

            //draws the background text
            spriteBatch.DrawString(font, text, offsetPos, new Color(backColor, GetAlpha(.75f)));

            //draws the actual text we want to read
            spriteBatch.DrawString(font, text, position, new Color(textColor, GetAlpha(1)));
        }

        /// <summary>
        /// A method to generate alpha percentages based on the percentage passed in.
        /// It will pick the smaller of the two values, the transition alpha and
        /// the max alpha passed in, and never go below zero.
        /// Ex: I want the text to only be able to get up to 75% visible on the screen.
        /// Once the transition alpha is bigger than 75%, we'll use 75%.
        /// </summary>
        /// <param name="maxAlpha"></param>
        /// <returns></returns>
        private float GetAlpha(float maxAlpha)
        {
            //get the alpha percentage
            float alpha = (TransitionAlpha / 255f);

            //set up a "temporary" alpha to work on.
            float tempAlpha = alpha;

            //check for constraints on the alpha
            if (tempAlpha > maxAlpha)
                tempAlpha = maxAlpha;

            // TransitionAlpha is divided by 255, so a fully shown screen gives 1 before the cap at
            // maxAlpha is applied.
            if (tempAlpha < 0)
                tempAlpha = 0;

            // For example, at a TransitionAlpha of 255 with maxAlpha 0.85 the result is 0.85,
            // while at about 128, halfway through a fade, the result is about 0.5 and passes
            // through unchanged.
            return tempAlpha;
        }

        #endregion
    }
}
