/*
 * Runs the per-frame behaviour of the player tanks and draws what belongs to them: input, wait
 * release, firing, movement on a grid of pivots, collisions, and the effects of a destroyed tank.
 * UpdatePlayers loops over every player. A living tank reads its gamepad, or in demo mode picks
 * targets through GetNewAIdestination, ComputePriority and MoveTowardDestination, then moves, is
 * pushed back from blocks, collects items and checks enemy bullets. Shared screen fields tie these
 * steps together across frames, chiefly Waiting, ControllingPlayer, prevGamePadState, AIdest and
 * isStuck. DrawPlayers clears CanDrawShadow for the player matching Player_Died_ID and animates
 * the arrow pointer over that tank, and DrawPlayerShadows reads CanDrawShadow when it draws
 * shadows.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace GameStateManagement
{
    // This screen implements the actual game logic.
    internal partial class GameplayScreen : GameScreen
    {
        /// <summary>
        /// Called once per frame. Living players get input, movement and collision handling, and
        /// dead ones only emit smoke, fire and explosion particles. GAME_TYPE 1 has a single tank
        /// driven by whichever pad is ControllingPlayer. GAME_TYPE 2 maps PlayerID 1 and 2 to
        /// Player1Index and Player2Index.
        /// </summary>
        void UpdatePlayers(GameTime gameTime)
        {
            // Every player is processed in turn, so later players see any changes the earlier ones
            // made to shared fields such as Waiting, SCORE, AIdest and AIshootTime within the same
            // frame.
            foreach (Player player in players)
            {
                // Only living tanks read input or move; the else branch further down handles the
                // burning wreck.
                if (player.Alive)
                {
                    // Demo mode skips all of the wait and start handling, so Waiting is never
                    // released here while DemoMode is set.
                    if (!DemoMode)
                    {
                        // In single-tank games the first pad to show input claims control, so any
                        // of the four pads may drive the tank.
                        if (GAME_TYPE == 1)
                        {
                            // Once HasSelectedPlayer is set this scan stops, so a second pad
                            // pressing later cannot take over the tank.
                            if (!HasSelectedPlayer)
                            {
                                // The 500 ms grace after TimeSinceLevel stops a button still held
                                // from the menu from counting as a claim. With TimeSinceLevel at
                                // 10000, presses before tick 10501 are ignored.
                                if (Environment.TickCount > TimeSinceLevel + 500)
                                {
                                    // Pads 0 to 3 are polled in order. If several pads have input
                                    // in the same frame, the last one checked wins, because each
                                    // match overwrites ControllingPlayer.
                                    for (int p = 0; p <= 3; p++)
                                    {
                                        GamePadState gp = GamePad.GetState((PlayerIndex)p);
                                        // Face buttons A and B, any D-pad direction, or the left
                                        // stick pushed in any direction all count as input.
                                        if (
                                        gp.IsButtonDown(Buttons.A) ||
                                        gp.IsButtonDown(Buttons.B) ||
                                        gp.IsButtonDown(Buttons.DPadLeft) ||
                                        gp.IsButtonDown(Buttons.DPadRight) ||
                                        gp.IsButtonDown(Buttons.DPadUp) ||
                                        gp.IsButtonDown(Buttons.DPadDown) ||
                                        gp.IsButtonDown(Buttons.LeftThumbstickDown) ||
                                        gp.IsButtonDown(Buttons.LeftThumbstickRight) ||
                                        gp.IsButtonDown(Buttons.LeftThumbstickUp) ||
                                        gp.IsButtonDown(Buttons.LeftThumbstickLeft)
                                        )
                                        {
                                            // Claiming a pad clears Waiting only while
                                            // CanReleaseWait is set. Otherwise the pad is recorded
                                            // but the tank keeps waiting.
                                            if (CanReleaseWait)
                                            {
                                                Waiting = false;
                                            }
                                            // The claimed pad becomes the one the movement and
                                            // fire code reads below for GAME_TYPE 1.
                                            ControllingPlayer = (PlayerIndex)p;
                                            JustStartedGame = false;
                                            HasSelectedPlayer = true;
                                        }
                                    }
                                }
                            }
                        }
                        // While Waiting is set, the movement, firing and collision block further
                        // down is skipped, so the tank stays frozen until this release logic
                        // clears the flag.
                        if (Waiting)
                        {
                            if (GAME_TYPE == 1)
                            {
                                // Uses the same 500 ms guard after TimeSinceLevel as the pad
                                // claim, so one press can both claim a pad and release the wait in
                                // the same frame.
                                if (Environment.TickCount > TimeSinceLevel + 500)
                                {
                                    // Only the pad chosen as ControllingPlayer can release the
                                    // wait after it has been chosen.
                                    GamePadState gp = GamePad.GetState(ControllingPlayer);
                                    if (
                                        gp.IsButtonDown(Buttons.A) ||
                                        gp.IsButtonDown(Buttons.B) ||
                                        gp.IsButtonDown(Buttons.DPadLeft) ||
                                        gp.IsButtonDown(Buttons.DPadRight) ||
                                        gp.IsButtonDown(Buttons.DPadUp) ||
                                        gp.IsButtonDown(Buttons.DPadDown) ||
                                        gp.IsButtonDown(Buttons.LeftThumbstickDown) ||
                                        gp.IsButtonDown(Buttons.LeftThumbstickRight) ||
                                        gp.IsButtonDown(Buttons.LeftThumbstickUp) ||
                                        gp.IsButtonDown(Buttons.LeftThumbstickLeft)
                                    )
                                    {
                                        if (CanReleaseWait)
                                        {
                                            Waiting = false;
                                        }
                                    }
                                }
                            }

                            // In two-tank games each tank may release the wait from its own pad,
                            // subject to the death rule below.
                            if (GAME_TYPE == 2)
                            {
                                bool CanContinue = true;
                                // After a death, only the tank whose PlayerID equals
                                // Player_Died_ID may end the wait, so the other player cannot
                                // restart play on their partner's behalf.
                                if (PlayerJustDied)
                                {
                                    if (player.PlayerID != Player_Died_ID)
                                    {
                                        CanContinue = false;
                                    }
                                }

                                if (CanContinue)
                                {
                                    // Uses the same 500 ms delay after TimeSinceLevel as
                                    // single-tank mode before input counts.
                                    if (Environment.TickCount > TimeSinceLevel + 500)
                                    {
                                        // Starts at pad index 0. Any PlayerID other than 1 or 2
                                        // therefore reads pad 0.
                                        PlayerIndex tempPlayerIndex = (PlayerIndex)0;
                                        if (player.PlayerID == 1)
                                        {
                                            tempPlayerIndex = Player1Index;
                                        }
                                        if (player.PlayerID == 2)
                                        {
                                            tempPlayerIndex = Player2Index;
                                        }

                                        // Reads the pad owned by this tank; the same button set as
                                        // single-tank mode counts as input.
                                        GamePadState gp = GamePad.GetState(tempPlayerIndex);
                                        if (
                                        gp.IsButtonDown(Buttons.A) ||
                                        gp.IsButtonDown(Buttons.B) ||
                                        gp.IsButtonDown(Buttons.DPadLeft) ||
                                        gp.IsButtonDown(Buttons.DPadRight) ||
                                        gp.IsButtonDown(Buttons.DPadUp) ||
                                        gp.IsButtonDown(Buttons.DPadDown) ||
                                        gp.IsButtonDown(Buttons.LeftThumbstickDown) ||
                                        gp.IsButtonDown(Buttons.LeftThumbstickRight) ||
                                        gp.IsButtonDown(Buttons.LeftThumbstickUp) ||
                                        gp.IsButtonDown(Buttons.LeftThumbstickLeft)
                                        )
                                        {
                                            // Clearing PlayerJustDied together with Waiting lets
                                            // either player release the next wait, unless another
                                            // death sets the flag again.
                                            if (CanReleaseWait)
                                            {
                                                PlayerJustDied = false;
                                                Waiting = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Get reference to player's controller
                    PlayerIndex player_controller = (PlayerIndex)0;
                    // Chooses the pad for steering and firing. Single-tank games use the claimed
                    // pad, and two-tank games use the pad mapped to this PlayerID, falling back to
                    // index 0 for other IDs.
                    if (GAME_TYPE == 1)
                    {
                        player_controller = ControllingPlayer;
                    }
                    else
                    {
                        if (player.PlayerID == 1)
                        {
                            player_controller = Player1Index;
                        }
                        if (player.PlayerID == 2)
                        {
                            player_controller = Player2Index;
                        }
                    }

                    // Get current gamepad state
                    GamePadState currentGamePadState = GamePad.GetState(player_controller);

                    // Life sharing in two-tank games. A fresh X press, meaning down now but up in
                    // this player's previous stored state, hands one life to a partner. The giver
                    // must keep at least one life, so Lives must be 2 or more.
                    if (GAME_TYPE == 2 &&
                        currentGamePadState.IsButtonDown(Buttons.X) &&
                        this.prevGamePadState[player.PlayerID].IsButtonUp(Buttons.X) &&
                        player.Lives > 1)
                    {
                        // Gives the life to the first other player found with Lives above 0, then
                        // stops, so at most one life moves per press. A partner at 0 lives cannot
                        // receive one.
                        foreach (Player sharingPlayer in players)
                        {
                            // Example: player 1 with 3 lives presses X while player 2 has 1.
                            // Afterwards player 1 has 2 and player 2 has 2.
                            if (sharingPlayer.PlayerID != player.PlayerID && sharingPlayer.Lives > 0)
                            {
                                player.Lives--;
                                sharingPlayer.Lives++;
                                break;
                            }
                        }
                    }

                    // Default Move Speed
                    float moveSpeed = 0.04f;

                    // Everything from firing to the collision checks runs only once the wait is
                    // released, so a waiting tank neither moves nor collides.
                    if (Waiting == false)
                    {
                        #region Player Fires Weapon
                        if (!DemoMode)
                        {

                            // Fires on a fresh A press only, detected from the current state
                            // against prevGamePadState. Holding A does not repeat. Firing also
                            // needs 200 ms since TimeSinceLevel and a free bullet slot
                            // (BulletsUsed below MaxBullets).
                            if (currentGamePadState.IsButtonDown(Buttons.A) &&
                                this.prevGamePadState[player.PlayerID].IsButtonUp(Buttons.A) &&
                                Environment.TickCount > TimeSinceLevel + 200 &&
                            player.BulletsUsed < player.MaxBullets)
                            {
                                Pacifist = false;
                            
                                // Counts the bullet against MaxBullets. The limit is checked in
                                // the condition above, so a tank at its cap cannot fire.
                                player.BulletsUsed++;

                                float bulletspeed = 0f;
                                // BulletSpeed levels 1, 2 and 3 give 0.3, 0.6 and 1.0 units per
                                // update. Any other value leaves bulletspeed at 0, so the bullet
                                // is created with zero velocity.
                                switch (player.BulletSpeed)
                                {
                                    case 1:
                                        bulletspeed = 0.3f;
                                        break;

                                    case 2:
                                        bulletspeed = 0.6f;
                                        break;

                                    case 3:
                                        bulletspeed = 1.0f;
                                        break;
                                }

                                Vector3 BulletVelocity = Vector3.Zero;
                                // The bullet travels along the tank's current facing. Left and
                                // Right use the X axis, Up is +Z and Down is −Z, matching the
                                // movement switch further down.
                                switch (player.curDir)
                                {
                                    #region Left
                                    case Direction.Left:
                                        BulletVelocity.X = -bulletspeed;
                                        break;
                                    #endregion
                                    #region Right
                                    case Direction.Right:
                                        BulletVelocity.X = bulletspeed;
                                        break;
                                    #endregion
                                    #region Up
                                    case Direction.Up:
                                        BulletVelocity.Z = bulletspeed;
                                        break;
                                    #endregion
                                    #region Down
                                    case Direction.Down:
                                        BulletVelocity.Z = -bulletspeed;
                                        break;
                                    #endregion
                                }
                                // The final true and PlayerID arguments mark the bullet as the
                                // player's own. The bullet collision check below ignores such
                                // bullets (it requires !FromPlayer), so a tank cannot be hit by
                                // its own fire.
                                CreateBullet(player.position, BulletVelocity, player.rotation, true,player.PlayerID);
                                soundBank.PlayCue("shoot1");
                            }
                        }
                        #endregion

                        #region Player Movement Speed
                            // CurMoveSpeed is the distance moved per update and is also reused as
                            // the push-back distance in the block collision check.
                            float CurMoveSpeed = 0f;

                            switch (player.MoveSpeed)
                            {
                                case 1:
                                    CurMoveSpeed = 0.1f;
                                    break;

                                case 2:
                                    CurMoveSpeed = 0.15f;
                                    break;

                                case 3:
                                    CurMoveSpeed = 0.2f;
                                    break;
                            }

                            // MoveSpeed levels 1, 2 and 3 give 0.1, 0.15 and 0.2 before scaling by
                            // Speed_Multiple; other values leave the speed at 0. Example: level 2
                            // with Speed_Multiple 1 gives 0.15.
                            CurMoveSpeed *= Speed_Multiple;
                            // moveSpeed is the pivot snap radius, just under one step. With
                            // CurMoveSpeed 0.15 it is 0.14, so a pivot counts as reached only when
                            // the tank is closer than that.
                            moveSpeed = CurMoveSpeed - 0.01f;
                        #endregion

                        // The stick must pass half of its travel in either direction before it
                        // counts as a direction, which keeps a slightly tilted stick from
                        // steering.
                        float doesnt_take_much_thumb_to_give_directional_input = 0.5f;
                        if (!DemoMode)
                        {
                            // The four checks run in order and each can overwrite nextDir, so with
                            // diagonal input the vertical direction wins over the horizontal one.
                            // Only nextDir is set here; the turn happens later at a pivot or
                            // through the reverse check.
                            if (
                           currentGamePadState.ThumbSticks.Left.X < -doesnt_take_much_thumb_to_give_directional_input ||
                           currentGamePadState.IsButtonDown(Buttons.DPadLeft))
                            {
                                player.nextDir = Direction.Left;
                            }
                            if (
                                currentGamePadState.ThumbSticks.Left.X > doesnt_take_much_thumb_to_give_directional_input ||
                                currentGamePadState.IsButtonDown(Buttons.DPadRight))
                            {
                                player.nextDir = Direction.Right;
                            }
                            // A stick pulled down or D-pad down sets Direction.Up, which the
                            // movement switch maps to +Z. A stick pushed up or D-pad up sets
                            // Direction.Down, which maps to −Z.
                            if (
                                currentGamePadState.ThumbSticks.Left.Y < -doesnt_take_much_thumb_to_give_directional_input ||
                                currentGamePadState.IsButtonDown(Buttons.DPadDown))
                            {
                                player.nextDir = Direction.Up;
                            }
                            if (
                                currentGamePadState.ThumbSticks.Left.Y > doesnt_take_much_thumb_to_give_directional_input ||
                                currentGamePadState.IsButtonDown(Buttons.DPadUp))
                            {
                                player.nextDir = Direction.Down;
                            }
                        }
                        

                        #region AI Control
                        // In demo mode the AI replaces the pad, both for choosing nextDir and for
                        // deciding when to fire.
                        if (DemoMode)
                        {
                            // The destination is recomputed only every AIfreq milliseconds.
                            // Between updates the tank keeps steering toward the last AIdest.
                            if (Millisecs > LastAIupdateTime + AIfreq)
                            {
                                LastAIupdateTime = Millisecs;
                                // AIdest is a single screen field, not one per player, so with
                                // several living tanks in demo mode each update overwrites it for
                                // all of them.
                                AIdest = GetNewAIdestination(player);
                            }
                            // Steering only sets nextDir. The actual turn still waits for a pivot
                            // that allows that direction.
                            MoveTowardDestination(player, AIdest);

                            // The firing check simulates the path straight ahead of the tank's
                            // current facing to see whether a living enemy lies along it.
                            Vector3 predictionPosition = player.position;
                            Vector3 speedDetail = Vector3.Zero;
                            // 1000 steps of 0.5 look up to 500 units ahead. If curDir matches none
                            // of the four cases, speedDetail stays zero and the same spot is
                            // tested every step.
                            float predictionSpeed = 0.5f;

                            switch (player.curDir)
                            {
                                case Direction.Up:
                                    speedDetail += new Vector3(0, 0, predictionSpeed);
                                    break;

                                case Direction.Down:
                                    speedDetail += new Vector3(0, 0, -predictionSpeed);
                                    break;

                                case Direction.Left:
                                    speedDetail += new Vector3(-predictionSpeed, 0, 0);
                                    break;

                                case Direction.Right:
                                    speedDetail += new Vector3(predictionSpeed, 0, 0);
                                    break;

                            }
                        
                            bool shouldFireBullet = false;

                            // The loop does not stop early when a hit is found. Every step is
                            // checked against every enemy, so the cost is 1000 times the enemy
                            // count per living demo tank per frame.
                            for (int i = 0; i < 1000;i++)
                            {

                                predictionPosition += speedDetail;

                                // A probe of radius 3 against an enemy sphere of radius 2 means a
                                // hit whenever the two centres are within 5 units. Example: an
                                // enemy at X = 20 with the tank facing Right from X = 0 is hit
                                // near step 30, when the probe reaches X = 15.
                                BoundingSphere checkSphere = new BoundingSphere(predictionPosition, 3f);
                                foreach (Enemy enemy in enemies)
                                {
                                    if (enemy.Alive)
                                    {
                                        BoundingSphere enemyCheckSphere = new BoundingSphere(enemy.position, 2f);
                                        if (enemyCheckSphere.Intersects(checkSphere))
                                        {
                                            shouldFireBullet = true;
                                        }
                                    }
                                }
                            }

                            //if stuck then fire a bullet
                            bool ShouldAIFire = false;
                            // A tank left stuck by the block check in the previous update also
                            // fires, which can clear a destructible block ahead of it.
                            if (shouldFireBullet || player.isStuck)
                            {
                                ShouldAIFire = true;
                            }

                            if (ShouldAIFire)
                            {
                                // Fire attempts are rate-limited by AIshootDelay milliseconds.
                                // AIshootTime is shared, so one demo tank firing delays all of
                                // them.
                                if (Millisecs > AIshootTime + AIshootDelay)
                                {
                                    AIshootTime = Millisecs;

                                    // Apart from the trigger, this path mirrors the manual fire
                                    // path: the same BulletsUsed cap, speed table, facing-based
                                    // velocity and player-owned bullet.
                                    if (player.BulletsUsed < player.MaxBullets)
                                    {
                                        Pacifist = false;

                                        player.BulletsUsed++;

                                        float bulletspeed = 0f;
                                        // Same mapping as manual fire: levels 1, 2 and 3 give 0.3,
                                        // 0.6 and 1.0, and any other value gives 0.
                                        switch (player.BulletSpeed)
                                        {
                                            case 1:
                                                bulletspeed = 0.3f;
                                                break;

                                            case 2:
                                                bulletspeed = 0.6f;
                                                break;

                                            case 3:
                                                bulletspeed = 1.0f;
                                                break;
                                        }

                                        Vector3 BulletVelocity = Vector3.Zero;
                                        switch (player.curDir)
                                        {
                                            #region Left
                                            case Direction.Left:
                                                BulletVelocity.X = -bulletspeed;
                                                break;
                                            #endregion
                                            #region Right
                                            case Direction.Right:
                                                BulletVelocity.X = bulletspeed;
                                                break;
                                            #endregion
                                            #region Up
                                            case Direction.Up:
                                                BulletVelocity.Z = bulletspeed;
                                                break;
                                            #endregion
                                            #region Down
                                            case Direction.Down:
                                                BulletVelocity.Z = -bulletspeed;
                                                break;
                                            #endregion
                                        }
                                        CreateBullet(player.position, BulletVelocity, player.rotation, true, player.PlayerID);
                                        soundBank.PlayCue("shoot1");
                                    }
                                }
                            }
                        }
                        #endregion

                        // Turning happens only at pivots. If nextDir is allowed at a nearby pivot,
                        // the tank snaps onto the pivot's position and turns. This keeps tanks
                        // aligned to lanes.
                        foreach (Pivot pivot in pivots)
                        {
                            // Normally the tank must be within moveSpeed of the pivot, about one
                            // step. A stuck tank may use 7.5 times that radius. Example: with
                            // moveSpeed 0.14 the radius becomes 1.05, so a tank pushed back from a
                            // block can still find the pivot it stopped short of.
                            if ((Vector3.Distance(player.position, pivot.position) < moveSpeed) ||
                                (Vector3.Distance(player.position, pivot.position) < (moveSpeed * 7.5f) && player.isStuck)
                                )
                            {
                                bool CanWrap = false;
                                // The pivot's chrKind character decides which exits the pivot
                                // allows, and it is compared as a one-character string.
                                string pivot_kind = pivot.chrKind.ToString();
                                // Each direction accepts its own set of kinds. Kinds 5 and 9 allow
                                // Left, Right and Up, 5 also allows Down, l allows only Left and
                                // Right, and u allows only Up and Down. Any kind outside a
                                // direction's set blocks that turn.
                                switch (player.nextDir)
                                {
                                    case Direction.Left:
                                        if (
                                            pivot_kind == "5" ||
                                            pivot_kind == "9" ||
                                            pivot_kind == "8" ||
                                            pivot_kind == "7" ||
                                            pivot_kind == "2" ||
                                            pivot_kind == "4" ||
                                            pivot_kind == "l"
                                        )
                                        {
                                            CanWrap = true;
                                        }
                                        break;
                                    case Direction.Right:
                                         if (
                                            pivot_kind == "5" ||
                                            pivot_kind == "9" ||
                                            pivot_kind == "8" ||
                                            pivot_kind == "6" ||
                                            pivot_kind == "1" ||
                                            pivot_kind == "3" ||
                                            pivot_kind == "l"
                                        )
                                        {
                                            CanWrap = true;
                                        }
                                        break;
                                    case Direction.Up:
                                        if (
                                            pivot_kind == "5" ||
                                            pivot_kind == "9" ||
                                            pivot_kind == "3" ||
                                            pivot_kind == "4" ||
                                            pivot_kind == "6" ||
                                            pivot_kind == "7" ||
                                            pivot_kind == "u"
                                        )
                                        {
                                            CanWrap = true;
                                        }
                                        break;
                                    case Direction.Down:
                                        if (
                                            pivot_kind == "5" ||
                                            pivot_kind == "6" ||
                                            pivot_kind == "7" ||
                                            pivot_kind == "8" ||
                                            pivot_kind == "1" ||
                                            pivot_kind == "2" || 
                                            pivot_kind == "u"
                                        )
                                        {
                                            CanWrap = true;
                                        }
                                        break;
                                }

                                // When the turn is blocked, the tank keeps its current direction
                                // and position, and nextDir stays pending for the next pivot.
                                if (CanWrap)
                                {
                                    player.curDir = player.nextDir;
                                    // Snapping to the pivot removes any offset built up while the
                                    // tank approached, so after the turn it moves exactly along
                                    // the new lane.
                                    player.position = pivot.position;
                                    // The tank model's rotation follows its facing. Up is 2π (the
                                    // same as 0), Down is π, Left is 1.5π and Right is 0.5π about
                                    // the first axis, later fed to the model's yaw.
                                    switch (player.curDir)
                                    {
                                        case Direction.Up:
                                            player.rotation = new Vector3((float)Math.PI * 2.0f, 0f, 0f);
                                            break;

                                        case Direction.Down:
                                            player.rotation = new Vector3((float)Math.PI * 1.0f, 0f, 0f);
                                            break;

                                        case Direction.Left:
                                            player.rotation = new Vector3((float)Math.PI * 1.5f, 0f, 0f);
                                            break;

                                        case Direction.Right:
                                            player.rotation = new Vector3((float)Math.PI * 0.5f, 0f, 0f);
                                            break;
                                    }
                                }
                            }
                        }

                        // The tank moves one CurMoveSpeed step along its facing after any pivot
                        // turn, so a snap and a step happen in the same update.
                        switch (player.curDir)
                        {
                            #region Left
                            case Direction.Left:
                                player.position.X -= CurMoveSpeed;
                                break;
                            #endregion
                            #region Right
                            case Direction.Right:
                                player.position.X += CurMoveSpeed;
                                break;
                            #endregion
                            #region Up
                            case Direction.Up:
                                player.position.Z += CurMoveSpeed;
                                break;
                            #endregion
                            #region Down
                            case Direction.Down:
                                player.position.Z -= CurMoveSpeed;
                                break;
                            #endregion
                        }

                        // Tread dust spawns once every DustCounterAmount + 1 updates while the
                        // tank is unpaused. Example: DustCounterAmount 4 gives one particle every
                        // 5 updates.
                        player.DustCounter++;
                        if (player.DustCounter > DustCounterAmount)
                        {
                            player.DustCounter = 0;
                            tankTreadParticles.AddParticle(player.position, Vector3.Zero);
                        }

                        #region Level Limits
                        // Clamps the tank into the rectangle between LevelLimit_Left/Right on X
                        // and LevelLimit_Bottom/Top on Z after movement.
                        if (player.position.X < LevelLimit_Left)
                        {
                            player.position.X = LevelLimit_Left;
                        }
                        if (player.position.X > LevelLimit_Right)
                        {
                            player.position.X = LevelLimit_Right;
                        }
                        if (player.position.Z < LevelLimit_Bottom)
                        {
                            player.position.Z = LevelLimit_Bottom;
                        }
                        if (player.position.Z > LevelLimit_Top)
                        {
                            player.position.Z = LevelLimit_Top;
                        }
                        #endregion

                        #region Reverse Direction
                        // A direct reversal does not need a pivot: if nextDir is the opposite of
                        // curDir, the tank turns on the spot, without snapping, and takes the
                        // matching rotation.
                        if (
                            (player.nextDir == Direction.Left && player.curDir == Direction.Right) ||
                            (player.nextDir == Direction.Right && player.curDir == Direction.Left) ||
                            (player.nextDir == Direction.Up && player.curDir == Direction.Down) ||
                            (player.nextDir == Direction.Down && player.curDir == Direction.Up)
                        )
                        {
                            player.curDir = player.nextDir;
                            switch (player.curDir)
                            {
                                case Direction.Up:
                                    player.rotation = new Vector3((float)Math.PI * 2.0f, 0f, 0f);
                                    break;

                                case Direction.Down:
                                    player.rotation = new Vector3((float)Math.PI * 1.0f, 0f, 0f);
                                    break;

                                case Direction.Left:
                                    player.rotation = new Vector3((float)Math.PI * 1.5f, 0f, 0f);
                                    break;

                                case Direction.Right:
                                    player.rotation = new Vector3((float)Math.PI * 0.5f, 0f, 0f);
                                    break;
                            }
                        }
                        #endregion

                        #region Check Block Collision
                        // has_set_stuck starts true and is cleared by any block contact, so
                        // isStuck ends the update true only if at least one living block touched
                        // the tank.
                        bool has_set_stuck = true;
                        foreach (Block block in blocks)
                        {
                            // Contact means the tank's centre is within 4 units of a living block.
                            // The tank is pushed back one step against its facing for each block
                            // touched, undoing this update's move.
                            if (Vector3.Distance(player.position, block.position) < 4.0f && block.Alive)
                            {
                                switch (player.curDir)
                                {
                                    case Direction.Up:
                                        player.position.Z -= CurMoveSpeed;
                                        break;
                                    case Direction.Down:
                                        player.position.Z += CurMoveSpeed;
                                        break;
                                    case Direction.Left:
                                        player.position.X += CurMoveSpeed;
                                        break;
                                    case Direction.Right:
                                        player.position.X -= CurMoveSpeed;
                                        break;
                                }
                                // isStuck is read in the next update, where it widens the pivot
                                // snap radius and makes demo tanks fire.
                                player.isStuck = true;
                                has_set_stuck = false;
                            }
                        }
                        // Without this reset a tank that once touched a block would keep the wide
                        // snap radius and the AI's stuck firing indefinitely.
                        if (has_set_stuck)
                        {
                            player.isStuck = false;
                        }
                        #endregion

                        #region Check PowerUp Collision
                        // Pick-ups are collected when a living power-up is within 3.5 units of the
                        // tank's centre, after the block push-back has been applied.
                        foreach (PowerUp pow in powerups)
                        {
                            // Each power-up is marked dead on pickup, so it is collected once. Two
                            // tanks in range in the same frame are handled in player order, and
                            // the first one takes it.
                            if (pow.Alive && Vector3.Distance(pow.position, player.position) < 3.5f)
                            {
                                // WEAPONLESS is cleared by any power-up pickup.
                                WEAPONLESS = false;

                                pow.Alive = false;
                                switch (pow.Type)
                                {
                                    // MAX BULLETS
                                    case 1:
                                        player.MaxBullets++;
                                        soundBank.PlayCue("Pickup_MoreBullets");
                                        CreatePowerUpSprite(player.position, 1);
                                        break;

                                    // BULLET SPEED
                                    case 2:
                                        player.BulletSpeed++;
                                        soundBank.PlayCue("Pickup_FastBullet");
                                        CreatePowerUpSprite(player.position, 2);
                                        break;

                                    // MOVE SPEED
                                    case 3:
                                        player.MoveSpeed++;
                                        soundBank.PlayCue("Pickup_Speed");
                                        CreatePowerUpSprite(player.position, 3);
                                        break;

                                    // EXTRA LIVE
                                    case 4:
                                        player.Lives++;
                                        soundBank.PlayCue("Pickup_ExtraLife");
                                        CreatePowerUpSprite(player.position, 4);
                                        break;
                                }
                                // The collected item's model is taken out of the shadow list by
                                // its ID, so its shadow stops drawing.
                                shadowComponent.RemoveModel(pow.ID, shadowedModels);

                                // Every power-up adds 25 to SCORE whatever its type, including a
                                // type outside 1 to 4, which grants no upgrade.
                                SCORE += 25;

                                // Showing the HUD for DefaultHUDtimeSpan lets the new upgrade
                                // values be seen.
                                ActivateHUD(DefaultHUDtimeSpan);
                            }
                        }
                        #endregion

                        #region Check Pellet Collision
                        // Pellets are collected within 3 units, a smaller radius than power-ups,
                        // each worth 25 points.
                        foreach (Pellet pel in pellets)
                        {
                            if (pel.Alive && Vector3.Distance(pel.position, player.position) < 3f)
                            {
                                SCORE += 25;

                                pel.Alive = false;
                                // Warlord is cleared by any pellet pickup.
                                Warlord = false;

                                soundBank.PlayCue("Pickup_Pellet");

                                shadowComponent.RemoveModel(pel.ID, shadowedModels);

                                // Ten orb particles burst from the pellet's position, all with
                                // zero starting velocity.
                                for (int i = 0; i < 10; i++)
                                {
                                    orbParticles.AddParticle(pel.position, Vector3.Zero);
                                }
                            }
                        }
                        #endregion

                        #region Check Bullet Collision
                        // Only enemy bullets can kill: player bullets are excluded, and an
                        // Invincible tank ignores hits.
                        foreach (Bullet bullet in bullets)
                        {
                            // The hit radius is 2 units from the tank's centre. The bullet's Alive
                            // flag is not changed here, so the bullet itself is left to other
                            // code.
                            if (bullet.Alive && !bullet.FromPlayer && Vector3.Distance(bullet.position, player.position) < 2f
                                && !player.Invincible
                                )
                            {
                                // The loop keeps running after a hit, so two enemy bullets in
                                // range in the same frame call PlayerDeath twice for this player.
                                PlayerDeath(player.PlayerID, gameTime);
                            }
                        }
                        #endregion

                        // prevPosition is stored only after movement and collisions, so it holds
                        // the final position for this update.
                        player.prevPosition = player.position;
                    }

                    // Stored for every living tank, including while waiting, so the fresh-press
                    // checks for A and X compare against the last frame the tank was alive.
                    // prevGamePadState is indexed by PlayerID.
                    prevGamePadState[player.PlayerID] = currentGamePadState;
                }
                else
                {
                    // A dead tank whose PlayerID matches Player_Died_ID burns heavily for a
                    // limited window. Any other dead tank smoulders lightly and without end.
                    if (player.PlayerID == Player_Died_ID)
                    {
                        // Effects start PlayerDeathDelay ms after TimeSincePlayerDeath and last
                        // 6000 ms. Example: death at 20000 with a delay of 1000 burns from 21000
                        // up to 26999.
                        if (Millisecs < TimeSincePlayerDeath + 6000 + PlayerDeathDelay &&
                            Millisecs >= TimeSincePlayerDeath + PlayerDeathDelay)
                        {
                            // Heavy burning spawns smoke every 4th update (the counter resets
                            // after passing 3) and fire every 2nd update.
                            player.SmokeCounter++;
                            if (player.SmokeCounter > 3)
                            {
                                player.SmokeCounter = 0;
                                smokePlumeParticles.AddParticle(player.position, new Vector3(0, 1, 0));
                            }
                            player.FireCounter++;
                            if (player.FireCounter > 1)
                            {
                                player.FireCounter = 0;
                                fireParticles.AddParticle(player.position, new Vector3(0, 0.25f, 0));
                            }

                            // numProjectiles is a screen-wide counter. Passing 100 launches one
                            // exploding projectile from the wreck every 101 updates inside the
                            // window, then resets.
                            numProjectiles++;
                            if (numProjectiles > 100)
                            {
                                projectiles.Add(new Projectile(explosionParticles,
                                    explosionSmokeParticles,
                                    projectileTrailParticles,
                                    player.position));
								numProjectiles = 0;
							}
                        }
                    }
                    else
                    {
                        // A lighter, unending smoulder: smoke every 6th update and fire every 4th
                        // update.
                        player.SmokeCounter++;
                        if (player.SmokeCounter > 5)
                        {
                            player.SmokeCounter = 0;
                            smokePlumeParticles.AddParticle(player.position, new Vector3(0, 1, 0));
                        }
                        player.FireCounter++;
                        if (player.FireCounter > 3)
                        {
                            player.FireCounter = 0;
                            fireParticles.AddParticle(player.position, new Vector3(0, 0.25f, 0));
                        }
                    }
                }
            }
        }

        #region AI Methods
        /// <summary>
        /// Picks a demo-mode target by scoring every living power-up, enemy and pellet with
        /// ComputePriority and returning the lowest score. Lower means more attractive.
        /// </summary>
        Vector3 GetNewAIdestination(Player p)
        {
            Vector3 desination = Vector3.Zero;

            // Destinations are rebuilt from scratch on each call, so nothing carries over between
            // AI updates.
            List<Destination> Destinations = new List<Destination>();
            
            foreach (PowerUp powerup in powerups)
            {
                if (powerup.Alive)
                {
                    Destination d = new Destination();
                    d.Position = powerup.position;

                    // Power-up weights by type are 1 → 2, 2 → 4, 3 → 5 and 4 → 1. Any other type
                    // keeps 0, and the division in ComputePriority then gives Infinity or NaN,
                    // which never passes the lowest-score test.
                    int base_pri = 0;
                    switch (powerup.Type)
                    {
                        case 1:
                            base_pri = 2;
                            break;

                        case 2:
                            base_pri = 4;
                            break;

                        case 3:
                            base_pri = 5;
                            break;

                        case 4:
                            base_pri = 1;
                            break;
                    }

                    // A larger base priority divides the distance by more, so higher-weighted
                    // items look closer and are preferred.
                    d.ComputedPriority = ComputePriority(p.position, powerup.position, base_pri);
                    Destinations.Add(d);
                }
            }
            foreach (Enemy enemy in enemies)
            {
                if (enemy.Alive)
                {
                    Destination d = new Destination();
                    d.Position = enemy.position;
                    // Enemies use a weight of 8, more than any power-up.
                    d.ComputedPriority = ComputePriority(p.position, enemy.position, 8);
                    Destinations.Add(d);
                }
            }
            foreach (Pellet pellet in pellets)
            {
                if (pellet.Alive)
                {
                    Destination d = new Destination();
                    d.Position = pellet.position;

                    // Pellets use the largest weight, 10. Example: a pellet 40 away scores 4 and
                    // an enemy 40 away scores 5, so the pellet is chosen.
                    d.ComputedPriority = ComputePriority(p.position, pellet.position, 10);
                    Destinations.Add(d);
                }
            }

            // Scores start the search at 500, so a list that is empty or has every score at 500 or
            // more returns Vector3.Zero. On ties the earlier entry wins, since only a strictly
            // lower score replaces it.
            float lowest_pri = 500;
            Vector3 lowest_pri_destination = Vector3.Zero;
            foreach (Destination d in Destinations)
            {
                if (d.ComputedPriority < lowest_pri)
                {
                    lowest_pri = d.ComputedPriority;
                    lowest_pri_destination = d.Position;
                }
            }

            // Setting the list to null only drops this local reference. The method returns the
            // chosen position either way.
            Destinations = null;

            desination = lowest_pri_destination;
            return desination;
        }
        /// <summary>
        /// Returns the distance divided by the weight. Example: distance 30 with weight 5 gives 6.
        /// A weight of 0 gives +Infinity, or NaN when the distance is also 0.
        /// </summary>
        float ComputePriority(Vector3 curPosition, Vector3 destPosition, int base_priority)
        {
            float priority = 0;
            float distanceAwayDestinationPosition = Vector3.Distance(curPosition, destPosition);
            // Float division means a zero base priority does not throw.
            priority = distanceAwayDestinationPosition / base_priority;
            return priority;
        }
        /// <summary>
        /// Sets nextDir toward destination using dead zones, so a tank already lined up does not
        /// flip back and forth. The Z checks run last and win, so vertical movement takes
        /// precedence when both axes are off.
        /// </summary>
        void MoveTowardDestination(Player p, Vector3 destination)
        {
            // Difference is the current position minus the target, so a negative X means the
            // target is to the right (+X) and a negative Z means it lies in +Z, which is
            // Direction.Up.
            Vector3 Difference = p.position - destination;

            // The dead zone is 2 units on X and 1 on Z. Example: from (0,0,0) toward (10,0,−5) the
            // difference is (−10,0,5). X first chooses Right, then Z overrides it with Down.
            float minBoundrySide = 2f;
            float minBoundryUp = 1f;

            if (Difference.X < (0f - minBoundrySide))
            {
                p.nextDir = Direction.Right;
            }
            if (Difference.X > (0f + minBoundrySide))
            {
                p.nextDir = Direction.Left;
            }

            if (Difference.Z < (0f - minBoundryUp))
            {
                p.nextDir = Direction.Up;
            }
            if (Difference.Z > (0f + minBoundryUp))
            {
                p.nextDir = Direction.Down;
            }
        }
        #endregion

        /// <summary>
        /// Each frame this draws the arrow pointer over the tank matching Player_Died_ID, bobbing
        /// and spinning while the game waits and fading out after play resumes. Only the arrow is
        /// drawn here, not the tank model.
        /// </summary>
        void DrawPlayers(bool wire)
        {
            // DrawPlayer is reset inside the loop for each matching player, so one player's
            // decision does not carry over to another.
            bool DrawPlayer = false;

            foreach (Player player in players)
            {
                // Only the tank matching Player_Died_ID is handled. Every other player is skipped,
                // and its CanDrawShadow flag is left as it was.
                if (player.PlayerID == Player_Died_ID)
                {
                    // Turning off this tank's shadow is read by DrawPlayerShadows, so that shadow
                    // is skipped for the rest of the game unless other code sets the flag again.
                    player.CanDrawShadow = false;

                    DrawPlayer = false;

                    // During the special camera the pointer logic runs even when the tank is dead.
                    // Otherwise it needs a living tank.
                    if (DoCoolCam)
                    {
                        DrawPlayer = true;
                    }
                    else if (player.Alive)
                    {
                        DrawPlayer = true;
                    }

                    if (DrawPlayer)
                    {
                        // While waiting, the arrow marks the tank that must be used to resume,
                        // unless CoolCam is active.
                        if (Waiting)
                        {
                            if (!CoolCam)
                            {
                                // The first waiting frame places the arrow 10 units above the tank
                                // and sets a bob range of 5 units either side. Example: a tank at
                                // Y 0 gives an arrow at 10 moving between 5 and 15.
                                if (!ArrowHasInit)
                                {
                                    ArrowDirUp = false;
                                    ArrowPos = player.position;
                                    ArrowPos.Y += 10;

                                    ArrowMinPos = ArrowPos.Y - 5;
                                    ArrowMaxPos = ArrowPos.Y + 5;

                                    ArrowHasInit = true;

                                    ArrowRotation = Vector3.Zero;
                                }

                                // The arrow bobs 0.1 units per frame, so a full 10-unit sweep
                                // takes about 100 frames. Direction flips once the arrow passes
                                // either bound.
                                float arrow_drag = 0.1f;
                                if (ArrowDirUp)
                                {
                                    ArrowPos.Y += arrow_drag;
                                }
                                else
                                {
                                    ArrowPos.Y -= arrow_drag;
                                }

                                if (ArrowPos.Y > ArrowMaxPos)
                                {
                                    ArrowDirUp = false;
                                }
                                if (ArrowPos.Y < ArrowMinPos)
                                {
                                    ArrowDirUp = true;
                                }

                                // Spins 0.035 radians per frame about the vertical axis, or about
                                // 180 frames per turn.
                                ArrowRotation.Y += 0.035f;

                                // Both camera branches draw the arrow the same way, as long as
                                // CanShowPointer is set.
                                if (DoCoolCam)
                                {
                                    if (CanShowPointer)
                                    {
                                        DrawModel(arrowModel,
                                                                    Matrix.CreateFromYawPitchRoll(ArrowRotation.Y, 0f, 0f),
                                                                    Vector3.One, ArrowPos, new Vector3(1f, 0f, 0f));
                                    }
                                }
                                else
                                {
                                    if (CanShowPointer)
                                    {
                                        DrawModel(arrowModel,
                                                                    Matrix.CreateFromYawPitchRoll(ArrowRotation.Y, 0f, 0f),
                                                                    Vector3.One, ArrowPos, new Vector3(1f, 0f, 0f));
                                    }
                                }
                                // Holding ArrowAlpha at 1 every waiting frame means the fade-out
                                // always starts from fully opaque. ArrowTimeSinceTurnOff records
                                // the last waiting frame.
                                ArrowTimeSinceTurnOff = Millisecs;
                                ArrowAlpha = 1f;
                            }
                        }
                        else
                        {
                            // Once play resumes, the arrow keeps bobbing and spinning while it
                            // fades out.
                            if (CanShowPointer)
                            {
                                // Clearing ArrowHasInit makes the next wait re-place the arrow
                                // over the tank's new position.
                                ArrowHasInit = false;
                                // Alpha falls 0.025 per frame, so the arrow fades from 1 to 0 over
                                // about 40 frames, after which it is no longer drawn.
                                ArrowAlpha -= 0.025f;
                                if (ArrowAlpha > 0f)
                                {
                                    // Uses the same bob step and bounds as the waiting branch, so
                                    // the motion carries on smoothly into the fade.
                                    float arrow_drag = 0.1f;
                                    if (ArrowDirUp)
                                    {
                                        ArrowPos.Y += arrow_drag;
                                    }
                                    else
                                    {
                                        ArrowPos.Y -= arrow_drag;
                                    }

                                    if (ArrowPos.Y > ArrowMaxPos)
                                    {
                                        ArrowDirUp = false;
                                    }
                                    if (ArrowPos.Y < ArrowMinPos)
                                    {
                                        ArrowDirUp = true;
                                    }

                                    ArrowRotation.Y += 0.035f;

                                    // Alpha blending must be active for ArrowAlpha to take effect
                                    // on the arrow model.
                                    this.ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = true;
                                    this.ScreenManager.GraphicsDevice.RenderState.AlphaTestEnable = true;


                                    #region TransparentCode

                                    //setup alpha blending
                                    GraphicsDevice device = this.ScreenManager.GraphicsDevice;
                                    // Standard source-over blending: colour is source × alpha plus
                                    // destination × (1 − alpha), and the alpha channel itself uses
                                    // source × 1 plus destination × (1 − alpha).
                                    device.RenderState.AlphaBlendEnable = true;
                                    device.RenderState.SourceBlend = Blend.SourceAlpha;
                                    device.RenderState.AlphaSourceBlend = Blend.One;
                                    device.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
                                    device.RenderState.BlendFunction = BlendFunction.Add;
                                    device.RenderState.AlphaDestinationBlend = Blend.InverseSourceAlpha;
                                    device.RenderState.AlphaTestEnable = true;
                                    device.RenderState.AlphaFunction = CompareFunction.Greater;
                                    // The alpha test with Greater than 0 discards fully
                                    // transparent pixels, so they do not write depth.
                                    device.RenderState.ReferenceAlpha = 0;
                                    #endregion

                                    // This overload of DrawModel takes ArrowAlpha as its final
                                    // argument; the waiting branch draws without it.
                                    DrawModel(arrowModel,
                                                                Matrix.CreateFromYawPitchRoll(ArrowRotation.Y, 0f, 0f),
                                                                Vector3.One, ArrowPos, new Vector3(1f, 0f, 0f), ArrowAlpha);

                                    #region disableTransparentCode
                                    // Blending and alpha testing are switched off again so that
                                    // later opaque draws are not blended.
                                    device.RenderState.AlphaBlendEnable = false;
                                    device.RenderState.AlphaTestEnable = false;
                                    #endregion
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Draws a flattened shadow for each player whose CanDrawShadow flag is set. It uses the
        /// wreck model once the death delay has passed by 500 ms, and the live tank model
        /// otherwise.
        /// </summary>
        void DrawPlayerShadows()
        {
            Model dm;
            foreach (Player player in players)
            {
                if (player.CanDrawShadow)
                {
                    // Each player starts from the live model, so a dead tank keeps the intact
                    // shadow during the first PlayerDeathDelay + 500 ms.
                    dm = playerModel;

                    // TimeSincePlayerDeath is a single screen field, so every dead tank switches
                    // to the wreck shadow based on the most recent death time.
                    if (player.Alive == false && Millisecs >= TimeSincePlayerDeath + PlayerDeathDelay + 500)
                    {
                        dm = playerXModel;
                    }

                    Matrix shadow = Matrix.Identity;
                    // The shadow matrix flattens the model onto lightPlane along the normalized
                    // light direction. It is rebuilt for every player, although it depends only on
                    // the light.
                    shadow = Matrix.CreateShadow(Vector3.Normalize(lightPos), lightPlane);

                    Vector3 drawPos = player.position;

                    // The tank is drawn at its position with rotation from its facing and a scale
                    // of 0.0075, and the shadow matrix projects it onto the plane.
                    DrawShadowedModel(dm, drawPos,
                        GetTankRotationMatrix(player.curDir),
                        0.0075f, shadow, cameraViewMatrix, cameraProjectionMatrix,false);
                }
            }
        }
    }
}
