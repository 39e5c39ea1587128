/*
 * Shows a centered popup message over a darkened backdrop and turns one menu-select or menu-cancel
 * input into an Accepted or Cancelled event, after which the screen exits itself. The constructor
 * builds the final text, LoadContent fetches the shared gradient, HandleInput raises the event,
 * and Draw sizes the background to the measured text. A notice built with closesItself (the
 * network-game notices) also exits on its own after a few seconds, so that play is not held up
 * waiting for a press. DoRegularFont false draws long texts with the small font.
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
        /// Full text shown in the box, including the usage lines when the constructor adds them;
        /// Draw measures this string to size the background.
        /// </summary>
        string message;

        /// <summary>
        /// Stretched behind the text; it comes from the game's shared ContentManager, so this
        /// screen never unloads it.
        /// </summary>
        Texture2D gradientTexture;

        bool closesItself;
        TimeSpan shownTime = TimeSpan.Zero;
        static readonly TimeSpan closeTime = TimeSpan.FromSeconds(3);

        public bool DoRegularFont = true;

        #endregion

        #region Events

        /// <summary>
        /// Raised with EventArgs.Empty from HandleInput; with no subscriber the event is skipped,
        /// but the screen still exits.
        /// </summary>
        public event EventHandler<EventArgs> Accepted;
        public event EventHandler<EventArgs> Cancelled;

        #endregion

        #region Initialization


        public MessageBoxScreen(string message) : this(message, true) { }

        public MessageBoxScreen(string message, bool includeUsageText) : this(message, includeUsageText, false) { }

        /// <summary>
        /// Constructor automatically includes the standard "A=ok, B=cancel"
        /// usage text prompt.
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

            // As a popup, the screens beneath keep drawing, and Draw darkens them instead of
            // replacing them.
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }


        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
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
            // Select is checked first, so if select and cancel are both true in the same update
            // only Accepted is raised.
            if (input.MenuSelect)
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                    Accepted(this, EventArgs.Empty);

                // Handlers run before ExitScreen starts the 0.2 second transition off.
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
            // For a 1280x720 viewport and 400x100 text this gives (440, 310); the background then
            // pads 32 pixels left and right and 16 top and bottom, giving a 464x132 rectangle at
            // (408, 294).
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - 32, (int)textPosition.Y - 16, (int)textSize.X + 64, (int)textSize.Y + 32);

            // A white tint keeps the texture and text colors, while TransitionAlpha as alpha fades
            // both with the transition.
            Color color = new Color(255, 255, 255, TransitionAlpha);
            spriteBatch.Begin();

            // The background is drawn first so the text lands on top within the same batch.
            spriteBatch.Draw(gradientTexture, backgroundRectangle, color);
            spriteBatch.DrawString(font, message, textPosition, color);

            spriteBatch.End();
        }
        #endregion
    }
}
