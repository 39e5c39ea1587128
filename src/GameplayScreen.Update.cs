/*
 * Runs one frame of the gameplay screen, and does nothing at all unless DoUpdate is set. It first
 * adjusts the ground's shadow tiling for close cameras, reads gamepads for the camera-mode button
 * and for leaving the demo, pauses when a pad disconnects, counts down invincibility and eases the
 * bloom settings toward a preset. When the game is running and GAME_TYPE is below 3, it advances
 * enemies, bullets, players and projectiles, drives the follow, return, orbit and close-up
 * cameras, and then judges lives and level completion. Millisecs is the shared clock that all the
 * delay checks compare against. Network play and the purchase prompt are handled separately, and
 * tank shards and shadow instances are refreshed at the end.
 */
#region Using Statements
using System;
using System.Threading;
using System.IO.Compression;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

#endregion

namespace GameStateManagement
{
    internal partial class GameplayScreen : GameScreen
    {
		public override void Update( GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen ) {
			
			// Every step below, including base.Update, sits inside this check, so a frame with
			// DoUpdate false leaves all state and timers untouched.
			if (DoUpdate==true){
				//update the powerup sparkles
				if (Options_PowerupGlow==0){
					// Sparkles are updated only when the powerup glow option is 0.
					UpdatePowerupSparkles();
				}
			//cool cam stuff
			if (CoolCam==true || EnemyCoolCam==true) {
				//smooth shadows when cam is close
				if (CurrentWorld==WORLDTHEME_DESERT){
					// The desert theme is the only world that gets the close-camera shadow flag,
					// but the ground tiling below changes for every theme.
					shadowComponent.IsCameraClose = true;
				}

				// The ground is the shadowed model with ID -100, and the loop stops at the first
				// one it finds.
				foreach (ShadowedModel model in shadowedModels) { 
				//find the ground
						if (model.ID == -100) {
							float OldTilesU = model.NumTilesU;
							float OldTilesV = model.NumTilesV;
							//smooth shadows when cam is close
							model.NumTilesU=200;
							model.NumTilesV=200;
							// SetParameters runs only when the tiling actually changed, so the
							// shadow component is reconfigured once per switch and not on every
							// frame.
							if (OldTilesU!=model.NumTilesU || OldTilesV!=model.NumTilesV){
								shadowComponent.SetParameters(model);
							}
							break;
						}
					}
			}else{
				// The tiling goes back to 75x75 only while NoMsgBox() returns true, so the
				// close-camera tiling stays in place while that call returns false.
				if (NoMsgBox()){
					shadowComponent.IsCameraClose = false;

				//set back to default
				foreach (ShadowedModel model in shadowedModels) {
						//find the ground
						if (model.ID == -100) {
							float OldTilesU = model.NumTilesU;
							float OldTilesV = model.NumTilesV;
							model.NumTilesU=75;
							model.NumTilesV=75;
							if (OldTilesU!=model.NumTilesU || OldTilesV!=model.NumTilesV){
								shadowComponent.SetParameters(model);
							}
							break;
						}
					}
				}
			}
	
			// The bullet type is forced back to 1 on every frame, whatever value it had before.
			Options_BulletType=1;

			if (DemoMode==false && GAME_TYPE!=2){
            foreach (PlayerIndex item in (PlayerIndex[])Enum.GetValues(typeof(PlayerIndex)))
            {
				GamePadState state = GamePad.GetState(item);
                // This is an edge check against the previous state stored for the same pad index,
                // so holding the shoulder button advances the mode only once.
                if (state.IsButtonDown(Buttons.RightShoulder) && prevCamPad[(int)item].IsButtonUp(Buttons.RightShoulder))
                {
					Options_CameraTypeMode++;
					if (Options_CameraTypeMode>2){
					Options_CameraTypeMode=0;
					
					// The modes cycle 0, 1, 2 and back to 0. On the wrap to 0 the overhead camera
					// is reset to (0,90,75) looking at the origin.
					cameraPostion=new Vector3(0,90,75);
					cameraLookAt=new Vector3(0,0,0);
					cameraViewMatrix = Matrix.CreateLookAt(cameraPostion, cameraLookAt, Vector3.Up);
					}
                    // The new mode is written to slot 4 of the shared options and saved straight
                    // away.
                    ScreenManager.Options[4]=Options_CameraTypeMode;
					ScreenManager.SaveOptions();
                }
                // The previous state is stored for every pad index on every frame, whether or not
                // a button was pressed.
                prevCamPad[(int)item] = state;
            }
			}
			// Two-player games always use camera mode 0.
			if (GAME_TYPE==2){
			Options_CameraTypeMode=0;
			}
			if (DemoMode==true && GameplayScreen_WaitForInputToBringBackMenu==true){
			// Input is ignored for 500 ms after the wait flag's timestamp, so a press that is
			// still held from the menu does not immediately bring the menu back.
			if (Environment.TickCount>GameplayScreen_TimeSinceIToldYouToWait+500){
            foreach (PlayerIndex playerIndex in (PlayerIndex[])Enum.GetValues(typeof(PlayerIndex)))
            {
                // Look up inputs for the active player profile.
                GamePadState gamePadState = GamePad.GetState(playerIndex);
				// Any of these buttons on any pad ends the demo. Right-stick movement and a
				// right-stick click are not in the list.
				if(gamePadState.IsButtonDown(Buttons.Start) ||
				gamePadState.IsButtonDown(Buttons.Back) ||
				gamePadState.IsButtonDown(Buttons.A) ||
				gamePadState.IsButtonDown(Buttons.B) ||
				gamePadState.IsButtonDown(Buttons.X) ||
				gamePadState.IsButtonDown(Buttons.Y) ||
				gamePadState.IsButtonDown(Buttons.DPadDown) ||
				gamePadState.IsButtonDown(Buttons.DPadLeft) ||
				gamePadState.IsButtonDown(Buttons.DPadRight) ||
				gamePadState.IsButtonDown(Buttons.DPadUp) ||
				gamePadState.IsButtonDown(Buttons.LeftShoulder) ||
				gamePadState.IsButtonDown(Buttons.LeftStick) ||
				gamePadState.IsButtonDown(Buttons.LeftThumbstickDown) ||
				gamePadState.IsButtonDown(Buttons.LeftThumbstickLeft) ||
				gamePadState.IsButtonDown(Buttons.LeftThumbstickRight) ||
				gamePadState.IsButtonDown(Buttons.LeftThumbstickUp) ||
				gamePadState.IsButtonDown(Buttons.LeftTrigger) ||
				gamePadState.IsButtonDown(Buttons.RightShoulder) ||
				gamePadState.IsButtonDown(Buttons.RightTrigger) ){
					this.ScreenManager.AddScreen(new MainMenuScreen());
					GameplayScreen_WaitForInputToBringBackMenu = false;
					// The flag is cleared and scanning stops, so only one MainMenuScreen is added
					// even when several pads have a button down.
					break;
				}
				
			}
			}
			}
			if(DemoMode==false){
				UpdateAwards();	
			}

            if (DemoMode==false)
            {
                // Pause the game if the main player disconnects - looks stupid if the game is still playing - the menu is a single player game
                if (GAME_TYPE == 1)
                {
                    // Single player watches only the controlling pad, and pauses only when the
                    // game is not already paused.
                    GamePadState g1 = GamePad.GetState(ControllingPlayer);
                    if (g1.IsConnected == false && !GameIsPaused)
                    {
                        PauseGame();
                    }
                }
                // In 2 Player, you could have one player quit, but pausing wouldn't be all that bad since the other player is still playing....
                if (GAME_TYPE == 2)
                {
                    // In two-player play, a disconnect on either assigned pad pauses the game.
                    GamePadState g1 = GamePad.GetState(Player1Index);
                    GamePadState g2 = GamePad.GetState(Player2Index);
                    if (g1.IsConnected == false || g2.IsConnected == false)
                    {
                        if (!GameIsPaused)
                        {
                            PauseGame();
                        }
                    }
                }
            }

			if (DemoMode==false) {
            if (GAME_TYPE == 1)
            {
                // In single player the music target drops to 0 while any player is dead and
                // returns to full volume otherwise. SetDestVolume receives a target rather than a
                // new volume for this frame.
                int deadPlayers = 0;
                foreach (Player p in players)
                {
                    if (!p.Alive)
                    {
                        deadPlayers++;
                    }
                }

                if (deadPlayers > 0)
                {
					BackgroundMusicComponent.SetDestVolume(0);
                }
                else
                {
					BackgroundMusicComponent.SetDestVolume(BackgroundMusicComponent.MaxVolume);
                }
            }
			}
			//decrease invincibility
			if (!Waiting) {
			// Invincibility time drains only while not Waiting, so it stays frozen during waits.
			foreach (Player p in players){
				p.InvincabilityTime-=gameTime.ElapsedGameTime;
			}
			}

			bool anyInvincible = false;
			bool anyAwaitingRespawn = false;
			foreach (Player p in players){
					// A player is marked invincible only while time remains and they are alive.
					// Anything else clears the flag.
					if (p.InvincabilityTime>TimeSpan.FromMilliseconds(0) && p.Alive==true){
					anyInvincible = true;
					p.Invincible=true;
					
					// The red-particle interval comes from GetCurrentInvinTime given the remaining
					// milliseconds. One particle is emitted each time that interval passes since
					// the last one.
					float time = GetCurrentInvinTime((int)p.InvincabilityTime.TotalMilliseconds);
					
					if (Environment.TickCount>p.TimeSinceParticle + time){
						p.TimeSinceParticle=Environment.TickCount;
						redParticles.AddParticle(p.position, Vector3.Zero);
					}
					}else{
						p.Invincible=false;
					}
				// A dead player who still has lives counts as awaiting respawn, and this selects
				// bloom preset 2 unless someone is invincible.
				if(p.Alive==false && p.Lives>0){
				anyAwaitingRespawn = true;	
				}
				}
				//bloom
				BloomSettings targetSettings;
				// Preset 0 is the default. Invincibility takes precedence over respawn, so preset
				// 1 wins when both apply.
				targetSettings = BloomSettings.PresetSettings[0];
				
				if(anyInvincible){
					targetSettings = BloomSettings.PresetSettings[1];
				}else if (anyAwaitingRespawn){
					targetSettings = BloomSettings.PresetSettings[2];
				}
				// Each bloom field steps by 0.01 per frame toward its target. For example,
				// BaseIntensity going from 1.0 to 1.5 takes about 50 frames. Both comparisons run
				// in the same frame, so an overshoot of the target is stepped straight back.
				if(currentBloomSetting.BaseIntensity < targetSettings.BaseIntensity){
					currentBloomSetting.BaseIntensity+=0.01f;
				}
				if(currentBloomSetting.BaseIntensity > targetSettings.BaseIntensity){
					currentBloomSetting.BaseIntensity-=0.01f;
				}
				if(currentBloomSetting.BaseSaturation < targetSettings.BaseSaturation){
					currentBloomSetting.BaseSaturation+=0.01f;
				}
				if(currentBloomSetting.BaseSaturation > targetSettings.BaseSaturation){
					currentBloomSetting.BaseSaturation-=0.01f;
				}
				
				if(currentBloomSetting.BloomIntensity < targetSettings.BloomIntensity){
					currentBloomSetting.BloomIntensity+=0.01f;
				}
				if(currentBloomSetting.BloomIntensity > targetSettings.BloomIntensity){
					currentBloomSetting.BloomIntensity-=0.01f;
				}
				if(currentBloomSetting.BloomSaturation < targetSettings.BloomSaturation){
					currentBloomSetting.BloomSaturation+=0.01f;
				}
				if(currentBloomSetting.BloomSaturation > targetSettings.BloomSaturation){
					currentBloomSetting.BloomSaturation-=0.01f;
				}
				if(currentBloomSetting.BloomThreshold < targetSettings.BloomThreshold){
					currentBloomSetting.BloomThreshold+=0.01f;
				}
				if(currentBloomSetting.BloomThreshold > targetSettings.BloomThreshold){
					currentBloomSetting.BloomThreshold-=0.01f;
				}
				
				
				if(currentBloomSetting.BlurAmount < targetSettings.BlurAmount){
					currentBloomSetting.BlurAmount+=0.01f;
				}
				if(currentBloomSetting.BlurAmount > targetSettings.BlurAmount){
					currentBloomSetting.BlurAmount-=0.01f;
				}
				// The eased values are handed to the bloom component on every frame.
				bloomComponent.Settings = currentBloomSetting;
				
				//update the score hud
				UpdateScoreHUDalpha();

				UpdateGraphicsHUD(gameTime);
				
				debugCounter.ClearCounters();
				// The "update" counter started here is closed with EndCounter near the end of the
				// method.
				debugCounter.SetCounter("update");
					ScreenManager.ParticleSystem_SetAutoDraw(false);
					audioEngine.Update();
			// In demo mode the base screen is told it has focus and is uncovered, whatever the
			// real values are.
			if(DemoMode==false){
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
			}else{
			base.Update(gameTime, false, false);
			}
			
				// The game counts as paused only outside the demo, when the screen is inactive and
				// no purchase is pending.
				GameIsRunning = true;
				if(DemoMode==false && IsActive==false && WaitingToBuy==false){
				GameIsRunning=false;
				}

			// Any GAME_TYPE above 1 turns off every cinematic camera flag on every frame, so those
			// cameras only run in single player.
			if (GAME_TYPE > 1){
			DoCoolCam=false;
			CoolCam=false;
			DoEnemyCoolCam=false;
			EnemyCoolCam=false;
			}

            // The frustum is built from the view matrix that the previous frame's camera code left
            // behind, because the camera is moved further down. Shadow culling therefore lags the
            // camera by one frame.
            cameraFrustum.Matrix = cameraViewMatrix * cameraShadowProjectionMatrix;
				shadowComponent.Update(cameraFrustum, cameraViewMatrix, cameraShadowProjectionMatrix);
					
				if (GameIsRunning) {
					
				// Millisecs advances on every running frame. TimeMilli advances only while not
				// Waiting.
				Millisecs = Millisecs+ gameTime.ElapsedGameTime.Milliseconds;
					if (Waiting==false){
					DoTime=true;
					}else{
					DoTime=false;
					}
					
					if (DoTime==true){
						TimeMilli = TimeMilli+ gameTime.ElapsedGameTime.Milliseconds;
					}
					
					// Time drops by TimeStep once TimeMilli passes the last mark plus 250. The
					// mark is taken from Millisecs, which also counts waiting time. With no waits
					// the two clocks match and Time drops about every 250 ms, but after a wait the
					// next drop is held back until TimeMilli catches up.
					if (TimeMilli> TimeSinceLastDec+250){
					TimeSinceLastDec = Millisecs;
					Time -= TimeStep;
					}
					UpdateHUD();
				}

				// Lives are pinned at 3 in demo mode, so the demo never reaches a game over.
				if (DemoMode){
				foreach (Player p in players){
						p.Lives=3;
					}
				}

                    // rumble once when level starts
                    if (Millisecs > TimeSinceRumbleStarted + 1500)
                    {
                        // Once 1500 ms have passed since the rumble started, the rumble is ended
                        // on every later frame.
                        EndExplosionRumble();
                    }


					// Everything from here up to the network section runs only on running frames
					// of the local game types 1 and 2.
					if (GameIsRunning == true && GAME_TYPE<3)
					{
							if(DemoMode==true){
								Waiting=false;
							}
							
							// While Waiting, enemies, bullets and powerups are frozen and only
							// enemy deaths advance. Sprites, players, shadow models and
							// projectiles keep updating either way.
							if (Waiting==false){
							UpdateEnemies(gameTime);
							UpdateBullets();
							UpdatePowerups();
							
							}else{
							UpdateEnemyDeaths();
							}
							UpdatePowerUpSprites();
						UpdatePlayers(gameTime);
						
						UpdatePlayerShadowedModels();
						UpdateEnemyShadowedModels();

						
						UpdateProjectiles(gameTime);
						
						//camera stuff
						//cool cam
						if (DoCoolCam==true){//by default, this is only true when a player dies
						// The tank explosion fires after PlayerDeathDelay. PlayerHasXPloded makes
						// it happen once, even though this loop runs on every frame and for each
						// player.
						foreach (Player p in players) {
							if (Millisecs > TimeSincePlayerDeath + PlayerDeathDelay){
				  				//this is the tank's explosion
								
								if (PlayerHasXPloded==false && p.Alive==false){
									// The explosion adds 250 fire particles, 1500 smoke particles
									// and 5 projectile bursts at the dead player's position.
									for (int i = 0; i < 250; i++)
									{
										explosionParticles.AddParticle(p.position, new Vector3(0, 1, 0));
										
									}
									
									for (int i = 0; i < 1500; i++)
									{
										explosionSmokeParticles.AddParticle(p.position, new Vector3(0, 1.9f, 0));
									}
									
									for (int i = 0; i < 5; i++)
									{
										projectiles.Add(new Projectile(explosionParticles, explosionSmokeParticles, projectileTrailParticles, p.position));
									}
						
						
									StartExplosionRumble();
									CreateTankShardExplosion(p.position, 2);
									CanShowPointer=false;
									ArrowHasInit=false;
									
									PlayerHasXPloded=true;
									
									soundBank.PlayCue("Explo3");
							
									//kill surrounding enemies
									foreach (Enemy p2 in enemies){
										// Enemies within distance 2 of the exploding player die
										// immediately, and their death time is stamped for the
										// death logic.
										if (Vector3.Distance(p2.position, p.position) < 2){
											p2.Alive=false;
											//bam
											for (int i = 0; i < 70; i++)
											{
												
												explosionParticles.AddParticle(p2.position, new Vector3(0));
												
											}
											p2.TimeSinceDeath=Millisecs;
											
											soundBank.PlayCue("Explo2");
										}
									}
									//remove bullets
										foreach (Bullet b in bullets) {
											if (b.FromPlayer==false){
												if (Vector3.Distance(b.position, p.position) < 2) {
													b.Alive=false;
													shadowComponent.RemoveModel(b.ID, shadowedModels);
												}
											}
										}
								}
							}
						}
						}
						//enemy cool cam
						if (EnemyCoolCam || CameraIsReturning){
						// The pointer stays hidden for the whole enemy close-up and for the
						// camera's return trip.
						CanShowPointer=false;
						}
						if (EnemyCoolCam==true){
								//do this when an enemy dies...
								foreach (Enemy p2 in enemies){
								// Only the dead enemy that matches EnemyInFocus drives this
								// sequence.
								if (p2.Alive==false && p2.id==EnemyInFocus){
									// After EnemyDeathDelay the focused enemy explodes once.
									// Clearing ReadyToDie is what stops it from exploding again.
									if (Millisecs > p2.TimeSinceDeath + EnemyDeathDelay && p2.ReadyToDie==true){
										//the particles that occur before the explosion
				  						for (int i = 0; i < 70; i++)
										{
												explosionParticles.AddParticle(p2.position, new Vector3(0));
										}
				  						soundBank.PlayCue("Explo2");
										p2.ReadyToDie=false;
										p2.CanBeSetOnFire=true;
				  						CreateTankShardExplosion(p2.position, 1);
									}
									
									// Six seconds after the explosion time, the camera starts
									// returning, and HasReleasedCamera makes sure this is
									// triggered once.
									if (p2.ReadyToDie==false && p2.HasReleasedCamera==false){
										//this is when the cam is released
										if (Millisecs > p2.TimeSinceDeath + EnemyDeathDelay + 6000){
											CameraIsReturning=true;
											p2.HasReleasedCamera=true;
										}
									}
								}
								}
						}
						//do this if cameras not moving
						if (CoolCam==false && EnemyCoolCam==false && CameraIsReturning==false && DemoMode==false){

							//cam moves with players height
							float height = CameraPivotRotation.Y;
							// The default camera rises and pulls in with the pivot angle. At 45 it
							// sits at (0,90,65). At 60, height2 is 15, which gives (0,97.5,55), so
							// above 45 the rise is damped.
							float height2 = 0;
							if (height>45)
							{
							height2=height - 45;
							}

							// camera's position
							cameraPostion = new Vector3(0f, height*2 - height2*1.5f, 95f - height/1.5f);
							cameraViewMatrix = Matrix.CreateLookAt(cameraPostion, cameraLookAt, Vector3.Up);
				
							// At game start, or in two-player play, every pad can tilt the camera,
							// and each pushing pad adds its own step. Otherwise only the
							// controlling pad can.
							if (JustStartedGame==true || GAME_TYPE==2)
							{
							
							foreach (PlayerIndex playerIndex in (PlayerIndex[])Enum.GetValues(typeof(PlayerIndex)))
							{   	
								// Look up inputs for the active player profile.
								GamePadState gamePadState2 = GamePad.GetState(playerIndex);
								// Below or at 45 the pivot moves 0.5 per frame. Above 45 it moves
								// 1.5 per frame.
								if (height<=45){
								if (gamePadState2.ThumbSticks.Right.Y > 0.5f)
								{
									CameraPivotRotation.Y = CameraPivotRotation.Y + 0.5f;					
								}	  
								if (gamePadState2.ThumbSticks.Right.Y < -0.5f)
								{
									CameraPivotRotation.Y = CameraPivotRotation.Y - 0.5f;
								}
								}else{
								if (gamePadState2.ThumbSticks.Right.Y > 0.5f)
								{
									CameraPivotRotation.Y = CameraPivotRotation.Y + 1.5f;					
								}	  
								if (gamePadState2.ThumbSticks.Right.Y < -0.5f)
								{
									CameraPivotRotation.Y = CameraPivotRotation.Y - 1.5f;
								}
								}
								// Clicking the right stick snaps the pivot back to 45.
								if (gamePadState2.IsButtonDown(Buttons.RightStick))
								{
								CameraPivotRotation.Y=45;
								}
					
							}
							}else{
							// Look up inputs for the active player profile.
							GamePadState gamePadState = GamePad.GetState(ControllingPlayer);

							if (height<=45){

							if (gamePadState.ThumbSticks.Right.Y > 0.5f)
							{
								CameraPivotRotation.Y = CameraPivotRotation.Y + 0.5f;					
							}
							if (gamePadState.ThumbSticks.Right.Y < -0.5f)
							{
								CameraPivotRotation.Y = CameraPivotRotation.Y - 0.5f;
							}
							}else{
							if (gamePadState.ThumbSticks.Right.Y > 0.5f)
								{
									CameraPivotRotation.Y = CameraPivotRotation.Y + 1.5f;					
								}
							if (gamePadState.ThumbSticks.Right.Y < -0.5f)
								{
									CameraPivotRotation.Y = CameraPivotRotation.Y - 1.5f;
								}
							}
							if (gamePadState.IsButtonDown(Buttons.RightStick))
								{
								CameraPivotRotation.Y=45;
								}
					
							}

						// The pivot is clamped to the range 5 to 120 after input. The new value
						// shapes the position on the next frame.
						if (CameraPivotRotation.Y<5){
						CameraPivotRotation.Y=5;
						}
						if(CameraPivotRotation.Y>120){
						CameraPivotRotation.Y=120;
						}

						}else{

						
						//cool cam
						if (CoolCam==true){
						 // The camera steps CameraMoveSpeed per axis toward the player plus
						 // CoolCameraOffset. It stops once the two radius-2 spheres meet, which
						 // means within a distance of 4, and it always looks at the player.
						 foreach (Player p2 in players) {
							Vector3 focus = p2.position + CoolCameraOffset;
								
								BoundingSphere objectSphere1 = new BoundingSphere(focus, 2);
								BoundingSphere objectSphere = new BoundingSphere(cameraPostion, 2);
								// Moving each axis separately means the camera can jitter around a
								// target coordinate by up to one step until the sphere test is
								// met.
								if (!objectSphere1.Intersects(objectSphere)){
								float speed = CameraMoveSpeed;
								if (cameraPostion.X < focus.X) {
									cameraPostion.X += speed;
								}
								if (cameraPostion.X > focus.X) {
									cameraPostion.X -= speed;
								}
								if (cameraPostion.Z > focus.Z) {
									cameraPostion.Z -= speed;
								}
								if (cameraPostion.Z < focus.Z) {
									cameraPostion.Z += speed;
								}
								if (cameraPostion.Y < focus.Y) {
									cameraPostion.Y += speed;
								}
								if (cameraPostion.Y > focus.Y) {
									cameraPostion.Y -= speed;
								}
								}
								
							cameraLookAt = p2.position;
							cameraViewMatrix = Matrix.CreateLookAt(cameraPostion, cameraLookAt, Vector3.Up);
							}
						
						}
						//enemy cool cam
						if (EnemyCoolCam==true){
						  foreach (Enemy e in enemies) {
							// The enemy close-up follows the focused enemy only until that enemy
							// releases the camera. After that the return block below takes over.
							if (EnemyInFocus==e.id && e.HasReleasedCamera==false) {
							Vector3 focus = e.position + CoolCameraOffset;
						
								BoundingSphere objectSphere1 = new BoundingSphere(focus, 2);
								BoundingSphere objectSphere = new BoundingSphere(cameraPostion, 2);
								if (!objectSphere1.Intersects(objectSphere)){
								
								float speed = CameraMoveSpeed;
								if (cameraPostion.X < focus.X) {
									cameraPostion.X += speed;
								}
								if (cameraPostion.X > focus.X) {
									cameraPostion.X -= speed;
								}
								if (cameraPostion.Z > focus.Z) {
									cameraPostion.Z -= speed;
								}
								if (cameraPostion.Z < focus.Z) {
									cameraPostion.Z += speed;
								}
								if (cameraPostion.Y < focus.Y) {
									cameraPostion.Y += speed;
								}
								if (cameraPostion.Y > focus.Y) {
									cameraPostion.Y -= speed;
								}
								}
							
							cameraLookAt = e.position;
							cameraViewMatrix = Matrix.CreateLookAt(cameraPostion, cameraLookAt, Vector3.Up);
							}
						}

						}
					
					}
					//camera return
					if (CameraIsReturning){
							// The return trip steps back toward OldCameraPosition while still
							// looking at the focused enemy.
							Vector3 focus = OldCameraPosition;
	
								BoundingSphere objectSphere1 = new BoundingSphere(focus, 2);
								BoundingSphere objectSphere = new BoundingSphere(cameraPostion, 2);
	
								if (objectSphere1.Intersects(objectSphere)==false){
								
  								float speed = CameraMoveSpeed;
								if (cameraPostion.X < OldCameraPosition.X) {
									cameraPostion.X += speed;
								}
								if (cameraPostion.X > OldCameraPosition.X) {
									cameraPostion.X -= speed;
								}
								if (cameraPostion.Z > OldCameraPosition.Z) {
									cameraPostion.Z -= speed;
								}
								if (cameraPostion.Z < OldCameraPosition.Z) {
									cameraPostion.Z += speed;
								}
								if (cameraPostion.Y < OldCameraPosition.Y) {
									cameraPostion.Y += speed;
								}
								if (cameraPostion.Y > OldCameraPosition.Y) {
									cameraPostion.Y -= speed;
								}

								foreach (Enemy p2 in enemies){
								if (p2.id==EnemyInFocus){
								cameraLookAt=p2.position;
								}
								}
								
								}else{
								
								// On arrival the wait ends, both close-up flags are cleared, the
								// old look-at is restored and CanReleaseWait is set.
								Waiting=false;
								CameraIsReturning=false;
								EnemyCoolCam=false;
								cameraLookAt=OldCameraLookAt;
								CanReleaseWait=true;
								}
							  
							cameraViewMatrix = Matrix.CreateLookAt(cameraPostion, cameraLookAt, Vector3.Up);
					}
					
					// Update camera
					GroundSprite.SetCamera(cameraViewMatrix);
					// All four sky sprites and the ground take the current view. The orbit and
					// close-up cameras below set them again whenever they change the view.
					SkyboxSprite.SetCamera(cameraViewMatrix);
					SkyboxSprite2.SetCamera(cameraViewMatrix);
							SkyboxSprite3.SetCamera(cameraViewMatrix);
							SkyboxSprite4.SetCamera(cameraViewMatrix);
							
					// The orbit camera is used always in demo mode. Outside the demo it is used
					// for camera mode 2 when no cinematic or return is active.
					UseDemoCamera=false;
					if(DemoMode==false){
					if (!CoolCam && !EnemyCoolCam && !CameraIsReturning && Options_CameraTypeMode==2){
					UseDemoCamera=true;
					}
					}else{
					UseDemoCamera=true;
					}
					if(UseDemoCamera==true){
							//change the camera a random amount
							if (Millisecs>DemoCamera_TimeSinceChange + DemoCamera_ChangeDelay){
							DemoCamera_TimeSinceChange = Millisecs;
							// The next change comes after a random 1500 to 2999 ms.
							DemoCamera_ChangeDelay=random.Next(1500, 3000);
							//new camera type
							DemoCameraMode=random.Next(0, 3);
								if (DemoCameraMode<1){
								DemoCameraMode=1;
								}
								if (DemoCameraMode>2){
								DemoCameraMode=2;
								}
							}
						// The mode only decides the look-at target, which is the player's
						// position. The position is replaced by the orbit point further down.
						foreach (Player p in players) {
						switch (DemoCameraMode){
							case 1:
							cameraPostion = p.position;
							cameraPostion.X += 3;
							cameraLookAt = p.position;
						break;
						
							case 2:
							cameraPostion = p.position;
							cameraPostion.Z += 3;
							cameraLookAt = p.position;
						break;
						
						}

						cameraPostion.Y += 4;

						
						//calculate the angle of rotation this frame
						float sum = 0;
						// Each pad's right stick adds to the angle step at 0.002 per unit of X, or
						// 0.003 when the stick is pushed right.
						bool NoInput=true;
							
						foreach (PlayerIndex playerIndex in (PlayerIndex[])Enum.GetValues(typeof(PlayerIndex)))
							{   	
								// Look up inputs for the active player profile.
								GamePadState gamePadState = GamePad.GetState(playerIndex);
								Vector2 flick = gamePadState.ThumbSticks.Right;
								flick.Normalize();
								if (gamePadState.ThumbSticks.Right.Length() > 0.5f)
								{
										float speed = 0.002f;
										if (flick.X>0){
											speed*=1.5f;
										}
										sum-=(gamePadState.ThumbSticks.Right.X * speed);
										NoInput=false;	
								}
							}
									// With no stick input the orbit drifts 0.00075 per frame, so a
									// full turn from 0 to 1 takes about 1334 frames.
									if (NoInput==true){
										DemoCameraAngle += 0.00075f;
									}else{
										DemoCameraAngle += sum;
									}
									

									
									
						//circle
						if (DemoCameraAngle>1){
						// The angle is kept as a fraction of a turn and wraps to 0 above 1. Below
						// it is multiplied by 2π.
						DemoCameraAngle=0;
						}
						double angle = DemoCameraAngle*Math.PI*2;
						float Cosine = (float)Math.Cos(angle);
						float Sine = (float)Math.Sin(angle);
                        // The close-up projection is rebuilt only when the zoom multiplier
                        // changed. Its far plane is 50 times the multiplier, so 1.35 gives 67.5.
                        if (prevCloseUpCameraMul!=CloseUpCameraMul){
                            cameraShadowProjectionMatrix2 = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), this.ScreenManager.GraphicsDevice.Viewport.AspectRatio, 10f, 50f*CloseUpCameraMul);
                        }
                        prevCloseUpCameraMul = CloseUpCameraMul;

						//'pan' along a path ~ like a dolly
						cameraPostion = new Vector3 (Cosine*30, 30*CloseUpCameraMul, (Sine*30)+40);
						// As with the default camera, every pad may zoom at game start or in
						// two-player play, in steps of 0.025. A stick click resets the zoom to
						// 1.35.
						if (JustStartedGame==true || GAME_TYPE==2)
						{
							
							foreach (PlayerIndex playerIndex in (PlayerIndex[])Enum.GetValues(typeof(PlayerIndex)))
							{   	
								// Look up inputs for the active player profile.
								GamePadState gamePadState2 = GamePad.GetState(playerIndex);

								if (gamePadState2.ThumbSticks.Right.Y > 0.5f)
								{
									CloseUpCameraMul=CloseUpCameraMul+0.025f;					
								}	  
								if (gamePadState2.ThumbSticks.Right.Y < -0.5f)
								{
									CloseUpCameraMul=CloseUpCameraMul-0.025f;
								}
								if (gamePadState2.IsButtonDown(Buttons.RightStick))
								{
								CloseUpCameraMul=1.35f;
								}
					
							}
							}else{
							// Look up inputs for the active player profile.
							GamePadState gamePadState = GamePad.GetState(ControllingPlayer);
							if (gamePadState.ThumbSticks.Right.Y > 0.5f)
							{
								CloseUpCameraMul=CloseUpCameraMul+0.025f;					
							}
							if (gamePadState.ThumbSticks.Right.Y < -0.5f)
							{
								CloseUpCameraMul=CloseUpCameraMul-0.025f;
							}
							if (gamePadState.IsButtonDown(Buttons.RightStick))
							{
							CloseUpCameraMul=1.35f;
							}

						}

						// The orbit zoom is clamped to the range 0.5 to 3.
						if (CloseUpCameraMul<0.5f){
						CloseUpCameraMul=0.5f;
						}
						if(CloseUpCameraMul>3){
						CloseUpCameraMul=3;
						}

						cameraViewMatrix = Matrix.CreateLookAt(cameraPostion, cameraLookAt, Vector3.Up);
					
							GroundSprite.SetCamera(cameraViewMatrix);
							SkyboxSprite.SetCamera(cameraViewMatrix);
							SkyboxSprite2.SetCamera(cameraViewMatrix);
							SkyboxSprite3.SetCamera(cameraViewMatrix);
							SkyboxSprite4.SetCamera(cameraViewMatrix);
							
							// The particles use cameraShadowProjectionMatrix, which the branch
							// below resets to cameraShadowProjectionMatrix1 on every frame where
							// the orbit is in use.
							explosionParticles.SetCamera(cameraViewMatrix, cameraShadowProjectionMatrix);
							explosionSmokeParticles.SetCamera(cameraViewMatrix, cameraShadowProjectionMatrix);
							projectileTrailParticles.SetCamera(cameraViewMatrix, cameraShadowProjectionMatrix);
							smokePlumeParticles.SetCamera(cameraViewMatrix, cameraShadowProjectionMatrix);
							fireParticles.SetCamera(cameraViewMatrix, cameraShadowProjectionMatrix);
							tankTreadParticles.SetCamera(cameraViewMatrix, cameraShadowProjectionMatrix);
							orbParticles.SetCamera(cameraViewMatrix, cameraShadowProjectionMatrix);
							yellowParticles.SetCamera(cameraViewMatrix, cameraShadowProjectionMatrix);
							redParticles.SetCamera(cameraViewMatrix, cameraShadowProjectionMatrix);
							grayParticles.SetCamera(cameraViewMatrix, cameraShadowProjectionMatrix);
							
							foreach (PowerUpSprite ps in PowerSprites){
							ps.sprite.SetCamera(cameraViewMatrix);
							ps.sprite.quadEffect.Projection = cameraShadowProjectionMatrix;
							}
					
					}
					}
					// The close-up camera is camera mode 1 outside the demo with no cinematic
					// active. Every other case falls back to projection 1.
					if (!CoolCam && !EnemyCoolCam && !CameraIsReturning && DemoMode==false && Options_CameraTypeMode==1){

					//closeup
						if (prevCloseUpCameraMul!=CloseUpCameraMul){
                            cameraShadowProjectionMatrix2 = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), this.ScreenManager.GraphicsDevice.Viewport.AspectRatio, 10f, 50f*CloseUpCameraMul);
                        }
                        prevCloseUpCameraMul = CloseUpCameraMul;

						// Only the close-up camera swaps in the projection with the zoom-dependent
						// far plane.
						cameraShadowProjectionMatrix = cameraShadowProjectionMatrix2;
					
							// The camera sits 30 times the zoom above the player and 15 times the
							// zoom toward positive Z, looking at the player.
							foreach (Player p in players) {
							cameraPostion = p.position;
							cameraPostion.Y += 30*CloseUpCameraMul;
							cameraPostion.Z += 15*CloseUpCameraMul;
							cameraLookAt = p.position;
							}
							
							cameraViewMatrix = Matrix.CreateLookAt(cameraPostion, cameraLookAt, Vector3.Up);
							
							
						// Zoom is read after the view is built, so a change shows on the next
						// frame. Here stick up moves closer by 0.01, the opposite direction to the
						// orbit.
						if (JustStartedGame==true || GAME_TYPE==2)
						{
							foreach (PlayerIndex playerIndex in (PlayerIndex[])Enum.GetValues(typeof(PlayerIndex)))
							{   	
								// Look up inputs for the active player profile.
								GamePadState gamePadState2 = GamePad.GetState(playerIndex);

								if (gamePadState2.ThumbSticks.Right.Y > 0.5f)
								{
									CloseUpCameraMul=CloseUpCameraMul-0.01f;					
								}	  
								if (gamePadState2.ThumbSticks.Right.Y < -0.5f)
								{
									CloseUpCameraMul=CloseUpCameraMul+0.01f;
								}
								if (gamePadState2.IsButtonDown(Buttons.RightStick))
								{
								CloseUpCameraMul=1.35f;
								}
					
							}
							}else{
							// Look up inputs for the active player profile.
							GamePadState gamePadState = GamePad.GetState(ControllingPlayer);
							if (gamePadState.ThumbSticks.Right.Y > 0.5f)
							{
								CloseUpCameraMul=CloseUpCameraMul-0.01f;					
							}
							if (gamePadState.ThumbSticks.Right.Y < -0.5f)
							{
								CloseUpCameraMul=CloseUpCameraMul+0.01f;
							}
							if (gamePadState.IsButtonDown(Buttons.RightStick))
							{
							CloseUpCameraMul=1.35f;
							}
								}
						// The close-up zoom is clamped to the range 0.5 to 4, a wider top end than
						// the orbit's 3.
						if (CloseUpCameraMul<0.5f){
						CloseUpCameraMul=0.5f;
						}
						if(CloseUpCameraMul>4){
						CloseUpCameraMul=4;
						}

						
							// Update camera
							GroundSprite.SetCamera(cameraViewMatrix);
							SkyboxSprite.SetCamera(cameraViewMatrix);
							SkyboxSprite2.SetCamera(cameraViewMatrix);
							SkyboxSprite3.SetCamera(cameraViewMatrix);
							SkyboxSprite4.SetCamera(cameraViewMatrix);
							
							explosionParticles.SetCamera(cameraViewMatrix, cameraShadowProjectionMatrix);
							explosionSmokeParticles.SetCamera(cameraViewMatrix, cameraShadowProjectionMatrix);
							projectileTrailParticles.SetCamera(cameraViewMatrix, cameraShadowProjectionMatrix);
							smokePlumeParticles.SetCamera(cameraViewMatrix, cameraShadowProjectionMatrix);
							fireParticles.SetCamera(cameraViewMatrix, cameraShadowProjectionMatrix);
							tankTreadParticles.SetCamera(cameraViewMatrix, cameraShadowProjectionMatrix);
							orbParticles.SetCamera(cameraViewMatrix, cameraShadowProjectionMatrix);
							yellowParticles.SetCamera(cameraViewMatrix, cameraShadowProjectionMatrix);
							redParticles.SetCamera(cameraViewMatrix, cameraShadowProjectionMatrix);
							grayParticles.SetCamera(cameraViewMatrix, cameraShadowProjectionMatrix);
							foreach (PowerUpSprite p in PowerSprites){
							p.sprite.SetCamera(cameraViewMatrix);
							p.sprite.quadEffect.Projection = cameraShadowProjectionMatrix;
							}
					}else{
						cameraShadowProjectionMatrix = cameraShadowProjectionMatrix1;
					}
						
					
						// This counts dead enemies. Pacifist is set while that count is 0 and is
						// never cleared here.
						int EnemyCounter=0;
					foreach (Enemy e3 in enemies) {
					if(e3.Alive==false){
					EnemyCounter++;
					}
					}
					if (EnemyCounter==0){
					Pacifist=true;
					}
				
				bool DoCheck = false;
				if (playerDead)
					{
					// The outcome of a death is decided 6000 ms after it, plus PlayerDeathDelay
					// when the explosion cinematic was used.
					bool DeathCheck = false;
						if(DoCoolCam==false){
							if (Millisecs> TimeSincePlayerDeath + 6000){
							DeathCheck=true;
							}
						}else{
							if (Millisecs> TimeSincePlayerDeath + 6000 + PlayerDeathDelay){
							DeathCheck=true;
							}
						}
						if (DeathCheck==true){
						CanShowPointer=false;
						//reset all cams
						CoolCam=false;
					cameraPostion = OldCameraPosition;
					cameraLookAt = OldCameraLookAt;
						
							string Ouch ="Ouch!";
							bool DoContinue=true;
							bool again=false;

							// Single player takes a life from the first player and stops. Lives at
							// or below 0 mean game over.
							foreach (Player p in players) {
							if (GAME_TYPE == 1)
							{
								p.Lives--;
								if (p.Lives <= 0)
								{
										Ouch="Game Over!";
										DoContinue=false;
										
								}
								break;
							}
							else if (GAME_TYPE == 2)
							{
									
									// In two-player play, only the player matching Player_Died_ID
									// loses a life. When that player is out and the partner still
									// has lives, Player_Died_ID moves to the partner.
									if (p.PlayerID==Player_Died_ID && again==false) {
									p.Lives--;
											string Name ="";
											
											if (p.PlayerID==1)
											{
												Name = Player1GamerTag;
											}
											else if (p.PlayerID == 2)
											{
												Name = Player2GamerTag;
											}
											if (p.Lives<=0)
											{
											Ouch=Name +" is out of the game!";
											// If the partner has no lives left either, the game is
											// over.
											foreach(Player p2 in players){
											if (p2!=p){
											if (p2.Lives<=0) {
													Ouch="Game over!";
													DoContinue=false;
													break;
												}
											Player_Died_ID=p2.PlayerID;
											p.Alive=false;
											DontResetPosition=true;
											
											// The again flag keeps the partner, who now matches
											// Player_Died_ID, from also losing a life later in
											// this same loop.
											again=true;
											
											break;
											}
											}
											
											}
									}
							}
							}
							// Both Accept and Cancel restart the level, so any dismissal continues
							// the game.
							if (DemoMode==false){
							MessageBoxScreen MessageBox = new MessageBoxScreen(Ouch +"\nA button = Continue", false);
                            if (DoContinue)
                            {
								MessageBox.Accepted += new EventHandler<EventArgs>(RestartLevel);
								MessageBox.Cancelled += new EventHandler<EventArgs>(RestartLevel);
								this.ScreenManager.AddScreen(MessageBox);
                            }
                            else
                            {

								// DoCheck blocks the level-complete check later in this frame once
								// the game has ended.
								DoCheck = true;
								
								UpdateAwards_GameEnd();
								soundBank.PlayCue("Game Over");
									if(Guide.IsTrialMode == false)
									{
									
									//Highscore list stuff
									if (CHEATER==false){
											//new highscore entry code
												DateTime Date;
												// The score table key is the game type digit joined
												// to the level as text. For example, single player
												// at level 3 gives "13".
												if (GAME_TYPE==1){
												HighscoreComponent.Global.SetNewScore(ControllingPlayer, ControllingPlayer, (long)SCORE, "1"+GAME_LEVEL, false, out Date);
												}
												if (GAME_TYPE==2){
												HighscoreComponent.Global.SetNewScore(Player1Index, Player2Index, (long)SCORE, "2"+GAME_LEVEL, true, out Date);
												}
												// The highscore component is updated 10 times in a
												// row before leaving the screen.
												for (int i = 0; i < 10; i++){
												HighscoreComponent.Global.Update(gameTime);
												}
									}
											//wait for the dude, then go to death screen
											Thread.Sleep(300);
											// Sleep blocks the update thread for 300 ms before the
											// high score screen loads.
											LoadingScreen.Load(this.ScreenManager, true, new GameScreen[] { new GameplayScreen(true),new HighScoreScreen(ControllingPlayer, true)});
									}else{
											//go to trial screen
											LoadingScreen.Load(this.ScreenManager, false, new GameScreen[] { new GameplayScreen(true),new MainMenuScreen(true, true)});
									}	
                            }
							}else{
								// In the demo a game over restarts from level 0 through NewLevel,
								// skipping any message box.
								if(DoContinue){
								//do this to start over
								RestartLevel(null, null);	
								}else{
								DoCheck=true;
								GAME_LEVEL=0;
								NewLevel(null, null);	
								}
							}
						}
					}
				
				//do level proceed
				
					bool AlmostDone = false;
					int TempEnemy = 0;
				// Any living enemy keeps the level going. The focused dead enemy's death time is
				// kept for the delay below.
				foreach (Enemy e3 in enemies) {
					if(e3.Alive==true){
					AlmostDone = true;
					}else{
					//find the one
						if (EnemyInFocus==e3.id){
						TempEnemy=e3.TimeSinceDeath;
						}
					}
					}
					// When all enemies are dead but an enemy close-up is due, completion waits
					// until EnemyDeathDelay plus 2000 ms after the focused enemy died.
					if (AlmostDone==false && DoEnemyCoolCam==true){
					if (Millisecs > TempEnemy + EnemyDeathDelay + 2000){
					AlmostDone=false;
					}else{
					AlmostDone=true;
					}
					}

						// This repeats the death timing above. Completion needs that time to have
						// passed since the last player death.
						bool DeathCheck2 = false;
						if(DoCoolCam==false){
							if (Millisecs> TimeSincePlayerDeath + 6000){
							DeathCheck2=true;
							}
						}else{
							if (Millisecs> TimeSincePlayerDeath + 6000 + PlayerDeathDelay){
							DeathCheck2=true;
							}
						}
						// A player still dead, or a game over this frame, blocks completion.
						if (DeathCheck2==true){
						//this will clear this only if the player isnt dead, and no messages have popped up
							if(playerDead==true || DoCheck==true)
							{
							DeathCheck2=false;
							}
						}

                    // the level is over
                    if (AlmostDone==false && DeathCheck2==true)
                    {
						// Finishing the level moves to the next level and adds the remaining Time
						// to the score.
						GAME_LEVEL++;
						SCORE+=Time;


						
						// Warlord adds 300 and Pacifist adds 1000. With both, the text reads
						// "Warlord Bonus: 300" and "Pacifist Bonus: 1000" on two lines.
						String Screen = "No other Bonuses";
							if (Warlord==true){
								SCORE+=300;	
								Screen= "Warlord Bonus: "+300;	
							}
							if (Pacifist==true){
								SCORE+=1000;
								Screen= (Warlord==true ? Screen+"\n" : "")+"Pacifist Bonus: "+1000;	
							}
							UpdateAwards_LevelEnded();
						if(DemoMode==false){
						MessageBoxScreen MessageBox = new MessageBoxScreen("Level complete! " +"\nTime Bonus: "+Time.ToString() + "\n"+Screen+
							"\nPrepare for level " + GAME_LEVEL+"! " +
							"\nA button = Continue", false);
						// Either button on the box starts the next level, and the demo skips the
						// box entirely.
						MessageBox.Accepted += new EventHandler<EventArgs>(NewLevel);
						MessageBox.Cancelled += new EventHandler<EventArgs>(NewLevel);
						soundBank.PlayCue("Applause");
						this.ScreenManager.AddScreen(MessageBox);
						}else{
						NewLevel(null, null);
						}
						
                    }
					
					// The level also ends when no pellet is alive. An empty pellet list leaves
					// this flag true.
					bool AlmostDone2 = true;
					foreach (Pellet b in pellets)
					{
						//if there are any alive pellets, then we're still playin'
						if (b.Alive==true){
							
								AlmostDone2=false;
						}
					}
					
					// the level is over
                    if (AlmostDone2==true)
                    {
					GAME_LEVEL++;
						SCORE+=Time;


						
						String Screen = "No other Bonuses";
							if (Warlord==true){
								SCORE+=300;	
								Screen= "Warlord Bonus: "+300;	
							}
							if (Pacifist==true){
								SCORE+=1000;
								Screen= (Warlord==true ? Screen+"\n" : "")+"Pacifist Bonus: "+1000;	
							}
							UpdateAwards_LevelEnded();
							if (DemoMode==false){
						MessageBoxScreen MessageBox = new MessageBoxScreen("Level complete! " +"\nTime Bonus: "+Time.ToString() + "\n"+Screen+
							"\nPrepare for level " + GAME_LEVEL+"! " +
							"\nA button = Continue", false);
						MessageBox.Accepted += new EventHandler<EventArgs>(NewLevel);
						MessageBox.Cancelled += new EventHandler<EventArgs>(NewLevel);
						soundBank.PlayCue("Applause");
						this.ScreenManager.AddScreen(MessageBox);
							}else{
						NewLevel(null, null);
						}
					}
					
					//clamp camera
					if(CoolCam ||EnemyCoolCam){
						// The height clamp during close-ups is applied after the view matrix is
						// built, so it takes effect on the next frame.
						if (cameraPostion.Y<3){
							cameraPostion.Y=3;
						}
					}
					
					//shadowing performance
					if (prevCameraPosition != cameraPostion){
						shadowComponent.UpdateNow = true;
					}else{
						shadowComponent.UpdateNow = false;
					}
					prevCameraPosition = cameraPostion;
				
				} //close of main update stuff
				
			//network game
			if (GAME_TYPE == 3)
            {	
				// Any exception from the session update is kept as an error message, and the
				// session is disposed and dropped.
				try
				{
					UpdateNetworkSession(gameTime);
				}
				catch (Exception ex)
				{
					errorMessage = ex.Message;
					if (networkSession != null)
					{
						networkSession.Dispose();
					}
					networkSession = null;
				}

				// When the session goes back to the lobby, the lobby screen is loaded, unless this
				// screen is already exiting.
				if (networkSession != null && IsExiting==false && networkSession.SessionState == NetworkSessionState.Lobby)
				{
				//load the new screen
					LoadingScreen.Load(this.ScreenManager, true, null, new GameplayScreen(true), new LobbyScreen(networkSession));
				}

            }//end- network stuff
			else if (WaitingToBuy && !Guide.IsVisible){
					// The purchase prompt is tried only while the guide is hidden. The flag is
					// cleared whether or not the player can buy.
					if (ControllingPlayer.CanBuyGame()){
						WaitingToBuy = false;
						Guide.ShowMarketplace(ControllingPlayer);
					}else{
						WaitingToBuy = false;
					}
			}
			
			debugCounter.EndCounter("update");
			// Tank shards and the block and shard shadow instances are refreshed on every DoUpdate
			// frame, in every game type.
			UpdateTankShards();
				shadowComponent.UpdateBlockInstances(ref blocks);
				shadowComponent.UpdateTankShardInstances(ref tankShardPool);
			}
		}
    }
}
