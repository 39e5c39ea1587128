#region File Description
//-----------------------------------------------------------------------------
// GameplayScreen.LevelsAndDraw.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using GameStateManagement;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    partial class GameplayScreen : GameScreen
    {
        #region ConstructorStuff

        /// <summary>
        /// Menu handler for the buy option. Accounts that may purchase go straight to the
        /// marketplace. Any other account gets a message box, and closing that box leads on to a
        /// sign-in prompt.
        /// </summary>
        private void BuyMeMenuEntrySelected(object sender, EventArgs e)
        {
            if (PlayerIndexExtensions.CanBuyGame(ControllingPlayer))
            {
                // The marketplace is opened only when the Guide is not already on screen, so
                // pressing again while it is showing does nothing.
                if (!Guide.IsVisible)
                    Guide.ShowMarketplace(ControllingPlayer);
            }
            else
            {
                MessageBoxScreen messageBox = new MessageBoxScreen("You aren't allowed to make purchases with this account!");

                // Both Accepted and Cancelled are routed to SignIn2, so the sign-in prompt follows
                // whichever way the box is dismissed.
                messageBox.Accepted += SignIn2;
                messageBox.Cancelled += SignIn2;
                // WaitingToBuy is raised here and again in SignIn2, marking that a purchase
                // attempt is under way while the message box and the sign-in run.
                WaitingToBuy = true;
                ScreenManager.AddScreen(messageBox);


            }
        }
        /// <summary>
        /// Raises WaitingToBuy, then opens the sign-in Guide with one player pane and online-only
        /// set to false.
        /// </summary>
        private void SignIn2(object sender, EventArgs e)
        {
            WaitingToBuy = true;
            Guide.ShowSignIn(1, false);
        }
        #endregion       

        #region Network Update


        /// <summary>
        /// Advances every projectile and drops each one whose Update returns false. The index only
        /// moves on when nothing was removed, because RemoveAt shifts the next item into slot i.
        /// For example, with three projectiles where the first expires, the list shrinks to two and
        /// index 0 is checked again.
        /// </summary>
        void UpdateProjectiles(GameTime gameTime)
        {
            int i = 0;
            while (i < projectiles.Count)
            {
                if (!projectiles[i].Update(gameTime))
                {
                    projectiles.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }





        #endregion

        #region Handle Input
        /// <summary>
        /// Handler for when the user has chosen a new level to play.
        /// </summary>
        void NewLevel(object sender, EventArgs e)
        {
            // Runs when a level is finished. Levels that are multiples of 4, from 4 to 200, end a
            // world and replace this whole screen through the loading screen. Trial players at
            // level 4 are sent to the upsell screen instead. Any other level is rebuilt in place
            // by clearing the object lists and parsing the level string again.
            ActivateHUD(DefaultHUDtimeSpan);
            // Both receipt flags start false for the level that follows.
            ClientRecievedPellets = false;
            ClientRecievedPowerups = false;
            if (!DemoMode )
            {
                //defeat castle
                if (GAME_LEVEL == 4 && Guide.IsTrialMode)
                {
                    // The trial test runs before the world-end test, so level 4 in trial mode
                    // never reaches it. Only player 1's lives go to the upsell screen, together
                    // with the level, score and world values.
                    int Player1Lives = 0;
                    foreach (Player p in players)
                    {
                        if (p.PlayerID == 1)
                        {
                            Player1Lives = p.Lives;
                        }
                        if (p.PlayerID == 2)
                        {
                            int Player2Lives = p.Lives;
                        }
                    }
                    LoadingScreen.Load(ScreenManager, true, new GameScreen[] { new TrialUpsellScreen(ControllingPlayer, Player1Lives, GAME_LEVEL, SCORE, CurrentWorld, CurrentWorldCounter) });
                    return;
                }
            }

            //world/defeat castle 1 world complete!

            if (GAME_LEVEL == 4 || GAME_LEVEL == 8 || GAME_LEVEL == 12 ||
                GAME_LEVEL == 16 || GAME_LEVEL == 20 || GAME_LEVEL == 24 ||
                GAME_LEVEL == 28 || GAME_LEVEL == 32 || GAME_LEVEL == 36 ||
                GAME_LEVEL == 40 || GAME_LEVEL == 44 || GAME_LEVEL == 48 ||
                GAME_LEVEL == 52 || GAME_LEVEL == 56 || GAME_LEVEL == 60 ||
                GAME_LEVEL == 64 || GAME_LEVEL == 68 || GAME_LEVEL == 72 ||
                GAME_LEVEL == 76 || GAME_LEVEL == 80 || GAME_LEVEL == 84 ||
                GAME_LEVEL == 88 || GAME_LEVEL == 92 || GAME_LEVEL == 96 ||
                GAME_LEVEL == 100 || GAME_LEVEL == 104 || GAME_LEVEL == 108 ||
                GAME_LEVEL == 112 || GAME_LEVEL == 116 || GAME_LEVEL == 120 ||
                GAME_LEVEL == 124 || GAME_LEVEL == 128 || GAME_LEVEL == 132 ||
                GAME_LEVEL == 136 || GAME_LEVEL == 140 || GAME_LEVEL == 144 || GAME_LEVEL == 148 || GAME_LEVEL == 152 || GAME_LEVEL == 156 || 
                GAME_LEVEL == 160 || GAME_LEVEL == 164 || GAME_LEVEL == 168 || GAME_LEVEL == 172 || GAME_LEVEL == 176 || GAME_LEVEL == 180 || GAME_LEVEL == 184 || 
                GAME_LEVEL == 188 || GAME_LEVEL == 192 || GAME_LEVEL == 196 || GAME_LEVEL == 200)
                
            {

                // Lives are gathered before this screen is removed because the replacement screen
                // is built from them. A player ID not found in the list leaves its count at 0.
                int Player1Lives = 0;
                int Player2Lives = 0;
                foreach (Player p in players)
                {
                    if (p.PlayerID == 1)
                    {
                        Player1Lives = p.Lives;
                    }
                    if (p.PlayerID == 2)
                    {
                        Player2Lives = p.Lives;
                    }
                }
                this.ScreenManager.RemoveScreen(this);

                // The shadow component is stopped and ended, and DoDraw and DoUpdate are switched
                // off, so Draw, which checks DoDraw, does nothing more on this screen while the
                // next one loads.
                shadowComponent.Stop();
                shadowComponent.End();
                DoDraw = false;
                DoUpdate = false;



                if (!DemoMode)
                {
                    // The replacement screen is chosen by GAME_TYPE: 1 is solo with one life
                    // count, 2 is co-op with both player indexes and tags, and 3 is versus with
                    // gamer IDs, the host flag and the network session. Any other value loads no
                    // screen.
                    if (GAME_TYPE == 1)//Solo Game
                        LoadingScreen.Load ( ScreenManager, true, new GameScreen[] { new GameplayScreen(
                            ControllingPlayer, Player1Lives, GAME_LEVEL, SCORE, CurrentWorld, CurrentWorldCounter) } );
                    if (GAME_TYPE == 2)//CoOP Game
                        LoadingScreen.Load ( ScreenManager, true, new GameScreen[]{ new GameplayScreen(
                            Player1Index, Player2Index, Player1GamerTag, Player2GamerTag, Player1Lives, Player2Lives, GAME_LEVEL, SCORE,
                            CurrentWorld, CurrentWorldCounter) } );
                    if (GAME_TYPE == 3)//Versus Game
                        LoadingScreen.Load(ScreenManager, true, new GameScreen[] { new GameplayScreen(
                            Player1GamerID, Player2GamerID, Player1GamerTag, Player2GamerTag, IsHost, networkSession, Player1Lives, Player2Lives, GAME_LEVEL, SCORE,
                            CurrentWorld, CurrentWorldCounter) });
                }
                else
                {
                    // In demo mode no loading screen is used. A new demo screen for the same level
                    // and world is added at the back of the screen stack, keeping the
                    // wait-for-input handler.
                    this.ScreenManager.AddScreenToBack(new
                        GameplayScreen(true, GAME_LEVEL, CurrentWorld, CurrentWorldCounter, GameplayScreen_WaitForInputToBringBackMenu));
                }
            }
            else
            {
                // In-place rebuild. The camera returns to its saved position and target, and the
                // enemy, powerup, pellet and block lists are cleared and replaced with new empty
                // lists before the level is parsed.
                graphicHUD.ResetParticleStates();
                CanReleaseWait = true;
                CameraIsReturning = false;
                EnemyCoolCam = false;
                cameraPostion = OldCameraPosition;
                cameraLookAt = OldCameraLookAt;
                enemies.Clear();
                powerups.Clear();
                pellets.Clear();
                enemies = null;
                enemies = new List<Enemy>();
                powerups = null;
                powerups = new List<PowerUp>();
                pellets = null;
                pellets = new List<Pellet>();
                blocks.Clear();
                blocks = null;
                blocks = new List<Block>();

                //fix for shadowComponent, creates game affecting errors:
                
                foreach (ShadowedModel sM in shadowedModels)
                {
                    // Unprotected shadowed models first stop creating and drawing with shadow
                    // maps, and are then removed. Protected models stay across the level change.
                    if (!sM.Protected)
                    {
                        sM.CreateShadowMap = false;
                        sM.DrawWithShadowMap = false;
                    }
                }
                // Removing at sm and stepping sm back keeps the loop from skipping the element
                // that slides into the freed slot.
                for (int sm = 0; sm < shadowedModels.Count; sm++)
                {
                    if (!shadowedModels[sm].Protected)
                    {
                        shadowedModels.RemoveAt(sm);
                        sm--;
                    }
                }

                //delete bullets!
                foreach (Bullet b in bullets)
                {
                    // Only live bullets are removed from the shadow component by ID. Every bullet,
                    // live or not, is then marked dead.
                    if (b.Alive == true)
                    {
                        shadowComponent.RemoveModel(b.ID, shadowedModels);
                    }
                    b.Alive = false;
                }


                #region Level Creation
                //visual string
                string ParseLevel = GetLevelString();

                // Grid coordinates for the level string. Each '/' starts a new row (y + 1) and
                // resets x to 0, while any other character first advances x, so the first tile of
                // a row has x = 1. For "-p/e", '-' is at (1,0), 'p' at (2,0), '/' moves to row 1,
                // and 'e' is at (1,1).
                int x = 0;
                int y = 0;
                for (int i = 0; i < ParseLevel.Length; i++)
                {
                    char next = ParseLevel[i];
                    if (next.ToString() == "/")
                    {
                        y++;
                        x = 0;
                    }
                    else
                    {
                        x++;
                    }

                    // Every case ends with continue, which moves on to the next character of the
                    // string.
                    switch (next.ToString())
                    {
                        case "-":
                            CreateBlock(x, y);
                            continue;
                        case "p":
                            // Each alive player is placed at this tile. In solo mode the position
                            // is x*4 on X and y*4 on Z. In two-player modes player 1 is shifted
                            // two tiles left and player 2 two tiles right. For 'p' at x=5, y=3
                            // that gives X=20 for solo, or X=12 and X=28, each with Z=12, before
                            // OffsetEveryThingBy is added.
                            foreach (Player p in players)
                            {
                                if (p.Alive == true)
                                {
                                    //1P Mode:
                                    if (GAME_TYPE == 1)
                                        p.position = new Vector3(x * 4.0f, 0, y * 4.0f);
                                    //2P-Online modes
                                    if (GAME_TYPE > 1)
                                    {

                                        if (p.PlayerID == 1)
                                            p.position = new Vector3((x - 2) * 4.0f, 0, y * 4.0f);
                                        if (p.PlayerID == 2)
                                            p.position = new Vector3((x + 2) * 4.0f, 0, y * 4.0f);
                                    }
                                    p.position += OffsetEveryThingBy;
                                }
                            }
                            continue;
                        case "e":
                            // An enemy tile also leaves a pivot tagged 'e' at the same spot.
                            CreateEnemy(x, y);
                            CreatePivot(x, y, next);
                            continue;
                        // U, F and L tiles each make a block with the extra flag set, plus a pivot
                        // tagged 'u', '5' or 'l'. The '5' pivots from F tiles are the only ones
                        // NewPlayerPosition accepts as respawn points.
                        case "U":
                            CreateBlock(x, y, true);
                            CreatePivot(x, y, ToChar("u"));
                            continue;
                        case "F":
                            CreateBlock(x, y, true);
                            CreatePivot(x, y, ToChar("5"));
                            continue;
                        case "L":
                            CreateBlock(x, y, true);
                            CreatePivot(x, y, ToChar("l"));
                            continue;
                        default:
                            // Remaining characters become pivots of their own kind from column 2
                            // onward. A '/' (which set x to 0) and any tile in column 1 make no
                            // pivot.
                            if (x > 1)
                                CreatePivot(x, y, next);
                            continue;

                    }
                }
                foreach (Player p in players)
                {
                    // Each player returns to base speed, one bullet, bullet speed 1, facing Down
                    // with no rotation and no bullets in use. Only players with lives left are
                    // made alive again.
                    p.MoveSpeed = 1;
                    p.MaxBullets = 1;
                    p.BulletSpeed = 1;
                    p.curDir = Direction.Down;
                    p.nextDir = Direction.Down;
                    p.rotation = Vector3.Zero;
                    if (p.Lives > 0)
                    {
                        p.Alive = true;
                    }
                    p.BulletsUsed = 0;

                }
                // Powerups and pellets are created only after the grid has been parsed.
                CreatePowerUps();
                CreatePellets();
                playerDead = false;

                // Time restarts at 1000 and the level clock at the current tick count. Waiting is
                // set so the level starts in its waiting state, and the world theme and charge
                // sound are applied.
                Time = 1000;
                TimeSinceLevel = Environment.TickCount;

                Waiting = true;
                SetCurrentTheme();
                PlayChargeSound();


                // These three per-level flags start true for the new level.
                Warlord = true;
                Pacifist = true;//initialized in case player is 1x1
                WEAPONLESS = true;


                #endregion//End Level Creation
            }
        }


        /// <summary>
        /// Handler for "Restart Level" menu option
        /// </summary>
        void RestartLevel(object sender, EventArgs e)
        {
            // Runs after a player dies. The player whose ID is Player_Died_ID gets a new random
            // spot and reset stats, unless DontResetPosition is set. That flag is cleared near the
            // end, so it affects one restart only.
            ActivateHUD(DefaultHUDtimeSpan);
            graphicHUD.ResetParticleStates();
            CanShowPointer = true;
            ArrowHasInit = false;            
            string ParseLevel = GetLevelString();
            // NumPPloops counts NewPlayerPosition attempts. Zeroing it here makes the search begin
            // with the widest clearance distance.
            NumPPloops = 0;

            if (!DontResetPosition)
            {
                NewPlayerPosition();
            }

            foreach (Player p in players)
            {
                if (p.PlayerID == Player_Died_ID)
                {
                    if (DontResetPosition == false)
                    {
                        p.MoveSpeed = 1;
                        p.MaxBullets = 1;
                        p.BulletSpeed = 1;
                        p.curDir = Direction.Down;
                        p.nextDir = Direction.Down;
                        p.rotation = Vector3.Zero;
                        p.Alive = true;

                        // BulletsUsed is recounted from bullets that are alive, belong to this
                        // player and are marked FromPlayer. Shots still in flight therefore keep
                        // counting against MaxBullets of 1.
                        int numBullets = 0;

                        foreach (Bullet b in bullets)
                        {
                            if (b.Alive)
                            {
                                if (b.PlayerID == p.PlayerID)
                                {
                                    if (b.FromPlayer)
                                    {
                                        numBullets++;
                                    }
                                }
                            }
                        }
                        p.BulletsUsed = numBullets;
                    }
                }
            }
           
            // Both cool-cam modes end, the death flag clears, and the level clock restarts with
            // Waiting set.
            CoolCam = false;
            EnemyCoolCam = false;
            playerDead = false;
            TimeSinceLevel = Environment.TickCount;
            Waiting = true;
            DontResetPosition = false;

            // In network games, a dead player with no lives left stays dead and Player_Died_ID
            // passes to another player. When there are more than two players, the last other
            // player in the list is chosen.
            if (isNetworkGame)
            {
                foreach (Player p in players)
                {
                    if (p.PlayerID == Player_Died_ID)
                    {
                        if (p.Lives <= 0)
                        {
                            p.Alive = false;
                            foreach (Player pp in players)
                            {
                                if (pp != p)
                                {
                                    Player_Died_ID = pp.PlayerID;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion//End Restart Level
        #region Player Position and Level Reset Stuff
        void NewPlayerPosition()
        {
            // Picks a random pivot for the player whose ID is Player_Died_ID. The method calls
            // itself again until the pivot is a '5' tile and no enemy, non-player bullet, powerup
            // or pellet is closer than the clearance distance. Each attempt increments NumPPloops.
            // The distance drops from 20 to 10 after 100 attempts and to 5 after 150, so a crowded
            // level still yields a spot. For example, on attempt 120 an enemy 12 units away no
            // longer blocks the position.
            NumPPloops++;
            int Pivots = pivots.Count;
            int Index = random.Next(0, Pivots);
            foreach (Player p in players)
            {
                if (p.PlayerID == Player_Died_ID)
                {
                    p.position = pivots[Index].position;
                    // Only '5' pivots are accepted. Any other kind triggers a fresh attempt right
                    // away, before any distance checks.
                    string PiecePath = pivots[Index].chrKind.ToString();
                    bool Left = false;
                    bool Right = false;
                    bool Up = false;
                    bool Down = false;
                    if (PiecePath == "5")
                    {
                        Left = true;
                        Right = true;
                        Up = true;
                        Down = true;
                    }
                    //No z shapes allowed...
                    else
                    {
                        NewPlayerPosition();
                        return;
                    }

                    //set back to true:
                    Left = true;
                    // All four flags are true when passed to GetNewDirection, so any of the four
                    // directions may be chosen.
                    Right = true;
                    Up = true;
                    Down = true;

                    float Distance = 20;

                    if (NumPPloops > 100)
                    {
                        Distance = 10.0f;
                    }
                    if (NumPPloops > 150)
                    {
                        Distance = 5.0f;
                    }
                    // Each retry returns immediately afterwards, so the later checks run only for
                    // a position that passed the earlier ones.
                    foreach (Enemy e in enemies)
                    {
                        if (Vector3.Distance(e.position, p.position) < Distance)
                        {
                            NewPlayerPosition();
                            return;
                        }
                    }
                    foreach (Bullet b in bullets)
                    {
                        
                        //avoid other Player's bullets          
                        if (!b.FromPlayer)
                        {
                            if (Vector3.Distance(b.position, p.position) < Distance)
                            {
                                NewPlayerPosition();
                                return;
                            }                              
                        }
                    }
                    foreach (PowerUp pu in powerups)
                    {
                        if (Vector3.Distance(pu.position, p.position) < Distance)
                        {
                            NewPlayerPosition();
                            return;
                        }
                    }
                    foreach (Pellet pel in pellets)
                    {
                        if (Vector3.Distance(pel.position, p.position) < Distance)
                        {
                            NewPlayerPosition();
                            return;
                        }
                    }
                    // The random direction is stored as both the current and the next direction,
                    // so the player sets off that way without an immediate turn.
                    Direction Dir = GetNewDirection(Left, Right, Up, Down);
                    p.curDir = Dir;
                    p.nextDir = Dir;
                }
            }
        }

        Direction GetNewDirection(bool CanTurnLeft, bool CanTurnRight, bool CanTurnUp, bool CanTurnDown)
        {
            // random.Next(0, 5) yields 0 to 4. Clamping folds 0 into 1, so Left wins on 0 and 1
            // (two chances in five), and Right, Up and Down get one chance each. The clamp above 4
            // never triggers because 5 is excluded.
            Direction Dir = Direction.Up;
            int Number = random.Next(0, 5);
            if (Number < 1)
                Number = 1;
            if (Number > 4)
                Number = 4;
            switch (Number)
            {
                //randomly flips through directions to try
                case 1:
                    Dir = Direction.Left;
                    break;
                case 2:
                    Dir = Direction.Right;
                    break;
                case 3:
                    Dir = Direction.Up;
                    break;
                case 4:
                    Dir = Direction.Down;
                    break;
            }
            
            // If the drawn direction is not allowed, the method calls itself for a new draw. Each
            // case returns whatever Dir then holds, whether or not a redraw happened.
            switch (Dir)
            {
                //then checks to make sure the direction is allowed
                case Direction.Left:
                    if (CanTurnLeft == false)
                        Dir = GetNewDirection(CanTurnLeft, CanTurnRight, CanTurnUp, CanTurnDown);
                        return Dir;
                case Direction.Right:
                    if (CanTurnRight == false)
                        Dir = GetNewDirection(CanTurnLeft, CanTurnRight, CanTurnUp, CanTurnDown);
                        return Dir;
                       
                case Direction.Up:
                    if (CanTurnUp == false)
                        Dir = GetNewDirection(CanTurnLeft, CanTurnRight, CanTurnUp, CanTurnDown);
                    return Dir;
                case Direction.Down:
                    if (CanTurnDown == false)
                        Dir = GetNewDirection(CanTurnLeft, CanTurnRight, CanTurnUp, CanTurnDown);
                    return Dir;
                default:
                    return Dir;
            }

        }
        #endregion//End Position/Level Reset

        #region Message Boxes
        void JustPaused(object sender, EventArgs e)
        {
            // Runs when the pause menu closes by either button. It unpauses, then copies options
            // from ScreenManager.Options by fixed index: 0, 1, 2, 4, 10, 11, 13, 14 and 15.
            int OldPov = Options_CameraTypeMode;
            GameIsPaused = false;
            //accepts new options that may be created:
            Options_CameraMode = ScreenManager.Options[0];
            Options_RumbleMode = ScreenManager.Options[1];
            Options_TrumpetSoundMode = ScreenManager.Options[2];
            Options_CameraTypeMode = ScreenManager.Options[4];
            Options_HUDmode = ScreenManager.Options[10];
            Options_ScoreHUDmode = ScreenManager.Options[11];
            Options_BulletType = ScreenManager.Options[13];
            Options_PowerupGlow = ScreenManager.Options[14];
            Options_Minimap = ScreenManager.Options[15];
            // When the camera type has changed, the camera is reset to (0, 90, 75) looking at the
            // origin and the view matrix is rebuilt, so the new mode starts from a known view.
            if (OldPov != Options_CameraTypeMode)
            {
                cameraPostion = new Vector3(0, 90, 75);
                cameraLookAt = new Vector3(0f, 0f, 0f);
                cameraViewMatrix = Matrix.CreateLookAt(cameraPostion, cameraLookAt, Vector3.Up);
            }
            // The HUD resumes, and the level clock restarts at the current tick count.
            graphicHUD.UnPause();
            TimeSinceLevel = Environment.TickCount;
        }
        
        void PauseGame()
        {
            // Explosion rumble is stopped and the game is flagged as paused before the pause menu
            // opens. The two-player menu layout is used only when GAME_TYPE is 2.
            EndExplosionRumble();
            GameIsPaused = true;
            bool isTwoPlayer = false;
            if (GAME_TYPE == 2)
                isTwoPlayer = true;
            PauseMenuScreen pauseMenu = new PauseMenuScreen(networkSession, isTwoPlayer, Player1Index, Player2Index, Player1GamerTag, Player2GamerTag);
            // Both outcomes go to JustPaused, which is the only place shown that clears
            // GameIsPaused and unpauses the HUD.
            pauseMenu.Accepted += new EventHandler<EventArgs>(JustPaused);
            pauseMenu.Cancelled += new EventHandler<EventArgs>(JustPaused);
            graphicHUD.Pause();
            ScreenManager.AddScreen(pauseMenu);
        }

        #endregion

        #region HandleInput
        /// <summary>
        /// Unlike the Update method, this will only be called when the gameplay screen is active.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // In demo mode all input is ignored, including the null check. Otherwise a pause
            // request opens the pause menu and ends input handling for this frame.
            if (DemoMode == false)
            {
                if (input == null)
                    throw new ArgumentNullException("input");

                if (input.PauseGame)
                {
                    PauseGame();
                    return;
                }
            }
        }
        #endregion

        #region Draws
        void ResetRenderStates(RenderState renderState)
        {
            // Puts the device into a fixed baseline state. Blending, alpha test, stencil and
            // scissor are off. Depth testing uses LessEqual with writes on, and clockwise faces
            // are culled. All color channels are disabled, so draws made in this state write only
            // depth.
            renderState.AlphaBlendEnable = false;
            renderState.AlphaBlendOperation = BlendFunction.Add;
            renderState.AlphaDestinationBlend = Blend.One;
            renderState.AlphaFunction = CompareFunction.Always;
            renderState.AlphaSourceBlend = Blend.One;
            renderState.AlphaTestEnable = false;
            renderState.BlendFactor = Color.White;
            renderState.BlendFunction = BlendFunction.Add;
            renderState.ColorWriteChannels = ColorWriteChannels.None;
            renderState.ColorWriteChannels1 = ColorWriteChannels.None;
            renderState.ColorWriteChannels2 = ColorWriteChannels.None;
            renderState.ColorWriteChannels3 = ColorWriteChannels.None;
            renderState.CounterClockwiseStencilDepthBufferFail = StencilOperation.Keep;
            renderState.CounterClockwiseStencilFail = StencilOperation.Keep;
            renderState.CounterClockwiseStencilFunction = CompareFunction.Always;
            renderState.CounterClockwiseStencilPass = StencilOperation.Keep;
            renderState.CullMode = CullMode.CullClockwiseFace;
            renderState.DepthBias = 0f;
            renderState.DepthBufferEnable = true;
            renderState.DepthBufferFunction = CompareFunction.LessEqual;
            renderState.DepthBufferWriteEnable = true;
            renderState.DestinationBlend = Blend.Zero;
            renderState.FillMode = FillMode.Solid;
            renderState.PointSize = 64f;
            renderState.PointSizeMax = 64f;
            renderState.PointSizeMin = 1f;
            renderState.PointSpriteEnable = false;
            renderState.ReferenceAlpha = 0;
            renderState.ReferenceStencil = 0;
            renderState.ScissorTestEnable = false;
            renderState.SeparateAlphaBlendEnabled = false;
            renderState.SlopeScaleDepthBias = 0f;
            renderState.SourceBlend = Blend.One;
            renderState.StencilDepthBufferFail = StencilOperation.Keep;
            renderState.StencilEnable = false;
            renderState.StencilFail = StencilOperation.Keep;
            renderState.StencilFunction = CompareFunction.Always;
            renderState.StencilMask = 0x7fffffff;// int.MaxValue;
            renderState.StencilPass = StencilOperation.Keep;
            renderState.StencilWriteMask = 0x7fffffff;// int.MaxValue;
            renderState.TwoSidedStencilMode = false;
        }
        void ResetRenderStates2(RenderState renderState)
        {
            // Same baseline as ResetRenderStates, except that every color channel is written,
            // culling is off, and multisample antialiasing is on with MultiSampleMask 0.
            renderState.AlphaBlendEnable = false;
            renderState.AlphaBlendOperation = BlendFunction.Add;
            renderState.AlphaDestinationBlend = Blend.One;
            renderState.AlphaFunction = CompareFunction.Always;
            renderState.AlphaSourceBlend = Blend.One;
            renderState.AlphaTestEnable = false;
            renderState.BlendFactor = Color.White;
            renderState.BlendFunction = BlendFunction.Add;
            renderState.ColorWriteChannels = ColorWriteChannels.All;
            renderState.ColorWriteChannels1 = ColorWriteChannels.All;
            renderState.ColorWriteChannels2 = ColorWriteChannels.All;
            renderState.ColorWriteChannels3 = ColorWriteChannels.All;
            renderState.CounterClockwiseStencilDepthBufferFail = StencilOperation.Keep;
            renderState.CounterClockwiseStencilFail = StencilOperation.Keep;
            renderState.CounterClockwiseStencilFunction = CompareFunction.Always;
            renderState.CounterClockwiseStencilPass = StencilOperation.Keep;
            renderState.CullMode = CullMode.None;
            renderState.DepthBias = 0f;
            renderState.DepthBufferEnable = true;
            renderState.DepthBufferFunction = CompareFunction.LessEqual;
            renderState.DepthBufferWriteEnable = true;
            renderState.DestinationBlend = Blend.Zero;
            renderState.FillMode = FillMode.Solid;
            renderState.MultiSampleAntiAlias = true;
            renderState.MultiSampleMask = 0;
            renderState.PointSize = 64f;
            renderState.PointSizeMax = 64f;
            renderState.PointSizeMin = 1f;
            renderState.PointSpriteEnable = false;
            renderState.ReferenceAlpha = 0;
            renderState.ReferenceStencil = 0;
            renderState.ScissorTestEnable = false;
            renderState.SeparateAlphaBlendEnabled = false;
            renderState.SlopeScaleDepthBias = 0f;
            renderState.SourceBlend = Blend.One;
            renderState.StencilDepthBufferFail = StencilOperation.Keep;
            renderState.StencilEnable = false;
            renderState.StencilFail = StencilOperation.Keep;
            renderState.StencilFunction = CompareFunction.Always;
            renderState.StencilMask = 0x7fffffff;// int.MaxValue;
            renderState.StencilPass = StencilOperation.Keep;
            renderState.StencilWriteMask = 0x7fffffff;// int.MaxValue;
            renderState.TwoSidedStencilMode = false;
        }
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            //if everything is on, then the next Draws are okay..
            if (DoDraw == true)
            {
                // Draws nothing unless DoDraw is set; NewLevel clears it when a world ends. Order
                // of drawing: wrap sampling, camera choice, shadowed models, sky, players, powerup
                // sprites with alpha, additive particles, base draw, HUD and minimap, then the
                // transition fade.
                Rectangle fullRectangle = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;
                double gameTimeDouble = gameTime.TotalGameTime.TotalSeconds;

                #region Draw Skybox Hack
                ScreenManager.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
                ScreenManager.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

                GraphicsDevice gr = ScreenManager.GraphicsDevice;
                #endregion
                #region Matrices

                // Chase view is the default. Camera type 1 turns it off except during either cool
                // cam, and any network session forces it back on.
                bool IsChase = true;
                if (Options_CameraTypeMode == 1)
                {
                    IsChase = false;
                    if (CoolCam == true || EnemyCoolCam == true)
                    {//gets the same view from the cool cam as the chase cam.
                        IsChase = true;
                    }
                }
                if (networkSession != null)
                    IsChase = true;// force chase cam
                
                if (IsChase)
                {
                    // used to draw explosions
                    Matrix view = cameraViewMatrix;
                    Matrix projection = cameraProjectionMatrix;

                    // In chase view the ten particle systems receive the current view and
                    // projection matrices.
                    explosionParticles.SetCamera(view, projection);
                    explosionSmokeParticles.SetCamera(view, projection);
                    projectileTrailParticles.SetCamera(view, projection);
                    smokePlumeParticles.SetCamera(view, projection);
                    fireParticles.SetCamera(view, projection);
                    tankTreadParticles.SetCamera(view, projection);
                    orbParticles.SetCamera(view, projection);

                    yellowParticles.SetCamera(view, projection);
                    redParticles.SetCamera(view, projection);
                    grayParticles.SetCamera(view, projection);
                }
                #endregion

                ScreenManager.GraphicsDevice.RenderState.DepthBufferEnable = true;
                              
                ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = false;
                ScreenManager.GraphicsDevice.RenderState.AlphaTestEnable = false;
                
                ScreenManager.GraphicsDevice.RenderState.SourceBlend = Blend.One;
                ScreenManager.GraphicsDevice.RenderState.DestinationBlend = Blend.One;
                ScreenManager.GraphicsDevice.RenderState.BlendFunction = BlendFunction.Add;

                ScreenManager.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
                ScreenManager.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

                                        
                //draw the scene:

                
                ScreenManager.GraphicsDevice.RenderState.DepthBufferEnable = false;//disbale this!
                //all models are drawn through the shadowComponent

                shadowComponent.Draw(shadowedModels,GroundSprite,ScreenManager.GraphicsDevice.RenderState,debugCounter,ScreenManager.SpriteBatch);
                
                //Stars and sky
                if (CurrentWorld == WORLDTHEME_TECH)
                {
                    // The tech world layers four skybox sprites in turn. Other worlds draw a sky
                    // sphere from the current camera position and matrices.
                    SkyboxSprite.Draw();//Draw the Stars
                    SkyboxSprite2.Draw();//Draw Clouds
                    SkyboxSprite3.Draw();//Draw Darker Clouds
                    SkyboxSprite4.Draw();//Draw sun and edge of sky
                }
                else
                {
                    skySphere.Draw(cameraPostion, cameraProjectionMatrix, cameraViewMatrix, ScreenManager.GraphicsDevice);
                }

                DrawPlayers(false);



                // Alpha blending and alpha testing are switched on for the powerup sprites and
                // left on for the particles.
                ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = true;
                ScreenManager.GraphicsDevice.RenderState.AlphaTestEnable = true;
                

                DrawPowerUpSprites();
                
                // With One/One and Add, particle colors are added to what is already behind them.
                ScreenManager.GraphicsDevice.RenderState.SourceBlend = Blend.One;
                ScreenManager.GraphicsDevice.RenderState.DestinationBlend = Blend.One;
                ScreenManager.GraphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
                ScreenManager.ParticleSystem_ManualDraw(gameTime);
                              

                
                
                
                
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                base.Draw(gameTime);


                // The HUD and minimap share one Begin/End pair after base.Draw, so they appear
                // over the 3D scene.
                spriteBatch.Begin();
                DrawSecondHUD(spriteBatch);

                DrawMinimap(spriteBatch);

                spriteBatch.End();


                // If the game is transitioning on or off, fade it out to black.
                if (DemoMode == false)
                {
                    // Outside demo mode, a transitioning screen is faded by 255 - TransitionAlpha.
                    // With TransitionAlpha at 255 the fade is 0, and at 128 the black overlay is
                    // 127.
                    if (TransitionPosition > 0)
                        ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
                }
            }
        }
        #endregion      
    }
}//end class gamestatemanagement
