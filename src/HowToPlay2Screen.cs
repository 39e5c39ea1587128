/*
 * Second page of a multi-page how-to-play sequence. It shows instruction text beside an image and
 * has a single menu entry; selecting that entry opens the third page on top of this one. During
 * screen transitions, Draw slides the text right and the image left, offset by the square of
 * TransitionPosition. The title slides sideways and rises, and a row of A/B prompts with button
 * glyphs drops downward.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    class HowToPlay2Screen : MenuScreen
    {
        public HowToPlayScreen previousScreen;

        string instructionsString = "* Use right trigger to boost, and left\n" +
                                    "  trigger to brake to avoid obstacles.\n\n" +
                                    "* Max out your boost for big points.\n\n" +
                                    "* Your boost/break takes time to\n" +
                                    "  recharge before you can use it again.";

        public HowToPlay2Screen(HowToPlayScreen previousScreen)
            : base("How to Play 2")
        {
            // Index into ScreenManager.MenuTitles, used by Draw to pick the title image.
            titleNumber = 2;
            Type = 2; // B backs out
            this.previousScreen = previousScreen;
            // The entry has empty text and this Draw never calls the base Draw, so it is
            // invisible; it exists only so that selecting it fires NextScreenSelected.
            MenuEntry entry1 = new MenuEntry("");
            entry1.Selected += NextScreenSelected;

            MenuEntries.Add(entry1);
        }

        void NextScreenSelected(object sender, PlayerIndexEventArgs e)
        {
            // The new page receives this screen and is added for the player who made the
            // selection.
            ScreenManager.AddScreen(new HowToPlay3Screen(this), e.PlayerIndex);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 instructionsPosition = new Vector2(650f, 200f);
            Vector2 spriteSheetPosition = new Vector2(120f, 210f);

            // Squaring eases the motion. At TransitionPosition 0.5 the factor is 0.25, so during
            // TransitionOn the text moves 64 px right and the image 64 px left; when leaving, each
            // moves 128 px. At 0 both sit at their base positions.
            float cubicEasedInTransitionPosition =
                (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
            {
                instructionsPosition.X += cubicEasedInTransitionPosition * 256;
                spriteSheetPosition.X -= cubicEasedInTransitionPosition * 256;
            }
            else
            {
                instructionsPosition.X += cubicEasedInTransitionPosition * 512;
                spriteSheetPosition.X -= cubicEasedInTransitionPosition * 512;
            }

            Vector2 menuTitlePosition = new Vector2(426, 80);
            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
            Color titleColor = new Color(192, 192, 192, TransitionAlpha);

            Color colors = new Color(255, 255, 255, TransitionAlpha);

            // The title moves linearly, not squared: left by up to 24 px while arriving, right by
            // up to 128 px while leaving.
            if (ScreenState == ScreenState.TransitionOn)
            {
                menuTitlePosition.X -= TransitionPosition * 24;
            }
            else
            {
                menuTitlePosition.X += TransitionPosition * 128;
            }
            menuTitlePosition.Y -= cubicEasedInTransitionPosition * 100;

            spriteBatch.Begin();

            spriteBatch.DrawString(font, instructionsString, instructionsPosition, Color.White);

            spriteBatch.Draw(ScreenManager.MenuTitles[titleNumber],
                        menuTitlePosition,
                        titleColor);

            spriteBatch.Draw(ScreenManager.howToPlayImg2, spriteSheetPosition, colors);
            
            // The prompt row starts at Y 600 and sinks up to 100 px as the screen transitions.
            Vector2 helpStringPosition = new Vector2(500, 600 + (cubicEasedInTransitionPosition * 100));
            spriteBatch.DrawString(font, "A  Next >>>", helpStringPosition, colors, 0f, Vector2.Zero, .75f, SpriteEffects.None, 0f);
            helpStringPosition.X += 268;
            spriteBatch.DrawString(font, "B  Back", helpStringPosition, colors, 0f, Vector2.Zero, .75f, SpriteEffects.None, 0f);

            // X goes from 768 back to 492, 8 px left of the "A" text, and rises 30 px. Adding 260
            // gives 752, 16 px left of the "B" text. Each glyph from buttonsFont therefore sits
            // just above its label.
            helpStringPosition.X -= 276;
            helpStringPosition.Y -= 30;
            spriteBatch.DrawString(ScreenManager.buttonsFont, "\'", helpStringPosition, colors, 0f, Vector2.Zero, .5f, SpriteEffects.None, 0f);
            helpStringPosition.X += 260;
            spriteBatch.DrawString(ScreenManager.buttonsFont, ")", helpStringPosition, colors, 0f, Vector2.Zero, .5f, SpriteEffects.None, 0f);


            spriteBatch.End();
        }
    }
}
