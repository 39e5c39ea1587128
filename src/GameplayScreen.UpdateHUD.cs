/*
 * Handles GameplayScreen's HUD logic. It feeds each player's stats into graphicHUD every frame and
 * sets the target alpha of both the graphic HUD and the centred score HUD from the options menu
 * modes. The score HUD shows level, score and time. The Activate methods stamp
 * Environment.TickCount and a visible span, and the matching Update methods compare the current
 * tick count against that window to switch the target between 1 and 0. Small helpers detect an
 * open message box, build a randomly jittered direction vector and map elapsed time to enemy
 * invincibility.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;

namespace GameStateManagement
{
    partial class GameplayScreen : GameScreen
    {
        /// <summary>
        /// Does nothing in demo mode, and players whose PlayerID is neither 1 nor 2 are skipped.
        /// The name rows pass value and max of 0, so GraphicHUD draws just their label. Ammo left
        /// is MaxBullets minus BulletsUsed against a maximum of 3. A rise in any value makes
        /// UpdateHUDElement spawn particles over the new icons.
        /// </summary>
        private void UpdateGraphicsHUD(GameTime gameTime)
        {
            if (!DemoMode)
            {
                foreach (Player p in players)
                {
                    if (p.PlayerID == 1)
                    {
                        graphicHUD.UpdateHUDElement(GraphicsHUD_Player1_NameID, 0, 0);
                        graphicHUD.UpdateHUDElement(GraphicsHUD_Player1_LiveID, p.Lives, p.Lives);
                        graphicHUD.UpdateHUDElement(GraphicsHUD_Player1_AmmoID, p.MaxBullets - p.BulletsUsed, 3);
                        graphicHUD.UpdateHUDElement(GraphicsHUD_Player1_SpeedID, p.MoveSpeed, 3);
                        graphicHUD.UpdateHUDElement(GraphicsHUD_Player1_BulletSpeedID, p.BulletSpeed, 3);
                    }
                    if (p.PlayerID == 2)
                    {
                        graphicHUD.UpdateHUDElement(GraphicsHUD_Player2_NameID, 0, 0);
                        graphicHUD.UpdateHUDElement(GraphicsHUD_Player2_LiveID, p.Lives, p.Lives);
                        graphicHUD.UpdateHUDElement(GraphicsHUD_Player2_AmmoID, p.MaxBullets - p.BulletsUsed, 3);
                        graphicHUD.UpdateHUDElement(GraphicsHUD_Player2_SpeedID, p.MoveSpeed, 3);
                        graphicHUD.UpdateHUDElement(GraphicsHUD_Player2_BulletSpeedID, p.BulletSpeed, 3);
                    }
                }
                // Advances the HUD's overall fade and each icon's fade; GraphicHUD.Update returns
                // at once unless ACTIVE is set and it is not paused.
                graphicHUD.Update(gameTime);
            }
        }

        /// <summary>
        /// The score HUD is its own standalone HUD element
        /// </summary>
        private void ActivateScoreHUD(float value)
        {
            // Options values 0, 1 and 2 map to cases 1 to 3; any other value leaves the target
            // alpha unchanged.
            switch (Options_ScoreHUDmode + 1) //adding 1 because options menu start at zero
            {
                case 1: //Always On
                    ScoreHUDdestAlpha = 1f;
                    break;
                case 2: //On Change
                    ScoreHUDlastOn = Environment.TickCount;
                    ScoreHUDtimeLeft = DefaultScoreHUDtimeSpan;
                    // The passed value is the target only until the next UpdateScoreHUDalpha call,
                    // which sets 1 or 0 from the timed window.
                    ScoreHUDdestAlpha = value;
                    break;
                case 3: //Never On
                    ScoreHUDdestAlpha = 0f;
                    break;
                default: break;
            }
        }

        private void UpdateScoreHUDalpha()
        {
            switch (Options_ScoreHUDmode + 1) //adding 1 because options menu start at zero
            {
                case 1: //Always On
                    ScoreHUDdestAlpha = 1f;
                    break;
                case 2: //On Change
                    // For example, with ScoreHUDlastOn at 10000 ms and a 3 second span, the score
                    // HUD stays targeted visible until TickCount passes 13000.
                    if (Environment.TickCount > ScoreHUDlastOn + ScoreHUDtimeLeft.TotalMilliseconds)
                    {
                        ScoreHUDdestAlpha = 0f;
                    }
                    else
                    {
                        ScoreHUDdestAlpha = 1f;
                    }
                    break;
                case 3: //Never On
                    ScoreHUDdestAlpha = 0f;
                    break;
                default: break;
            }

            // Any screen stacked over gameplay, such as a pause menu or message box, forces the
            // score HUD fully visible regardless of mode.
            if (this.ScreenManager.GetScreens().Length > 1) //other screens are on
            {
                ScoreHUDdestAlpha = 1f;
            }

            // Fades in by 0.02 and out by 0.03 per call, so a full fade-in takes 50 calls and a
            // fade-out about 34; the clamps below hold the result in 0..1.
            if (ScoreHUDalpha < ScoreHUDdestAlpha)
            {
                ScoreHUDalpha += 0.02f;
            }
            if (ScoreHUDalpha > ScoreHUDdestAlpha)
            {
                ScoreHUDalpha -= 0.03f;
            }

            if (ScoreHUDalpha > 1f) ScoreHUDalpha = 1f;
            if (ScoreHUDalpha < 0f) ScoreHUDalpha = 0f;
        }

        /// <summary>
        /// Draws level, score and time as three yellow lines with black outlines at the current
        /// score HUD alpha. Each line is centred on the title-safe area's middle. For example, with
        /// a safe area at X 64 and width 1152, the centre is 640, so a 100 pixel wide string starts
        /// at 590.
        /// </summary>
        private void DrawSecondHUD(SpriteBatch sb)
        {
            if (!DemoMode)
            {
                Rectangle SafeArea = this.ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;

                SpriteFont font = HUDfont;

                int X = SafeArea.Width / 2 + SafeArea.X;

                string levelString = "Level: " + GAME_LEVEL;
                string scoreString = "Score: " + SCORE;
                string proTime = "Time: " + Time;

                // The line step is the height of a sample string plus 5 pixels, so the three lines
                // stack below SafeArea.Y.
                int PosDiff = (int)(font.MeasureString("ABC123").Y + 5);

                DrawOutlinedString(sb, font, levelString, new Vector2(X - font.MeasureString(levelString).X / 2, SafeArea.Y),
                    new Color(Color.Yellow, ScoreHUDalpha), new Color(Color.Black, ScoreHUDalpha));
                DrawOutlinedString(sb, font, scoreString, new Vector2(X - font.MeasureString(scoreString).X / 2, SafeArea.Y + PosDiff),
                    new Color(Color.Yellow, ScoreHUDalpha), new Color(Color.Black, ScoreHUDalpha));
                DrawOutlinedString(sb, font, proTime, new Vector2(X - font.MeasureString(proTime).X / 2, SafeArea.Y + PosDiff * 2),
                    new Color(Color.Yellow, ScoreHUDalpha), new Color(Color.Black, ScoreHUDalpha));
            }
        }

        /// <summary>
        /// Based off what option is active, sets the target alpha of the HUD.
        /// </summary>
        private void SetHUDalpha(float value)
        {
            // Only the On Change mode uses the caller's value; the other modes fix the target at 1
            // or 0.
            switch (Options_HUDmode + 1) //adding 1 because options menu start at zero
            {
                case 1: //Always On
                    graphicHUD.SetAlphaDest(1f);
                    break;
                case 2: //On Change
                    graphicHUD.SetAlphaDest(value);
                    break;
                case 3: //Never On
                    graphicHUD.SetAlphaDest(0f);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// In On Change mode this opens a visible window of the given length, which UpdateHUD later
        /// closes. It always also triggers the score HUD with target 1.
        /// </summary>
        private void ActivateHUD(TimeSpan time)
        {
            switch (Options_HUDmode + 1) //adding 1 because options menu start at zero
            {
                case 1: //Always On
                    graphicHUD.SetAlphaDest(1f);
                    break;
                case 2: //On Change
                    HUDlastOn = Environment.TickCount;
                    HUDtimeLeft = time;
                    graphicHUD.SetAlphaDest(1f);
                    break;
                case 3: //Never On
                    graphicHUD.SetAlphaDest(0f);
                    break;
                default: break;
            }
            ActivateScoreHUD(1f);
        }

        /// <summary>
        /// Meant to run each frame after ActivateHUD. In On Change mode it drops the graphic HUD's
        /// target to 0 once HUDlastOn plus HUDtimeLeft has passed.
        /// </summary>
        private void UpdateHUD()
        {
            switch (Options_HUDmode + 1) //adding 1 because options menu start at zero
            {
                case 1: //Always On
                    graphicHUD.SetAlphaDest(1f);
                    break;
                case 2: //On Change
                    if (Environment.TickCount > HUDlastOn + HUDtimeLeft.TotalMilliseconds)
                    {
                        graphicHUD.SetAlphaDest(0f);
                    }
                    else
                    {
                        graphicHUD.SetAlphaDest(1f);
                    }
                    break;
                case 3: //Never On
                    graphicHUD.SetAlphaDest(0f);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Returns true when no MessageBoxScreen is on the screen stack, including when the stack
        /// is empty.
        /// </summary>
        private bool NoMsgBox()
        {
            foreach (GameScreen s in this.ScreenManager.GetScreens())
            {
                if (s is MessageBoxScreen)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Each component starts uniform in [-1, 1): NextDouble's [0, 1) is shifted by 0.5 and
        /// doubled. Left and Right add ±10 to X, and Up and Down add ±10 to Z, with Up giving +10.
        /// Y keeps only its random part. For example, Up with draws 0.75, 0.5 and 0.25 gives (0.5,
        /// 0, 9.5).
        /// </summary>
        private Vector3 GetRandomVector3(Direction d)
        {
            float Divisor = 2;

            Vector3 tempVector = Vector3.Zero;
            tempVector.X = (float)random.NextDouble();
            tempVector.X -= .5f;
            tempVector.X *= Divisor;

            tempVector.Y = (float)random.NextDouble();
            tempVector.Y -= .5f;
            tempVector.Y *= Divisor;

            tempVector.Z = (float)random.NextDouble();
            tempVector.Z -= .5f;
            tempVector.Z *= Divisor;

            Vector2 directionAdjust = Vector2.Zero;
            // Direction values other than the four listed leave the vector unbiased.
            switch (d)
            {
                case Direction.Up: directionAdjust.Y = 1; break;
                case Direction.Down: directionAdjust.Y = -1; break;
                case Direction.Left: directionAdjust.X = -1; break;
                case Direction.Right: directionAdjust.X = 1; break;
            }
            tempVector.X += directionAdjust.X * 10;
            tempVector.Z += directionAdjust.Y * 10;

            return tempVector;
        }

        /// <summary>
        /// The checks run in rising order, so the last threshold passed wins. The step value is
        /// then tripled: curTime 2000 gives 5 and returns 15. Zero, negative values or anything
        /// above 4500 return 0.
        /// </summary>
        private float GetCurrentInvinTime(int curTime)
        {
            int enemyInvinTime = 0;

            if (curTime > 0) enemyInvinTime = 10;
            if (curTime > 500) enemyInvinTime = 7;
            if (curTime > 1500) enemyInvinTime = 5;
            if (curTime > 2500) enemyInvinTime = 4;
            if (curTime > 3000) enemyInvinTime = 3;
            if (curTime > 3500) enemyInvinTime = 2;
            if (curTime > 4000) enemyInvinTime = 1;
            if (curTime > 4500) enemyInvinTime = 0;

            enemyInvinTime *= 3;

            return enemyInvinTime;
        }
    }

}
