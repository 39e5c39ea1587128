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
    internal class LevelSelectScreen : MenuScreen
    {
        string trackNotAvailableMessage = "Only the first level is available in this trial";
        string trackNotAvailableMessage2 = ",\n would you like to unlock the full game?";

        public LevelSelectScreen(string[] trackNames)
            : base("Level Select")
        {
            titleNumber = 4;
            Type = 2; // B backs out

            MenuEntry TugBoatTraumaMenuEntry = new MenuEntry(trackNames[0]);
            MenuEntry IceWithThatMenuEntry = new MenuEntry(trackNames[1]);
            MenuEntry PeicesOfEightMenuEntry = new MenuEntry(trackNames[2]);
            MenuEntry FlowerPowerMenuEntry = new MenuEntry(trackNames[3]);
            MenuEntry armyLevelMenuEntry = new MenuEntry(trackNames[4]);
            MenuEntry fruitLevelMenuEntry = new MenuEntry(trackNames[5]);

            TugBoatTraumaMenuEntry.Selected += TugBoatTraumaSelected;
            IceWithThatMenuEntry.Selected += IceWithThatSelected;
            PeicesOfEightMenuEntry.Selected += PeicesOfEightSelected;
            FlowerPowerMenuEntry.Selected += FlowerPowerSelected;
            armyLevelMenuEntry.Selected += ArmyLevelSelected;
            fruitLevelMenuEntry.Selected += FruitLevelSelected;

            MenuEntries.Add(TugBoatTraumaMenuEntry);
            MenuEntries.Add(IceWithThatMenuEntry);
            MenuEntries.Add(PeicesOfEightMenuEntry);
            MenuEntries.Add(FlowerPowerMenuEntry);
            MenuEntries.Add(armyLevelMenuEntry);
            MenuEntries.Add(fruitLevelMenuEntry);
        }

        void TugBoatTraumaSelected(object sender, PlayerIndexEventArgs e)
        {
            //update, since we're not in normal place anymore
            ScreenManager.gamePlay = new GamePlayScreenLevel_TugBoatTrauma();

            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                ScreenManager.gamePlay);
        }
        void IceWithThatSelected(object sender, PlayerIndexEventArgs e)
        {
            if (ScreenManager.isTrialMode)
            {
                if (ScreenManager.isBuyable) // can do in app purchases, also pick up normally if we can
                {
                    // If they're buyable, load the full version/
                    ScreenManager.AddScreen(new UpsellMessageBoxScreen(trackNotAvailableMessage + trackNotAvailableMessage2), e.PlayerIndex);
                }
                else // go back as normal
                {
                    ScreenManager.AddScreen(new MessageBoxScreen(trackNotAvailableMessage, false), e.PlayerIndex);
                }
            }
            else
            {
                //update, since we're not in normal place anymore
                ScreenManager.gamePlay = new GamePlayScreenLevel_IceWithThat();

                LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                    ScreenManager.gamePlay);
            }
        }
        void PeicesOfEightSelected(object sender, PlayerIndexEventArgs e)
        {
            if (ScreenManager.isTrialMode)
            {
                if (ScreenManager.isBuyable) // can do in app purchases, also pick up normally if we can
                {
                    // If they're buyable, load the full version/
                    ScreenManager.AddScreen(new UpsellMessageBoxScreen(trackNotAvailableMessage + trackNotAvailableMessage2), e.PlayerIndex);
                }
                else // go back as normal
                {
                    ScreenManager.AddScreen(new MessageBoxScreen(trackNotAvailableMessage, false), e.PlayerIndex);
                }
            }
            else
            {
                //update, since we're not in normal place anymore
                ScreenManager.gamePlay = new GamePlayLevel_PeicesOfEight();

                LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                    ScreenManager.gamePlay);
            }
        }
        void FlowerPowerSelected(object sender, PlayerIndexEventArgs e)
        {
            if (ScreenManager.isTrialMode)
            {
                if (ScreenManager.isBuyable) // can do in app purchases, also pick up normally if we can
                {
                    // If they're buyable, load the full version/
                    ScreenManager.AddScreen(new UpsellMessageBoxScreen(trackNotAvailableMessage + trackNotAvailableMessage2), e.PlayerIndex);
                }
                else // go back as normal
                {
                    ScreenManager.AddScreen(new MessageBoxScreen(trackNotAvailableMessage, false), e.PlayerIndex);
                }
            }
            else
            {
                //update, since we're not in normal place anymore
                ScreenManager.gamePlay = new GamePlayLevel_FlowerPower();

                LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                    ScreenManager.gamePlay);
            }
        }
        void ArmyLevelSelected(object sender, PlayerIndexEventArgs e)
        {
            if (ScreenManager.isTrialMode)
            {
                if (ScreenManager.isBuyable) // can do in app purchases, also pick up normally if we can
                {
                    // If they're buyable, load the full version/
                    ScreenManager.AddScreen(new UpsellMessageBoxScreen(trackNotAvailableMessage + trackNotAvailableMessage2), e.PlayerIndex);
                }
                else // go back as normal
                {
                    ScreenManager.AddScreen(new MessageBoxScreen(trackNotAvailableMessage, false), e.PlayerIndex);
                }
            }
            else
            {
                //update, since we're not in normal place anymore
                ScreenManager.gamePlay = new GamePlayLevel_ArmyLevel();

                LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                    ScreenManager.gamePlay);
            }
        }
        void FruitLevelSelected(object sender, PlayerIndexEventArgs e)
        {
            if (ScreenManager.isTrialMode)
            {
                if (ScreenManager.isBuyable) // can do in app purchases, also pick up normally if we can
                {
                    // If they're buyable, load the full version/
                    ScreenManager.AddScreen(new UpsellMessageBoxScreen(trackNotAvailableMessage + trackNotAvailableMessage2), e.PlayerIndex);
                }
                else // go back as normal
                {
                    ScreenManager.AddScreen(new MessageBoxScreen(trackNotAvailableMessage, false), e.PlayerIndex);
                }
            }
            else
            {
                //update, since we're not in normal place anymore
                ScreenManager.gamePlay = new GamePlayLevel_FruitLevel();

                LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                    ScreenManager.gamePlay);
            }
        }

        /// <summary>
        /// Draws the level preview, the menu entries, the title and the button hints.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 position = new Vector2(150f, 200f);
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            if (ScreenState == ScreenState.TransitionOn)
            {
                position.X -= transitionOffset * 256;
                position.Y += TransitionPosition * 128;
            }
            else
            {
                position.X += transitionOffset * 512;
                position.Y += TransitionPosition * 512;
            }

            // Begin the spriteBatch.
            spriteBatch.Begin();

            // Draw the Menu Title.
            Vector2 titleOrigin = new Vector2(426, 80);
            Vector2 titleSize = font.MeasureString(menuTitle) / 2;
            Color titleColor = new Color(192, 192, 192, TransitionAlpha);
            Color blueColor = new Color(255, 255, 255, TransitionAlpha);

            spriteBatch.Draw(ScreenManager.levelPreviews[selectedEntry], new Vector2(670, 170), blueColor);

            // Draw each menu entry in turn.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, position, isSelected, gameTime);

                position.Y += menuEntry.GetHeight(this);
            }
            
            if (ScreenState == ScreenState.TransitionOn) titleOrigin.X -= TransitionPosition * 24;
            else titleOrigin.X += TransitionPosition * 128;
            titleOrigin.Y -= transitionOffset * 100;

            
            spriteBatch.Draw(ScreenManager.MenuTitles[titleNumber], titleOrigin, titleColor);

            // manually draw back buttons
            Vector2 pos = new Vector2(500, 600 + (transitionOffset * 100));
            spriteBatch.DrawString(font, "A  OK", pos, blueColor,0,
                Vector2.Zero, .75f,SpriteEffects.None , 0);
            pos.X += 268;
            spriteBatch.DrawString(font, "B  Back", pos, blueColor, 0,
                Vector2.Zero, .75f, SpriteEffects.None, 0);
            pos.X -= 276;
            pos.Y -= 30;
            spriteBatch.DrawString(ScreenManager.buttonsFont, "'", pos, blueColor, 0,
                Vector2.Zero, .5f, SpriteEffects.None, 0);
            pos.X += 260;
            spriteBatch.DrawString(ScreenManager.buttonsFont, ")", pos, blueColor, 0,
                Vector2.Zero, .5f, SpriteEffects.None, 0);
            

            // End the spriteBatch.
            spriteBatch.End();
        }
    }
}
