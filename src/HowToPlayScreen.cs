using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    class HowToPlayScreen : MenuScreen
    {
        string instructionsString = 
            "* Steer left of yellow buoys.\n  and right of red\n\n" +
            "* Pass 5 consecutive buoys for\n  points multipliers.\n\n" +
            "* Multipliers apply to everything\n  so try not to miss any buoys\n\n" +
            "* Collect coins for more points.";

        public HowToPlayScreen() : base("How to Play 1")
        {
            // Create our menu entries.
            titleNumber = 2; /* How to Play image */
            Type = 2; // B backs out
            MenuEntry nextScreenMenuEntry = new MenuEntry("");

            // Hook up menu event handlers.
            nextScreenMenuEntry.Selected += NextScreenSelected;

            // Add entries to the menu.
            MenuEntries.Add(nextScreenMenuEntry);
        }


        void NextScreenSelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new HowToPlay2Screen(this), e.PlayerIndex);
        }

        /// <summary>
        /// Allow drawing the title and menu items to be repositioned by subclasses
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 position = new Vector2(150, 180); /* instructionsString */
            Vector2 imgPos = new Vector2(620, 210); /* image */
            // repostion the title and entries
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
            {
                position.X -= transitionOffset * 256;
                imgPos.X += transitionOffset * 256;
                
            }
            else
            {
                position.X -= transitionOffset * 512;
                imgPos.X += transitionOffset * 512;
            }

            Vector2 titlePosition = new Vector2(426, 80);
            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
            Color titleShadowColor = new Color(192, 192, 192, TransitionAlpha);

            if (ScreenState == ScreenState.TransitionOn)
            {
                titlePosition.X -= TransitionPosition * 24;
            }
            else
            {
                titlePosition.X += TransitionPosition * 128;
            }
            titlePosition.Y -= transitionOffset * 100;

            Color entryColor = new Color(255, 255, 255, TransitionAlpha);

            // Draw each menu entry in turn.
            spriteBatch.Begin();

            spriteBatch.DrawString(font, instructionsString, position, Color.White);
            spriteBatch.Draw(ScreenManager.howToPlayImg1, imgPos, entryColor);

            spriteBatch.Draw(ScreenManager.MenuTitles[titleNumber], titlePosition, titleShadowColor);

            // Draw controls
            Vector2 controlsPos = new Vector2(500, 600 + transitionOffset * 100);
#if GAMEPADINPUT
            //"A" button
            spriteBatch.DrawString(font, "A  Next >>>", controlsPos, entryColor,
                   0, Vector2.Zero, 0.75f, SpriteEffects.None, 0);

            controlsPos.X += 268;
            //"B" Button
            spriteBatch.DrawString(font, "B  Back", controlsPos, entryColor,
                   0, Vector2.Zero, 0.75f, SpriteEffects.None, 0);
            controlsPos.X -= 276;
            controlsPos.Y -= 30;
            spriteBatch.DrawString(ScreenManager.buttonsFont, "'", controlsPos, entryColor,
                   0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
            controlsPos.X += 260;
            spriteBatch.DrawString(ScreenManager.buttonsFont, ")", controlsPos, entryColor,
                   0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
#else
            //"Enter" button
            spriteBatch.DrawString(font, "(enter) Next >>>    (escape) Back", controlsPos, entryColor,
                   0, Vector2.Zero, 0.75f, SpriteEffects.None, 0);
#endif

            spriteBatch.End();
        }
    }
}
