/*
 * Shows the frames drawn during the previous second in the bottom-right corner of the title safe
 * area. Update keeps the one-second window and fetches the font. Draw counts frames and renders
 * the figure.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace GameStateManagement
{
    public class FrameRateCounter : DrawableGameComponent
    {

        protected ContentManager content;
        SpriteBatch spriteBatch;
        SpriteFont spriteFont;

        TimeSpan elapsedTime = TimeSpan.Zero;
        int frameRate = 0;
        int frameCounter = 0;
        ScreenManager screenManager;


        public FrameRateCounter(Game game, ScreenManager sc) : base(game) {
            // This content manager is only unloaded here. Text is drawn with the screen manager's
            // font instead.
            content = new ContentManager(game.Services);
            screenManager = sc;
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        protected override void UnloadContent()
        {
            base.UnloadContent();
            content.Unload();   
        }


        public override void Update(GameTime gameTime)
        {
            elapsedTime += gameTime.ElapsedGameTime;

            // Subtracting one second, rather than resetting to zero, keeps the overshoot. This way
            // the windows do not drift over time.
            if (elapsedTime > TimeSpan.FromSeconds(1))
            {
                elapsedTime -= TimeSpan.FromSeconds(1);
                // Because frameCounter is increased in Draw, the figure counts drawn frames, not
                // updates.
                frameRate = frameCounter;
                frameCounter = 0;
            }

            // Draw relies on this font, so Update must run at least once before the first Draw.
            spriteFont = screenManager.Font;
        }

        public override void Draw(GameTime gameTime)
        {
            frameCounter++;

            string fps = string.Format("FPS: {0}", frameRate);

            spriteBatch.Begin();

            Rectangle titleSafeArea = screenManager.GraphicsDevice.Viewport.TitleSafeArea;

            // Right-aligns and bottom-aligns the text to the title safe area. The text is measured
            // each frame because its width changes with the number of digits.
            Vector2 pos = new Vector2( titleSafeArea.X+titleSafeArea.Width-spriteFont.MeasureString(fps).X , titleSafeArea.Y+titleSafeArea.Height - spriteFont.MeasureString(fps).Y);

            

            // Shadow
            spriteBatch.DrawString(spriteFont, fps, new Vector2(pos.X + 1, pos.Y + 1), Color.Black);
            spriteBatch.DrawString(spriteFont, fps, pos, Color.White);
            spriteBatch.End();
          
        }

    }
}
