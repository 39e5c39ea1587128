using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace GameStateManagement
{
    class PressStartScreen : MenuScreen
    {


        #region Initialization

        public PressStartScreen() : base("Press Start")
        {

            titleNumber = 0;

            // Create our menu entries.
            MenuEntry startMenuEntry = new MenuEntry("");
               

            // Hook up menu event handlers.
            startMenuEntry.Selected += StartPressed;
            

            // Add entries to the menu.
            MenuEntries.Add(startMenuEntry);
            

        }//constructor

        private void StartPressed(object sender, PlayerIndexEventArgs e)
        {
            //this will take you to press start screen
            ScreenManager.StartPressed(e.PlayerIndex);

        }//StartPressed




        #endregion


        #region Handle Input

        /// <summary>
        /// Cancelling does nothing on this screen.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
        }//OnCancel 
        #endregion
        #region Update and Draw

        /// <summary>
        /// Updates the Startup Screen
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }//update



        /// <summary>
        /// Draws the Startup Screen
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            
            spriteBatch.Begin();
            
            // Draw each menu entry in turn.
            Vector2 position = new Vector2(676, 360);

            //for some reason this measure string thing doesn't work. it just drew text off the screen
            Vector2 origin = font.MeasureString(menuTitle) / 2;


            Color color = new Color(192, 192, 192, TransitionAlpha);

            // Make the menu slide into place during transitions.


            position.Y -= TransitionPosition * 200;         ///this makes the screen fly in


            // Draw the text.
            spriteBatch.Draw(ScreenManager.titlePNG, new Vector2(70, 250), new Color(255, 255, 255, TransitionAlpha));
            spriteBatch.Draw(ScreenManager.MenuTitles[titleNumber], position, color);
            spriteBatch.DrawString(font, "A game by Bright Tide Studio", new Vector2(860, 550), color);
                   


            spriteBatch.End();

        }//Draw




        #endregion

    }//class
}//namespace
