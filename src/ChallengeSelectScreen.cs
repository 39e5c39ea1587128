/*
 * Builds a twelve-entry challenge menu from the player's progress. When an entry is chosen, it
 * clears and refills ScreenManager.challengeWinConditions with that challenge's limits, creates
 * the matching level as ScreenManager.gamePlay and passes it to LoadingScreen.Load. Entries below
 * highestChallengeCompleted are marked complete, the entry equal to it is playable, and later ones
 * only show a locked notice. In trial mode only the first challenge starts, and the others bring
 * up an upsell box or a plain notice depending on ScreenManager.isBuyable. Draw slides the menu
 * into place and shows a preview image and the highlighted challenge's goal, and backing out
 * clears the active challenge.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    /// <summary>
    /// The play menu screen is a subscreen of the main menu screen
    /// It lets a player select a challenge
    /// </summary>
    class ChallengeSelectScreen : MenuScreen
    {
        /// <summary>
        /// Goal texts indexed by menu position. Each text matches the limits set by the same index
        /// in StartChallenge; it is drawn under the preview while its entry is highlighted and
        /// copied into challengeWinConditions.infoString when the challenge starts. Changing a text
        /// without changing the matching case makes the shown goal differ from the one that is
        /// checked.
        /// </summary>
        string[] challengeDesctiptions = {
            "Collect 100 coins, don't wipe out\nmore than 5 times", //1
            "Don't miss more than one buoy", //2
            "Clear 20 buoys in a row, AND finish\nthe level without wiping out", //3
            "Score over 10,000 points without\nwipeing out", //4
            "Clear all buoys", //5
            "Collect 100 coins and score over\n10,000 points", //6
            "Don't miss more than 5 buoys and\ndon't wipe out", //7
            "Clear all buoys but don't wipe out\nmore than twice", //8
            "Score over 20,000 points without\nwiping out", //9
            "Collect 100 coins but don't miss\nmore than one buoy", //10
            "Clear all buoys but don't wipe out", //11
            "Clear all buoys, don't wipe out,\nAND get 100 coins" //12
        };
        /// <summary>
        /// Shown alone when the full game can't be bought, and joined with
        /// trackNotAvailableMessage2 for the upsell box when it can.
        /// </summary>
        string trackNotAvailableMessage = "Only the first level is available in this trial";
        string trackNotAvailableMessage2 = ",\n would you like to unlock the full game?";

        /// <summary>
        /// Constructor.
        /// </summary>
        public ChallengeSelectScreen(int highestChallengeCompleted)
            : base("Select Challenge")
        {
            // Create our menu entries.
            titleNumber = 4;
            Type = 2; // B backs out

            // Must equal the number of goal texts and of cases in StartChallenge, because the
            // selected index is used directly in both.
            int numLevels = 12;

            for (int i = 0; i < numLevels; ++i)
            {
                MenuEntry menuEntry;
                // Unlock rule, for example with highestChallengeCompleted = 3: entries 0 to 2 read
                // Complete, entry 3 is the next playable one and entries 4 to 11 are Locked.
                // Completed entries keep the StartChallenge handler, so they can be replayed.
                if (i < highestChallengeCompleted)
                {
                    menuEntry = new MenuEntry("Challenge #" + (i + 1) + " - Complete");
                    menuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(StartChallenge);
                }
                else if (i == highestChallengeCompleted)
                {
                    menuEntry = new MenuEntry("Challenge #" + (i + 1));
                    menuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(StartChallenge);
                }
                else
                {
                    // Locked entries get their own handler, and Draw recognises them by this exact
                    // text, so the label has to stay "Locked".
                    menuEntry = new MenuEntry("Locked");
                    menuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(ChallengeLocked);
                }
                MenuEntries.Add(menuEntry);
            }

            try
            {
                // Opens the menu with the next unplayed challenge highlighted, or the last one
                // once all of them are complete.
                selectedEntry = Math.Min(highestChallengeCompleted, numLevels - 1);
            }
            catch
            {
                selectedEntry = 0;
            }
        }


        /// <summary>
        /// Event handler for when a challenge is selected.
        /// </summary>
        void StartChallenge(object sender, PlayerIndexEventArgs e)
        {
            // Trial check: entry 0 always passes, and any other index is stopped here before the
            // win conditions are touched.
            if (ScreenManager.isTrialMode && selectedEntry > 0)
            {
                if (ScreenManager.isBuyable)
                {
                    ScreenManager.AddScreen(new UpsellMessageBoxScreen(trackNotAvailableMessage + trackNotAvailableMessage2), e.PlayerIndex);
                }
                else
                {
                    ScreenManager.AddScreen(new MessageBoxScreen(trackNotAvailableMessage, false), e.PlayerIndex);
                }
            }
            else
            {
                // Stored 1-based, so the first entry is challenge 1.
                ScreenManager.challengeWinConditions.challengeNumber = 1 + selectedEntry;
                // Every case keeps the same order: cancel the existing challenge, set only its own
                // limits, create the level, then load it. The six levels repeat in the same order
                // for entries 6 to 11, so entry i and entry i + 6 play the same level with
                // different goals; Draw relies on this to pick its preview image.
                switch (selectedEntry)
                {
                    case 0:
                        {
                            ScreenManager.challengeWinConditions.CancelExistingChallenge();
                            ScreenManager.challengeWinConditions.SetMaxWipeouts(5);
                            ScreenManager.challengeWinConditions.SetMinCoins(100);
                            ScreenManager.gamePlay = new GamePlayScreenLevel_TugBoatTrauma();
                            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, ScreenManager.gamePlay);
                            break;
                        }
                    case 1:
                        {
                            ScreenManager.challengeWinConditions.CancelExistingChallenge();
                            ScreenManager.challengeWinConditions.SetMaxMisses(1);
                            ScreenManager.gamePlay = new GamePlayScreenLevel_IceWithThat();
                            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, ScreenManager.gamePlay);
                            break;
                        }
                    case 2:
                        {
                            ScreenManager.challengeWinConditions.CancelExistingChallenge();
                            ScreenManager.challengeWinConditions.SetMinMaxStreak(20);
                            // A maximum of 0 wipeouts is how "without wiping out" is expressed
                            // here, and SetMaxMisses(0) likewise stands for clearing all buoys.
                            ScreenManager.challengeWinConditions.SetMaxWipeouts(0);
                            ScreenManager.gamePlay = new GamePlayLevel_PeicesOfEight();
                            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, ScreenManager.gamePlay);
                            break;
                        }
                    case 3:
                        {
                            ScreenManager.challengeWinConditions.CancelExistingChallenge();
                            ScreenManager.challengeWinConditions.SetMaxWipeouts(0);
                            ScreenManager.challengeWinConditions.SetMinScore(10000);
                            ScreenManager.gamePlay = new GamePlayLevel_FlowerPower();
                            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, ScreenManager.gamePlay);
                            break;
                        }
                    case 4:
                        {
                            ScreenManager.challengeWinConditions.CancelExistingChallenge();
                            ScreenManager.challengeWinConditions.SetMaxMisses(0);
                            ScreenManager.gamePlay = new GamePlayLevel_ArmyLevel();
                            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, ScreenManager.gamePlay);
                            break;
                        }
                    case 5:
                        {
                            ScreenManager.challengeWinConditions.CancelExistingChallenge();
                            ScreenManager.challengeWinConditions.SetMinScore(10000);
                            ScreenManager.challengeWinConditions.SetMinCoins(100);
                            ScreenManager.gamePlay = new GamePlayLevel_FruitLevel();
                            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, ScreenManager.gamePlay);
                            break;
                        }
                    case 6:
                        {
                            ScreenManager.challengeWinConditions.CancelExistingChallenge();
                            ScreenManager.challengeWinConditions.SetMaxWipeouts(0);
                            ScreenManager.challengeWinConditions.SetMaxMisses(5);
                            ScreenManager.gamePlay = new GamePlayScreenLevel_TugBoatTrauma();
                            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, ScreenManager.gamePlay);
                            break;
                        }
                    case 7:
                        {
                            ScreenManager.challengeWinConditions.CancelExistingChallenge();
                            ScreenManager.challengeWinConditions.SetMaxWipeouts(2);
                            ScreenManager.challengeWinConditions.SetMaxMisses(0);
                            ScreenManager.gamePlay = new GamePlayScreenLevel_IceWithThat();
                            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, ScreenManager.gamePlay);
                            break;
                        }
                    case 8:
                        {
                            ScreenManager.challengeWinConditions.CancelExistingChallenge();
                            ScreenManager.challengeWinConditions.SetMaxWipeouts(0);
                            ScreenManager.challengeWinConditions.SetMinScore(20000);
                            ScreenManager.gamePlay = new GamePlayLevel_PeicesOfEight();
                            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, ScreenManager.gamePlay);
                            break;
                        }
                    case 9:
                        {
                            ScreenManager.challengeWinConditions.CancelExistingChallenge();
                            ScreenManager.challengeWinConditions.SetMaxMisses(1);
                            ScreenManager.challengeWinConditions.SetMinCoins(100);
                            ScreenManager.gamePlay = new GamePlayLevel_FlowerPower();
                            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, ScreenManager.gamePlay);
                            break;
                        }
                    case 10:
                        {
                            ScreenManager.challengeWinConditions.CancelExistingChallenge();
                            ScreenManager.challengeWinConditions.SetMaxWipeouts(0);
                            ScreenManager.challengeWinConditions.SetMaxMisses(0);
                            ScreenManager.gamePlay = new GamePlayLevel_ArmyLevel();
                            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, ScreenManager.gamePlay);
                            break;
                        }
                    case 11:
                        {
                            ScreenManager.challengeWinConditions.CancelExistingChallenge();
                            ScreenManager.challengeWinConditions.SetMaxMisses(0);
                            ScreenManager.challengeWinConditions.SetMaxWipeouts(0);
                            ScreenManager.challengeWinConditions.SetMinCoins(100);
                            ScreenManager.gamePlay = new GamePlayLevel_FruitLevel();
                            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, ScreenManager.gamePlay);
                            break;
                        }
                    // Reached only for an index with no case of its own; it just reports the
                    // chosen number and loads no level.
                    default:
                        {
                            ScreenManager.AddScreen(new MessageBoxScreen("Challenge " +
                                                          (selectedEntry + 1) + " selected", false), e.PlayerIndex);
                            break;
                        }
                }
                // Set after the switch, so it runs for every branch and replaces the goal text of
                // any earlier challenge.
                ScreenManager.challengeWinConditions.infoString = challengeDesctiptions[selectedEntry];
            }
        }

        /// <summary>
        /// Handler for entries beyond the next unlocked one; it shows a notice and leaves the win
        /// conditions unchanged.
        /// </summary>
        void ChallengeLocked(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new MessageBoxScreen("Complete the previous challenge to unlock this one", false), e.PlayerIndex);
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Leaving this menu clears the challenge state before the base class handles cancel,
            // so limits set up here don't stay active after backing out.
            ScreenManager.challengeWinConditions.CancelExistingChallenge();
            base.OnCancel(playerIndex);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 position = new Vector2(150f, 180f);

            // Squaring TransitionPosition eases the slide. At 0.5 the offset is 0.25, so during
            // TransitionOn the entries start 64 pixels left (0.25 × 256) and 64 pixels lower (0.5
            // × 128) than their resting point of (150, 180).
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            if (ScreenState == ScreenState.TransitionOn)
            {
                position.X -= transitionOffset * 256;
                position.Y += TransitionPosition * 128;
            }
            else
            {
                // Other states use larger factors, so at TransitionPosition 0.5 the menu sits 128
                // pixels right and 256 pixels lower; at 0 it rests at (150, 180).
                position.X += transitionOffset * 512;
                position.Y += TransitionPosition * 512;
            }

            // Start drawing the menu.
            spriteBatch.Begin();

            // Draw the menu title centered on the screen
            Vector2 titlePosition = new Vector2(426, 80);
            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
            Color titleColor = new Color(192, 192, 192, TransitionAlpha);
            Color lightColor = new Color(255, 255, 255, TransitionAlpha);

            // Draw preview image of highlighted level
            int previewNum = selectedEntry % 6;
            spriteBatch.Draw(ScreenManager.levelPreviews[previewNum], new Vector2(670, 170), lightColor);

            // Draw each menu entry in turn.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                // The highlight shows only while IsActive is true, even though selectedEntry is
                // kept.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, position, isSelected, gameTime);

                // Entries stack downward by each entry's own height, starting from the shifted
                // position, so they all move together during transitions.
                position.Y += menuEntry.GetHeight(this);
            }

            // Slide the menu title during transitions
            if (ScreenState == ScreenState.TransitionOn)
            {
                titlePosition.X -= TransitionPosition * 24;
            }
            else
            {
                titlePosition.X += TransitionPosition * 128;
            }
            // The title rises by up to 100 pixels with the squared offset as it slides sideways.
            titlePosition.Y -= transitionOffset * 100;
            spriteBatch.Draw(ScreenManager.MenuTitles[titleNumber], titlePosition, titleColor);
            try
            {
                // Locked entries are detected by matching the entry text, and they show a generic
                // line instead of their goal. The try/catch ignores any exception from these
                // lookups, so the hint row below is still drawn.
                if (MenuEntries[selectedEntry].Text.Equals("Locked"))
                {
                    spriteBatch.DrawString(font, "Challenge Locked", new Vector2(600, 500), titleColor);
                }
                else
                {
                    spriteBatch.DrawString(font, challengeDesctiptions[selectedEntry], new Vector2(600, 500), lightColor);
                }
            }
            catch
            {}

            // The hint row rests at y 600 and drops with the same eased offset as the title.
            Vector2 buttonsPosition = new Vector2(500, 600 + transitionOffset * 100);

            spriteBatch.DrawString(font, "A  OK", buttonsPosition, lightColor, 0, Vector2.Zero, 0.75f, SpriteEffects.None, 0);
            // Labels sit at x 500 and 768. The glyphs drawn next are placed at 492 and 752, 30
            // pixels higher and at half scale, so each one sits just above its label.
            buttonsPosition.X += 268;
            spriteBatch.DrawString(font, "B  Back", buttonsPosition, lightColor, 0, Vector2.Zero, 0.75f, SpriteEffects.None, 0);

            // Gamepad button images
            buttonsPosition.X -= 276;
            buttonsPosition.Y -= 30; ;
            spriteBatch.DrawString(ScreenManager.buttonsFont, "'", buttonsPosition, lightColor, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
            buttonsPosition.X += 260;
            spriteBatch.DrawString(ScreenManager.buttonsFont, ")", buttonsPosition, lightColor, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

            spriteBatch.End();
        }


    }
}
