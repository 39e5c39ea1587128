/*
 * Draws the two players' HUD panels, the textured ground and the player tanks, and keeps each
 * tank's shadow model in step with its Player object. DrawHUD draws player one's panel from the
 * top of the title-safe area, and DrawHUDp2 draws player two's panel 300 pixels above its bottom.
 * Both draw text through DrawOutlinedString and rows of icons whose alpha eases toward 1 or 0
 * through CalcAlpha. The fade state lives in per-player HUD_ and HUD2_ arrays, so a fade carries
 * over from one call to the next. CreatePlayer adds each Player and a ShadowedModel that share an
 * ID taken from TotalShadowedModels. UpdatePlayerShadowedModels finds each tank's entry by that ID
 * and refreshes its model and world matrix.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    internal partial class GameplayScreen : GameScreen
    {
        #region HUD
        /// <summary>
        /// Text rows are placed at multiples of the measured height of "ABC123", which serves as
        /// the line height: level at row 0, score at 1, single-player time at 2, lives at 3, ammo
        /// at 4.5, speed at 6, and the split bullet-speed label at 7 and 7.75. Icon rows are drawn
        /// only for the player whose PlayerID is 1.
        /// </summary>
        void DrawHUD(SpriteBatch spriteBatch)
        {
            // Every HUD position is an offset from the top-left of the viewport's title-safe
            // rectangle, so the panel stays inside it.
            Rectangle titleSafeArea = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;

            // Single-player layout puts the level at row 0 and the time at row 2, leaving row 1
            // for the score that both modes draw below.
            if (GAME_TYPE == 1)
            {
                // Draw Level in top left
                DrawOutlinedString(spriteBatch, Font1,
                    "Level: " + GAME_LEVEL.ToString(),
                    new Vector2(titleSafeArea.X, titleSafeArea.Y),
                    Color.Yellow, Color.Black);
                // Draw Time below the score
                DrawOutlinedString(spriteBatch, Font1,
                    "Time: " + Time.ToString(),
                    new Vector2(titleSafeArea.X,
                        titleSafeArea.Y + Font1.MeasureString("ABC123").Y*2),
                    Color.Yellow, Color.Black);
            }
            // Two-player layout centres the level and the time. X is the safe-area X plus half its
            // width minus half the measured text width; for example, X 64, width 1152 and text
            // width 100 give 64 + 576 − 50 = 590. For any GAME_TYPE other than 1 or 2, neither
            // header block is drawn and only the shared rows appear.
            if (GAME_TYPE == 2)
            {
                // Draw Name in Top Left
                DrawOutlinedString(spriteBatch, Font1,
                    Player1GamerTag,
                    new Vector2(titleSafeArea.X, titleSafeArea.Y),
                    Color.Yellow, Color.Black);
                // Draw Level in top center
                DrawOutlinedString(spriteBatch, Font1,
                    "Level: " + GAME_LEVEL.ToString(),
                    new Vector2(titleSafeArea.X + titleSafeArea.Width/2 -
                        Font1.MeasureString("Level: " + GAME_LEVEL.ToString()).X / 2,
                        titleSafeArea.Y),
                    Color.Yellow, Color.Black);
                // Draw Time below the level
                DrawOutlinedString(spriteBatch, Font1,
                    "Time: " + Time.ToString(),
                    new Vector2(titleSafeArea.X + titleSafeArea.Width / 2 -
                        Font1.MeasureString("Time: " + Time.ToString()).X / 2,
                        titleSafeArea.Y + Font1.MeasureString("ABC123").Y*1),
                    Color.Yellow, Color.Black);
            }

            //DRAW STUFF FOR BOTH MODES
            // Draw Score in middle left
            DrawOutlinedString(spriteBatch, Font1,
                "Score: " + SCORE.ToString(),
                new Vector2(titleSafeArea.X,
                    titleSafeArea.Y + Font1.MeasureString("ABC123").Y),
                Color.Yellow, Color.Black);

            // Draw Life on the left
            string lifeText = "Lives   ";
            // The trailing spaces in lifeText count toward its measured width, which later becomes
            // INI_X2, so the life icons start just past the label plus a gap.
            DrawOutlinedString(spriteBatch, Font1, lifeText,
                new Vector2(titleSafeArea.X,
                    titleSafeArea.Y + Font1.MeasureString("ABC123").Y * 3),
                Color.Yellow, Color.Black);

            // Draw Ammo on the left
            string ammoText = "Ammo   ";
            DrawOutlinedString(spriteBatch, Font1, ammoText,
                new Vector2(titleSafeArea.X,
                    titleSafeArea.Y + Font1.MeasureString("ABC123").Y * 4.5f),
                Color.Yellow, Color.Black);

            


            // Draw Speed on the left
            string speedText = "Speed   ";
            DrawOutlinedString(spriteBatch, Font1, speedText,
                new Vector2(titleSafeArea.X,
                    titleSafeArea.Y + Font1.MeasureString("ABC123").Y * 6),
                Color.Yellow, Color.Black);

            // Draw Bullet Speed on the left
            string bSpeedText = "Bullet  ";

            // The bullet-speed label is drawn as two words on rows 7 and 7.75. Only bSpeedText
            // ("Bullet  ") is measured to set where its icons start horizontally.
            DrawOutlinedString(spriteBatch, Font1, "Bullet",
                new Vector2(titleSafeArea.X,
                    titleSafeArea.Y + Font1.MeasureString("ABC123").Y * 7),
                Color.Yellow, Color.Black);
            DrawOutlinedString(spriteBatch, Font1, "Speed",
                new Vector2(titleSafeArea.X,
                    titleSafeArea.Y + Font1.MeasureString("ABC123").Y * 7.75f),
                Color.Yellow, Color.Black);

            #region Draw Ammo Count
            // Color the word Ammo
            Color AmmoColor = Color.White;

            // Color ammo numbers
            Color AmmoColor2 = Color.White;

            // Each ammo icon is a 12-wide, 29-high rectangle, and slots are 50 pixels apart, as
            // the later loops show.
            int AMMO_SIZE = 12;
            int AMMO_POS_Y = 29;
            // The row offsets are truncated to int because Rectangle takes integer coordinates.
            int y = (int)(titleSafeArea.Y +
                Font1.MeasureString("ABC123").Y * 4.5f); // ammo y pos
            // Ammo icons start at the measured width of ammoText, relative to the safe-area left
            // edge.
            int INI_X = (int)Font1.MeasureString(ammoText).X;
            #endregion

            #region Draw Life Count
            // Color the word Life
            Color LifeColor = Color.White;
            // Color life numbers
            Color LifeColor2 = Color.White;

            // Life icons are 34 by 29 and spaced LIFE_BETWEEN (50) pixels apart.
            int LIFE_SIZEX = 34;
            int LIFE_SIZEY = 29;
            int LIFE_BETWEEN = 50;
            int y2 = (int)(titleSafeArea.Y +
                Font1.MeasureString("ABC123").Y * 3); // life y pos
            int INI_X2 = (int)Font1.MeasureString(lifeText).X;
            #endregion

            #region Draw Speed

            // Speed icons are 18 by 28, spaced 50 apart, on row 6.
            int SPEED_SIZE_X = 18;
            int SPEED_SIZE_Y = 28;
            int SPEED_BETWEEN = 50;
            
            int y3 = (int)(titleSafeArea.Y +
                Font1.MeasureString("ABC123").Y * 6); // speed y pos
            int INI_X3 = (int)Font1.MeasureString(speedText).X;

            // Bullet-speed icons are 40 by 30. Their row of 7.30 places them between the "Bullet"
            // and "Speed" label lines.
            int BSPEED_SIZE_X = 40;
            int BSPEED_SIZE_Y = 30;
            int BSPEED_BETWEEN = 50;

            int y4 = (int)(titleSafeArea.Y +
                Font1.MeasureString("ABC123").Y * 7.30f); // bullet speed y pos
            int INI_X4 = (int)Font1.MeasureString(bSpeedText).X;
            #endregion
            #region Destination Alpha

            // DEST_MAX_A is the alpha at which an icon counts as fully shown for the JustFilled
            // flags. INI_ALPHA is the dim alpha of the empty slot frames drawn under each row.
            float DEST_MAX_A = 0.98f;
            float INI_ALPHA = 0.25f;
            #endregion

            // Only the player with PlayerID 1 gets icons here. If no such player is in the list,
            // only the text labels appear.
            foreach (Player p in players)
            {
                #region P1
                if (p.PlayerID == 1)
                {
                    // Draw Ammo Slots
                    for (int i = 0; i < 3; i++)
                    {
                        // The three dim background slots are drawn first, so the fading icon in
                        // the same rectangle is layered over them.
                        Rectangle ammoRect = new Rectangle(titleSafeArea.X + INI_X + 50 * i, y,
                            AMMO_SIZE, AMMO_POS_Y);
                        spriteBatch.Draw(bulletImage, ammoRect,
                            new Color(AmmoColor.ToVector3().X, AmmoColor.ToVector3().Y,
                            AmmoColor.ToVector3().Z, INI_ALPHA));
                    }
                    // Draw Ammo 
                    for (int i = 0; i < 3; i++)
                    {
                        // Remaining ammo is MaxBullets − BulletsUsed, and slots below that count
                        // target alpha 1. For example, MaxBullets 2 and BulletsUsed 1 leave 1:
                        // slot 0 fades in while slots 1 and 2 fade out. Only three slots exist, so
                        // any count above 3 shows three.
                        if (i < (p.MaxBullets - p.BulletsUsed))
                        {
                            HUD_AmmoDestAlpha[i] = 1.0f;
                            // While the icon is still below DEST_MAX_A, its JustFilled flag is
                            // cleared. The flag is set again after the draw, on the first call
                            // that finds the alpha at or above 0.98.
                            if (HUD_AmmoAlpha[i] <= DEST_MAX_A)   
                                HUD_AmmoJustFilled[i] = false;
                        }
                        else
                            HUD_AmmoDestAlpha[i] = 0.0f;
                        
                        // Ammo fades by 0.085 per call both ways, so going from 0 to 1 takes 12
                        // calls: 11 steps reach 0.935, and the 12th is clamped to 1.
                        CalcAlpha(ref HUD_AmmoAlpha[i], ref HUD_AmmoDestAlpha[i], 0.085f, 0.085f);


                        Rectangle ammoRect = new Rectangle(titleSafeArea.X + INI_X + 50 * i, y,
                            AMMO_SIZE, AMMO_POS_Y);
                        // The icon uses AmmoColor2's RGB with the current fade alpha as its fourth
                        // component.
                        spriteBatch.Draw(bulletImage, ammoRect,
                            new Color(AmmoColor2.ToVector3().X, AmmoColor2.ToVector3().Y,
                            AmmoColor2.ToVector3().Z, HUD_AmmoAlpha[i]));

                        // The flag turns true only on the call where the fade-in crosses the
                        // threshold. It stays true until the slot is refilled from below 0.98.
                        if (HUD_AmmoJustFilled[i] == false && HUD_AmmoAlpha[i] >= DEST_MAX_A)
                            HUD_AmmoJustFilled[i] = true;
                    }

                    // Draw Life Slots
                    for (int i = 0; i < p.Lives + 1; i++)
                    {
                        // The loop runs to Lives + 1, so the slot just past the last life still
                        // gets target 0 and can fade out. For example, Lives 2 lights slots 0 and
                        // 1 and fades slot 2. Slots beyond that index are not drawn at all.
                        if (i < p.Lives)
                        {
                            HUD_LifeDestAlpha[i] = 1.0f;
                            if (HUD_LifeAlpha[i] <= DEST_MAX_A) 
                                HUD_LifeJustFilled[i] = false;
                        }
                        else
                            HUD_LifeDestAlpha[i] = 0.0f;
                        // Life icons fade by 0.025 per call both ways, which is 40 calls for a
                        // full fade.
                        CalcAlpha(ref HUD_LifeAlpha[i], ref HUD_LifeDestAlpha[i], 0.025f, 0.025f);
                        
                        // Each life slot is offset by LIFE_BETWEEN × i from the end of the label.
                        Rectangle lifeRect = new Rectangle(titleSafeArea.X + INI_X2 + LIFE_BETWEEN * i, y2,
                            LIFE_SIZEX, LIFE_SIZEY);
                        spriteBatch.Draw(tankImage, lifeRect,
                            new Color(LifeColor2.ToVector3().X, LifeColor2.ToVector3().Y,
                            LifeColor2.ToVector3().Z, HUD_LifeAlpha[i]));

                        if (HUD_LifeJustFilled[i] == false && HUD_LifeAlpha[i] >= DEST_MAX_A)
                            HUD_LifeJustFilled[i] = true;
                    }

                    // Draw Speed Slots
                    for (int i = 0; i < 3; i++)
                    {
                        // Speed slot frames share the dim INI_ALPHA treatment of the ammo row,
                        // tinted with LifeColor.
                        Rectangle speedRect = new Rectangle(titleSafeArea.X + INI_X3 + SPEED_BETWEEN * i, y3,
                            SPEED_SIZE_X, SPEED_SIZE_Y);
                        spriteBatch.Draw(speedImage, speedRect,
                            new Color(LifeColor.ToVector3().X, LifeColor.ToVector3().Y,
                            LifeColor.ToVector3().Z, INI_ALPHA));
                    }
                    // Draw Speed
                    for (int i = 0; i < 3; i++)
                    {
                        // The number of lit speed slots equals MoveSpeed, capped visually at
                        // three.
                        if (i < (p.MoveSpeed))
                        {
                            HUD_SpeedDestAlpha[i] = 1.0f;
                            if (HUD_SpeedAlpha[i] <= DEST_MAX_A) 
                                HUD_SpeedJustFilled[i] = false;
                        }
                        else
                            HUD_SpeedDestAlpha[i] = 0.0f;

                        // Speed fades in at 0.025 but out at 0.010, so a full fade-in takes 40
                        // calls and a full fade-out takes 100.
                        CalcAlpha(ref HUD_SpeedAlpha[i], ref HUD_SpeedDestAlpha[i], 0.025f, 0.010f);


                        Rectangle speedRect = new Rectangle(titleSafeArea.X + INI_X3 + SPEED_BETWEEN * i, y3,
                            SPEED_SIZE_X, SPEED_SIZE_Y);
                        spriteBatch.Draw(speedImage, speedRect,
                            new Color(LifeColor2.ToVector3().X, LifeColor2.ToVector3().Y,
                            LifeColor2.ToVector3().Z, HUD_SpeedAlpha[i]));

                        if (HUD_SpeedJustFilled[i] == false && HUD_SpeedAlpha[i] >= DEST_MAX_A)
                            HUD_SpeedJustFilled[i] = true;
                    }

                    // Draw BSpeed Slots
                    for (int i = 0; i < 3; i++)
                    {
                        Rectangle speedRect = new Rectangle(titleSafeArea.X + INI_X4 + BSPEED_BETWEEN * i, y4,
                            BSPEED_SIZE_X, BSPEED_SIZE_Y);
                        spriteBatch.Draw(bspeedImage, speedRect,
                            new Color(LifeColor.ToVector3().X, LifeColor.ToVector3().Y,
                            LifeColor.ToVector3().Z, INI_ALPHA));
                    }
                    // Draw BSpeed
                    for (int i = 0; i < 3; i++)
                    {
                        // The number of lit bullet-speed slots equals BulletSpeed, with the same
                        // three-slot cap.
                        if (i < (p.BulletSpeed))
                        {
                            HUD_BulletSpeedDestAlpha[i] = 1.0f;
                            if (HUD_BulletSpeedAlpha[i] <= DEST_MAX_A) 
                                HUD_BulletSpeedJustFilled[i] = false;
                        }
                        else
                            HUD_BulletSpeedDestAlpha[i] = 0.0f;

                        // These use the same asymmetric rates as the speed row: 40 calls to fill
                        // and 100 to empty.
                        CalcAlpha(ref HUD_BulletSpeedAlpha[i], ref HUD_BulletSpeedDestAlpha[i], 0.025f, 0.010f);


                        Rectangle speedRect = new Rectangle(titleSafeArea.X + INI_X4 + BSPEED_BETWEEN * i, y4,
                            BSPEED_SIZE_X, BSPEED_SIZE_Y);
                        spriteBatch.Draw(bspeedImage, speedRect,
                            new Color(LifeColor2.ToVector3().X, LifeColor2.ToVector3().Y,
                            LifeColor2.ToVector3().Z, HUD_BulletSpeedAlpha[i]));

                        if (HUD_BulletSpeedJustFilled[i] == false && HUD_BulletSpeedAlpha[i] >= DEST_MAX_A)
                            HUD_BulletSpeedJustFilled[i] = true;
                    }
                }
                #endregion
            }
        }
        /// <summary>
        /// Draws the player two heads up display
        /// </summary>
        private void DrawHUDp2(SpriteBatch spriteBatch)
        {
            // Rectangle is a struct, so this local copy can be moved without changing the
            // viewport.
            Rectangle titleSafeArea = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;
            // The panel's row 0 moves to 300 pixels above the bottom of the safe area. For
            // example, Y 36 and height 648 give 36 + 648 − 300 = 384. The name line below shows an
            // empty string when Player2GamerTag is null.
            titleSafeArea.Y = titleSafeArea.Height + titleSafeArea.Y - 300;

            // Draw Name on the left
            DrawOutlinedString(spriteBatch, Font1, Player2GamerTag ?? "",
                new Vector2(titleSafeArea.X,
                    titleSafeArea.Y + Font1.MeasureString("ABC123").Y*0),
                Color.Yellow, Color.Black);

            // Draw Life on the left
            string lifeText = "Lives   ";
            // From here down, the rows and offsets repeat player one's layout, measured from the
            // shifted Y.
            DrawOutlinedString(spriteBatch, Font1, lifeText,
                new Vector2(titleSafeArea.X,
                    titleSafeArea.Y + Font1.MeasureString("ABC123").Y * 3),
                Color.Yellow, Color.Black);

            // Draw Ammo on the left
            string ammoText = "Ammo   ";
            DrawOutlinedString(spriteBatch, Font1, ammoText,
                new Vector2(titleSafeArea.X,
                    titleSafeArea.Y + Font1.MeasureString("ABC123").Y * 4.5f),
                Color.Yellow, Color.Black);

            


            // Draw Speed on the left
            string speedText = "Speed   ";
            DrawOutlinedString(spriteBatch, Font1, speedText,
                new Vector2(titleSafeArea.X,
                    titleSafeArea.Y + Font1.MeasureString("ABC123").Y * 6),
                Color.Yellow, Color.Black);

            // Draw Bullet Speed on the left
            string bSpeedText = "Bullet  ";

            DrawOutlinedString(spriteBatch, Font1, "Bullet",
                new Vector2(titleSafeArea.X,
                    titleSafeArea.Y + Font1.MeasureString("ABC123").Y * 7),
                Color.Yellow, Color.Black);
            DrawOutlinedString(spriteBatch, Font1, "Speed",
                new Vector2(titleSafeArea.X,
                    titleSafeArea.Y + Font1.MeasureString("ABC123").Y * 7.75f),
                Color.Yellow, Color.Black);


            // Color the word Ammo
            Color AmmoColor = Color.White;

            // Color ammo numbers
            Color AmmoColor2 = Color.White;

            int AMMO_SIZE = 12;
            int AMMO_POS_Y = 29;
            int y = (int)(titleSafeArea.Y +
                Font1.MeasureString("ABC123").Y * 4.5f); // ammo y pos
            int INI_X = (int)Font1.MeasureString(ammoText).X;


            // Color the word Life
            Color LifeColor = Color.White;
            // Color life numbers
            Color LifeColor2 = Color.White;

            int LIFE_SIZEX = 34;
            int LIFE_SIZEY = 29;
            int LIFE_BETWEEN = 50;
            int y2 = (int)(titleSafeArea.Y +
                Font1.MeasureString("ABC123").Y * 3); // life y pos
            int INI_X2 = (int)Font1.MeasureString(lifeText).X;
          

            int SPEED_SIZE_X = 18;
            int SPEED_SIZE_Y = 28;
            int SPEED_BETWEEN = 50;
            
            int y3 = (int)(titleSafeArea.Y +
                Font1.MeasureString("ABC123").Y * 6); // speed y pos
            int INI_X3 = (int)Font1.MeasureString(speedText).X;

            int BSPEED_SIZE_X = 40;
            int BSPEED_SIZE_Y = 30;
            int BSPEED_BETWEEN = 50;

            int y4 = (int)(titleSafeArea.Y +
                Font1.MeasureString("ABC123").Y * 7.30f); // bullet speed y pos
            int INI_X4 = (int)Font1.MeasureString(bSpeedText).X;

            float DEST_MAX_A = 0.98f;
            float INI_ALPHA = 0.25f;


            foreach (Player p in players)
            {
                #region P2
                // Player two's fades use the HUD2_ arrays, so the two panels animate
                // independently.
                if (p.PlayerID == 2)
                {
                    // Draw Ammo Slots
                    for (int i = 0; i < 3; i++)
                    {
                        Rectangle ammoRect = new Rectangle(titleSafeArea.X + INI_X + 50 * i, y,
                            AMMO_SIZE, AMMO_POS_Y);
                        spriteBatch.Draw(bulletImage, ammoRect,
                            new Color(AmmoColor.ToVector3().X, AmmoColor.ToVector3().Y,
                            AmmoColor.ToVector3().Z, INI_ALPHA));
                    }
                    // Draw Ammo 
                    for (int i = 0; i < 3; i++)
                    {
                        // The lit-ammo rule matches player one's: MaxBullets − BulletsUsed lit
                        // slots, up to three.
                        if (i < (p.MaxBullets - p.BulletsUsed))
                        {
                            HUD2_AmmoDestAlpha[i] = 1.0f;
                            if (HUD2_AmmoAlpha[i] <= DEST_MAX_A)   
                                HUD2_AmmoJustFilled[i] = false;
                        }
                        else
                            HUD2_AmmoDestAlpha[i] = 0.0f;

                        // The fade rate is the same as player one's: 12 calls to fill an ammo
                        // icon.
                        CalcAlpha(ref HUD2_AmmoAlpha[i], ref HUD2_AmmoDestAlpha[i], 0.085f, 0.085f);


                        Rectangle ammoRect = new Rectangle(titleSafeArea.X + INI_X + 50 * i, y,
                            AMMO_SIZE, AMMO_POS_Y);
                        spriteBatch.Draw(bulletImage, ammoRect,
                            new Color(AmmoColor2.ToVector3().X, AmmoColor2.ToVector3().Y,
                            AmmoColor2.ToVector3().Z, HUD2_AmmoAlpha[i]));

                        if (HUD2_AmmoJustFilled[i] == false && HUD2_AmmoAlpha[i] >= DEST_MAX_A)
                            HUD2_AmmoJustFilled[i] = true;
                    }

                    // Draw Life Slots
                    for (int i = 0; i < p.Lives + 1; i++)
                    {
                        // As with player one, the loop includes the slot at index Lives so a lost
                        // life fades out.
                        if (i < p.Lives)
                        {
                            HUD2_LifeDestAlpha[i] = 1.0f;
                            if (HUD2_LifeAlpha[i] <= DEST_MAX_A) 
                                HUD2_LifeJustFilled[i] = false;
                        }
                        else
                            HUD2_LifeDestAlpha[i] = 0.0f;
                        // Life icons fade at 0.025 per call both ways.
                        CalcAlpha(ref HUD2_LifeAlpha[i], ref HUD2_LifeDestAlpha[i], 0.025f, 0.025f);
                        
                        Rectangle lifeRect = new Rectangle(titleSafeArea.X + INI_X2 + LIFE_BETWEEN * i, y2,
                            LIFE_SIZEX, LIFE_SIZEY);
                        spriteBatch.Draw(tankImage, lifeRect,
                            new Color(LifeColor2.ToVector3().X, LifeColor2.ToVector3().Y,
                            LifeColor2.ToVector3().Z, HUD2_LifeAlpha[i]));

                        if (HUD2_LifeJustFilled[i] == false && HUD2_LifeAlpha[i] >= DEST_MAX_A)
                            HUD2_LifeJustFilled[i] = true;
                    }

                    // Draw Speed Slots
                    for (int i = 0; i < 3; i++)
                    {
                        Rectangle speedRect = new Rectangle(titleSafeArea.X + INI_X3 + SPEED_BETWEEN * i, y3,
                            SPEED_SIZE_X, SPEED_SIZE_Y);
                        spriteBatch.Draw(speedImage, speedRect,
                            new Color(LifeColor.ToVector3().X, LifeColor.ToVector3().Y,
                            LifeColor.ToVector3().Z, INI_ALPHA));
                    }
                    // Draw Speed
                    for (int i = 0; i < 3; i++)
                    {
                        // The lit-speed count follows MoveSpeed, as in player one's panel.
                        if (i < (p.MoveSpeed))
                        {
                            HUD2_SpeedDestAlpha[i] = 1.0f;
                            if (HUD2_SpeedAlpha[i] <= DEST_MAX_A) 
                                HUD2_SpeedJustFilled[i] = false;
                        }
                        else
                            HUD2_SpeedDestAlpha[i] = 0.0f;

                        // Speed fades in over 40 calls and out over 100.
                        CalcAlpha(ref HUD2_SpeedAlpha[i], ref HUD2_SpeedDestAlpha[i], 0.025f, 0.010f);


                        Rectangle speedRect = new Rectangle(titleSafeArea.X + INI_X3 + SPEED_BETWEEN * i, y3,
                            SPEED_SIZE_X, SPEED_SIZE_Y);
                        spriteBatch.Draw(speedImage, speedRect,
                            new Color(LifeColor2.ToVector3().X, LifeColor2.ToVector3().Y,
                            LifeColor2.ToVector3().Z, HUD2_SpeedAlpha[i]));

                        if (HUD2_SpeedJustFilled[i] == false && HUD2_SpeedAlpha[i] >= DEST_MAX_A)
                            HUD2_SpeedJustFilled[i] = true;
                    }

                    // Draw BSpeed Slots
                    for (int i = 0; i < 3; i++)
                    {
                        Rectangle speedRect = new Rectangle(titleSafeArea.X + INI_X4 + BSPEED_BETWEEN * i, y4,
                            BSPEED_SIZE_X, BSPEED_SIZE_Y);
                        spriteBatch.Draw(bspeedImage, speedRect,
                            new Color(LifeColor.ToVector3().X, LifeColor.ToVector3().Y,
                            LifeColor.ToVector3().Z, INI_ALPHA));
                    }
                    // Draw BSpeed
                    for (int i = 0; i < 3; i++)
                    {
                        // The lit bullet-speed count follows BulletSpeed.
                        if (i < (p.BulletSpeed))
                        {
                            HUD2_BulletSpeedDestAlpha[i] = 1.0f;
                            if (HUD2_BulletSpeedAlpha[i] <= DEST_MAX_A) 
                                HUD2_BulletSpeedJustFilled[i] = false;
                        }
                        else
                            HUD2_BulletSpeedDestAlpha[i] = 0.0f;

                        // Bullet speed uses the same 40-call fill and 100-call empty rates.
                        CalcAlpha(ref HUD2_BulletSpeedAlpha[i], ref HUD2_BulletSpeedDestAlpha[i], 0.025f, 0.010f);


                        Rectangle speedRect = new Rectangle(titleSafeArea.X + INI_X4 + BSPEED_BETWEEN * i, y4,
                            BSPEED_SIZE_X, BSPEED_SIZE_Y);
                        spriteBatch.Draw(bspeedImage, speedRect,
                            new Color(LifeColor2.ToVector3().X, LifeColor2.ToVector3().Y,
                            LifeColor2.ToVector3().Z, HUD2_BulletSpeedAlpha[i]));

                        if (HUD2_BulletSpeedJustFilled[i] == false && HUD2_BulletSpeedAlpha[i] >= DEST_MAX_A)
                            HUD2_BulletSpeedJustFilled[i] = true;
                    }
                }
                #endregion
            }
        }
        /// <summary>
        /// Calculates the next level of alpha if any
        /// </summary>
        /// <param name="curVal">current alpha level</param>
        /// <param name="destVal">destination alpha level</param>
        /// <param name="upSpeed">how fast the alpha goes up</param>
        /// <param name="downSpeed">how fast the alpha goes down</param>
        private void CalcAlpha(ref float curVal, ref float destVal, float upSpeed, float downSpeed)
        {
            // The value steps toward destVal by upSpeed or downSpeed and is clamped so it never
            // overshoots. For example, 0.95 rising by 0.085 toward 1 becomes min(1.035, 1) = 1.
            // Equal values are left unchanged, and destVal is only read, never written.
            if (curVal < destVal)
                curVal = System.Math.Min(curVal + upSpeed, destVal);
            else if (curVal > destVal)
                curVal = System.Math.Max(curVal - downSpeed, destVal);
        }


        /// <summary>
        /// Draws a string with an unilluminated outline around it.
        /// </summary>
        /// <remarks>
        /// With the way this game works, it might be better to use an outlined font for this.
        /// </remarks>
        private void DrawOutlinedString(SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position, Color textColor, Color backColor)
        {
            // The copy is shifted one pixel right and down to produce the backing shadow.
            Vector2 offsetPosition = position;
            offsetPosition.X += 1;
            offsetPosition.Y += 1;

            // The back colour is drawn first so the foreground pass covers it. Swapping the two
            // calls would hide the text under its own shadow.
            spriteBatch.DrawString(font, text, offsetPosition, backColor); // outline
            spriteBatch.DrawString(font, text, position, textColor); // foreground
        }


        #endregion
        #region Ground Functions
        /// <summary>
        /// Draws the ground using a quad to create a very large
        /// ground and then draws them with wrapping of the textures
        /// </summary>
        private void DrawGround()
        {
            // The foreach cast to BasicEffect throws InvalidCastException if a mesh carries any
            // other effect type.
            foreach (ModelMesh mesh in groundModel.Meshes)     
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.PreferPerPixelLighting = true;
                    effect.TextureEnabled = true;
                    effect.Texture = GroundTex;
                    // Scaling comes before translation, so the ground is stretched 200 times in X
                    // and Z and flattened to 0.1 in Y. It is then lowered by 1 without the offset
                    // itself being scaled.
                    effect.World =
                        Matrix.CreateScale(/*Quads x, height, Quads y*/new Vector3(200, .10f, 200)) *
                        Matrix.CreateTranslation(new Vector3(0, -1, 0));
                    effect.Projection = cameraProjectionMatrix;
                    effect.View = cameraViewMatrix;
                }
                // The mesh is drawn only after every effect in it has its matrices and texture set
                // for this call.
                mesh.Draw();
            }
        }

        #endregion
        #region Player CREATE
        /// <summary>
        /// Grid coordinates become world units at 4 per cell plus OffsetEveryThingBy. Single-player
        /// (GAME_TYPE 1) makes one tank, and any GAME_TYPE above 1 makes two.
        /// </summary>
        void CreatePlayer(int x, int y)
        {
            if (GAME_TYPE == 1)
            {
                //PLAYER ONE
                Player oPlayerOne = new Player();
                // For example, cell (5, 3) becomes (20, 0, 12) before the global offset is added.
                oPlayerOne.position = new Vector3((x) * 4, 0f, (y) * 4);
                oPlayerOne.position = oPlayerOne.position + OffsetEveryThingBy;
                oPlayerOne.rotation = new Vector3(MathHelper.Pi, 0, 0);
                // Lives comes from Player1Lives. Movement, ammo and bullet speed all start at 1
                // with no bullets used.
                oPlayerOne.Lives = Player1Lives;
                oPlayerOne.Alive = true;
                oPlayerOne.curDir = Direction.Down;
                oPlayerOne.nextDir = Direction.Down;
                oPlayerOne.MoveSpeed = 1;
                oPlayerOne.BulletsUsed = 0;
                oPlayerOne.MaxBullets = 1;
                oPlayerOne.BulletSpeed = 1;
                TotalShadowedModels++;
                // The counter is incremented before use, so the tank and its ShadowedModel share
                // the new value as their ID.
                oPlayerOne.ID = TotalShadowedModels;
                oPlayerOne.PlayerID = 1;
                // In single-player this stores the constant 1, whereas the multiplayer branch
                // stores the tank's shadow-model ID.
                Player1ID = 1; // index of this players tank - only one player
                players.Add(oPlayerOne);
                // Player One Shadows ....
                ShadowedModel sModelPlayer = new ShadowedModel();
                sModelPlayer.CreateShadowMap = true;
                sModelPlayer.DrawWithShadowMap = true;
                sModelPlayer.ID = oPlayerOne.ID;
                sModelPlayer.model = playerModel;
                sModelPlayer.texture = playerTexture;
                // The world matrix passes rotation.Y as yaw, rotation.X as pitch and rotation.Z as
                // roll, then scales by 0.075 and translates to the tank position.
                sModelPlayer.world =
                    Matrix.CreateFromYawPitchRoll(oPlayerOne.rotation.Y,
                    oPlayerOne.rotation.X,
                    oPlayerOne.rotation.Z) *
                    Matrix.CreateScale(0.075f) *
                    Matrix.CreateTranslation(oPlayerOne.position);
                sModelPlayer.Protected = true;
                shadowedModels.Add(sModelPlayer);
                shadowComponent.SetParameters(sModelPlayer);
            }
            // MULTI PLAYER MODE
            
            if (GAME_TYPE > 1)
            {
                // Pass 0 places player one two cells to the left of (x, y), and pass 1 places
                // player two two cells to the right, 8 world units each side.
                for (int i = 0; i < 2; i++)
                {
                    //PLAYER ONE And TWO
                    Player oPlayer = new Player();
                    // MULTI PLAYER - 2 PLAYERS PER GAME
                    // players side by side
                    if (i == 0)
                        oPlayer.position = new Vector3((x-2) * 4, 0f, (y) * 4);
                    if (i == 1)
                        oPlayer.position = new Vector3((x+2) * 4, 0f, (y) * 4);
                    oPlayer.position = oPlayer.position + OffsetEveryThingBy;
                    oPlayer.rotation = new Vector3(MathHelper.Pi, 0, 0);
                    oPlayer.Alive = true;
                    oPlayer.curDir = Direction.Down;
                    oPlayer.nextDir = Direction.Down;
                    oPlayer.MoveSpeed = 1;
                    oPlayer.BulletsUsed = 0;
                    oPlayer.MaxBullets = 1;
                    oPlayer.BulletSpeed = 1;
                    TotalShadowedModels++;
                    oPlayer.ID = TotalShadowedModels;

                    // the first tank belongs to player 1 and the second to player 2
                    if (i == 0)
                    {
                        // Player1ID and Player2ID record each tank's shadow-model ID, and each
                        // tank's lives come from that player's own counter.
                        Player1ID = oPlayer.ID; // index of this players tank
                        oPlayer.PlayerID = 1;
                        oPlayer.Lives = this.Player1Lives;
                    }
                    if (i == 1)
                    {
                        Player2ID = oPlayer.ID; // index of this players tank
                        oPlayer.PlayerID = 2;
                        oPlayer.Lives = this.Player2Lives;
                    }

                        // if 0 lives remain then the tank has died already and hold the current information
                    if (oPlayer.Lives <= 0)
                    {
                        // A player with no lives left is created dead and moved to Y −5000, out of
                        // view. It is still added to both players and shadowedModels.
                        oPlayer.Alive = false;
                        oPlayer.position = new Vector3(0f, -5000, 0f);
                    }

                    players.Add(oPlayer);
                    // Player Shadows ....
                    ShadowedModel sModelPlayer = new ShadowedModel();
                    sModelPlayer.CreateShadowMap = true;
                    sModelPlayer.DrawWithShadowMap = true;
                    sModelPlayer.ID = oPlayer.ID;
                    sModelPlayer.model = playerModel;
                    // The two tanks share playerModel but get different textures.
                    if (i == 0)
                        sModelPlayer.texture = playerTexture;
                    if (i == 1)
                        sModelPlayer.texture = player2Texture;
                    sModelPlayer.world =
                        Matrix.CreateFromYawPitchRoll(oPlayer.rotation.Y,
                        oPlayer.rotation.X,
                        oPlayer.rotation.Z) *
                        Matrix.CreateScale(0.075f) *
                        Matrix.CreateTranslation(oPlayer.position);
                    sModelPlayer.Protected = true;
                    shadowedModels.Add(sModelPlayer);
                    shadowComponent.SetParameters(sModelPlayer);
                }
            }
        }
        #endregion
        #region Player Update Every Frame
        /// <summary>
        /// Each player's entry is found by a linear search of shadowedModels on matching ID. The
        /// search does not stop at the first match, so every entry with that ID is updated.
        /// </summary>
        void UpdatePlayerShadowedModels()
        {
            foreach (Player player in players)
            {
                for (int i = 0; i < shadowedModels.Count; i++) // check each ellement of the list
                {
                    if (shadowedModels[i].ID == player.ID) // this is this players model
                    {
                        // A living tank gets playerModel and a dead one gets playerXModel.
                        if (player.Alive)
                            shadowedModels[i].model = playerModel; // if alive - send model for drawing
                        else
                            shadowedModels[i].model = playerXModel; // else send xmodel for drawing

                        // Beyond 50 units from the camera, the low-poly model replaces either
                        // choice, whether the tank is alive or dead.
                        if (Vector3.Distance(cameraPostion, player.position) > 50)
                        {
                            shadowedModels[i].model = playerLowPolyModel;
                        }

                        // The world matrix is rebuilt from the current facing, the 0.075 scale and
                        // the position, replacing the one set in CreatePlayer.
                        shadowedModels[i].world =
                            GetTankRotationMatrix(player.curDir) *
                            Matrix.CreateScale(0.075f) *
                            Matrix.CreateTranslation(player.position);
                    }
                }
            }
        }

        
        #endregion
    }
}
