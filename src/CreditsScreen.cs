/*
 * Shows a credits page built as a menu screen with a single blank entry whose selection cancels
 * the screen, so the confirm button leaves just like back. Draw eases the credits text and the
 * title image in and out with the screen transition, then draws the back hints and button icons by
 * hand.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
namespace GameStateManagement
{
	class CreditsScreen : MenuScreen
	{
        /// <summary>
        /// The doubled newlines leave an empty line between each credit line when the string is
        /// drawn in one DrawString call.
        /// </summary>
        string creditsString = "Music by Jordan Vale\n\n" +
            "Programming, Art, Models & VFX by Robin Pike\n\n"+
            "Avatar by You!";
        public CreditsScreen()
            : base("Credits")
        {
            // Index into ScreenManager.MenuTitles used by Draw to pick the title image.
            titleNumber = 3;
            Type = 2; // B backs out
            
            // Selecting this empty-text entry calls OnCancel, which is why the hint below says
            // both A and B go back.
            MenuEntry blank = new MenuEntry(string.Empty);
            blank.Selected += OnCancel;
            MenuEntries.Add(blank);
        }
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 position = new Vector2(150f, 200f);
            // Squaring eases the slide: at TransitionPosition 0.5 the offset is 0.25, moving the
            // text 64 px left while transitioning on or 128 px right while transitioning off.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            if (ScreenState == ScreenState.TransitionOn) position.X -= transitionOffset * 256;
            else position.X += transitionOffset * 512;

            // Begin the spriteBatch.
            spriteBatch.Begin();

            // Draw credits as a string.
            spriteBatch.DrawString(font, creditsString, position, Color.White);

            
            // Draw the Menu Title.
            Vector2 titleOrigin = new Vector2(426, 80);
            Vector2 titleSize = font.MeasureString(menuTitle) / 2;
            Color titleColor = new Color(192, 192, 192, TransitionAlpha);

            // The title slides in proportion to TransitionPosition itself, not the squared value,
            // and rises by up to 100 px.
            if (ScreenState == ScreenState.TransitionOn) titleOrigin.X -= TransitionPosition * 24;
            else titleOrigin.X += TransitionPosition * 128;
            titleOrigin.Y -= transitionOffset * 100;
            Color blueColor = new Color(255, 255, 255, TransitionAlpha);
            
            spriteBatch.Draw(ScreenManager.MenuTitles[titleNumber], titleOrigin, titleColor);

            // manually draw back buttons
            Vector2 pos = new Vector2(500, 600 + (transitionOffset * 100));
            spriteBatch.DrawString(font, "A  /  B   Back", pos, blueColor, 0,
                Vector2.Zero, .75f, SpriteEffects.None, 0);
            pos.Y -= 30;
            pos.X -= 8;
            // These characters in buttonsFont draw button icons, placed 30 px above the text line
            // and 60 px apart.
            spriteBatch.DrawString(ScreenManager.buttonsFont, "'", pos, blueColor, 0,
                Vector2.Zero, .5f, SpriteEffects.None, 0);
            pos.X += 60;
            spriteBatch.DrawString(ScreenManager.buttonsFont, ")", pos, blueColor, 0,
                Vector2.Zero, .5f, SpriteEffects.None, 0);

            // End the spriteBatch.
            spriteBatch.End();
        }

	}
}
