using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace GameStateManagement
{
    internal partial class GameplayScreen : GameScreen
    {
        public override void LoadContent()
        {


            if (content == null)
#if WINDOWS
                content = new ContentManager(ScreenManager.Game.Services, "Content");
#else
                content = new ContentManager(ScreenManager.Game.Services, "Content_Xbox");
#endif

            switch (GAME_TYPE)
            {
                case 1: iGamerPresence.Set(GamerPresenceMode.SinglePlayer); break;
                case 2: iGamerPresence.Set(GamerPresenceMode.Multiplayer); break;
                case 3: iGamerPresence.Set(GamerPresenceMode.LocalCoOp); break;
            }

            skySphere.Load(content);
            missileModel = content.Load<Model>("missile1");
            missile2Model = content.Load<Model>("missile2");
            rollingAverage = new RollingAverage(rollingAverageSampleValues);
            shadowComponent = new ShadowComponent(ScreenManager.GraphicsDevice, content, ScreenManager);
            shadowComponent.lightDir = new Vector3(0.6f, 0.67f, -0.67f);
            powerupParticleMesh = content.Load<Model>("powerupparticle_mesh");

            debugCounter = new DebugCounter(ScreenManager.Font);
            Font1 = content.Load<SpriteFont>(@"Fonts\Font1");
            BlockTex1 = content.Load<Texture>("blocktech2");
            BlockTex1.LevelOfDetail = 1;
            audioEngine = new AudioEngine(@"Content\Sound.xgs");
            waveBank = new WaveBank(audioEngine, @"Content\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, @"Content\Sound Bank.xsb");

            HUD_LifeJustFilled[0] = true;
            HUD_LifeJustFilled[1] = true;
            HUD_LifeJustFilled[2] = true;

            HUD_AmmoJustFilled[0] = true;
            HUD_BulletSpeedJustFilled[0] = true;

            HUD_SpeedJustFilled[0] = true;

            HUDfont = content.Load<SpriteFont>(@"Fonts\HUDFont");
            enemyTexture = content.Load<Texture2D>("tank1");
            cameraViewMatrix = Matrix.CreateLookAt(cameraPostion, cameraLookAt, Vector3.Up);

            cameraProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(
                MathHelper.ToRadians(45.0f), ScreenManager.GraphicsDevice.Viewport.AspectRatio,
                1.0f, 10000.0f);

            cameraShadowProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(
                MathHelper.ToRadians(45.0f), ScreenManager.GraphicsDevice.Viewport.AspectRatio,
                1.0f, 150.0f);

            cameraShadowProjectionMatrix1 = Matrix.CreatePerspectiveFieldOfView(
                MathHelper.ToRadians(45.0f), ScreenManager.GraphicsDevice.Viewport.AspectRatio,
                1.0f, 150.0f);

            cameraShadowProjectionMatrix2 = Matrix.CreatePerspectiveFieldOfView(
                MathHelper.ToRadians(45.0f), ScreenManager.GraphicsDevice.Viewport.AspectRatio,
                10.0f, 50.0f * CloseUpCameraMul);

            explosionParticles = (ExplosionParticleSystem)ScreenManager.Game.Components[0];
            explosionSmokeParticles = (ExplosionSmokeParticleSystem)ScreenManager.Game.Components[1];
            projectileTrailParticles = (ProjectileTrailParticleSystem)ScreenManager.Game.Components[2];
            smokePlumeParticles = (SmokePlumeParticleSystem)ScreenManager.Game.Components[3];
            fireParticles = (FireParticleSystem)ScreenManager.Game.Components[4];
            tankTreadParticles = (TankTreadParticleSystem)ScreenManager.Game.Components[5];
            orbParticles = (OrbParticleSystem)ScreenManager.Game.Components[6];
            yellowParticles = (PowerupYellowParticleSystem)ScreenManager.Game.Components[16];
            redParticles = (PowerupRedParticleSystem)ScreenManager.Game.Components[17];
            grayParticles = (PowerupGrayParticleSystem)ScreenManager.Game.Components[18];
            bloomComponent = (BloomComponent)ScreenManager.Game.Components[19];
            graphicHUD = (GraphicHUD)ScreenManager.Game.Components[8];
            awardComponent = (AwardComponent)ScreenManager.Game.Components[9];

            pelletTexture =
                content.Load<Texture2D>("pelletTexture");

            powerupFastBulletsTexture =
                content.Load<Texture2D>("powerupFastBulletsTexture");

            powerupMoreBulletsTexture =
                content.Load<Texture2D>("powerupMoreBulletsTexture");

            powerupSpeedBoostTexture =
                content.Load<Texture2D>("powerupSpeedBoostTexture");

            playerTexture =
                content.Load<Texture2D>("playerTexture");

            player2Texture =
                content.Load<Texture2D>("player2Texture");

            bulletTexture =
                content.Load<Texture2D>("blank");

            bulletImage =
                content.Load<Texture2D>("bullet_img");

            tankImage =
                content.Load<Texture2D>("tank_img");

            speedImage =
                content.Load<Texture2D>("speed_img");

            bspeedImage =
                content.Load<Texture2D>("sbullet_img");

            enemyDeadTexture =
                content.Load<Texture2D>("black");

            blank =
                content.Load<Texture2D>("blank");

            gameFont =
                content.Load<SpriteFont>("gamefont");

            playerModel =
                content.Load<Model>("player1_1");

            playerXModel =
                content.Load<Model>("player1_blownup");

            playerLowPolyModel =
                content.Load<Model>("player1_2");

            enemyModel =
                content.Load<Model>("enemy1");

            enemyLowPolyModel =
                content.Load<Model>("enemy1_lowpoly");

            enemyUnshadedModel =
                content.Load<Model>("enemy1_noshadow");

            GroundTex = content.Load<Texture2D>("Earth or Stone_01");
            GroundTex2 = content.Load<Texture2D>("Earth or Stone_02");
            
            bulletModel =
                content.Load<Model>("bullet");

            bullet2Model =
                content.Load<Model>("bullet2");

            powerupExtraLifeModel =
                content.Load<Model>("powerup_extralife");

            enemyXModel =
                content.Load<Model>("enemytank_xplode");

            blockModel =
                content.Load<Model>("defaultblock");
            blockBroken1Model =
                content.Load<Model>("defaultblock");
            blockBroken2Model =
                content.Load<Model>("defaultblock");
            blockBroken3Model =
                content.Load<Model>("defaultblock");

            groundModel =
                 content.Load<Model>("plane");

            powerupMoreBulletsModel =
                 content.Load<Model>("powerupMoreBullets");

            powerupFastBulletModel =
                 content.Load<Model>("powerupFastBullet");

            powerupSpeedBoost =
                 content.Load<Model>("powerupSpeedBoost");

            pelletModel =
                 content.Load<Model>("pellet");

            arrowModel =
                 content.Load<Model>("tank_arrow");

            skysphereModel =
                 content.Load<Model>("skysphere1");

            SkySphereTexture = content.Load<Texture2D>("Clouds1");

            PowerUpSpriteTexture_ExtraAmmo = content.Load<Texture2D>("PowerUpSprite_ExtraAmmo");
            PowerUpSpriteTexture_SpeedBoost = content.Load<Texture2D>("PowerUpSprite_SpeedBoost");
            PowerUpSpriteTexture_BulletSpeedBoost = content.Load<Texture2D>("PowerUpSprite_BulletSpeedBoost");
            PowerUpSpriteTexture_ExtraLife = content.Load<Texture2D>("PowerUpSprite_ExtraLife");
            TankTreadTexture = content.Load<Texture2D>("TankTreadTexture");

            GroundSprite = new Sprite(ScreenManager, cameraViewMatrix, cameraProjectionMatrix
                , new Vector3(0.0f, 0.0f, 0.0f)
                , GetGroundTexture()
                , Vector3.Up, 1.0f, Vector3.Forward
                , 3000.0f, 3000.0f, GroundSpriteTextureScale);
            GroundSprite.Move(new Vector3(0, -0.1f, 0));

            SkyboxSprite = new Sprite(ScreenManager, cameraViewMatrix, cameraProjectionMatrix
                , new Vector3(0.0f, 750.0f, -3000.0f)
                , SkySphereTexture
                , Vector3.Backward, 1.0f, Vector3.Up
                , 6000.0f, 2000.0f, 1.0f);

            SkyboxSprite2 = new Sprite(ScreenManager, cameraViewMatrix, cameraProjectionMatrix
                , new Vector3(-3000.0f, 750.0f, 0.0f)
                , SkySphereTexture
                , Vector3.Right, 1.0f, Vector3.Up
                , 6000.0f, 2000.0f, 1.0f);

            SkyboxSprite3 = new Sprite(ScreenManager, cameraViewMatrix, cameraProjectionMatrix
                , new Vector3(3000.0f, 750.0f, 0.0f)
                , SkySphereTexture
                , Vector3.Left, 1.0f, Vector3.Up
                , 6000.0f, 2000.0f, 1.0f);

            SkyboxSprite4 = new Sprite(ScreenManager, cameraViewMatrix, cameraProjectionMatrix
                , new Vector3(0.0f, 750.0f, 3000.0f)
                , SkySphereTexture
                , Vector3.Forward, 1.0f, Vector3.Up
                , 6000.0f, 2000.0f, 1.0f);

        
      
            bullets = new Bullet[NumBullets];
            for (int i = 0; i < NumBullets; i++)
            {
                bullets[i] = new Bullet();
                bullets[i].Alive = false;
            }

            tankShardPool = new TankShard[tankShardPoolCount];
            for (int i = 0; i < tankShardPoolCount; i++)
            {
                tankShardPool[i] = new TankShard();
                tankShardPool[i].poolAlive = false;
            }

            string levelString = GetLevelString();
            int x = 0;
            int y = 0;
            for (int c = 0; c < levelString.Length; c++)
            {
                char s = levelString[c];
                if (s.ToString() == "/")
                {
                    y++;
                    x = 0;
                }
                else
                    x++;

                switch (s.ToString())
                {
                    case "-":
                        CreateBlock(x, y);
                        break;

                    case "p":
                        CreatePlayer(x, y);
                        CreatePivot(x, y, s);
                        break;

                    case "e":
                        CreateEnemy(x, y);
                        CreatePivot(x, y, s);
                        break;

                    case "U":
                        CreateBlock(x, y,true);
                        CreatePivot(x, y, ToChar("u"));
                        break;

                    case "F":
                        CreateBlock(x, y,true);
                        CreatePivot(x, y, ToChar("5"));
                        break;

                    case "L":
                        CreateBlock(x, y,true);
                        CreatePivot(x, y, ToChar("l"));
                        break;

                    default:
                        if(x > 1)
                            CreatePivot(x, y, s);
                        break;
                }
            }

            CreatePowerUps();
            CreatePellets();   
            
            foreach(Pivot pivot in pivots)
            {
                if(pivot.position.X < LevelLimit_Left)
                    LevelLimit_Left = pivot.position.X;
                if(pivot.position.X > LevelLimit_Right)
                    LevelLimit_Right = pivot.position.X;
                if(pivot.position.Z < LevelLimit_Bottom)
                    LevelLimit_Bottom = pivot.position.Z;
                if(pivot.position.Z > LevelLimit_Top)
                    LevelLimit_Top = pivot.position.Z;
            }

            lightPos = Vector3.Right * 1000 * (float)Math.Cos(lightRotation)
                        + Vector3.Forward * 1000* (float)Math.Sin(lightRotation)
                        + Vector3.Up * 1500;

            if (DemoMode == false)
            {
                ScreenManager.LoadOptions();
                if (ScreenManager.Options != null)
                {
                    Options_CameraMode = ScreenManager.Options[0];
                    Options_RumbleMode = ScreenManager.Options[1];
                    Options_TrumpetSoundMode = ScreenManager.Options[2];
                    Options_CameraTypeMode = ScreenManager.Options[4];
                    Options_HUDmode = ScreenManager.Options[10];
                    Options_ScoreHUDmode = ScreenManager.Options[11];
                    Options_BulletType = ScreenManager.Options[13];
                    Options_PowerupGlow = ScreenManager.Options[14];
                    Options_Minimap = ScreenManager.Options[15];
                }
                else
                {
                    ScreenManager.Options = new List<int>();
                    for (int i = 0; i <= 100; i++)
                    {
                        ScreenManager.Options.Add(0);
                    }
                }
            }
            else
            {
                Options_CameraMode = 0;
                Options_RumbleMode = 0;
                Options_TrumpetSoundMode = 0;
                Options_HUDmode = 1;
                Options_BulletType = 0;
                Options_PowerupGlow = 0;
                Options_Minimap = 0;
            }

            if(DemoMode)
            {
                AudioCategory audioCategory = audioEngine.GetCategory("All");
                audioCategory.SetVolume(0.25f);
            }


            if(!DemoMode)
                BackgroundMusicComponent.StartMusic(1);
            else
                BackgroundMusicComponent.StartMusic(2);

            SetCurrentTheme();

            if (isNetworkGame == true)
            {
                HookSessionEvents();
            }

            CreateGraphicHUD();
            PlayChargeSound();
            ScreenManager.Game.ResetElapsedTime();
        }

        private void HookSessionEvents()
        {
            networkSession.GamerJoined += GamerJoinedEventHandler;
            networkSession.SessionEnded += SessionEndedEventHandler;
        }

        void GamerJoinedEventHandler(object sender, GamerJoinedEventArgs e)
        {
            int gamerIndex = networkSession.AllGamers.IndexOf(e.Gamer);

            foreach (Player player in players)
            {
                bool found = false;
                if (player.PlayerID == 1 && e.Gamer.Id == Player1GamerID)
                {
                    found = true;
                    thisPlayerID = 1;
                }
                if (player.PlayerID == 2 && e.Gamer.Id == Player2GamerID)
                {
                    found = true;
                    thisPlayerID = 2;
                }
                if (found == true)
                { e.Gamer.Tag = player; }
            }
        }

        void SessionEndedEventHandler(object sender, NetworkSessionEndedEventArgs e)
        {
            errorMessage = e.EndReason.ToString();
            networkSession = null;
        }

        /// <summary>
        /// Method used to get around a compile error
        /// because of an invalid cast.
        /// </summary>
        char ToChar(string s)
        {
            return s[0];
        }

        private void CreateGroundPlane()
        {
            //Create a Shadowed3d model of the gruond plane as we
            //need the shadow integrated into the gameplay..

            ShadowedModel worldModel = new ShadowedModel();
            worldModel.CreateShadowMap = false;
            worldModel.DrawWithShadowMap = true;
            worldModel.model = groundModel;
            worldModel.texture = GroundTex;
            worldModel.ID = -100;
            worldModel.world = Matrix.CreateFromYawPitchRoll(0, 0, 0) * Matrix.CreateScale(600) * Matrix.CreateTranslation(new Vector3(0.0f, 0.0f, 0.0f));
            worldModel.NumTilesU = 100f;
            worldModel.NumTilesV = 100f;

            if (CurrentWorld == WORLDTHEME_DESERT)
            {
                worldModel.NumTilesU = 25f;
                worldModel.NumTilesV = 25f;
            }
            if (CurrentWorld == WORLDTHEME_TECH)
            {
                worldModel.NumTilesU = 250f;
                worldModel.NumTilesV = 250f;
            }

            shadowedModels.Add(worldModel);
        }

        private string LevelRow(string d1, string d2, string d3, string d4, string d5, string d6, string d7, string d8, string d9, string d10, string d11, string d12, string d13, string d14, string d15, string d16, string d17, string d18, string d19, string d20, string d21, string d22, string d23, string d24)
        {
            string result = "";

            result += d1;
            result += d2;
            result += d3;
            result += d4;
            result += d5;
            result += d6;
            result += d7;
            result += d8;
            result += d9;
            result += d10;
            result += d11;
            result += d12;
            result += d13;
            result += d14;
            result += d15;
            result += d16;
            result += d17;
            result += d18;
            result += d19;
            result += d20;
            result += d21;
            result += d22;
            result += d23;
            result += d24;

            return result;
        }

        private BulletFrequency RandomBulletFrequency()
        {
            BulletFrequency freq = BulletFrequency.Pacifist;

            int tentativeFreq = 0;

            if (GAME_LEVEL > 7)
                tentativeFreq = 90;
            if (GAME_LEVEL < 8)
                tentativeFreq = 75;
            if (GAME_LEVEL < 6)
                tentativeFreq = 50;
            if (GAME_LEVEL < 4)
                tentativeFreq = 20;
            if (GAME_LEVEL < 2)
                tentativeFreq = 5;

            tentativeFreq += random.Next(-10,20);

            if (tentativeFreq > 79)
                freq = BulletFrequency.Insane;
            if (tentativeFreq < 80)
                freq = BulletFrequency.TriggerHappy;
            if (tentativeFreq < 60)
                freq = BulletFrequency.Average;
            if (tentativeFreq < 40)
                freq = BulletFrequency.Granny;
            if (tentativeFreq < 20)
                freq = BulletFrequency.Pacifist;

            return freq;
        }

        /// <summary>
        /// Returns wheter the tank should shoot or not
        /// </summary>
        private bool ShouldIShoot(BulletFrequency bf)
        {
            int tentative = 0;
            switch (bf)
            {
                case BulletFrequency.Pacifist: tentative = 21; break;
                case BulletFrequency.Granny: tentative = 30; break;
                case BulletFrequency.Average: tentative = 40; break;
                case BulletFrequency.TriggerHappy: tentative = 60; break;
                case BulletFrequency.Insane: tentative = 80; break;
            }

            tentative += random.Next(-30, 30);

            if (tentative < 30)
                return false;

            if (tentative > 29 && tentative < 65)
            {
                int i = random.Next(0, 3);
                if (i == 1)
                {
                    return false;
                }
                else if (i == 2)
                {
                    return true;
                }
            }

            if (tentative > 64)
                return (true);

            return true;
        }

        /// <summary>
        /// Gets the shooting delay for any given BulletFrequency.
        /// </summary>
        private int GetShootDelay(BulletFrequency freq)
        {
            int tentative = 0;
            switch (freq)
            {
                case BulletFrequency.Pacifist: tentative = 100000; break;
                case BulletFrequency.Granny: tentative = random.Next(15000, 25000); break;
                case BulletFrequency.Average: tentative = random.Next(12000, 17000); break;
                case BulletFrequency.TriggerHappy: tentative = random.Next(7000, 14000); break;
                case BulletFrequency.Insane: tentative = random.Next(4000, 8000); break;
            }

            return tentative += Millisecs;
        }

        private Direction ReverseDir(Direction dir)
        {
            Direction result = Direction.Up;
            switch (dir)
            {
                case Direction.Up: result = Direction.Down; break;
                case Direction.Down: result = Direction.Up; break;
                case Direction.Left: result = Direction.Right; break;
                case Direction.Right: result = Direction.Left; break;
            }

            return result;
        }

        public override void UnloadContent()
        {
            content.Unload();
            soundBank.Dispose();
            waveBank.Dispose();
            audioEngine.Dispose();
            graphicHUD.ClearHUDElements();
            graphicHUD.ACTIVE = false;
        }

        private void CreateGraphicHUD()
        {
            Rectangle titleSafeRectangle = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;

            graphicHUD.ClearHUDElements();

            float height = ScreenManager.Font.MeasureString("ABC123").Y + 5;
            SpriteFont tempFont = HUDfont;
            int iconSpacing = 75;
            int iconOffset = 130;

            if (DemoMode == false)
            {
#if WINDOWS
                titleSafeRectangle.X = titleSafeRectangle.X + 10;
#endif
                GraphicsHUD_Player1_NameID = graphicHUD.AddHUDElement(Player1GamerTag, tankImage,
                    new Vector2(titleSafeRectangle.X, titleSafeRectangle.Y + height * 0), tempFont, iconOffset, iconSpacing,
                    0.015f, 0.02f, 1f, 0, 0, GraphicHUD.SpriteDirection.ToRight, new Color(0, 218, 0), new Color(0, 218, 0), true);

                GraphicsHUD_Player1_LiveID = graphicHUD.AddHUDElement("Lives ", tankImage,
                    new Vector2(titleSafeRectangle.X, titleSafeRectangle.Y + height * 1), tempFont, iconOffset, iconSpacing,
                    0.015f, 0.02f, 0.5f, 3, 3, GraphicHUD.SpriteDirection.ToRight, new Color(0, 218, 0), new Color(0, 218, 0), false);

                GraphicsHUD_Player1_AmmoID = graphicHUD.AddHUDElement("Ammo ", bulletImage,
                    new Vector2(titleSafeRectangle.X, titleSafeRectangle.Y + height * 3), tempFont, iconOffset, iconSpacing,
                    0.015f, 0.02f, 0.66f, 1, 3, GraphicHUD.SpriteDirection.ToRight, Color.White, Color.BurlyWood, true);

                GraphicsHUD_Player1_SpeedID = graphicHUD.AddHUDElement("Speed ", speedImage,
                    new Vector2(titleSafeRectangle.X, titleSafeRectangle.Y + height * 5), tempFont, iconOffset, iconSpacing,
                    0.015f, 0.02f, 0.3f, 1, 3, GraphicHUD.SpriteDirection.ToRight, Color.White, Color.Yellow, true);

                GraphicsHUD_Player1_BulletSpeedID = graphicHUD.AddHUDElement("Bullet Speed ", bspeedImage,
                    new Vector2(titleSafeRectangle.X, titleSafeRectangle.Y + height * 7), tempFont, iconOffset, iconSpacing,
                    0.015f, 0.02f, 0.66f, 1, 3, GraphicHUD.SpriteDirection.ToRight, Color.White, Color.Red, true);

#if WINDOWS
                titleSafeRectangle.X = titleSafeRectangle.X - 10;
#endif
                if (GAME_TYPE > 1)
                {
                    float width = tempFont.MeasureString("Bullet Speed:").X;
                    iconOffset = 70;
                    GraphicsHUD_Player2_NameID = graphicHUD.AddHUDElement(Player2GamerTag, tankImage,
                        new Vector2(titleSafeRectangle.X + titleSafeRectangle.Width - tempFont.MeasureString(Player2GamerTag).X, titleSafeRectangle.Y + height * 0), tempFont, iconOffset, iconSpacing,
                        0.015f, 0.02f, 0.5f, 0, 0, GraphicHUD.SpriteDirection.ToLeft, new Color(0, 218, 0), new Color(0, 218, 0), true);

                    GraphicsHUD_Player2_LiveID = graphicHUD.AddHUDElement("Lives", tankImage,
                        new Vector2(rX("Lives"), titleSafeRectangle.Y + height * 1), tempFont, iconOffset, iconSpacing,
                        0.015f, 0.02f, 0.5f, 3, 3, GraphicHUD.SpriteDirection.ToLeft, new Color(168, 200, 255), new Color(168, 200, 255), false);

                    GraphicsHUD_Player2_AmmoID = graphicHUD.AddHUDElement("Ammo", bulletImage,
                        new Vector2(rX("Ammo"), titleSafeRectangle.Y + height * 3), tempFont, iconOffset, iconSpacing,
                        0.015f, 0.02f, 0.66f, 1, 3, GraphicHUD.SpriteDirection.ToLeft, Color.White, Color.BurlyWood, true);

                    GraphicsHUD_Player2_SpeedID = graphicHUD.AddHUDElement("Speed", speedImage,
                        new Vector2(rX("Speed"), titleSafeRectangle.Y + height * 5), tempFont, iconOffset, iconSpacing,
                        0.015f, 0.02f, 0.3f, 1, 3, GraphicHUD.SpriteDirection.ToLeft, Color.White, Color.Yellow, true);

                    GraphicsHUD_Player2_BulletSpeedID = graphicHUD.AddHUDElement("Bullet Speed", bspeedImage,
                        new Vector2(rX("Bullet Speed"), titleSafeRectangle.Y + height * 7), tempFont, iconOffset, iconSpacing,
                        0.015f, 0.02f, 0.66f, 1, 3, GraphicHUD.SpriteDirection.ToLeft, Color.White, Color.Red, true);
                }

                graphicHUD.ACTIVE = true;
            }
        }

        int rX(string s)
        {
            Rectangle titleSafeRectangle = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;

            return (int)(titleSafeRectangle.X + titleSafeRectangle.Width - HUDfont.MeasureString(s).X - 10);
        }
    }
}
