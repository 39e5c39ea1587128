/*
 * Shows a high score table for one of six tracks, either local or global. HandleInput changes only
 * two fields: left and right cycle selectedTrackNumber with wrap-around, and Y flips
 * showLocalScores. Draw reads both fields each frame. It draws the title, the track selector and
 * the track name, then a chalkboard panel with columns of ranks, gamertags, scores, dates, buoys,
 * streaks, coins and wipe outs. The column text is taken from ScreenManager.scores by track
 * number. Global columns are replaced by a notice in trial mode. Title, data and button hints all
 * fade with TransitionAlpha, and the title and hints slide during transitions.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;


namespace GameStateManagement
{
    internal class HighScoresScreen : MenuScreen
    {
        /// <summary>
        /// Kept within 1 to 6. The same number goes to every score getter, and one is subtracted
        /// from it to index trackNames.
        /// </summary>
        int selectedTrackNumber = 1; // 1 indexed
        float dataScale = 0.75f;

        /// <summary>
        /// Chooses which of the two tables Draw renders.
        /// </summary>
        bool showLocalScores = true;

        MenuEntry selectTrack = new MenuEntry("< Select Track >");

        public HighScoresScreen()
            :base("High Scores")
        {
            titleNumber = 5;

            selectTrack.Selected += OnCancel;
            MenuEntries.Add(selectTrack);
        }

        /// <summary>
        /// Overrides the menu input without calling the base handler, so only left, right, cancel
        /// and Y are acted on here. Left from track 1 wraps to 6, and right from 6 wraps back to 1.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input.IsMenuLeft(ControllingPlayer))
            {
                selectedTrackNumber--;
                if (selectedTrackNumber < 1)
                {
                    selectedTrackNumber = 6;
                }
            }
            if (input.IsMenuRight(ControllingPlayer))
            {
                selectedTrackNumber++;
                if (selectedTrackNumber > 6)
                {
                    selectedTrackNumber = 1;
                }
            }

            PlayerIndex player;
            if (input.IsMenuCancel(ControllingPlayer, out player))
            {
                OnCancel(player);
            }

            if (input.IsNewButtonPress(Buttons.Y, ControllingPlayer, out player))
            {
                // Each detected Y press switches between the local and global tables on the next
                // draw.
                showLocalScores = !showLocalScores;
            }
        }


        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // The squared transition value drives the vertical slide of the title, so it moves
            // slowly near its resting place.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);


            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            Vector2 position = new Vector2(426, 80);

            // Center the title text in the screen.
            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;

            // Both colours carry TransitionAlpha, so everything fades together; the title is drawn
            // light grey and all table text white.
            Color color = new Color(192, 192, 192, TransitionAlpha);
            Color colorDataHeadder = new Color(255, 255, 255, TransitionAlpha);

            // The menu slides into and out of the screen.
            if (ScreenState == ScreenState.TransitionOn)
            {
                // During transition on, the title starts up to 24 px left of its place; during
                // transition off it moves up to 128 px right.
                position.X -= TransitionPosition * 24;
            }
            else
            {
                position.X += TransitionPosition * 128;
            }

            // The title rises by the squared offset times 100, so at a TransitionPosition of 0.5
            // it sits 25 px higher.
            position.Y += -transitionOffset * 100;
            Vector2 dataTablePosition = new Vector2(100, 110);
            Vector2 dataPosition = new Vector2(100, 135);

            // Draw the title and selected track
            spriteBatch.Begin();
            // The title image is picked from the shared MenuTitles list by the index 5 set in the
            // constructor.
            spriteBatch.Draw(ScreenManager.MenuTitles[titleNumber], position, color);
            // menu track selector
            menuEntries[0].Draw(this, dataTablePosition, true, gameTime);

            // Track numbers start at 1, so track 1 shows trackNames[0].
            spriteBatch.DrawString(font, ScreenManager.trackNames[(selectedTrackNumber - 1)], dataPosition, colorDataHeadder); // track title

            // move position down for scores
            dataPosition.X += 30;
            // The score block starts at (130, 185), which is 30 px right of and 50 px below the
            // track name.
            dataPosition.Y += 50;

            // The panel is offset from the score block origin: (130 + 20, 185 + 45) gives a 980 by
            // 320 box at (150, 230).
            Rectangle destination = new Rectangle(((int)dataPosition.X) + 20, ((int)dataPosition.Y) + 45, 980, 320);
            spriteBatch.Draw(ScreenManager.chalkBoard, destination, colorDataHeadder);

            if (showLocalScores)
            {
                spriteBatch.DrawString(font, "Local Scores", dataPosition, colorDataHeadder);
                dataPosition.X += 50;
                // The ranks text starts with a newline so that rank 1 lines up with the first row
                // under each column heading, which also ends in a newline.
                dataPosition.Y += 50;
                // ranks
                spriteBatch.DrawString(font, "\n1\n2\n3\n4\n5\n6\n7\n8\n9\n10", dataPosition, colorDataHeadder, 0, Vector2.Zero, dataScale, SpriteEffects.None, 0);
                // Columns step right by fixed widths: with ranks at x 180, names sit at 230,
                // scores at 430, dates at 520, buoys at 710, streaks at 800, coins at 890 and wipe
                // outs at 980.
                dataPosition.X += 50;
                // names
                spriteBatch.DrawString(font, "GAMERTAG:\n" + ScreenManager.scores.getNamesLocal(selectedTrackNumber),
                        dataPosition, colorDataHeadder, 0, Vector2.Zero, dataScale, SpriteEffects.None, 0);
                dataPosition.X += 200;
                // scores
                spriteBatch.DrawString(font, "SCORE:\n" + ScreenManager.scores.getScoresLocal(selectedTrackNumber),
                        dataPosition, colorDataHeadder, 0, Vector2.Zero, dataScale, SpriteEffects.None, 0);
                dataPosition.X += 90;
                spriteBatch.DrawString(font, "DATE:\n" + ScreenManager.scores.getWhenLocal(selectedTrackNumber),
                        dataPosition, colorDataHeadder, 0, Vector2.Zero, dataScale, SpriteEffects.None, 0);

                dataPosition.X += 190;
                spriteBatch.DrawString(font, "buoyS:\n" + ScreenManager.scores.getbuoysLocal(selectedTrackNumber),
                        dataPosition, colorDataHeadder, 0, Vector2.Zero, dataScale, SpriteEffects.None, 0);
                dataPosition.X += 90;
                spriteBatch.DrawString(font, "STREAK:\n" + ScreenManager.scores.getMaxStreakLocal(selectedTrackNumber),
                        dataPosition, colorDataHeadder, 0, Vector2.Zero, dataScale,SpriteEffects.None, 0);
                dataPosition.X += 90;
                spriteBatch.DrawString(font, "COINS:\n" + ScreenManager.scores.getCoinsLocal(selectedTrackNumber),
                        dataPosition, colorDataHeadder, 0, Vector2.Zero, dataScale, SpriteEffects.None, 0);
                dataPosition.X += 90;
                spriteBatch.DrawString(font, "WIPE OUTS:\n" + ScreenManager.scores.getWipeoutsLocal(selectedTrackNumber),
                        dataPosition, colorDataHeadder, 0, Vector2.Zero, dataScale,SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.DrawString(font, "Global Scores", dataPosition, colorDataHeadder);
                dataPosition.X += 50;
                // The account note is pushed eleven lines down, below the blank first line and the
                // ten rank rows.
                dataPosition.Y += 50;
                // ranks
                spriteBatch.DrawString(font, "\n1\n2\n3\n4\n5\n6\n7\n8\n9\n10", dataPosition, colorDataHeadder, 0, Vector2.Zero, dataScale, SpriteEffects.None, 0);
                //extra info
                spriteBatch.DrawString(font, "\n\n\n\n\n\n\n\n\n\n\n     Please note, An XBOX Live Gold account is required for Global Scores to update", dataPosition, colorDataHeadder, 0, Vector2.Zero, dataScale, SpriteEffects.None, 0);

                // In trial mode, the global table shows only ranks, the note and the trial message
                // two lines down at x 230, and no global getter is called.
                if (ScreenManager.isTrialMode)
                {
                    dataPosition.X += 50;
                    spriteBatch.DrawString(font, "\n\n     Global Scores are not available in trial mode", dataPosition, colorDataHeadder, 0, Vector2.Zero, dataScale, SpriteEffects.None, 0);
                }
                else
                {
                    // The global columns use the same x offsets as the local table.
                    dataPosition.X += 50;
                    // names
                    spriteBatch.DrawString(font, "GAMERTAG:\n" + ScreenManager.scores.getNamesGlobal(selectedTrackNumber),
                            dataPosition, colorDataHeadder, 0, Vector2.Zero, dataScale, SpriteEffects.None, 0);
                    dataPosition.X += 200;
                    // scores
                    spriteBatch.DrawString(font, "SCORE:\n" + ScreenManager.scores.getScoresGlobal(selectedTrackNumber),
                            dataPosition, colorDataHeadder, 0, Vector2.Zero, dataScale, SpriteEffects.None, 0);
                    dataPosition.X += 90;
                    spriteBatch.DrawString(font, "DATE:\n" + ScreenManager.scores.getWhenGlobal(selectedTrackNumber),
                            dataPosition, colorDataHeadder, 0, Vector2.Zero, dataScale, SpriteEffects.None, 0);

                    dataPosition.X += 190;
                    spriteBatch.DrawString(font, "buoyS:\n" + ScreenManager.scores.getbuoysGlobal(selectedTrackNumber),
                            dataPosition, colorDataHeadder, 0, Vector2.Zero, dataScale, SpriteEffects.None, 0);
                    dataPosition.X += 90;
                    spriteBatch.DrawString(font, "STREAK:\n" + ScreenManager.scores.getMaxStreakGlobal(selectedTrackNumber),
                            dataPosition, colorDataHeadder, 0, Vector2.Zero, dataScale, SpriteEffects.None, 0);
                    dataPosition.X += 90;
                    spriteBatch.DrawString(font, "COINS:\n" + ScreenManager.scores.getCoinsGlobal(selectedTrackNumber),
                            dataPosition, colorDataHeadder, 0, Vector2.Zero, dataScale, SpriteEffects.None, 0);
                    dataPosition.X += 90;
                    spriteBatch.DrawString(font, "WIPE OUTS:\n" + ScreenManager.scores.getWipeoutsGlobal(selectedTrackNumber),
                           dataPosition, colorDataHeadder, 0, Vector2.Zero, dataScale, SpriteEffects.None, 0);
                }
            }
            
            // The hint row sits at y 600 and moves down by up to 100 px with the squared
            // transition value.
            Vector2 buttonPosition = new Vector2(500, 600 + (float)Math.Pow(TransitionPosition, 2) * 100);

            spriteBatch.DrawString(font, "Y  Toggle local/global", buttonPosition, colorDataHeadder, 0, Vector2.Zero, 0.75f, SpriteEffects.None, 0);
            buttonPosition.X += 268;
            spriteBatch.DrawString(font, "B  Back", buttonPosition, colorDataHeadder, 0, Vector2.Zero, 0.75f, SpriteEffects.None, 0);
            // Stepping back 276 px and up 30 px puts the first glyph at (492, 570), 8 px left of
            // the Y label at 500. The second glyph, 260 px further right at 752, sits 16 px left
            // of the B label at 768.
            buttonPosition.X -= 276;
            
            // little Xbox controller buttons
            buttonPosition.Y -= 30;
            spriteBatch.DrawString(ScreenManager.buttonsFont, "(", buttonPosition, colorDataHeadder, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
            buttonPosition.X += 260;
            spriteBatch.DrawString(ScreenManager.buttonsFont, ")", buttonPosition, colorDataHeadder, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
            
            spriteBatch.End();            
        }
    }
}
