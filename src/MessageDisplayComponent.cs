/*
 * Shows short notifications (such as "X joined the session") in the top right of the title-safe
 * area. It registers itself as the IMessageDisplay service; ShowMessage formats the text and queues
 * it, and each message fades in, stays for a few seconds and fades out. Update and Draw may also be
 * called from the loading screen's worker thread, so the list is locked.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Component implements the IMessageDisplay interface. This is used to show
    /// notification messages when interesting events occur.
    /// </summary>
    class MessageDisplayComponent : DrawableGameComponent, IMessageDisplay
    {
        #region Fields

        SpriteBatch spriteBatch;
        SpriteFont font;

        /// <summary>
        /// Messages still being shown, oldest first, each with the time it has been shown.
        /// </summary>
        List<string> messages = new List<string>();
        List<TimeSpan> messageAges = new List<TimeSpan>();

        static readonly TimeSpan fadeInTime = TimeSpan.FromSeconds(0.25);
        static readonly TimeSpan showTime = TimeSpan.FromSeconds(3);
        static readonly TimeSpan fadeOutTime = TimeSpan.FromSeconds(0.5);

        #endregion

        #region Initialization


        /// <summary>
        /// Constructs a new message display component, and registers it as the
        /// IMessageDisplay service.
        /// </summary>
        public MessageDisplayComponent(Game game)
            : base(game)
        {
            game.Services.AddService(typeof(IMessageDisplay), this);
        }


        /// <summary>
        /// Loads graphics content used by the message display.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Game.Content.Load<SpriteFont>("menufont");
        }


        #endregion

        #region Update and Draw


        /// <summary>
        /// Ages the messages and removes the ones that have finished fading out.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            lock (messages)
            {
                for (int i = messages.Count - 1; i >= 0; i--)
                {
                    messageAges[i] += gameTime.ElapsedGameTime;

                    if (messageAges[i] > fadeInTime + showTime + fadeOutTime)
                    {
                        messages.RemoveAt(i);
                        messageAges.RemoveAt(i);
                    }
                }
            }
        }


        /// <summary>
        /// Draws the messages, stacked downward from the top right of the title-safe area.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            lock (messages)
            {
                if (messages.Count == 0)
                    return;

                Rectangle safeArea = GraphicsDevice.Viewport.TitleSafeArea;
                Vector2 position = new Vector2(safeArea.Right, safeArea.Top);

                spriteBatch.Begin();

                for (int i = 0; i < messages.Count; i++)
                {
                    TimeSpan age = messageAges[i];
                    float alpha = 1;

                    if (age < fadeInTime)
                        alpha = (float)(age.TotalSeconds / fadeInTime.TotalSeconds);
                    else if (age > fadeInTime + showTime)
                        alpha = 1 - (float)((age - fadeInTime - showTime).TotalSeconds / fadeOutTime.TotalSeconds);

                    Vector2 size = font.MeasureString(messages[i]);
                    Color color = new Color(255, 255, 255, (byte)(MathHelper.Clamp(alpha, 0, 1) * 255));

                    spriteBatch.DrawString(font, messages[i], position - new Vector2(size.X, 0), color);

                    position.Y += size.Y;
                }

                spriteBatch.End();
            }
        }


        #endregion

        #region Implement IMessageDisplay


        /// <summary>
        /// Shows a new notification message.
        /// </summary>
        public void ShowMessage(string message, params object[] parameters)
        {
            string formattedMessage = string.Format(message, parameters);

            lock (messages)
            {
                messages.Add(formattedMessage);
                messageAges.Add(TimeSpan.Zero);
            }
        }


        #endregion
    }
}
