/*
 * Last instructions page, which draws a block of tips, the menu title image and the A and B hints,
 * sliding each of them with the screen transition. Its single empty menu entry makes A close this
 * screen and both earlier instruction screens.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace GameStateManagement
{
    class HowToPlay3Screen : MenuScreen
    {
 
        String instructionsString = "" +
                                    "Tips:\n" +
                                    "   * It's possible to get every buoy in one run, but not\n     every " +
                                        "coin. Choose your path carefully.\n\n" +
                                    "   * You might need to use your break to get some buoys.\n\n" +
                                    "   * There's big points for maxing out your boost, but you" +
                                        "\n     might miss buoys doing it, best to wait for" +
                                        " a clear patch.";


        /// <summary>
        /// Held so that the Done handler can reach the previous screen and, through it, the one
        /// before that.
        /// </summary>
        public HowToPlay2Screen previousScreen;

        /// <summary>
        /// Constructor
        /// </summary>
        public HowToPlay3Screen(HowToPlay2Screen previousScreen)
            : base("How to Play 2")
        {
            // Indexes ScreenManager.MenuTitles to choose the title image drawn in Draw.
            titleNumber = 2;
            Type = 2; // B backs out
            this.previousScreen = previousScreen;


            MenuEntry nextMenuEntry = new MenuEntry("");
            nextMenuEntry.Selected += NextScreenSelected;

            MenuEntries.Add(nextMenuEntry);


        }//contructor




        private void NextScreenSelected(object sender, PlayerIndexEventArgs e)
        {
            // Exits the oldest screen first, then the previous one, and then this screen through
            // OnCancel, which closes the whole instructions chain with one press.
            previousScreen.previousScreen.ExitScreen();
            previousScreen.ExitScreen();
            OnCancel(e.PlayerIndex);

        }//NextScreenSelected



        /// <summary>
        /// Draws the How To Play screen
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 stringPosition = new Vector2(150,200);

            // Squaring the transition position eases the slide. At position 0.5 the text drops
            // 0.25 x 256 = 64 pixels while coming on, or 128 pixels while leaving.
            float transPosSquared = (float)Math.Pow(TransitionPosition, 2.0);
            if (ScreenState == ScreenState.TransitionOn)
            {
                stringPosition.Y += transPosSquared * 256;
            }
            else
            {
                stringPosition.Y += transPosSquared * 512;
            }

            spriteBatch.Begin();

            spriteBatch.DrawString(font, instructionsString, stringPosition, Color.White);


            Vector2 titlePosition = new Vector2(426, 80);
            //for some reason this measure string thing doesn't work. it just drew text off the screen
            Vector2 origin = font.MeasureString(menuTitle) / 2;


            Color titleColor = new Color(192, 192, 192, TransitionAlpha);
            Color buttonColor = new Color(255, 255, 255, TransitionAlpha);

            if (ScreenState == ScreenState.TransitionOn)
            {
                // The title shifts sideways as it fades, left by 24 per unit while coming on and
                // right by 128 per unit while leaving, and it rises by up to 100 pixels.
                titlePosition.X -= TransitionPosition * 24;
            }
            else
            {
                titlePosition.X += TransitionPosition * 128;
            }
            titlePosition.Y -= transPosSquared * 100f;

            spriteBatch.Draw(ScreenManager.MenuTitles[titleNumber], titlePosition, titleColor);

            Vector2 buttonPosition = new Vector2(500, 600 + transPosSquared * (100));

            spriteBatch.DrawString(font, "A  Done", buttonPosition, buttonColor, 0, Vector2.Zero, .75f, SpriteEffects.None, 0);
            // The labels sit at x 500 and x 768. The button glyphs go 8 and 16 pixels left of
            // their labels and 30 pixels higher.
            buttonPosition.X += 268;
            spriteBatch.DrawString(font, "B  Back", buttonPosition, buttonColor, 0, Vector2.Zero, .75f, SpriteEffects.None, 0);
            buttonPosition.X -= 276;
            buttonPosition.Y -= 30;
            spriteBatch.DrawString(ScreenManager.buttonsFont, "'", buttonPosition, buttonColor, 0, Vector2.Zero, .5f, SpriteEffects.None, 0);
            buttonPosition.X += 260;
            spriteBatch.DrawString(ScreenManager.buttonsFont, ")", buttonPosition, buttonColor, 0, Vector2.Zero, .5f, SpriteEffects.None, 0);



            spriteBatch.End();
        }//Draw





    }//class
}//namespace
