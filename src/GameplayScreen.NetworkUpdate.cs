/*
 * Runs one frame of a networked game session, draws a minimap overlay, and keeps award counters at
 * level end and game end. UpdateNetworkSession drives the frame. It handles each local gamer's
 * input and pickups through UpdateLocalGamer, sends shots reliably, advances the shared simulation
 * and moves the camera, then splits by role. The host runs enemy AI and bullet kills, sends
 * periodic enemy, powerup, pellet and life data, and decides when a level ends, calling
 * UpdateAwards_LevelEnded before NewLevel; a client only moves enemies. Only after all sending
 * does it call networkSession.Update, read incoming packets and step remote players with their
 * stored directions. DrawMinimap maps world X/Z positions onto a corner square through
 * ProjectToMinimap.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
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
        // Achievements
        private void UpdateAwards()
        {
            // Level awards apply only in GAME_TYPE 1 and go to ControllingPlayer. Each call at or
            // past a threshold requests that award again, so a call at level 20 requests all
            // three.
            if (DemoMode) return;
            PlayerIndex playerToGetAward = ControllingPlayer;
            if (GAME_TYPE == 1)
            {
                if (GAME_LEVEL >= 5) awardComponent.GetAward("Level 5", playerToGetAward, Player1GamerTag, "");
                if (GAME_LEVEL >= 10) awardComponent.GetAward("Level 10", playerToGetAward, Player1GamerTag, "");
                if (GAME_LEVEL >= 20) awardComponent.GetAward("Level 20", playerToGetAward, Player1GamerTag, "");
            }
        }
        /// <summary>
        /// Called from UpdateNetworkSession each time a level completes, after the score bonuses
        /// are added. The counters live in ScreenManager.Options, so they build up across levels.
        /// The empty catch drops any exception, leaving counters already changed in memory unsaved.
        /// </summary>
        private void UpdateAwards_LevelEnded()
        {
            try {
            if (DemoMode) return;
            PlayerIndex playerToGetAward = ControllingPlayer;
            // In GAME_TYPE 2 the awards go to Player1Index instead of ControllingPlayer.
            if (GAME_TYPE == 2) playerToGetAward = Player1Index;
            if (GAME_TYPE == 1 && WEAPONLESS)
            {
                awardComponent.GetAward("Weaponless", playerToGetAward, Player1GamerTag, "");
            }
            if (Pacifist)
            {
                // Counts levels finished with Pacifist set. For example, a stored 4 becomes 5 here
                // and requests "Pacifist"; at 20 or more "Awesome Pacifist" is requested as well.
                int cura = ScreenManager.Options[5]; cura++; ScreenManager.Options[5] = cura;
                if (cura >= 5) awardComponent.GetAward("Pacifist", playerToGetAward, Player1GamerTag, Player2GamerTag);
                if (cura >= 20) awardComponent.GetAward("Awesome Pacifist", playerToGetAward, Player1GamerTag, Player2GamerTag);
            }
            if (Warlord)
            {
                int cura = ScreenManager.Options[6]; cura++; ScreenManager.Options[6] = cura;
                if (cura >= 5) awardComponent.GetAward("Warlord", playerToGetAward, Player1GamerTag, Player2GamerTag);
                if (cura >= 20) awardComponent.GetAward("Awesome Warlord", playerToGetAward, Player1GamerTag, Player2GamerTag);
            }
            // Adds this level's destroyed blocks to the running total. For example, a stored 140
            // plus 12 gives 152, which passes both the 20 and the 150 threshold. The per-level
            // count is cleared next so a later call cannot add it twice.
            int cura4 = ScreenManager.Options[7] + TotalBlocksDestroyedThisLevel; ScreenManager.Options[7] = cura4;
            TotalBlocksDestroyedThisLevel = 0;
            if (cura4 >= 20) awardComponent.GetAward("Naturally Unfriendly", playerToGetAward, Player1GamerTag, Player2GamerTag);
            if (cura4 >= 150) awardComponent.GetAward("Natural Disaster", playerToGetAward, Player1GamerTag, Player2GamerTag);
            // One save after every counter is updated persists all of them together.
            ScreenManager.SaveOptions();
            } catch { }
        }
        /// <summary>
        /// Counts finished GAME_TYPE 2 games and saves at once. From the tenth such game on, every
        /// game end requests "Alliance" for Player1Index.
        /// </summary>
        private void UpdateAwards_GameEnd()
        {
            if (DemoMode) return;
            if (GAME_TYPE == 2)
            {
                int cur = ScreenManager.Options[8]; cur++; ScreenManager.Options[8] = cur; ScreenManager.SaveOptions();
                if (cur >= 10) awardComponent.GetAward("Alliance", Player1Index, Player1GamerTag, Player2GamerTag);
            }
        }

        // Draw Minimap
        private void DrawMinimap(SpriteBatch spriteBatch)
        {
            // The background alpha is 0.75 when Options_Minimap is 0 and not in demo mode,
            // otherwise 0. With 0 the overlay is still drawn, only fully transparent.
            if (Options_Minimap == 0 && !DemoMode)
            {
                Minimap_Alpha = 0.75f;
            }
            else
            {
                Minimap_Alpha = 0;
            }
            Rectangle safeRect = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;
            // The background is a Minimap_size square in the bottom-left corner of the title-safe
            // area, trimmed next. For a size of 200 it moves down 10 pixels and loses 15 in
            // height, leaving a 200 by 185 strip.
            Rectangle rect = new Rectangle(safeRect.X, safeRect.Y + safeRect.Height - Minimap_size, Minimap_size, Minimap_size);
            rect.Y += (int)(Minimap_size * 0.05f); rect.Height -= (int)(Minimap_size * 0.075f);
            spriteBatch.Draw(blank, rect, new Color(Color.CornflowerBlue, Minimap_Alpha));
            // Markers use 0.9 when the minimap is on. Otherwise Minimap_Alpha stays 0 from above
            // and every marker below is invisible.
            if (Options_Minimap == 0 && !DemoMode)
            {
                Minimap_Alpha = 0.9f;
            }
            foreach (Block nextBlock in blocks)
            {
                if (nextBlock.Alive)
                {
                    spriteBatch.Draw(blank, ProjectToMinimap(nextBlock.position, safeRect), new Color(Color.White, Minimap_Alpha));
                }
            }
            // Powerup colours by Type are 1 gray, 2 red, 3 and 4 yellow, anything else white. In
            // UpdateLocalGamer these types add bullets, bullet speed, move speed and a life.
            Color color = Color.White;
            foreach (PowerUp nextP in powerups)
            {
                if (nextP.Alive)
                {
                    color = Color.White;
                    if (nextP.Type == 1) color = Color.Gray;
                    if (nextP.Type == 2) color = Color.Red;
                    if (nextP.Type == 3 || nextP.Type == 4) color = Color.Yellow;
                    spriteBatch.Draw(blank, ProjectToMinimap(nextP.position, safeRect), new Color(color, Minimap_Alpha));
                }
            }
            foreach (Pellet nextP in pellets)
            {
                if (nextP.Alive)
                {
                    spriteBatch.Draw(blank, ProjectToMinimap(nextP.position, safeRect), new Color(Color.DarkGreen, Minimap_Alpha));
                }
            }
            // Players are drawn without an Alive check, so dead players stay on the map.
            foreach (Player nextP in players)
            {
                spriteBatch.Draw(blank, ProjectToMinimap(nextP.position, safeRect), new Color(Color.LightGreen, Minimap_Alpha));
            }
            foreach (Enemy nextE in enemies)
            {
                if (nextE.Alive)
                {
                    spriteBatch.Draw(blank, ProjectToMinimap(nextE.position, safeRect), new Color(Color.DarkRed, Minimap_Alpha));
                }
            }
            foreach (Bullet nextB in bullets)
            {
                if (nextB.Alive)
                {
                    spriteBatch.Draw(blank, ProjectToMinimap(nextB.position, safeRect), new Color(Color.White, Minimap_Alpha));
                }
            }
        }
        /// <summary>
        /// Maps world X and Z to a small screen square and ignores Y. The scale is Minimap_size/100
        /// pixels per world unit, with world origin at the minimap centre. With Minimap_size 200
        /// that is 2 pixels per unit, so world (10, y, -5) lands 20 right of and 10 above the
        /// centre at (safeRect.X + 100, safeRect.Bottom - 100). It is drawn as a 6-pixel square
        /// whose top-left corner sits on that point.
        /// </summary>
        private Rectangle ProjectToMinimap(Vector3 pos, Rectangle safeRect)
        {
            float bSize = Minimap_size * 0.01f;
            Vector2 sPos = new Vector2(pos.X, pos.Z);
            sPos.X *= bSize; sPos.Y *= bSize;
            sPos.X += (safeRect.X + Minimap_size / 2);
            sPos.Y += (safeRect.Y + safeRect.Height - Minimap_size / 2);
            bSize *= 3;
            return new Rectangle((int)sPos.X, (int)sPos.Y, (int)bSize, (int)bSize);
        }

        /// <summary>
        /// Order matters: local input, shots, simulation, camera and host sends all run before
        /// networkSession.Update. Sent data therefore reflects this frame's simulation, while
        /// received packets are applied afterwards, along with stepping remote players.
        /// </summary>
        private void UpdateNetworkSession(GameTime gameTime)
        {
            // Packets
            bool sendPacketThisFrame = false;
            // Throttles full state packets. With framesBetweenPackets 3, the counter reaches 3 on
            // every third call, resets to 0, and that call sends. Shot packets and the per-frame
            // wait-state packets ignore this throttle.
            framesSinceLastSend++;
            if (framesSinceLastSend >= framesBetweenPackets)
            {
                sendPacketThisFrame = true;
                framesSinceLastSend = 0;
            }
            // thisPlayerID ends up as the PlayerID of the last local gamer enumerated. The final
            // loop uses it to skip that player when stepping players from stored directions.
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                Player player = (Player)gamer.Tag;
                thisPlayerID = player.PlayerID;
            }
            // Read input from the local gamer
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                UpdateLocalGamer(gamer, gameTime, sendPacketThisFrame);
            }
            // Process/Send Shot Packets
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                // Each local shot is fired locally first, then announced with Reliable delivery so
                // it is not lost. InOrder state packets may be dropped but are never applied out
                // of order.
                Player player = (Player)gamer.Tag;
                if (player.netJustShotBullet)
                {
                    player.netJustShotBullet = false;
                    ShootBullet(player, false);
                    player.WriteNetworkPacket_Bullet(packetWriter, player.rotation);
                    gamer.SendData(packetWriter, SendDataOptions.Reliable);
                }
            }
            // Network game is already up-to-date at this point.
            UpdatePlayerShadowedModels();
            UpdateBullets();
            UpdatePowerups();
            UpdateEnemyDeaths();
            UpdateEnemyShadowedModels();
            // Camera
            if (!CoolCam && !EnemyCoolCam && !CameraIsReturning && !DemoMode)
            {
                // Camera height and distance derive from the pivot angle i. Up to 45 the camera
                // rises 2 units per degree; beyond 45 the rise slows to 0.5 per degree, and it
                // moves in 1/1.5 unit per degree throughout. Angle 30 gives (0, 60, 75), 90 gives
                // extraAngle 45 and (0, 112.5, 35), and the maximum 120 gives (0, 127.5, 15).
                float i = CameraPivotRotation.Y; float extraAngle_x = 0;
                if (i > 45)
                    extraAngle_x = i - 45;
                cameraPostion = new Vector3(0, (i * 2) - (extraAngle_x * 1.5f), 95 - (i / 1.5f));
                cameraViewMatrix = Matrix.CreateLookAt(cameraPostion, cameraLookAt, Vector3.Up);
                // At game start or in GAME_TYPE 2 all four pads can tilt the camera, so two pads
                // pushing together move it twice as fast; otherwise only ControllingPlayer's pad
                // counts. The view matrix was already built above, so changes show from the next
                // frame.
                if (JustStartedGame || (GAME_TYPE == 2))
                {
                    // Get input from all players
                    for (int i2 = 0; i2 <= 3; i2++)
                    {
                        PlayerIndex player = (PlayerIndex)i2;
                        GamePadState state = GamePad.GetState(player);
                        // Steps are 0.5 per frame while the angle is at most 45 and 1.5 above it.
                        // The branch tests i, the angle from before this frame's input. Clicking
                        // the right stick snaps the angle back to 45.
                        if (i <= 45)
                        {
                            if (state.ThumbSticks.Right.Y > 0.5f)
                            {
                                // Up
                                CameraPivotRotation.Y += 0.5f;
                            }
                            if (state.ThumbSticks.Right.Y < -0.5f)
                            {
                                // Down
                                CameraPivotRotation.Y -= 0.5f;
                            }
                        }
                        else
                        {
                            if (state.ThumbSticks.Right.Y > 0.5f)
                            {
                                // Up
                                CameraPivotRotation.Y += 1.5f;
                            }
                            if (state.ThumbSticks.Right.Y < -0.5f)
                            {
                                // Down
                                CameraPivotRotation.Y -= 1.5f;
                            }
                        }
                        if (state.IsButtonDown(Buttons.RightStick))
                        {
                            CameraPivotRotation.Y = 45f;
                        }
                    }
                }
                else
                {
                    GamePadState gamepadState = GamePad.GetState(ControllingPlayer);
                    if (i <= 45f)
                    {
                        if (gamepadState.ThumbSticks.Right.Y > 0.5f)
                        {
                            // Up
                            CameraPivotRotation.Y += 0.5f;
                        }
                        if (gamepadState.ThumbSticks.Right.Y < -0.5f)
                        {
                            // Down
                            CameraPivotRotation.Y -= 0.5f;
                        }
                    }
                    else
                    {
                        if (gamepadState.ThumbSticks.Right.Y > 0.5f)
                        {
                            // Up
                            CameraPivotRotation.Y += 1.5f;
                        }
                        if (gamepadState.ThumbSticks.Right.Y < -0.5f)
                        {
                            // Down
                            CameraPivotRotation.Y -= 1.5f;
                        }
                    }
                    if (gamepadState.IsButtonDown(Buttons.RightStick))
                    {
                        CameraPivotRotation.Y = 45f;
                    }
                }
                // Clamps to the range 5 to 120 after all pad input. For example, a 1.5 step from
                // 119.5 reaches 121 and is pulled back to 120.
                if (CameraPivotRotation.Y < 5)
                {
                    CameraPivotRotation.Y = 5;
                }
                if (CameraPivotRotation.Y > 120)
                {
                    CameraPivotRotation.Y = 120;
                }
            }
            else
            {
                // CoolCam (a "too awesome to ignore" interactive camera)
                if (CoolCam)
                {
                    // Each player in turn steps the camera one CameraMoveSpeed per axis toward its
                    // position plus CoolCameraOffset and sets the look-at. With several players,
                    // the last one enumerated decides the final view. Moving stops once two
                    // radius-2 spheres touch, i.e. within 4 units. Fixed per-axis steps make the
                    // path diagonal rather than a straight line.
                    foreach (Player nextP in players)
                    {
                        Vector3 coolCameraPosition = nextP.position + CoolCameraOffset;
                        BoundingSphere bs = new BoundingSphere(coolCameraPosition, 2f);
                        BoundingSphere bs2 = new BoundingSphere(cameraPostion, 2f);
                        if (!bs.Intersects(bs2))
                        {
                            float ms = CameraMoveSpeed;
                            if (cameraPostion.X < coolCameraPosition.X) { cameraPostion.X += ms; }
                            if (cameraPostion.X > coolCameraPosition.X) { cameraPostion.X -= ms; }
                            if (cameraPostion.Z > coolCameraPosition.Z) { cameraPostion.Z -= ms; }
                            if (cameraPostion.Z < coolCameraPosition.Z) { cameraPostion.Z += ms; }
                            if (cameraPostion.Y < coolCameraPosition.Y) { cameraPostion.Y += ms; }
                            if (cameraPostion.Y > coolCameraPosition.Y) { cameraPostion.Y -= ms; }
                        }
                        cameraLookAt = nextP.position;
                        cameraViewMatrix = Matrix.CreateLookAt(cameraPostion, cameraLookAt, Vector3.Up);
                    }
                }
                if (EnemyCoolCam)
                {
                    foreach (Enemy nextP in enemies)
                    {
                        // Follows only the enemy whose id equals EnemyInFocus and which has not
                        // released the camera, using the same stepping and 4-unit stop as the
                        // player cool cam.
                        if (EnemyInFocus == nextP.id && !nextP.HasReleasedCamera)
                        {
                            Vector3 coolCameraPosition = nextP.position + CoolCameraOffset;
                            BoundingSphere bs = new BoundingSphere(coolCameraPosition, 2f);
                            BoundingSphere bs2 = new BoundingSphere(cameraPostion, 2f);
                            if (!bs.Intersects(bs2))
                            {
                                float ms = CameraMoveSpeed;
                                if (cameraPostion.X < coolCameraPosition.X) { cameraPostion.X += ms; }
                                if (cameraPostion.X > coolCameraPosition.X) { cameraPostion.X -= ms; }
                                if (cameraPostion.Z > coolCameraPosition.Z) { cameraPostion.Z -= ms; }
                                if (cameraPostion.Z < coolCameraPosition.Z) { cameraPostion.Z += ms; }
                                if (cameraPostion.Y < coolCameraPosition.Y) { cameraPostion.Y += ms; }
                                if (cameraPostion.Y > coolCameraPosition.Y) { cameraPostion.Y -= ms; }
                            }
                            cameraLookAt = nextP.position;
                            cameraViewMatrix = Matrix.CreateLookAt(cameraPostion, cameraLookAt, Vector3.Up);
                        }
                    }
                }
                // Flies back toward OldCameraPosition while still watching the focused enemy.
                // Within 4 units it clears Waiting, CameraIsReturning and EnemyCoolCam, restores
                // OldCameraLookAt and sets CanReleaseWait, which ends the pause.
                if (CameraIsReturning)
                {
                    Vector3 coolCameraPosition = OldCameraPosition;
                    BoundingSphere bs = new BoundingSphere(coolCameraPosition, 2f);
                    BoundingSphere bs2 = new BoundingSphere(cameraPostion, 2f);
                    if (!bs.Intersects(bs2))
                    {
                        float ms = CameraMoveSpeed;
                        if (cameraPostion.X < coolCameraPosition.X) { cameraPostion.X += ms; }
                        if (cameraPostion.X > coolCameraPosition.X) { cameraPostion.X -= ms; }
                        if (cameraPostion.Z > coolCameraPosition.Z) { cameraPostion.Z -= ms; }
                        if (cameraPostion.Z < coolCameraPosition.Z) { cameraPostion.Z += ms; }
                        if (cameraPostion.Y < coolCameraPosition.Y) { cameraPostion.Y += ms; }
                        if (cameraPostion.Y > coolCameraPosition.Y) { cameraPostion.Y -= ms; }
                        foreach (Enemy nextP in enemies)
                        {
                            if (nextP.id == EnemyInFocus)
                            {
                                cameraLookAt = nextP.position;
                            }
                        }
                    }
                    else
                    {
                        Waiting = false;
                        CameraIsReturning = false;
                        EnemyCoolCam = false;
                        cameraLookAt = OldCameraLookAt;
                        CanReleaseWait = true;
                    }
                    cameraViewMatrix = Matrix.CreateLookAt(cameraPostion, cameraLookAt, Vector3.Up);
                }
                
            }
            // The ground and all four skybox sprites get the view matrix after every camera
            // branch, so they always use this frame's camera.
            GroundSprite.SetCamera(cameraViewMatrix);
            SkyboxSprite.SetCamera(cameraViewMatrix);
            SkyboxSprite2.SetCamera(cameraViewMatrix);
            SkyboxSprite3.SetCamera(cameraViewMatrix);
            SkyboxSprite4.SetCamera(cameraViewMatrix);

            if (IsHost)
            {
                // Send data
                if(sendPacketThisFrame)
                {
                    foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                    {
                        // Powerup and pellet snapshots go out in every periodic packet until these
                        // flags are set; enemy data is always included.
                        if (!ClientRecievedPowerups)
                        {
                            WriteNetworkPacket_Powerups();
                        }
                        if (!ClientRecievedPellets)
                        {
                            WriteNetworkPacket_Pellets();
                        }
                        WriteNetworkPacket_Enemies();
                        gamer.SendData(packetWriter, SendDataOptions.InOrder);
                        // Player data goes in its own packet 45
                        packetWriter.Write((int)RecieveMode.SOMEONE_DIED);
                        // The second packet holds the header followed by one PlayerID and Lives
                        // pair per player; two players give the header plus four ints.
                        foreach (Player player in players) // add player data for Host->Client message
                        {
                            packetWriter.Write(player.PlayerID);
                            packetWriter.Write(player.Lives);
                        }
                        gamer.SendData(packetWriter, SendDataOptions.InOrder);
                    }
                }
                // Update Enemies
                if (!Waiting)
                {
                    // Enemy AI and bullet kills run only on the host and only while not Waiting,
                    // so both pause during camera sequences.
                    UpdateEnemyAI(gameTime);
                    UpdatePlayersDyingFromBullets(gameTime);
                }
                // Check for Pacifist achievement
                if (ClientRecievedPellets && ClientRecievedPowerups)
                {
                    // Pacifist becomes true on any frame with no dead enemy; nothing in this
                    // method sets it back to false.
                    int deadEnemies = 0;
                    foreach (Enemy nextE in enemies)
                    {
                        if (!nextE.Alive) deadEnemies++;
                    }
                    if (deadEnemies == 0) Pacifist = true;
                }
                // Update Enemy Cool Cam Status
                if (ClientRecievedPellets && ClientRecievedPowerups)
                {
                    // isliving is true while any enemy lives. deathtime is the focused enemy's
                    // TimeSinceDeath, or 0 if the focused enemy is not among the dead.
                    bool isliving = false;
                    int deathtime = 0;
                    foreach (Enemy nextE in enemies)
                    {
                        if (nextE.Alive) isliving = true;
                        else
                        {
                            if (EnemyInFocus == nextE.id) deathtime = nextE.TimeSinceDeath;
                        }
                    }
                    if (!isliving && DoEnemyCoolCam)
                    {
                        // With DoEnemyCoolCam, the level still counts as running until the focused
                        // enemy's death time plus EnemyDeathDelay plus 2000 ms. A death at 10000
                        // with a 3000 delay ends it only once Millisecs passes 15000.
                        if (Millisecs > (deathtime + EnemyDeathDelay/* +ending cool cam delay*/ +2000))
                        {
                            isliving = false;
                        }
                        else
                        {
                            isliving = true;
                        }
                    }
                    // A camera return needs 6000 ms since TimeSincePlayerDeath, plus
                    // PlayerDeathDelay when DoCoolCam is set; a death at 20000 with a 2000 delay
                    // waits until 28000. Both this and all enemies being dead must hold, so a
                    // recent player death delays the level end.
                    bool doCameraReturn = false;
                    if (!DoCoolCam)
                    {
                        if (Millisecs > (TimeSincePlayerDeath + 6000)) { doCameraReturn = true; }
                    }
                    else
                    {
                        int TimeDuringDelay = PlayerDeathDelay;
                        if (Millisecs > (TimeSincePlayerDeath + 6000 + TimeDuringDelay)) { doCameraReturn = true; }
                    }
                    if (!isliving)
                    {
                        if (doCameraReturn)
                        {
                            // Level end increments the level and adds the remaining Time as a
                            // bonus. Warlord adds 300 and Pacifist adds 1000; with both, the text
                            // reads "Warlord Bonus: 300\nPacifist Bonus: 1000" and 1300 is added.
                            // Awards are recorded before NewLevel runs.
                            GAME_LEVEL++;
                            SCORE += Time;
                            String bonus = "No other Bonuses";
                            if (Warlord) { SCORE += 300; bonus = "Warlord Bonus: " + 300; }
                            if (Pacifist) { SCORE += 1000; bonus = (Warlord ? bonus + "\n" : "") + "Pacifist Bonus: " + 1000; }
                            UpdateAwards_LevelEnded();
                            if (!DemoMode)
                            {
                                MessageBoxScreen mbs = new MessageBoxScreen("Level complete! \nTime Bonus: " + Time + "\n" + bonus + "\nPrepare for level " + GAME_LEVEL + "!", false, true);
                                // Time is copied before NewLevel, so the text sent to the client
                                // shows the same time bonus as the local box even if NewLevel
                                // changes Time. Demo mode skips the box, sound and packet and only
                                // starts the next level.
                                int time = Time;
                                NewLevel(null, null);
                                soundBank.PlayCue("Applause");
                                ScreenManager.AddScreen(mbs);
                                WriteNetworkPacket_NewLevel("Level complete! \nTime Bonus: " + time + "\n" + bonus + "\nPrepare for level " + GAME_LEVEL + "!");
                            }
                            else NewLevel(null, null);
                        }
                    }
                    // Collecting every pellet also ends the level, with the same scoring and
                    // messages, whatever the enemy and camera timers say.
                    bool noPelletsLeft = true;
                    foreach (Pellet nextP in pellets)
                    {
                        if (nextP.Alive) noPelletsLeft = false;
                    }
                    if (noPelletsLeft)
                    {
                        GAME_LEVEL++;
                        SCORE += Time;
                        String bonus = "No other Bonuses";
                        if (Warlord) { SCORE += 300; bonus = "Warlord Bonus: " + 300; }
                        if (Pacifist) { SCORE += 1000; bonus = (Warlord ? bonus + "\n" : "") + "Pacifist Bonus: " + 1000; }
                        UpdateAwards_LevelEnded();
                        if (!DemoMode)
                        {
                            MessageBoxScreen mbs = new MessageBoxScreen("Level complete! \nTime Bonus: " + Time + "\n" + bonus + "\nPrepare for level " + GAME_LEVEL + "!", false, true);
                            int time = Time;
                            NewLevel(null, null);
                            soundBank.PlayCue("Applause");
                            ScreenManager.AddScreen(mbs);
                            WriteNetworkPacket_NewLevel("Level complete! \nTime Bonus: " + time + "\n" + bonus + "\nPrepare for level " + GAME_LEVEL + "!");
                        }
                        else NewLevel(null, null);
                    }
                }
            }
            else
            {
                if (!Waiting)
                {
                    // A client only advances enemy movement here; enemy AI, bullet kills and level
                    // completion run in the host branch above.
                    UpdateEnemyMovement(gameTime);
                }
            }

            // Read any incoming network packets.
            networkSession.Update();

            // The reads below need a live session, so the method returns if it is null after
            // Update.
            if (networkSession == null) return;
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                ReadIncomingPackets(gamer, gameTime);
            }
            // We don't want the host's local session handling its own packets (since it already ran them at send time)
            foreach (Player nextP in players)
            {
                // Players other than thisPlayerID are stepped with their stored nextDir and with
                // shoot and move set to false; the local player was already updated in
                // UpdateLocalGamer. Death handling runs for every player.
                if (nextP.PlayerID != thisPlayerID)
                {
                    nextP.UpdateLocal(nextP.nextDir, false, false, CanReleaseWait, Waiting, Speed_Multiple, pivots, blocks);
                }
                UpdatePlayerDeath(nextP);
            }
        }

        /// <summary>
        /// Runs on the host only. Any live non-player bullet within 2 units of a living player
        /// kills it; the death packet is written before PlayerDeath applies the death locally.
        /// </summary>
        private void UpdatePlayersDyingFromBullets(GameTime gameTime)
        {
            foreach (Player nextP in players)
            {
                if (nextP.Alive)
                {
                    foreach (Bullet nextB in bullets)
                    {
                        if (nextB.Alive)
                        {
                            // Hostile to us?
                            if (!nextB.FromPlayer)
                            {
                                if (Vector3.Distance(nextB.position, nextP.position) < 2.0f)
                                {
                                    WriteNetworkPacket_PlayerDeath(nextP.PlayerID);
                                    PlayerDeath(nextP.PlayerID, gameTime);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Per-frame work for one local gamer. It reads the pad of the signed-in gamer's
        /// PlayerIndex, then moves the player, collects pickups, spawns death effects and sends
        /// packets. The wait state is sent every frame; full state only on throttled frames.
        /// </summary>
        private void UpdateLocalGamer(LocalNetworkGamer gamer, GameTime gameTime, bool sendPacketThisFrame)
        {
            Player player = (Player)gamer.Tag;
            // Update Input and send
            PlayerIndex playerIndex = gamer.SignedInGamer.PlayerIndex;
            GamePadState playerGamePadState = GamePad.GetState(playerIndex);
            // Read the inputs for this player, and build a Direction to pass in:
            Direction nextDir = ReadInput_GetDirection(playerGamePadState, player.nextDir);
            //Shooting
            bool willShoot = ReadInput_GetShoot(playerGamePadState, player.PlayerID);
            // Did this local gamer Move?
            bool iMoved = ReadInput_DidIMove(playerGamePadState, player.PlayerID);
            // Gift life for 2P co-op games
            if (playerGamePadState.IsButtonDown(Buttons.X) && prevGamePadState[player.PlayerID].IsButtonUp(Buttons.X) && player.Lives > 1 && OtherNetPlayerAlive(player.PlayerID))
            {
                // The gift fires on the press edge (X down now, up last frame) and needs more than
                // one life, so the giver keeps at least one. With 3 lives the giver drops to 2 and
                // every other player gains 1.
                player.Lives--;
                foreach (Player nextP in players)
                {
                    if (nextP.PlayerID != player.PlayerID) nextP.Lives++;
                }
                WriteNetworkPacket_GiftLife(player.PlayerID);
            }
            // Stored after the gift check, indexed by PlayerID, so next frame's edge test compares
            // against this frame.
            prevGamePadState[player.PlayerID] = playerGamePadState;
            // Update the local player with the input encoded by nextDir
            Waiting = player.UpdateLocal(nextDir, willShoot, iMoved, CanReleaseWait, Waiting, Speed_Multiple, pivots, blocks);
            player.WriteNetworkPacket_WaitState(Waiting, packetWriter);
            gamer.SendData(packetWriter, SendDataOptions.InOrder);
            // Take Powerups
            foreach (PowerUp nextP in powerups)
            {
                if (nextP.Alive)
                {
                    // Pickup radius is 3.5 units. Any powerup clears WEAPONLESS, adds 25 score,
                    // removes its shadow model and sends a packet. A Type outside 1 to 4 is still
                    // consumed but gives no bonus.
                    if (Vector3.Distance(nextP.position, player.position) < 3.5f)
                    {
                        WEAPONLESS = false;
                        nextP.Alive = false;
                        switch (nextP.Type)
                        {
                            case 1:
                                player.MaxBullets++;
                                soundBank.PlayCue("Pickup_MoreBullets");
                                CreatePowerUpSprite(player.position, 1);
                                break;
                            case 2:
                                player.BulletSpeed++;
                                soundBank.PlayCue("Pickup_FastBullet");
                                CreatePowerUpSprite(player.position, 2);
                                break;
                            case 3:
                                player.MoveSpeed++;
                                soundBank.PlayCue("Pickup_Speed");
                                CreatePowerUpSprite(player.position, 3);
                                break;
                            case 4:
                                player.Lives++;
                                soundBank.PlayCue("Pickup_ExtraLife");
                                CreatePowerUpSprite(player.position, 4);
                                break;
                                default: break;
                        }
                        shadowComponent.RemoveModel(nextP.ID, shadowedModels);
                        SCORE += 25;
                        WriteNetworkPacket_GotPowerup(nextP.position, nextP.Type);
                    }
                }
            }
            // Take Pellets
            foreach (Pellet nextP in pellets)
            {
                if (nextP.Alive)
                {
                    // Pellets are collected within 3.0 units. Any pellet clears Warlord and bursts
                    // 10 orb particles at its position.
                    if (Vector3.Distance(nextP.position, player.position) < 3.0f)
                    {
                        SCORE += 25;
                        nextP.Alive = false;
                        Warlord = false;
                        soundBank.PlayCue("Pickup_Pellet");
                        shadowComponent.RemoveModel(nextP.ID, shadowedModels);
                        for (int i = 0; i < 10; i++)
                        {
                            orbParticles.AddParticle(nextP.position, Vector3.Zero);
                        }
                        WriteNetworkPacket_GotPellet(nextP.position);
                    }
                }
            }
            // Smoke and Fire
            if (!player.Alive)
            {
                // While the player is dead, a smoke counter past 5 is held at 5, so smoke then
                // emits every frame. A fire counter past 3 resets to 0, so starting from 0 fire
                // emits every fourth frame.
                player.SmokeCounter++;
                if (player.SmokeCounter > 5)
                {
                    player.SmokeCounter = 5;
                    smokePlumeParticles.AddParticle(player.position, new Vector3(0, 1, 0));
                }
                player.FireCounter++;
                if (player.FireCounter > 3)
                {
                    player.FireCounter = 0;
                    fireParticles.AddParticle(player.position, new Vector3(0, 0.25f, 0));
                }
            }
            // Send the packet
            if (sendPacketThisFrame)
            {
                // Full player state goes out only on frames picked by the frame throttle.
                player.WriteNetworkPacket(packetWriter, gameTime);
                gamer.SendData(packetWriter, SendDataOptions.InOrder);
            }
        }
    }

}
