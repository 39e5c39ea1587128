#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace GameStateManagement
{
    // when the player gets to the end of a level
    // regardless of results, the same menu is presented
    class EndOfLevelMenu: MenuScreen
    {
        public EndOfLevelMenu()
            : base("Finished")
        {
            IsPopup = true;


            MenuEntry restartLevelMenuEntry = new MenuEntry("Restart Level");
            MenuEntry backToMenuMenuEntry = new MenuEntry("Return to Menu");
            restartLevelMenuEntry.Selected += ResetMenuEntrySelected;
            backToMenuMenuEntry.Selected += QuitGameMenuEntrySelected;

            MenuEntries.Add(backToMenuMenuEntry);
            MenuEntries.Add(restartLevelMenuEntry);
          }

        // Event handler for when the restart level menu entry is selected.
        void ResetMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // restartLevel...
            ScreenManager.gamePlay.restartLevel();
            // behaves as if a continue has been selected
            ExitScreen();
        }


        // Event handler for when the quit game menu entry is selected.
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (ScreenManager.challengeWinConditions.conditionsSet == true)
            {
                ScreenManager.ReturnToChallengeLevelSelect(e.PlayerIndex);
            }
            else
            {
                ScreenManager.ReturnToFreePlayLevelSelect(e.PlayerIndex);
            }
        }


        protected override void OnCancel(PlayerIndex playerIndex)
        {
        }


        /// <summary>
        /// Draws the end of level menu
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            // Draw the menu entries in this screen.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 position = new Vector2(160, 500);

            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // The menu slides into and out of the screen.
            if (ScreenState == ScreenState.TransitionOn)
            {
                position.X -= transitionOffset * 256;
            }
            else
            {
                position.X += transitionOffset * 512;
            }

            spriteBatch.Begin();

            // Draw each menu entry in turn.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, position, isSelected, gameTime);

                position.Y += menuEntry.GetHeight(this);
            }

            spriteBatch.End();
        }
    }
}
