/*
 * Handles player-tank deaths and everything about enemy tanks, and builds enemies and blocks from
 * grid coordinates. PlayerDeath applies a death's effects, chooses whether a cinematic camera
 * follows it, and in network games spends a life and restarts. UpdateEnemies moves each living
 * enemy along pivot points, bounces it off blocks and other enemies, fires when a player lies
 * ahead, and resolves tank collisions and player-bullet hits. UpdateEnemyShadowedModels,
 * UpdateEnemyDeaths, DrawEnemies and DrawEnemyShadows choose models, emit fire and smoke from
 * wrecks, and render. Shared state includes Millisecs timestamps, the enemies, players, bullets,
 * blocks and pivots lists, and the camera flags and offset set here. NewOffsetPosition's recursion
 * is limited by the loops counter, which PlayerDeath resets after its call.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    partial class GameplayScreen : GameScreen
    {
        #region Private Functions

        /// <summary>
        /// The who argument is a PlayerID, not a shadow-model ID. Only the matching player is
        /// affected.
        /// </summary>
        private void PlayerDeath(int who, GameTime gameTime)
        {
            Player_Died_ID = who;

            foreach (Player player in players)
            {
                if (player.PlayerID == who)
                {
                    // The player's invincibility timer is reset to the class-wide
                    // StaticInvincabilityTime.
                    player.InvincabilityTime = Player.StaticInvincabilityTime;

                    // Multiplayer clears the player and enemy cinematic-camera flags, both here
                    // and again after the camera-mode choice.
                    if (GAME_TYPE > 1)
                    {
                        DoCoolCam = false;
                        CoolCam = false;

                        DoEnemyCoolCam = false;
                        EnemyCoolCam = false;
                    }

                    // In camera mode 0 the cinematic camera runs unless DemoMode is set; in demo
                    // mode the flag keeps its earlier value.
                    if (Options_CameraMode == 0)
                    {
                        if (!DemoMode)
                        {
                            DoCoolCam = true;
                        }
                    }

                    // Mode 1 uses the cinematic camera only for a death on the last life (Lives ≤
                    // 1).
                    if (Options_CameraMode == 1)
                    {
                        if (player.Lives <= 1)
                        {
                            DoCoolCam = true;
                        }
                        else
                        {
                            DoCoolCam = false;
                        }
                    }

                    if (Options_CameraMode == 2)
                    {
                        DoCoolCam = false;
                    }

                    // Mode 3 picks at random with even odds. Any mode value outside 0 to 3 leaves
                    // DoCoolCam as it was.
                    if (Options_CameraMode == 3)
                    {
                        DoCoolCam = FlipCoin();
                    }

                    // This second reset runs after the mode choice, so a multiplayer death ends
                    // with DoCoolCam false whatever mode is set.
                    if (GAME_TYPE > 1)
                    {
                        DoCoolCam = false;
                        CoolCam = false;

                        DoEnemyCoolCam = false;
                        EnemyCoolCam = false;
                    }

                    // Without the cinematic camera, the explosion plays immediately. Demo mode
                    // emits 100 smoke particles instead of 200; both variants add 50 fire
                    // particles and two Projectile bursts at the tank.
                    if (!DoCoolCam)
                    {
                        if (!DemoMode)
                        {
                            for (int i = 0; i < 50; i++)
                            {
                                explosionParticles.AddParticle(player.position, new Vector3(0, 1, 0));
                            }
                            for (int i = 0; i < 200; i++)
                            {
                                explosionSmokeParticles.AddParticle(player.position, new Vector3(0, 1.9f, 0));
                            }

                            for (int i = 0; i < 2; i++)
                            {
                                projectiles.Add(new Projectile(explosionParticles, explosionSmokeParticles, projectileTrailParticles, player.position));
                            }
                        }
                        else
                        {
                            for (int i = 0; i < 50; i++)
                            {
                                explosionParticles.AddParticle(player.position, new Vector3(0, 1, 0));
                            }
                            for (int i = 0; i < 100; i++)
                            {
                                explosionSmokeParticles.AddParticle(player.position, new Vector3(0, 1.9f, 0));
                            }

                                for (int i = 0; i < 2; i++)
                                {
                                    projectiles.Add(new Projectile(explosionParticles, explosionSmokeParticles, projectileTrailParticles, player.position));
                                }
                        }

                        //now delete nearby enemy bullets
                        foreach (Bullet bullet in bullets)
                        {
                            // Only enemy bullets within 2 units of the dead tank are killed, and
                            // their shadow models are removed.
                            if (bullet.FromPlayer == false)
                            {
                                if (Vector3.Distance(bullet.position, player.position) < 2f)
                                {
                                    bullet.Alive = false;
                                    shadowComponent.RemoveModel(bullet.ID, shadowedModels);
                                }
                            }
                        }

                        CreateTankShardExplosion(player.position, 2);

                        //start rumble
                        StartExplosionRumble();
                    }

                    // These run on every death, with or without the cinematic camera.
                    // TimeSincePlayerDeath stamps the moment in Millisecs.
                    CanShowPointer = false;
                    player.Alive = false;
                    TimeSincePlayerDeath = Millisecs;

                    playerDead = true;
                    PlayerJustDied = true;

                    // The explosion sound plays only on the non-cinematic path.
                    if (DoCoolCam)
                    {
                        CoolCam = true;
                    }
                    else
                    {
                        soundBank.PlayCue("Explo3");
                    }

                    Waiting = true;

                    // The camera's look-at and position are saved before the cinematic offset is
                    // computed.
                    OldCameraLookAt = cameraLookAt;
                    OldCameraPosition = cameraPostion;

                    // NewOffsetPosition returns an offset from the tank, not a world position. It
                    // returns (99, 99, 99) when it has run out of attempts.
                    CoolCameraOffset = NewOffsetPosition(player.position);

                    // As a fallback, the camera goes 20 units along the tank's axis of travel: ±Z
                    // when moving up or down and ±X otherwise, with the sign chosen by coin flip.
                    if (CoolCameraOffset == new Vector3(99, 99, 99))
                    {
                        if ( (player.curDir == Direction.Up) || (player.curDir == Direction.Down))
                        {
                            if (FlipCoin())
                            {
                                CoolCameraOffset = new Vector3(0, 0, 20);
                            }
                            else
                            {
                                CoolCameraOffset = new Vector3(0, 0, -20);
                            }
                        }
                        else
                        {
                            if (FlipCoin())
                            {
                                CoolCameraOffset = new Vector3(20, 0, 0);
                            }
                            else
                            {
                                CoolCameraOffset = new Vector3(-20, 0, 0);
                            }
                        }
                    }

                    // Resetting loops gives the next NewOffsetPosition search its full budget of
                    // 100 calls.
                    loops = 0;

                    // The height is forced to 2.5 whichever offset was chosen.
                    CoolCameraOffset.Y = 2.5f;
                    PlayerHasXPloded = false;

                    // In network games this path decrements the player's lives, checks whether the
                    // player is still alive, and restarts the level.
                    if (isNetworkGame)
                    {
                        // Update the number of lives left for this player.
                        player.Lives--;
                        CheckIfNetPlayerAlive(gameTime);

                        RestartLevel(null, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// The facing angle is held in X: Up is 2π (the same facing as 0), Down is π, Left is 270°
        /// and Right is π/2. Any other value gives a zero vector.
        /// </summary>
        private Vector3 GetTankRotationVector(Direction dir)
        {
            Vector3 modelRotation = Vector3.Zero;

            switch (dir)
            {
                case Direction.Up:
                    modelRotation = new Vector3(6.28318530718f, 0, 0);
                    break;
                case Direction.Down:
                    modelRotation = new Vector3(MathHelper.Pi, 0, 0);
                    break;
                case Direction.Left:
                    modelRotation = new Vector3(MathHelper.ToRadians(270), 0, 0);
                    break;
                case Direction.Right:
                    modelRotation = new Vector3(MathHelper.PiOver2, 0, 0);
                    break;
            }

            return modelRotation;
        }

        /// <summary>
        /// This uses the same per-direction angles, but CreateFromYawPitchRoll reads X as yaw. The
        /// added 90 is in radians, as are XOFFSET, YOFFSET and ZOFFSET.
        /// </summary>
        private Matrix GetTankRotationMatrix(Direction dir)
        {
            Vector3 modelRotation = Vector3.Zero;

            switch (dir)
            {
                case Direction.Up:
                    modelRotation = new Vector3(6.28318530718f, 0, 0);
                    break;
                case Direction.Down:
                    modelRotation = new Vector3(MathHelper.Pi, 0, 0);
                    break;
                case Direction.Left:
                    modelRotation = new Vector3(MathHelper.ToRadians(270), 0, 0);
                    break;
                case Direction.Right:
                    modelRotation = new Vector3(MathHelper.PiOver2, 0, 0);
                    break;
            }

            modelRotation.Y += 90f;
            modelRotation.X += XOFFSET;
            modelRotation.Y += YOFFSET;
            modelRotation.Z += ZOFFSET;

            Matrix mat = Matrix.CreateFromYawPitchRoll(modelRotation.X, modelRotation.Y, modelRotation.Z);

            return mat;
        }

        /// <summary>
        /// Up and Down produce the same angle, and so do Left and Right, so opposite facings give
        /// the same matrix. Note that YOFFSET is added to Z here, not to Y.
        /// </summary>
        private Matrix GetEnemyRotationMatrix(Direction dir)
        {
            Vector3 modelRotation = Vector3.Zero;

            switch (dir)
            {
                case Direction.Up:
                    modelRotation = new Vector3(6.28318530718f, 0, 0);
                    break;
                case Direction.Down:
                    modelRotation = new Vector3(6.28318530718f, 0, 0);
                    break;
                case Direction.Left:
                    modelRotation = new Vector3(MathHelper.ToRadians(90), 0, 0);
                    break;
                case Direction.Right:
                    modelRotation = new Vector3(MathHelper.ToRadians(90), 0, 0);
                    break;
            }

            modelRotation.Y -= 90f;
            modelRotation.Z += 90f;

            modelRotation.Z += YOFFSET;

            Matrix mat = Matrix.CreateFromYawPitchRoll(modelRotation.X, modelRotation.Y, modelRotation.Z);

            return mat;
        }

        /// <summary>
        /// A random axis offset of 20 units is chosen. A point is then walked from the far end back
        /// toward curPos in 0.5 steps, testing a radius-1 sphere against radius-2 spheres at every
        /// block. On any overlap the whole search restarts recursively with a new random direction.
        /// Each call increments loops, and past 100 calls the sentinel is returned.
        /// </summary>
        private Vector3 NewOffsetPosition(Vector3 curPos)
        {
            loops++;
            if (loops > 100)
            {
                return new Vector3(99, 99, 99);
            }

            Vector3 temp = Vector3.Zero;

            // Next(0, 5) yields 0 to 4, and 0 is folded into 1. The −X case therefore has a 2/5
            // chance and each of the other three has 1/5.
            int rand = random.Next(0, 5);

            if (rand < 1)
            {
                rand = 1;
            }
            if (rand > 4)
            {
                rand = 4;
            }

            float dist = 20;

            switch (rand)
            {
                case 1:
                    temp = new Vector3(-dist, 0, 0);
                    break;
                case 2:
                    temp = new Vector3(0, 0, dist);
                    break;
                case 3:
                    temp = new Vector3(dist, 0, 0);
                    break;
                case 4:
                    temp = new Vector3(0, 0, -dist);
                    break;
            }

            Vector3 finalPos = temp + curPos;
            Vector3 testPos = finalPos;

            float speed = 0.5f;

            // temp has Y 0, so only X and Z move during the walk.
            for (int i = 0; i < 1000; i++)
            {
                if (testPos.X < curPos.X)
                {
                    testPos.X += speed;
                }
                if (testPos.X > curPos.X)
                {
                    testPos.X -= speed;
                }
                if (testPos.Z < curPos.Z)
                {
                    testPos.Z += speed;
                }
                if (testPos.Z > curPos.Z)
                {
                    testPos.Z -= speed;
                }
                if (testPos.Y < curPos.Y)
                {
                    testPos.Y += speed;
                }
                if (testPos.Y > curPos.Y)
                {
                    testPos.Y -= speed;
                }

                BoundingSphere testSphere = new BoundingSphere(testPos, 1f);

                foreach (Block block in blocks)
                {
                    BoundingSphere blockSphere = new BoundingSphere(block.position, 2f);

                    if (testSphere.Intersects(blockSphere))
                    {
                        temp = NewOffsetPosition(curPos);
                        return temp;
                    }
                }

                // The walk ends once the probe touches the radius-3 sphere at curPos, that is,
                // within 4 units. With a 20-unit offset that is about 16 units of clear line.
                BoundingSphere pivotSphere = new BoundingSphere(curPos, 3f);

                if (testSphere.Intersects(pivotSphere))
                {
                    break;
                }
            }

            // The offset is returned, not finalPos.
            return temp;
        }

        private bool FlipCoin()
        {
            // NextDouble lies in [0, 1), so the < 0.5 test gives even odds.
            float coin = (float)random.NextDouble();

            if (coin < 0.5f)
            {
                return true;
            }

            return false;
        }

        private void CreateEnemy(int x, int y)
        {
            Enemy e = new Enemy();
            // The count is incremented before use, so each new enemy's id is the updated total.
            // The later pairwise collision check relies on these ids being distinct.
            TotalEnemies++;

            e.position = new Vector3((float)x * 4f, 0, (float)y * 4f);
            e.position += OffsetEveryThingBy;
            e.rotation = Vector3.Zero;
            e.id = TotalEnemies;

            // Speed weights for rand in 0–99: above level 4 it is 40% slow, 30% medium and 30%
            // fast; at levels 3–4 it is 60/30/10; below level 3 it is 80% slow and 20% medium. The
            // three branches cover every level value.
            int rand = random.Next(0, 100);
            int speed = 1;

            //shift speed weights
            if (GAME_LEVEL > 4)
            {
                if (rand >= 40 && rand < 70)
                {
                    speed = 2;
                }
                else if (rand < 40)
                {
                    speed = 1;
                }
                else
                {
                    speed = 3;
                }
            }
            else if (GAME_LEVEL >= 3 && GAME_LEVEL < 5)
            {
                if (rand >= 60 && rand < 90)
                {
                    speed = 2;
                }
                else if (rand < 60)
                {
                    speed = 1;
                }
                else
                {
                    speed = 3;
                }
            }
            else if (GAME_LEVEL < 3)
            {
                if (rand < 80)
                {
                    speed = 1;
                }
                else
                {
                    speed = 2;
                }
            }

            e.SpeedLevel = speed;

            // Both timers start at creation, so a new enemy cannot fire until more than 1000 ms
            // have passed.
            e.TimeSinceLastShot = Millisecs;
            e.TimeSinceDirChange = Millisecs;

            // The delay falls between EnemyDirChangeMinDelay and 11999 ms. Random.Next throws if
            // the minimum exceeds 12000.
            e.DirChangeDelay = random.Next(EnemyDirChangeMinDelay, 12000 );

            e.curDir = Direction.Up;
            e.nextDir = Direction.Up;

            e.Alive = true;

            e.bulletFrequency = RandomBulletFrequency();
            e.PivotsPast = 0;

            // The first direction change is requested after 3 to 9 pivots.
            e.PivotsToDirChange = random.Next(3, 10);

            e.ShootDelay = GetShootDelay(e.bulletFrequency);

            // Starting as true means a player already in line at the first shoot check does not
            // trigger a shot. Fire needs a sighting that follows a check with no player in line.
            e.HasJustSeenPlayer = true;

            // Next(0, 2) yields 0 or 1, and the clamps below leave those values unchanged.
            e.BulletSpeed = random.Next(0, 2);

            if (e.BulletSpeed < 1)
            {
                e.BulletSpeed = 0;
            }
            if (e.BulletSpeed > 3)
            {
                e.BulletSpeed = 3;
            }

            enemies.Add(e);
        }

        /// <summary>
        /// Each enemy's shadow entry is found by matching m.ID to the enemy's smID, and its world
        /// matrix is rebuilt at scale 3.5.
        /// </summary>
        private void UpdateEnemyShadowedModels()
        {
            foreach (Enemy e in enemies)
            {
                foreach (ShadowedModel m in shadowedModels)
                {
                    if (m.ID == e.smID)
                    {
                        m.world = Matrix.CreateFromYawPitchRoll(e.rotation.X, e.rotation.Y, e.rotation.Z) * Matrix.CreateScale(3.5f) * Matrix.CreateTranslation(e.position);

                        Model rep = enemyUnshadedModel;

                        // Enemies not in focus use the wreck model when dead, and the low-poly
                        // model when alive and more than 50 units from the camera. The focused
                        // enemy stays unshaded until CanBeSetOnFire turns it into the wreck.
                        if (e.id != EnemyInFocus)
                        {
                            if (e.Alive == false)
                            {
                                rep = enemyXModel;
                            }
                            else if (Vector3.Distance(e.position, cameraPostion) > 50f)
                            {
                                rep = enemyLowPolyModel;
                            }
                        }
                        else
                        {
                            if (e.CanBeSetOnFire == true)
                            {
                                rep = enemyXModel;
                            }
                        }

                        m.model = rep;
                    }
                }
            }
        }

        private void UpdateEnemies(GameTime gameTime)
        {
            foreach (Enemy e in enemies)
            {
                if (e.Alive)
                {
                    bool bullethit = false;
                    int bulletType = 0;

                    float moveSpeed = 0.1f;

                    // Speed levels 1, 2 and 3 step 0.1, 0.15 and 0.2 units per update, scaled by
                    // Speed_Multiple_Enemy. Any other level keeps 0.1.
                    switch (e.SpeedLevel)
                    {
                        case 1:
                            moveSpeed = 0.1f;
                            break;
                        case 2:
                            moveSpeed = 0.15f;
                            break;
                        case 3:
                            moveSpeed = 0.2f;
                            break;
                    }

                    moveSpeed *= Speed_Multiple_Enemy;

                    // Up moves along +Z, Down along −Z, Left along −X and Right along +X.
                    switch (e.curDir)
                    {
                        case Direction.Up:
                            e.position += new Vector3(0, 0, moveSpeed);
                            break;
                        case Direction.Down:
                            e.position += new Vector3(0, 0, -moveSpeed);
                            break;
                        case Direction.Left:
                            e.position += new Vector3(-moveSpeed, 0, 0);
                            break;
                        case Direction.Right:
                            e.position += new Vector3(moveSpeed, 0, 0);
                            break;
                    }

                    e.DustCounter++;

                    // Because the counter must exceed DustCounterAmount, a tread particle is
                    // emitted every DustCounterAmount + 1 updates.
                    if (e.DustCounter > DustCounterAmount)
                    {
                        e.DustCounter = 0;
                        tankTreadParticles.AddParticle(e.position, Vector3.Zero);
                    }

                    // After enough pivots, a new target of 1 to 14 is set and a turn is requested.
                    // The new direction is any except the reverse, so it may equal the current
                    // one, in which case no turn happens.
                    if (e.PivotsPast >= e.PivotsToDirChange)
                    {
                        e.PivotsPast = 0;
                        e.PivotsToDirChange = random.Next(1, 15);

                        e.nextDir = NewEnemyDirection(getEnemyReverseDir(e.curDir));
                    }

                    foreach (Pivot pivot in pivots)
                    {
                        // An enemy counts as on a pivot within 0.09 units of it.
                        if (Vector3.Distance(pivot.position, e.position) < 0.09f)
                        {
                            e.PivotsPast++;

                            if (e.nextDir != e.curDir)
                            {
                                bool canPivot = false;

                                // A turn is allowed only if the pivot's kind is in the list for
                                // the requested direction. "5" allows all four directions, "9" all
                                // but Down, "l" only Left and Right, and "u" only Up and Down.
                                String block = pivot.chrKind.ToString();

                                switch (e.nextDir)
                                {
                                    case Direction.Left:
                                        if (block == "5" || block == "9" || block == "8" || block == "7" || block == "2" || block == "4" || block == "l")
                                        {
                                            canPivot = true;
                                        }
                                        break;
                                    case Direction.Right:
                                        if (block == "5" || block == "9" || block == "8" || block == "6" || block == "1" || block == "3" || block == "l")
                                        {
                                            canPivot = true;
                                        }
                                        break;
                                    case Direction.Up:
                                        if (block == "5" || block == "9" || block == "3" || block == "4" || block == "6" || block == "7" || block == "u")
                                        {
                                            canPivot = true;
                                        }
                                        break;
                                    case Direction.Down:
                                        if (block == "5" || block == "6" || block == "7" || block == "8" || block == "1" || block == "2" || block == "u")
                                        {
                                            canPivot = true;
                                        }
                                        break;
                                }

                                if (canPivot)
                                {
                                    e.curDir = e.nextDir;
                                    // Snapping to the pivot keeps the tank on the grid line of its
                                    // new axis. The rotation uses the same angles as
                                    // GetTankRotationVector.
                                    e.position = pivot.position;

                                    switch (e.curDir)
                                    {
                                        case Direction.Up:
                                            e.rotation = new Vector3(6.28318530718f, 0, 0);
                                            break;
                                        case Direction.Down:
                                            e.rotation = new Vector3(MathHelper.Pi, 0, 0);
                                            break;
                                        case Direction.Left:
                                            e.rotation = new Vector3(MathHelper.ToRadians(270), 0, 0);
                                            break;
                                        case Direction.Right:
                                            e.rotation = new Vector3(MathHelper.PiOver2, 0, 0);
                                            break;
                                    }
                                }
                            }
                        }
                    }

                    foreach (Block block in blocks)
                    {
                        float checkDist = 2.5f;

                        // Within 2.5 units of a block centre the enemy reverses and any pending
                        // turn is dropped. Setting PivotsToDirChange to 0 makes the next update
                        // request a new direction at once, since PivotsPast ≥ 0 always holds.
                        if (Vector3.Distance(block.position, e.position) < checkDist)
                        {
                            switch (e.curDir)
                            {
                                case Direction.Up:
                                    e.curDir = Direction.Down;
                                    break;
                                case Direction.Down:
                                    e.curDir = Direction.Up;
                                    break;
                                case Direction.Left:
                                    e.curDir = Direction.Right;
                                    break;
                                case Direction.Right:
                                    e.curDir = Direction.Left;
                                    break;
                            }

                            e.nextDir = e.curDir;
                            e.PivotsToDirChange = 0;
                        }
                    }

                    //check agenst other enemy tanks, each pair once
                    foreach (Enemy other in enemies)
                    {
                        // Comparing ids visits each pair of enemies once, from the lower id. Both
                        // tanks reverse, their pivot counts clear, and new targets of 0 to 5
                        // pivots are drawn.
                        if ((other.Alive == true) && (other.id > e.id))
                        {
                            float checkDist = 2f;

                            if (Vector3.Distance(other.position, e.position) < checkDist)
                            {
                                //bounce away from each other
                                other.curDir = ReverseDir(other.curDir);
                                other.nextDir = other.curDir;

                                other.PivotsPast = 0;

                                e.curDir = ReverseDir(e.curDir);
                                e.nextDir = e.curDir;
                                e.PivotsPast = 0;

                                e.PivotsToDirChange = random.Next(0, 6);
                                other.PivotsToDirChange = random.Next(0, 6);
                            }
                        }
                    }

                    // The line-of-sight check runs only every 1000 to 1999 ms, and the next
                    // interval is drawn each time.
                    if (Millisecs > e.TimeSinceShootCheck + e.ShootCheckDelay)
                    {
                        e.TimeSinceShootCheck = Millisecs;
                        e.ShootCheckDelay = random.Next(1000, 2000);

                        // The probe steps 5 units along the facing 100 times, covering 500 units,
                        // with a radius-6 sphere. It tests every player in the list, alive or not,
                        // against a radius-2 sphere, which counts as a hit within 8 units. Blocks
                        // are not consulted by the probe.
                        Vector3 shootPos = e.position;
                        Vector3 shootDir = Vector3.Zero;

                        float moveScale = 5f;

                        switch (e.curDir)
                        {
                            case Direction.Up:
                                shootDir += new Vector3(0, 0, moveScale);
                                break;
                            case Direction.Down:
                                shootDir += new Vector3(0, 0, -moveScale);
                                break;
                            case Direction.Left:
                                shootDir += new Vector3(-moveScale, 0, 0);
                                break;
                            case Direction.Right:
                                shootDir += new Vector3(moveScale, 0, 0);
                                break;
                        }

                        BoundingSphere playerSphere = new BoundingSphere();

                        playerSphere.Radius = 2f;

                        bool hitPlayer = false;

                        for (int i = 0; i < 100; i++)
                        {
                            shootPos += shootDir;

                            BoundingSphere shootingSphere = new BoundingSphere(shootPos, 6f);

                            foreach (Player player in players)
                            {
                                playerSphere.Center = player.position;

                                if (playerSphere.Intersects(shootingSphere))
                                {
                                    hitPlayer = true;
                                }
                            }
                        }

                        // Firing is edge-triggered. The flag stays true while a player remains in
                        // line and is cleared on a check with no player ahead, so a tank cannot
                        // fire twice at a target that never leaves its line.
                        if (hitPlayer)
                        {
                            if (e.HasJustSeenPlayer == false)
                            {
                                e.HasJustSeenPlayer = true;

                                //shoot
                                bool shouldShoot = ShouldIShoot(e.bulletFrequency);

                                if (shouldShoot)
                                {
                                    // At least 1000 ms must separate two shots from the same
                                    // enemy.
                                    if (Millisecs > e.TimeSinceLastShot + 1000)
                                    {
                                        e.TimeSinceLastShot = Millisecs;

                                        float EBulletSpeed = 0f;
                                        switch (e.BulletSpeed)
                                        {
                                            case 1:
                                                EBulletSpeed = 0.03f;
                                                break;
                                            case 2:
                                                EBulletSpeed = 0.06f;
                                                break;
                                            case 3:
                                                EBulletSpeed = 0.1f;
                                                break;
                                        }

                                        // The bullet moves at 1.5 times this enemy's step. For
                                        // example, level 2 with a multiplier of 1 gives 0.15 × 1.5
                                        // = 0.225 per update.
                                        EBulletSpeed = moveSpeed * 1.5f;

                                        Vector3 BulletDir = Vector3.Zero;

                                        switch (e.curDir)
                                        {
                                            case Direction.Left:
                                                BulletDir.X = -EBulletSpeed;
                                                break;
                                            case Direction.Right:
                                                BulletDir.X = EBulletSpeed;
                                                break;
                                            case Direction.Up:
                                                BulletDir.Z = EBulletSpeed;
                                                break;
                                            case Direction.Down:
                                                BulletDir.Z = -EBulletSpeed;
                                                break;
                                        }

                                        CreateBullet(e.position, BulletDir, e.rotation, false, -1);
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

                    //collided with a player tank
                    foreach (Player player in players)
                    {
                        float checkDist = 2f;

                        // Touching a living, non-invincible player within 2 units kills that
                        // player through PlayerDeath. bulletType 1 marks the enemy's death as a
                        // collision.
                        if (player.Alive == true && !player.Invincible)
                        {
                            if (Vector3.Distance(player.position, e.position) < checkDist)
                            {
                                //death
                                PlayerDeath(player.PlayerID, gameTime);

                                bullethit = true;
                                bulletType = 1;
                            }
                        }
                    }

                    //hit by player bullet
                    foreach (Bullet bullet in bullets)
                    {
                        float checkDist = 2f;

                        if (bullet.Alive == true)
                        {
                            if (bullet.FromPlayer)
                            {
                                // Each player bullet within 2 units is removed with its shadow
                                // model and scores 50. Several bullets landing in the same update
                                // each score.
                                if (Vector3.Distance(bullet.position, e.position) < checkDist)
                                {
                                    bullet.Alive = false;
                                    shadowComponent.RemoveModel(bullet.ID, shadowedModels);

                                    bullethit = true;
                                    bulletType = 2;

                                    SCORE += 50;

                                    foreach (Player player in players)
                                    {
                                        if (player.PlayerID == bullet.PlayerID)
                                        {
                                            // Decrementing the shooter's BulletsUsed frees a shot.
                                            // The HUD ammo row reads this as MaxBullets −
                                            // BulletsUsed.
                                            player.BulletsUsed -= 1;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (bullethit)
                    {
                        bool testBulletType = false;

                        // If the collision just triggered the player's cinematic camera
                        // (DoCoolCam), a collision kill (type 1) is ignored and the enemy
                        // survives. Bullet kills always proceed.
                        if (!DoCoolCam)
                        {
                            testBulletType = true;
                        }
                        else
                        {
                            if (bulletType == 2)
                            {
                                testBulletType = true;
                            }
                        }

                        if (testBulletType)
                        {
                            bool doEnemyCoolCam = false;

                            // The count includes this enemy, which is still alive at this point,
                            // so a count of 1 means it is the last one.
                            int eCount = 0;
                            foreach (Enemy testEnemy in enemies)
                            {
                                if (testEnemy.Alive == true)
                                {
                                    eCount++;
                                }
                            }

                            // The enemy cinematic camera runs only for the last enemy, only when
                            // DoEnemyCoolCam is set, and only for a bullet kill.
                            if (eCount == 1)
                            {
                                if (DoEnemyCoolCam == true)
                                {
                                    if (bulletType == 2)
                                    {
                                        doEnemyCoolCam = true;
                                    }
                                }
                            }

                            if (doEnemyCoolCam)
                            {
                                CanShowPointer = false;

                                OldCameraLookAt = cameraLookAt;
                                OldCameraPosition = cameraPostion;

                                // Waiting is set and CanReleaseWait is cleared when the enemy
                                // cinematic camera starts.
                                Waiting = true;
                                CanReleaseWait = false;
                                EnemyCoolCam = true;

                                CoolCameraOffset = NewOffsetPosition(e.position);

                                // The fallback offset is ±20 along the enemy's axis of travel,
                                // with the sign picked by coin flip.
                                if (CoolCameraOffset == new Vector3(99, 99, 99))
                                {
                                    if ( (e.curDir == Direction.Up) || (e.curDir == Direction.Down))
                                    {
                                        CoolCameraOffset = new Vector3(0, 0, 20);

                                        if (FlipCoin())
                                        {
                                            CoolCameraOffset.Z = -CoolCameraOffset.Z;
                                        }
                                    }

                                    if (e.curDir == Direction.Left || e.curDir == Direction.Right)
                                    {
                                        CoolCameraOffset = new Vector3(20, 0, 0);

                                        if (FlipCoin())
                                        {
                                            CoolCameraOffset.X = -CoolCameraOffset.X;
                                        }
                                    }
                                }

                                // On this path the explosion effects are not spawned. The enemy is
                                // marked focused, with CanBeSetOnFire false, which keeps it on the
                                // unshaded model until that flag changes.
                                e.ReadyToDie = true;
                                e.Alive = false;
                                e.CanBeSetOnFire = false;

                                EnemyInFocus = e.id;
                                e.TimeSinceDeath = Millisecs;
                            }
                            else
                            {
                                // A normal death emits 70 explosion particles and tank shards,
                                // plays the explosion sound, and stamps TimeSinceDeath.
                                e.Alive = false;

                                for (int i = 0; i < 70; i++)
                                {
                                    explosionParticles.AddParticle(e.position, Vector3.Zero);
                                }

                                e.TimeSinceDeath = Millisecs;

                                CreateTankShardExplosion(e.position, 1);

                                soundBank.PlayCue("Explo2");
                            }
                        }
                    }
                }
                else
                {
                    // While the enemy cinematic camera is active, only wrecks with CanBeSetOnFire
                    // burn, and only after EnemyDeathDelay. For 15 s they emit fire every 4th
                    // update and smoke every 11th, then thin out to every 31st and 101st.
                    if (EnemyCoolCam)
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
                                        fireParticles.AddParticle(e.position, new Vector3(0, 0.35f, 0));
                                        e.NumFireParts = 0;
                                    }

                                    if (e.NumSmokeParts > 10)
                                    {
                                        smokePlumeParticles.AddParticle(e.position, new Vector3(0, 1f, 0));
                                        e.NumSmokeParts = 0;
                                    }
                                }
                                else
                                {
                                    e.NumFireParts++;
                                    e.NumSmokeParts++;

                                    if (e.NumFireParts > 30)
                                    {
                                        fireParticles.AddParticle(e.position, new Vector3(0, 0.35f, 0));
                                        e.NumFireParts = 0;
                                    }

                                    if (e.NumSmokeParts > 100)
                                    {
                                        smokePlumeParticles.AddParticle(e.position, new Vector3(0, 1f, 0));
                                        e.NumSmokeParts = 0;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without the enemy cinematic camera, a wreck burns densely for 15 s after
                        // death and then emits fire every 11th update and smoke every 31st.
                        if (Millisecs < e.TimeSinceDeath + 15000)
                        {
                            e.NumFireParts++;
                            e.NumSmokeParts++;

                            if (e.NumFireParts > 3)
                            {
                                fireParticles.AddParticle(e.position, new Vector3(0, 0.35f, 0));
                                e.NumFireParts = 0;
                            }

                            if (e.NumSmokeParts > 10)
                            {
                                smokePlumeParticles.AddParticle(e.position, new Vector3(0, 1f, 0));
                                e.NumSmokeParts = 0;
                            }
                        }
                        else
                        {
                            e.NumFireParts++;
                            e.NumSmokeParts++;

                            if (e.NumFireParts > 10)
                            {
                                fireParticles.AddParticle(e.position, new Vector3(0, 0.35f, 0));
                                e.NumFireParts = 0;
                            }

                            if (e.NumSmokeParts > 30)
                            {
                                smokePlumeParticles.AddParticle(e.position, new Vector3(0, 1f, 0));
                                e.NumSmokeParts = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The direction is drawn with the same 0–4 fold as NewOffsetPosition, so Up has a 2/5
        /// chance. Redrawing on a match with cantDir always ends, because three other directions
        /// remain.
        /// </summary>
        private Direction NewEnemyDirection(Direction cantDir)
        {
            Direction dir = Direction.Up;

            int rand = random.Next(0, 5);

            if (rand < 1)
            {
                rand = 1;
            }
            if (rand > 4)
            {
                rand = 4;
            }

            switch (rand)
            {
                case 1:
                    dir = Direction.Up;
                    break;
                case 2:
                    dir = Direction.Down;
                    break;
                case 3:
                    dir = Direction.Left;
                    break;
                case 4:
                    dir = Direction.Right;
                    break;
            }

            if (dir == cantDir)
            {
                dir = NewEnemyDirection(cantDir);
            }

            return dir;
        }

        /// <summary>
        /// This returns the opposite direction. Any value other than the four named directions
        /// gives Up.
        /// </summary>
        private Direction getEnemyReverseDir(Direction curDir)
        {
            Direction dir = Direction.Up;

            switch (curDir)
            {
                case Direction.Up:
                    dir = Direction.Down;
                    break;
                case Direction.Down:
                    dir = Direction.Up;
                    break;
                case Direction.Left:
                    dir = Direction.Right;
                    break;
                case Direction.Right:
                    dir = Direction.Left;
                    break;
            }

            return dir;
        }

        /// <summary>
        /// Every wreck burns at full rate for 15 s after death and at a reduced rate afterwards.
        /// During the enemy cinematic camera, the focused wreck is skipped until its CanBeSetOnFire
        /// flag is set.
        /// </summary>
        private void UpdateEnemyDeaths()
        {
            foreach (Enemy e in enemies)
            {
                if (e.Alive == false)
                {
                    bool doAnim = true;

                    if (EnemyCoolCam)
                    {
                        if (e.id == EnemyInFocus)
                        {
                            if (e.CanBeSetOnFire == false)
                            {
                                doAnim = false;
                            }
                        }
                    }

                    if (doAnim)
                    {
                        // A counter above 3 fires on its 4th increment, so fire appears every 4
                        // updates and smoke every 11. Later the rates become every 31st and 101st.
                        if (Millisecs < e.TimeSinceDeath + 15000)
                        {
                            e.NumFireParts++;
                            e.NumSmokeParts++;

                            if (e.NumFireParts > 3)
                            {
                                fireParticles.AddParticle(e.position, new Vector3(0, 0.35f, 0));
                                e.NumFireParts = 0;
                            }

                            if (e.NumSmokeParts > 10)
                            {
                                smokePlumeParticles.AddParticle(e.position, new Vector3(0, 1f, 0));
                                e.NumSmokeParts = 0;
                            }
                        }
                        else
                        {
                            e.NumFireParts++;
                            e.NumSmokeParts++;

                            if (e.NumFireParts > 30)
                            {
                                fireParticles.AddParticle(e.position, new Vector3(0, 0.35f, 0));
                                e.NumFireParts = 0;
                            }

                            if (e.NumSmokeParts > 100)
                            {
                                smokePlumeParticles.AddParticle(e.position, new Vector3(0, 1f, 0));
                                e.NumSmokeParts = 0;
                            }
                        }
                    }
                }
            }
        }

        private void DrawEnemies(bool wire)
        {
            foreach (Enemy e in enemies)
            {
                bool doIt = true;

                // The wire pass skips dead enemies, while the normal pass draws living tanks and
                // wrecks.
                if (wire)
                {
                    if (e.Alive == false)
                    {
                        doIt = false;
                    }
                }

                if (doIt)
                {
                    Model rep = enemyUnshadedModel;

                    // This uses the same model choice as UpdateEnemyShadowedModels, but without
                    // the low-poly switch.
                    if (e.id != EnemyInFocus)
                    {
                        if (e.Alive == false)
                        {
                            rep = enemyXModel;
                        }
                    }
                    else
                    {
                        if (e.CanBeSetOnFire == true)
                        {
                            rep = enemyXModel;
                        }
                    }

                    foreach (ModelMesh mesh in rep.Meshes)
                    {
                        foreach (BasicEffect effect in mesh.Effects)
                        {
                            float wireScale = 3.5f;

                            // Both passes write to the same effect objects of the shared model, so
                            // each pass sets its own colours. The wire pass uses red at scale 3.6,
                            // slightly larger than the 3.5 tank.
                            if (wire == false)
                            {
                                effect.EnableDefaultLighting();
                                effect.TextureEnabled = true;

                                effect.DiffuseColor = new Vector3(0f);
                                effect.SpecularColor = new Vector3(0f);
                            }
                            else
                            {
                                effect.SpecularColor = new Vector3(1, 0, 0);
                                effect.DiffuseColor = new Vector3(1, 0, 0);

                                wireScale = 3.6f;
                            }

                            effect.World = Matrix.CreateFromYawPitchRoll(e.rotation.X, e.rotation.Y, e.rotation.Z) * Matrix.CreateScale(wireScale) * Matrix.CreateTranslation(e.position);
                            effect.Projection = cameraProjectionMatrix;
                            effect.View = cameraViewMatrix;

                            // This flag is what DrawEnemyShadows checks, so an enemy gets a shadow
                            // only after this method has drawn it once.
                            e.CanDrawShadow = true;
                        }
                        if (e.Alive)
                        {
                            mesh.Draw();
                        }
                        else
                        {
                            // A dead enemy's model is held back for 800 ms after death.
                            if (Millisecs >= e.TimeSinceDeath + 800)
                            {
                                mesh.Draw();
                            }
                        }
                    }
                }
            }
        }

        private void DrawEnemyShadows()
        {
            foreach (Enemy enemy in enemies)
            {
                if (enemy.CanDrawShadow)
                {
                    Model rep = enemyModel;

                    if (!enemy.Alive)
                    {
                        rep = enemyXModel;
                    }

                    Matrix Shadow = Matrix.Identity;

                    // CreateShadow flattens geometry onto lightPlane along the normalised light
                    // direction.
                    Shadow = Matrix.CreateShadow(Vector3.Normalize(lightPos), lightPlane);

                    Vector3 pos = enemy.position;

                    // Living enemies cast from enemyModel and wrecks from enemyXModel, oriented by
                    // GetEnemyRotationMatrix.
                    DrawShadowedModel(rep, pos, GetEnemyRotationMatrix(enemy.curDir), 0.0075f, Shadow, cameraViewMatrix, cameraProjectionMatrix, false);
                }
            }
        }

        private void CreateBlock(int x, int y)
        {
            Block b = new Block();

            // InstancedID takes TotalBlocks before the increment, giving a 0-based index among
            // these blocks. ID comes from the shared TotalShadowedModels counter after its
            // increment.
            b.InstancedID = TotalBlocks;
            TotalBlocks++;
            TotalShadowedModels++;

            b.position = new Vector3((float)x * 4f, 0, (float)y * 4f);
            b.position += OffsetEveryThingBy;
            // Blocks use the same 4-units-per-cell mapping as tanks, lifted 2 units.
            b.position.Y += 2f;
            b.Destructible = false;
            b.ID = TotalShadowedModels;

            blocks.Add(b);
        }

        /// <summary>
        /// This overload gives the block 3 health and marks it destructible. It leaves TotalBlocks
        /// and InstancedID untouched.
        /// </summary>
        private void CreateBlock(int x, int y, bool destructible)
        {
            Block b = new Block();

            TotalShadowedModels++;

            b.position = new Vector3((float)x * 4f, 0, (float)y * 4f);
            b.position += OffsetEveryThingBy;
            b.position.Y += 2f;
            b.Destructible = true;
            b.Health = 3;
            b.ID = TotalShadowedModels;

            blocks.Add(b);
        }

        #endregion
    }
}
