/*
 * Draws the trial-ended purchase message at the top-left of the title-safe area. The message fades
 * in, holds at full opacity, and fades out once AlphaGoingUp is set to false. When the fade-out
 * reaches zero, the component removes itself from the game's components, so it stops updating and
 * drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using GameStateManagement;

namespace GameStateManagement
{
    public class UpsellScreenTextComponent : DrawableGameComponent
    {
        ScreenManager screenManager;
        Rectangle safeRect;

        float curAlpha = 0f;
        /// <summary>
        /// The owner sets this to false to start the fade-out; while it is true, curAlpha climbs by
        /// 0.02 per update and is capped at 1.
        /// </summary>
        public bool AlphaGoingUp = true;

        public UpsellScreenTextComponent(Game game, ScreenManager sm) : base(game)
        {
            screenManager = sm;
        }

        protected override void LoadContent()
        {
            base.LoadContent();

            // The safe area is read only once here, so the text keeps this position even if the
            // viewport changes later.
            safeRect = screenManager.GraphicsDevice.Viewport.TitleSafeArea;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (AlphaGoingUp)
            {
                curAlpha += 0.02f;
            }
            else
            {
                curAlpha -= 0.02f;
            }

            if (curAlpha < 0f)
            {
                curAlpha = 0f;

                screenManager.Game.Components.Remove(this);
            }

            if (curAlpha > 1)
            {
                curAlpha = 1;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            screenManager.SpriteBatch.Begin();

            screenManager.SpriteBatch.DrawString(screenManager.Font_Small, "The trial has ended!\nPurchase the full version to unlock two new worlds, play for an unlimited amount of time,\ncompete for the best score on the Global Scoreboard, unlock challenging Awardments,\nand team up with a friend locally or over Xbox LIVE for even more explosive fun!!!", new Vector2(safeRect.X, safeRect.Y), new Color(Color.White, curAlpha));

            screenManager.SpriteBatch.End();
        }
    }
}
