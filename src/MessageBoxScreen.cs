/*
 * Shows a centered popup message over a darkened backdrop and turns one menu-select or menu-cancel
 * input into an Accepted or Cancelled event, after which the screen exits itself. A notice built
 * with closesItself (the network-game notices) also exits on its own after a few seconds, so that
 * play is not held up waiting for a press. DoRegularFont false draws long texts with the small font.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Full text shown in the box, including the usage lines when the constructor adds them.
        /// </summary>
        string message;

        /// <summary>
        /// Stretched behind the text; it comes from the game's shared ContentManager.
        /// </summary>
        Texture2D gradientTexture;

        /// <summary>
        /// When set, the box exits by itself once it has been shown for closeTime.
        /// </summary>
        bool closesItself;
        TimeSpan shownTime = TimeSpan.Zero;
        static readonly TimeSpan closeTime = TimeSpan.FromSeconds(3);

        /// <summary>
        /// When false the message is drawn with ScreenManager.Font_Small instead of Font.
        /// </summary>
        public bool DoRegularFont = true;

        #endregion

        #region Events

        public event EventHandler<EventArgs> Accepted;
        public event EventHandler<EventArgs> Cancelled;

        #endregion

        #region Initialization


        public MessageBoxScreen(string message) : this(message, true) { }

        /// <summary>
        /// Constructor automatically includes the standard "A=ok, B=cancel"
        /// usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText) : this(message, includeUsageText, false) { }

        /// <summary>
        /// closesItself makes a notice that exits on its own after a few seconds.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText, bool closesItself)
        {
            if (includeUsageText)
            {
                this.message = message + "\nA button = ok" + "\nB button = cancel";
            }
            else
            {
                this.message = message;
            }

            this.closesItself = closesItself;

            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }


        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            gradientTexture = content.Load<Texture2D>("gradient");
        }


        #endregion

        #region Handle Input and Update


        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input.MenuSelect)
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                    Accepted(this, EventArgs.Empty);

                ExitScreen();
            }
            else if (input.MenuCancel)
            {
                // Raise the cancelled event, then exit the message box.
                if (Cancelled != null)
                    Cancelled(this, EventArgs.Empty);

                ExitScreen();
            }
        }


        /// <summary>
        /// Counts how long a self-closing notice has been shown and exits it when its time is up.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (closesItself && !IsExiting)
            {
                shownTime += gameTime.ElapsedGameTime;
                if (shownTime >= closeTime)
                    ExitScreen();
            }
        }


        #endregion

        #region Draw


        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = DoRegularFont ? ScreenManager.Font : ScreenManager.Font_Small;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(message);
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - 32, (int)textPosition.Y - 16, (int)textSize.X + 64, (int)textSize.Y + 32);

            // Fade the popup alpha during transitions.
            Color color = new Color(255, 255, 255, TransitionAlpha);
            spriteBatch.Begin();

            spriteBatch.Draw(gradientTexture, backgroundRectangle, color);
            spriteBatch.DrawString(font, message, textPosition, color);

            spriteBatch.End();
        }
        #endregion
    }
}
