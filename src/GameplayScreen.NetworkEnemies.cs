/*
 * Runs the per-frame enemy simulation for a networked tank game and serialises enemy state for
 * sending. UpdateEnemyAI moves each live enemy and chooses its turns at pivots. It reverses
 * enemies at walls and when two enemies meet, decides when they fire, resolves hits between the
 * local player and enemies, and starts each enemy's death, either an immediate explosion or a
 * slow-motion camera. UpdateEnemyMovement runs the same movement, hit and death code but takes
 * each enemy's direction as given instead of deciding it. Both methods share the enemy list, the
 * Millisecs clock, the score and the camera fields, and they report deaths through the
 * WriteNetworkPacket_ calls. The input helpers turn a gamepad state into a direction, a shot
 * request or a move flag.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace GameStateManagement
{
    partial class GameplayScreen : GameScreen
    {
        #region SERVER FUNCTIONS

        /// <summary>
        /// Emits burning-wreck particles for a dead player: smoke on every 6th call, since the
        /// counter must exceed 5, and fire on every 4th. It must be called once per frame for the
        /// rate to hold, and it does nothing while the player is alive.
        /// </summary>
        private void UpdatePlayerDeath(Player p)
        {
            if (p.Alive == false)
            {
                p.SmokeCounter++;
                if (p.SmokeCounter > 5)
                {
                    p.SmokeCounter = 0;
                    smokePlumeParticles.AddParticle(p.position, new Vector3(0, 1, 0));
                }

                p.FireCounter++;
                if (p.FireCounter > 3)
                {
                    p.FireCounter = 0;
                    fireParticles.AddParticle(p.position, new Vector3(0, .25f, 0));
                }
            }
        }

        /// <summary>
        /// Steps every enemy once. Live enemies go through movement, steering, collisions, shooting
        /// and hit tests in that order, and IDie and DeathType collect the outcome for the death
        /// block at the end. Dead enemies only emit fire and smoke according to the camera mode.
        /// </summary>
        private void UpdateEnemyAI(GameTime gameTime)
        {
            foreach (Enemy e in enemies)
            {
                if (e.Alive == true)
                {
                    // DeathType 1 means the enemy touched the local player, 2 means a local
                    // player's bullet hit it, and 0 means only NeedsToDie was set.
                    bool IDie = false;
                    int DeathType = 0;

                    #region Enemy Movement (Same on both ends)

                    float EnemySpeed = .1f;

                    // SpeedLevel 1, 2 and 3 give 0.1, 0.15 and 0.2 units per update, and any other
                    // value keeps the 0.1 default.
                    switch (e.SpeedLevel)
                    {
                        case 1: EnemySpeed = 1 * .1f; break;
                        case 2: EnemySpeed = 1.5f * .1f; break;
                        case 3: EnemySpeed = 2 * .1f; break;
                    }

                    // Example: SpeedLevel 2 with Speed_Multiple_Enemy 2 gives 0.15 × 2 = 0.3 units
                    // per frame along the facing axis.
                    EnemySpeed *= Speed_Multiple_Enemy;

                    // Up and Down move along Z (+ and −), Left and Right along X (− and +); Y is
                    // never changed, so enemies stay on the ground plane.
                    switch (e.curDir)
                    {
                        case Direction.Up: e.position += new Vector3(0, 0, EnemySpeed); break;
                        case Direction.Down: e.position += new Vector3(0, 0, -EnemySpeed); break;
                        case Direction.Left: e.position += new Vector3(-EnemySpeed, 0, 0); break;
                        case Direction.Right: e.position += new Vector3(EnemySpeed, 0, 0); break;
                    }

                    // Drops a tread mark once the per-enemy counter exceeds DustCounterAmount, so
                    // marks appear every DustCounterAmount + 1 frames.
                    e.DustCounter++;
                    if (e.DustCounter > DustCounterAmount)
                    {
                        e.DustCounter = 0;
                        tankTreadParticles.AddParticle(e.position, Vector3.Zero);
                    }

                    #endregion

                    #region Try to Get To Turning Spot (Server Only)

                    // Once the enemy has passed enough pivots it picks a new target direction and
                    // a fresh pivot budget of 1 to 14, since the upper bound of random.Next is
                    // exclusive. The direction is only queued in nextDir; the actual turn waits
                    // for a pivot that allows it.
                    if (e.PivotsPast >= e.PivotsToDirChange)
                    {
                        e.PivotsPast = 0;
                        e.PivotsToDirChange = random.Next(1, 15);

                        // NewEnemyDirection receives the reverse of the current heading rather
                        // than the heading itself.
                        e.nextDir = NewEnemyDirection(getEnemyReverseDir(e.curDir));
                    }

                    #endregion

                    #region Turn From Pivot (Server Only)

                    // Pivots are grid points where turns may happen. An enemy counts as on one
                    // while within 0.09 units, and PivotsPast goes up on every frame that test
                    // passes.
                    foreach (Pivot p in pivots)
                    {
                        if (Vector3.Distance(p.position, e.position) < 0.09f)
                        {
                            e.PivotsPast++;

                            // Pivots only matter for turning when a different direction is queued;
                            // otherwise the enemy just counts the pivot and drives on.
                            if (e.nextDir != e.curDir)
                            {
                                bool canTurn = false;

                                // The pivot's kind character selects which turns it permits. Each
                                // branch lists the kind characters that allow a turn into nextDir,
                                // and a kind not listed for that direction leaves the enemy on its
                                // current heading.
                                string chrString = p.chrKind.ToString();

                                if (e.nextDir == Direction.Left)
                                {
                                    if (chrString == "5" || chrString == "9" || chrString == "8" || chrString == "7" || chrString == "2" || chrString == "4" || chrString == "l")
                                        canTurn = true;
                                }

                                else if (e.nextDir == Direction.Right)
                                {
                                    if (chrString == "5" || chrString == "9" || chrString == "8" || chrString == "6" || chrString == "1" || chrString == "3" || chrString == "l")
                                        canTurn = true;
                                }

                                else if (e.nextDir == Direction.Up)
                                {
                                    if (chrString == "5" || chrString == "9" || chrString == "3" || chrString == "4" || chrString == "6" || chrString == "7" || chrString == "u")
                                        canTurn = true;
                                }

                                else if (e.nextDir == Direction.Down)
                                {
                                    if (chrString == "5" || chrString == "6" || chrString == "7" || chrString == "8" || chrString == "1" || chrString == "2" || chrString == "u")
                                        canTurn = true;
                                }


                                // On a turn the enemy snaps exactly onto the pivot, so movement
                                // along the new axis starts on the grid line and the small
                                // positional drift from the 0.09 tolerance does not build up.
                                if (canTurn)
                                {
                                    e.curDir = e.nextDir;
                                    e.position = p.position;

                                    // The X component of rotation holds the heading angle: Up
                                    // 360°, Right 90°, Down 180°, Left 270°. UpdateEnemyMovement
                                    // uses the same table.
                                    switch (e.curDir)
                                    {
                                        case Direction.Up: e.rotation = new Vector3(MathHelper.ToRadians(360), 0, 0); break;
                                        case Direction.Down: e.rotation = new Vector3(MathHelper.ToRadians(180), 0, 0); break;
                                        case Direction.Left: e.rotation = new Vector3(MathHelper.ToRadians(270), 0, 0); break;
                                        case Direction.Right: e.rotation = new Vector3(MathHelper.ToRadians(90), 0, 0); break;
                                    }
                                }
                            }
                        }
                    }

                    #endregion

                    #region Collide With Wall (Server Only)

                    // Any block centre within 2.5 units flips the heading at once. Two nearby
                    // blocks in the same frame flip it twice, which leaves the heading unchanged.
                    foreach (Block b in blocks)
                    {
                        if (Vector3.Distance(b.position, e.position) < 2.5f)
                        {
                            switch (e.curDir)
                            {
                                case Direction.Up: e.curDir = Direction.Down; break;
                                case Direction.Down: e.curDir = Direction.Up; break;
                                case Direction.Left: e.curDir = Direction.Right; break;
                                case Direction.Right: e.curDir = Direction.Left; break;

                            }

                            // Setting nextDir to the new heading stops a queued turn from undoing
                            // the reversal. Zeroing PivotsToDirChange makes the check above pick a
                            // new direction on the next frame, because PivotsPast >= 0 always
                            // holds.
                            e.nextDir = e.curDir;
                            e.PivotsToDirChange = 0;
                        }
                    }

                    #endregion

                    #region Collide With Enemy (Server + Client)
                    // The id comparison makes each pair of enemies resolve once per frame: pair
                    // (a, b) with a.id < b.id is handled only while e is a, and an enemy never
                    // pairs with itself.
                    foreach (Enemy ei in enemies)
                    {
                        if (ei.Alive == true)
                            if (ei.id > e.id)
                            {
                                // Enemies closer than 2 units both reverse and get a new pivot
                                // budget of 0 to 5. A budget of 0 makes them choose a new
                                // direction on the very next frame.
                                if (Vector3.Distance(ei.position, e.position) < 2f)
                                {
                                    ei.curDir = ReverseDir(ei.curDir);
                                    ei.nextDir = ei.curDir;
                                    ei.PivotsPast = 0;

                                    e.curDir = ReverseDir(e.curDir);
                                    e.nextDir = e.curDir;
                                    e.PivotsPast = 0;
                                    e.PivotsToDirChange = random.Next(0, 6);

                                    ei.PivotsToDirChange = random.Next(0, 6);
                                }
                            }
                    }

                    #endregion

                    #region Enemy Shoot Bullets (Server Side)

                    // The line-of-sight check runs only once its randomised delay has elapsed;
                    // each check reschedules the next one 1000 to 1999 Millisecs later.
                    if (Millisecs > e.TimeSinceShootCheck + e.ShootCheckDelay)
                    {
                        e.TimeSinceShootCheck = Millisecs;
                        e.ShootCheckDelay = random.Next(1000, 2000);

                        Vector3 checkEnemyPos = e.position;
                        Vector3 checkEnemyDir = Vector3.Zero;

                        // The probe advances 5 units per step for 100 steps, so it samples points
                        // 5, 10, …, 500 units ahead along the facing axis and nothing behind or to
                        // the sides.
                        float hellabullettspeed = 5;
                        switch (e.curDir)
                        {
                            case Direction.Up: checkEnemyDir += new Vector3(0, 0, hellabullettspeed); break;
                            case Direction.Down: checkEnemyDir += new Vector3(0, 0, -hellabullettspeed); break;
                            case Direction.Left: checkEnemyDir += new Vector3(-hellabullettspeed, 0, 0); break;
                            case Direction.Right: checkEnemyDir += new Vector3(hellabullettspeed, 0, 0); break;
                        }

                        // A 2-radius sphere on each player tested against a 6-radius sphere on
                        // each probe point means a player is seen when within 8 units of any
                        // sample point. Example: a player 3 units to the side of the line and 40
                        // units ahead is within 8 of the sample at 40 and counts as seen.
                        BoundingSphere enemyFieldOfView = new BoundingSphere();

                        enemyFieldOfView.Radius = 2f;

                        bool canShoot = false;

                        // The loop does not stop at the first sighting; canShoot only ever goes
                        // from false to true, so all 100 samples are always tested against every
                        // player.
                        for (int i = 0; i < 100; i++)
                        {
                            checkEnemyPos += checkEnemyDir;

                            BoundingSphere bulletSphere = new BoundingSphere(checkEnemyPos, 6f);

                            foreach (Player p in players)
                            {
                                enemyFieldOfView.Center = p.position;

                                if (enemyFieldOfView.Intersects(bulletSphere))
                                {
                                    canShoot = true;
                                }
                            }
                        }


                        // HasJustSeenPlayer makes firing edge-triggered: a shot is considered only
                        // on the first check that sees a player after one that did not. An enemy
                        // that keeps a player in view fires at most once until a check loses
                        // sight.
                        if (canShoot)
                        {
                            if (e.HasJustSeenPlayer == false)
                            {
                                e.HasJustSeenPlayer = true;

                                // Even on a fresh sighting, ShouldIShoot with the enemy's
                                // bulletFrequency decides whether to fire, and shots are at least
                                // 1000 Millisecs apart.
                                if (ShouldIShoot(e.bulletFrequency))
                                {
                                    if (Millisecs > e.TimeSinceLastShot + 1000)
                                    {
                                        e.TimeSinceLastShot = Millisecs;
                                        float bulletspeed = 0;
                                        switch (e.BulletSpeed)
                                        {
                                            case 1: bulletspeed = .03f; break;
                                            case 2: bulletspeed = .06f; break;
                                            case 3: bulletspeed = .1f; break;
                                        }
                                        // The bullet's final speed is 1.5 times this enemy's
                                        // current movement speed. Example: 0.15 units per frame
                                        // gives 0.225.
                                        bulletspeed = EnemySpeed * 1.5f;

                                        Vector3 bulletDir = Vector3.Zero;
                                        switch (e.curDir)
                                        {
                                            case Direction.Left: bulletDir.X = -bulletspeed; break;
                                            case Direction.Right: bulletDir.X = bulletspeed; break;
                                            case Direction.Up: bulletDir.Z = bulletspeed; break;
                                            case Direction.Down: bulletDir.Z = -bulletspeed; break;
                                        }
                                        // The bullet is spawned locally first, then announced with
                                        // the same position, direction and rotation so the other
                                        // side can create a matching bullet.
                                        CreateBullet(e.position, bulletDir, e.rotation, false, -1);

                                        WriteNetworkPacket_EnemyShotBullet(e.position, bulletDir, e.rotation);

                                        soundBank.PlayCue("shoot2");
                                    }
                                }

                            }

                        }
                        else
                        {
                            e.HasJustSeenPlayer = false;
                        }
                    }

                    #endregion

                    #region Enemy Shoot Player

                    // Only the local player is tested, so each machine detects contact deaths for
                    // its own player and reports them with a packet. Invincible players are
                    // skipped.
                    foreach (Player p in players)
                    {
                        if (p.Alive == true)
                            if (p.PlayerID == thisPlayerID)
                                if (p.Invincible == false)
                                    if (Vector3.Distance(p.position, e.position) < 2f)
                                    {
                                        WriteNetworkPacket_PlayerDeath(p.PlayerID);
                                        PlayerDeath(p.PlayerID, gameTime);
                                        IDie = true;
                                        // The enemy is marked to die as well, but with DeathType 1
                                        // the death block only acts when DoCoolCam is false.
                                        DeathType = 1;
                                    }
                    }

                    #endregion

                    #region Player Shoot Enemy (Server)

                    // Only live bullets fired by the local player count, so each machine scores
                    // its own hits and does not count another player's bullets twice.
                    foreach (Bullet b in bullets)
                    {
                        if (b.Alive == true)
                            if (b.FromPlayer == true)
                                if (b.PlayerID == thisPlayerID)
                                    if (Vector3.Distance(b.position, e.position) < 2f)
                                    {
                                        // The bullet is killed and its shadow model removed at
                                        // once so it cannot hit another enemy later in this frame.
                                        b.Alive = false;
                                        shadowComponent.RemoveModel(b.ID, shadowedModels);

                                        IDie = true;
                                        DeathType = 2;

                                        // The score rises by 50 for every qualifying bullet, so
                                        // two bullets landing on the same enemy in one frame add
                                        // 100.
                                        SCORE += 50;

                                        // Hands one shot back to the local player by lowering
                                        // BulletsUsed. The break stops after the first matching
                                        // player.
                                        foreach (Player p in players)
                                        {
                                            if (p.PlayerID == b.PlayerID)
                                                if (thisPlayerID == p.PlayerID)
                                                {
                                                    p.BulletsUsed--;

                                                    break;
                                                }
                                        }

                                        // The bullet-kill path reports the explosion here, which
                                        // is why the plain explosion further down skips its own
                                        // packet when DeathType is 2.
                                        WriteNetworkPacket_EnemyBlewUp(e.id, e.position);
                                    }
                    }

                    #endregion

                    // NeedsToDie forces death with DeathType left at 0. When DoCoolCam is true,
                    // that case does not pass the explode test below, so the enemy stays alive
                    // this frame.
                    if (e.NeedsToDie == true)
                        IDie = true;

                    #region Enemy Death (Server Side Only)
                    // Enemy Death
                    if (IDie)
                    {
                        // With DoCoolCam on, only bullet kills (DeathType 2) are carried out here;
                        // contact kills leave the enemy alive.
                        bool explode = false;
                        if (DoCoolCam == false)
                            explode = true;
                        else
                            if (DeathType == 2)
                                explode = true;

                        if (explode)
                        {
                            bool playcool = false;

                            // The count still includes e, because it is marked dead only after
                            // this point, so enemcount == 1 means e is the last live enemy.
                            int enemcount = 0;
                            foreach (Enemy enem in enemies)
                            {
                                if (enem.Alive == true)
                                    enemcount++;
                            }

                            // The slow-motion camera plays only for a bullet kill of the last
                            // enemy with DoEnemyCoolCam set; every other death explodes
                            // immediately.
                            if (enemcount == 1 && DoEnemyCoolCam && DeathType == 2)
                                playcool = true;

                            if (playcool)
                            {
                                // The cool-camera path hides the pointer, saves the current camera
                                // so it can be restored, and enters a wait that the player cannot
                                // release yet.
                                CanShowPointer = false;

                                // Store the old camera position.
                                OldCameraLookAt = cameraLookAt;
                                OldCameraPosition = cameraPostion;

                                Waiting = true;
                                CanReleaseWait = false;

                                EnemyCoolCam = true;

                                CoolCameraOffset = NewOffsetPosition(e.position);

                                // NewOffsetPosition returns (99, 99, 99) when it has no offset to
                                // give. The fallback then places the camera 20 units along the
                                // enemy's axis of travel, with the side picked by a coin flip.
                                // Example: an enemy moving Left gets (20, 0, 0) or (−20, 0, 0).
                                if (CoolCameraOffset == new Vector3(99, 99, 99))
                                {
                                    if (e.curDir == Direction.Up || e.curDir == Direction.Down)
                                    {
                                        CoolCameraOffset = new Vector3(0, 0, 20);
                                        if (FlipCoin())
                                            CoolCameraOffset.Z = -CoolCameraOffset.Z;
                                    }

                                    if (e.curDir == Direction.Left || e.curDir == Direction.Right)
                                    {
                                        CoolCameraOffset = new Vector3(20, 0, 0);
                                        if (FlipCoin())
                                            CoolCameraOffset.X = -CoolCameraOffset.X;
                                    }
                                }

                                // The enemy is marked dead but with no explosion here; ReadyToDie
                                // and EnemyInFocus let the cool-camera sequence handle it.
                                // CanBeSetOnFire is cleared so the dead-enemy branch below does
                                // not burn it as a wreck.
                                e.ReadyToDie = true;
                                e.Alive = false;
                                e.CanBeSetOnFire = false;

                                EnemyInFocus = e.id;

                                // TimeSinceDeath starts the wreck's fire and smoke schedule in the
                                // dead-enemy branch.
                                e.TimeSinceDeath = Millisecs;
                            }
                            else
                            {
                                // The immediate death path: 70 explosion particles, shard debris,
                                // the explosion sound, and a timestamp for the wreck's fire
                                // schedule.
                                e.Alive = false;

                                for (int i = 0; i < 70; i++)
                                {
                                    explosionParticles.AddParticle(e.position, Vector3.Zero);
                                }

                                e.TimeSinceDeath = Millisecs;

                                CreateTankShardExplosion(e.position, 1);

                                soundBank.PlayCue("Explo2");

                                // Bullet kills were already reported at the hit, so only contact
                                // and NeedsToDie deaths send the packet here.
                                if (DeathType != 2)
                                    WriteNetworkPacket_EnemyBlewUp(e.id, e.position);
                            }
                        }
                    }

                    #endregion
                }


                #region Enemy Death (From Server, Client)
                else
                {
                    // Dead enemies only emit particles. During a cool-camera sequence, wrecks
                    // marked CanBeSetOnFire start burning after EnemyDeathDelay. Outside one,
                    // every wreck burns from its moment of death.
                    if (EnemyCoolCam == true)
                    {
                        if (e.CanBeSetOnFire)
                        {
                            // Before EnemyDeathDelay has passed, a wreck emits nothing while the
                            // camera sequence plays.
                            if (Millisecs > e.TimeSinceDeath + EnemyDeathDelay)
                            {
                                // For 15000 Millisecs after the delay the wreck burns hard: fire
                                // on every 4th frame and smoke on every 11th.
                                if (Millisecs < e.TimeSinceDeath + EnemyDeathDelay + 15000)
                                {
                                    e.NumFireParts++;
                                    e.NumSmokeParts++;

                                    if (e.NumFireParts > 3)
                                    {
                                        fireParticles.AddParticle(e.position, new Vector3(0, .35f, 0));
                                        e.NumFireParts = 0;
                                    }

                                    if (e.NumSmokeParts > 10)
                                    {
                                        smokePlumeParticles.AddParticle(e.position, new Vector3(0, 1, 0));
                                        e.NumSmokeParts = 0;
                                    }
                                }
                                else
                                {
                                    // After that window it settles to a slow smoulder: fire on
                                    // every 31st frame and smoke on every 101st.
                                    e.NumFireParts++;
                                    e.NumSmokeParts++;

                                    if (e.NumFireParts > 30)
                                    {
                                        fireParticles.AddParticle(e.position, new Vector3(0, .35f, 0));
                                        e.NumFireParts = 0;
                                    }

                                    if (e.NumSmokeParts > 100)
                                    {
                                        smokePlumeParticles.AddParticle(e.position, new Vector3(0, 1, 0));
                                        e.NumSmokeParts = 0;
                                    }
                                }

                            }
                        }
                    }
                    else
                    {
                        // Without the cool camera the first 15000 Millisecs after death use the
                        // same heavy rate (fire every 4th frame, smoke every 11th).
                        if (Millisecs < e.TimeSinceDeath + 15000)
                        {
                            e.NumFireParts++;
                            e.NumSmokeParts++;

                            if (e.NumFireParts > 3)
                            {
                                fireParticles.AddParticle(e.position, new Vector3(0, .35f, 0));
                                e.NumFireParts = 0;
                            }

                            if (e.NumSmokeParts > 10)
                            {
                                smokePlumeParticles.AddParticle(e.position, new Vector3(0, 1, 0));
                                e.NumSmokeParts = 0;
                            }
                        }
                        else
                        {
                            // Later the wreck keeps burning at a medium rate, fire every 11th
                            // frame and smoke every 31st, which is denser than the smoulder used
                            // after a cool-camera death.
                            e.NumFireParts++;
                            e.NumSmokeParts++;

                            if (e.NumFireParts > 10)
                            {
                                fireParticles.AddParticle(e.position, new Vector3(0, .35f, 0));
                                e.NumFireParts = 0;
                            }

                            if (e.NumSmokeParts > 30)
                            {
                                smokePlumeParticles.AddParticle(e.position, new Vector3(0, 1, 0));
                                e.NumSmokeParts = 0;
                            }
                        }
                    }
                }

                #endregion
            }

        }

        /// <summary>
        /// Follows UpdateEnemyAI without choosing directions: there is no pivot steering, wall or
        /// enemy collision, and no line-of-sight shooting, so curDir and nextDir must be set from
        /// outside. Movement, contact and bullet hits on the local player, the death block and the
        /// wreck particles match UpdateEnemyAI.
        /// </summary>
        private void UpdateEnemyMovement(GameTime gameTime)
        {
            foreach (Enemy e in enemies)
            {
                if (e.Alive == true)
                {
                    bool IDie = false;
                    int DeathType = 0;

                    #region Enemy Movement (Same on both ends)

                    float EnemySpeed = .1f;

                    switch (e.SpeedLevel)
                    {
                        case 1: EnemySpeed = 1 * .1f; break;
                        case 2: EnemySpeed = 1.5f * .1f; break;
                        case 3: EnemySpeed = 2 * .1f; break;
                    }

                    EnemySpeed *= Speed_Multiple_Enemy;

                    switch (e.curDir)
                    {
                        case Direction.Up: e.position += new Vector3(0, 0, EnemySpeed); break;
                        case Direction.Down: e.position += new Vector3(0, 0, -EnemySpeed); break;
                        case Direction.Left: e.position += new Vector3(-EnemySpeed, 0, 0); break;
                        case Direction.Right: e.position += new Vector3(EnemySpeed, 0, 0); break;
                    }

                    e.DustCounter++;
                    if (e.DustCounter > DustCounterAmount)
                    {
                        e.DustCounter = 0;
                        tankTreadParticles.AddParticle(e.position, Vector3.Zero);
                    }

                    // The heading angle is rebuilt from curDir every frame, because this method
                    // never takes the turn branch that sets rotation in UpdateEnemyAI and curDir
                    // can change from outside.
                    switch (e.curDir)
                    {
                        case Direction.Up: e.rotation = new Vector3(MathHelper.ToRadians(360), 0, 0); break;
                        case Direction.Down: e.rotation = new Vector3(MathHelper.ToRadians(180), 0, 0); break;
                        case Direction.Left: e.rotation = new Vector3(MathHelper.ToRadians(270), 0, 0); break;
                        case Direction.Right: e.rotation = new Vector3(MathHelper.ToRadians(90), 0, 0); break;
                    }

                    #endregion

                    #region Enemy Shoot Player

                    // The local player's contact death is detected and reported here just as in
                    // UpdateEnemyAI.
                    foreach (Player p in players)
                    {
                        if (p.Alive == true)
                            if (p.PlayerID == thisPlayerID)
                                if (p.Invincible == false)
                                    if (Vector3.Distance(p.position, e.position) < 2f)
                                    {
                                        WriteNetworkPacket_PlayerDeath(p.PlayerID);
                                        PlayerDeath(p.PlayerID, gameTime);
                                        IDie = true;
                                        DeathType = 1;
                                    }
                    }

                    #endregion

                    #region Player Shoot Enemy (Server)

                    // Local bullet hits are scored and reported here in the same way, so either
                    // update method gives the player credit for kills.
                    foreach (Bullet b in bullets)
                    {
                        if (b.Alive == true)
                            if (b.FromPlayer == true)
                                if (b.PlayerID == thisPlayerID)
                                    if (Vector3.Distance(b.position, e.position) < 2f)
                                    {
                                        b.Alive = false;
                                        shadowComponent.RemoveModel(b.ID, shadowedModels);

                                        IDie = true;
                                        DeathType = 2;

                                        SCORE += 50;

                                        foreach (Player p in players)
                                        {
                                            if (p.PlayerID == b.PlayerID)
                                                if (thisPlayerID == p.PlayerID)
                                                {
                                                    p.BulletsUsed--;

                                                    break;
                                                }
                                        }

                                        WriteNetworkPacket_EnemyBlewUp(e.id, e.position);
                                    }
                    }

                    #endregion

                    // The death decision below matches UpdateEnemyAI: with DoCoolCam set, only
                    // bullet kills are carried out, and a last-enemy bullet kill with
                    // DoEnemyCoolCam starts the camera sequence.
                    if (e.NeedsToDie == true)
                        IDie = true;

                    #region Enemy Death (Server Side Only)
                    // Enemy Death
                    if (IDie)
                    {
                        bool explode = false;
                        if (DoCoolCam == false)
                            explode = true;
                        else
                            if (DeathType == 2)
                                explode = true;

                        if (explode)
                        {
                            bool playcool = false;

                            int enemcount = 0;
                            foreach (Enemy enem in enemies)
                            {
                                if (enem.Alive == true)
                                    enemcount++;
                            }

                            if (enemcount == 1 && DoEnemyCoolCam && DeathType == 2)
                                playcool = true;

                            if (playcool)
                            {
                                CanShowPointer = false;

                                // Store the old camera position.
                                OldCameraLookAt = cameraLookAt;
                                OldCameraPosition = cameraPostion;

                                Waiting = true;
                                CanReleaseWait = false;

                                EnemyCoolCam = true;

                                CoolCameraOffset = NewOffsetPosition(e.position);

                                if (CoolCameraOffset == new Vector3(99, 99, 99))
                                {
                                    if (e.curDir == Direction.Up || e.curDir == Direction.Down)
                                    {
                                        CoolCameraOffset = new Vector3(0, 0, 20);
                                        if (FlipCoin())
                                            CoolCameraOffset.Z = -CoolCameraOffset.Z;
                                    }

                                    if (e.curDir == Direction.Left || e.curDir == Direction.Right)
                                    {
                                        CoolCameraOffset = new Vector3(20, 0, 0);
                                        if (FlipCoin())
                                            CoolCameraOffset.X = -CoolCameraOffset.X;
                                    }
                                }

                                e.ReadyToDie = true;
                                e.Alive = false;
                                e.CanBeSetOnFire = false;

                                EnemyInFocus = e.id;

                                e.TimeSinceDeath = Millisecs;
                            }
                            else
                            {
                                e.Alive = false;

                                for (int i = 0; i < 70; i++)
                                {
                                    explosionParticles.AddParticle(e.position, Vector3.Zero);
                                }

                                e.TimeSinceDeath = Millisecs;

                                CreateTankShardExplosion(e.position, 1);

                                soundBank.PlayCue("Explo2");

                                // As above, bullet kills were reported at impact, so only other
                                // deaths send the blow-up packet here.
                                if (DeathType != 2)
                                    WriteNetworkPacket_EnemyBlewUp(e.id, e.position);
                            }
                        }
                    }

                    #endregion
                }

                #region Enemy Death (From Server, Client)
                else
                {
                    // Wreck particles follow the same schedule as in UpdateEnemyAI: a delay and
                    // two rates under the cool camera, and heavy then medium rates otherwise.
                    if (EnemyCoolCam == true)
                    {
                        if (e.CanBeSetOnFire)
                        {
                            if (Millisecs > e.TimeSinceDeath + EnemyDeathDelay)
                            {
                                if (Millisecs < e.TimeSinceDeath + EnemyDeathDelay + 15000)
                                {
                                    e.NumFireParts++;
                                    e.NumSmokeParts++;

                                    if (e.NumFireParts > 3)
                                    {
                                        fireParticles.AddParticle(e.position, new Vector3(0, .35f, 0));
                                        e.NumFireParts = 0;
                                    }

                                    if (e.NumSmokeParts > 10)
                                    {
                                        smokePlumeParticles.AddParticle(e.position, new Vector3(0, 1, 0));
                                        e.NumSmokeParts = 0;
                                    }
                                }
                                else
                                {
                                    e.NumFireParts++;
                                    e.NumSmokeParts++;

                                    if (e.NumFireParts > 30)
                                    {
                                        fireParticles.AddParticle(e.position, new Vector3(0, .35f, 0));
                                        e.NumFireParts = 0;
                                    }

                                    if (e.NumSmokeParts > 100)
                                    {
                                        smokePlumeParticles.AddParticle(e.position, new Vector3(0, 1, 0));
                                        e.NumSmokeParts = 0;
                                    }
                                }

                            }
                        }
                    }
                    else
                    {
                        if (Millisecs < e.TimeSinceDeath + 15000)
                        {
                            e.NumFireParts++;
                            e.NumSmokeParts++;

                            if (e.NumFireParts > 3)
                            {
                                fireParticles.AddParticle(e.position, new Vector3(0, .35f, 0));
                                e.NumFireParts = 0;
                            }

                            if (e.NumSmokeParts > 10)
                            {
                                smokePlumeParticles.AddParticle(e.position, new Vector3(0, 1, 0));
                                e.NumSmokeParts = 0;
                            }
                        }
                        else
                        {
                            e.NumFireParts++;
                            e.NumSmokeParts++;

                            if (e.NumFireParts > 10)
                            {
                                fireParticles.AddParticle(e.position, new Vector3(0, .35f, 0));
                                e.NumFireParts = 0;
                            }

                            if (e.NumSmokeParts > 30)
                            {
                                smokePlumeParticles.AddParticle(e.position, new Vector3(0, 1, 0));
                                e.NumSmokeParts = 0;
                            }
                        }
                    }
                }

                #endregion
            }


        }
        #endregion
        #region NetworkPacket Writing
        #region SERVER TO CLIENT
        // ENEMY INFO
        private void WriteNetworkPacket_Enemies()
        {
            // Packet layout: a mode tag, the int score, then one record per enemy. No enemy count
            // or id is written, so the reader must already know how many enemies there are and
            // read them in the same list order.
            packetWriter.Write((int)RecieveMode.UPDATE_SCORE);

            packetWriter.Write(SCORE);

            // Every enemy is written, dead or alive; position, SpeedLevel, BulletSpeed and both
            // directions are enough to run the same movement code on the other side.
            foreach (Enemy en in enemies)
            {
                packetWriter.Write(en.position);
                packetWriter.Write(en.SpeedLevel);
                packetWriter.Write(en.BulletSpeed);

                // Both directions go through CompressDirection, so the reader has to undo that
                // same encoding in the same order, curDir before nextDir.
                packetWriter.Write(CompressDirection(en.curDir));
                packetWriter.Write(CompressDirection(en.nextDir));

            }
        }
        #endregion

        #endregion

        #region Input (Client)
        /// <summary>
        /// Returns curDir when no input passes the 0.5 dead zone, so releasing the stick keeps the
        /// last heading. The checks run in sequence and later ones win, so vertical input overrides
        /// horizontal when both are present.
        /// </summary>
        Direction ReadInput_GetDirection(GamePadState gamePad, Direction curDir)
        {
            Direction newDir = curDir;

            float DeadZone = .5f;

            if (gamePad.ThumbSticks.Left.X < -DeadZone || gamePad.IsButtonDown(Buttons.DPadLeft))
            {
                newDir = Direction.Left;
            }
            if (gamePad.ThumbSticks.Left.X > DeadZone || gamePad.IsButtonDown(Buttons.DPadRight))
            {
                newDir = Direction.Right;
            }
            // Stick or D-pad down gives Direction.Up and up gives Direction.Down, the opposite of
            // the horizontal mapping where left gives Left. Together with the movement code, where
            // Up is +Z, this sets how the screen maps to the world.
            if (gamePad.ThumbSticks.Left.Y < -DeadZone || gamePad.IsButtonDown(Buttons.DPadDown))
            {
                newDir = Direction.Up;
            }
            if (gamePad.ThumbSticks.Left.Y > DeadZone || gamePad.IsButtonDown(Buttons.DPadUp))
            {
                newDir = Direction.Down;
            }

            return newDir;
        }

        /// <summary>
        /// True only on the frame A goes from up to down, comparing against prevGamePadState[id],
        /// which the caller must keep current. Presses within 200 ms of TimeSinceLevel on the
        /// Environment.TickCount clock are ignored.
        /// </summary>
        bool ReadInput_GetShoot(GamePadState gamePad, int id)
        {
            if (gamePad.IsButtonDown(Buttons.A))
                if (prevGamePadState[id].IsButtonUp(Buttons.A))
                    if (Environment.TickCount > TimeSinceLevel + 200)
                    {

                        return true;
                    }

            return false;
        }

        /// <summary>
        /// Reports whether this player has started acting, meaning any face, D-pad or left-stick
        /// direction button is held. It returns false while another player's death is being
        /// handled, during the first 500 ms after TimeSinceLevel, and until the client has received
        /// both pellets and powerups.
        /// </summary>
        bool ReadInput_DidIMove(GamePadState tgamePad, int PlayerID)
        {
            bool CanMove = true;

            // While PlayerJustDied is set, only the player whose id matches Player_Died_ID may
            // register movement.
            if (PlayerJustDied)
                if (PlayerID != Player_Died_ID)
                    CanMove = false;

            if (CanMove)
                if (Environment.TickCount > TimeSinceLevel + 500)
                    if (tgamePad.IsButtonDown(Buttons.A) || tgamePad.IsButtonDown(Buttons.B) || tgamePad.IsButtonDown(Buttons.DPadLeft)
                        || tgamePad.IsButtonDown(Buttons.DPadRight) || tgamePad.IsButtonDown(Buttons.DPadDown) || tgamePad.IsButtonDown(Buttons.DPadUp)
                        || tgamePad.IsButtonDown(Buttons.LeftThumbstickDown) || tgamePad.IsButtonDown(Buttons.LeftThumbstickLeft) ||
                        tgamePad.IsButtonDown(Buttons.LeftThumbstickRight) || tgamePad.IsButtonDown(Buttons.LeftThumbstickUp))
                    {
                        // Input is ignored until both level data flags are set, so a player cannot
                        // start before the pellet and powerup lists have arrived.
                        if (ClientRecievedPellets && ClientRecievedPowerups)
                            return true;
                    }

            return false;
        }

        #endregion
    }
}
