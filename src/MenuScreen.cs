/*
 * Base menu screen: it keeps a list of entries and a selected index, moves the selection with
 * up/down input, activates the selected entry, and backs out through OnCancel. Update and Draw
 * both tell each entry whether it is the selected one, and only while the screen is active. Draw
 * slides the entry column sideways and the title upward during transitions, stacking entries
 * downward by each entry's reported height.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace GameStateManagement
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to exit the screen.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Entries of this menu, accessable by inherited classes.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }
        protected List<MenuEntry> menuEntries = new List<MenuEntry>();
        protected int selectedEntry = 0;
        protected string menuTitle;

        /// <summary>
        /// Index into ScreenManager.MenuTitles of the title image a subclass draws.
        /// </summary>
        protected int titleNumber;
        public bool DontCancelWhenNotInFocues = false;

        /// <summary>
        /// When false, cancel input is ignored in both input modes.
        /// </summary>
        public bool AllowedToCancel = true;
		private bool DoUpdate = true;
        #endregion

        /// <summary>
        /// Decides which input mode allows cancelling; see the two cancel branches in HandleInput.
        /// </summary>
        public int Type = 1;

        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;
            TransitionOnTime = TimeSpan.FromSeconds(.5f);
            TransitionOffTime = TimeSpan.FromSeconds(.5f);
        }

        /// <summary>
        /// Turns off navigation and selection, leaving only the cancel branch for Type 1. Unlike
        /// the other constructor, this one sets no transition times.
        /// </summary>
        public MenuScreen(string menuTitle, bool DontUpdate)
        {
            this.menuTitle = menuTitle;
            this.DoUpdate = false;
        }

        public override void HandleInput(InputState input)
        {
            // Move to the previous menu entry?
			if (DoUpdate)
			{
				if (input.MenuUp)
				{
					// Wraps around: with three entries, moving up from index 0 gives -1, which
					// becomes 2.
					selectedEntry--;

					if (selectedEntry < 0)
						selectedEntry = menuEntries.Count - 1;
				}

				// Move to the next menu entry?
				if (input.MenuDown)
				{
					selectedEntry++;

					// Moving down past the last entry returns to 0.
					if (selectedEntry >= menuEntries.Count)
						selectedEntry = 0;
				}

                if (input.MenuSelect)
                {
                        // Entries whose doSelect2 flag is set receive the index of the player who
                        // last gave input; other entries are selected without one.
                        if (DoSelect2(selectedEntry))
                        {
                            OnSelectEntry(selectedEntry, input.lastActiveIndex);
                        }
                        else
                        {
                            menuEntries[selectedEntry].selectingPlayer = input.lastActiveIndex;
                            OnSelectEntry(selectedEntry);
                        }
                }

				// In navigable mode, cancel exits only when Type is not 1.
				if (AllowedToCancel && Type != 1) // NOT IN MAIN MENU as we don't want to bring up the exit prompt, instead use nice back button ;)
				{
					if (input.MenuCancel)
					{
						OnCancel(input.lastActiveIndex);
					}
				}
			}
			else
			{
				// In non-navigable mode the rule is reversed: cancel works only when Type is 1.
				if (AllowedToCancel && Type == 1)
				{
					if (input.MenuCancel)
					{
						OnCancel(input.lastActiveIndex);
					}
				}
			}
        }


        private bool DoSelect2(int index)
        {
            return menuEntries[index].doSelect2;
        }

        protected virtual void OnSelectEntry(int entryIndex)
        {
            // Indexes by selectedEntry, not entryIndex; HandleInput passes selectedEntry, so the
            // two agree on that path.
            menuEntries[selectedEntry].OnSelectEntry();
        }

        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex index)
        {
            menuEntries[selectedEntry].OnSelectEntry(index);
        }


        /// <summary>
        /// Allows the screen the chance to react to the menu being cancelled.
        /// The default is to behave like the BACK button was pressed.
        /// </summary>
        protected virtual void OnCancel()
        {
            ExitScreen();
        }


        /// <summary>
        /// The cancel input lands here with the pad that pressed it; the default goes on to
        /// OnCancel(), so screens may override either step.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            OnCancel();
        }


        /// <summary>
        /// This can be overridden to customize the behavior that
        /// happens when the user backs out of the menu.
        /// </summary>
        protected void OnCancel(object sender, EventArgs e)
        {
            // Has the event-handler signature so it can be attached to an event and route to the
            // virtual OnCancel.
            OnCancel();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // An inactive screen shows no entry as selected.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 position = new Vector2(100, 150);

            // make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // The offset is the transition position squared. At 0.5 it is 0.25, which moves
            // entries 64 pixels left while transitioning on, or 128 pixels right otherwise, and
            // raises the title by 25 pixels.
            if (ScreenState == ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;

            // Draw each menu entry in turn.
            spriteBatch.Begin();
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                
                bool isSelected = IsActive && (i == selectedEntry);

                // Entries are drawn top-down from y = 150, and each one moves the next down by its
                // own GetHeight.
                menuEntry.Draw(this, position, isSelected, gameTime);

                // Move down for the next entry the size of this entry.
                position.Y += menuEntry.GetHeight(this);
            }

            // set the coordinates to draw the title at

            // draw the title, using yet another formatting style
            // (The color varies by AlphaValue
            Vector2 titlePosition = new Vector2(426, 80);
            // Using half the measured size as the origin centres the title on (426, 80); the 1.25
            // scale grows it around that centre.
            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;

            // The title's alpha follows the screen's transition alpha, so the title fades with the
            // transition.
            Color titleColor = new Color(192, 192, 192, TransitionAlpha);
            titlePosition.Y -= transitionOffset * 100;

            float titleScale = 1.25f;

            spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor, 0, titleOrigin, titleScale, SpriteEffects.None, 0);
            spriteBatch.End();
        }
    }
}
