/*
 * Creates, updates and draws the gameplay screen's level objects: blocks, pivot points, pellets,
 * bullets, powerups, the blast particles that powerups emit, and the floating powerup sprites.
 * Pivots are added by CreatePivot and are the spawn slots that NewPowerPosition and CreatePowerUps
 * pick from, so they must exist before pellets or powerups are created. Bullets, powerups and
 * blast particles each pair with an entry in shadowedModels through a shared ID taken from
 * TotalShadowedModels, and their update methods find that entry by ID to move it or remove it. A
 * destroyed block is only flagged dead and later leaves the list in DrawBlocks. Most objects also
 * get a flattened planar shadow drawn through DrawShadowedModel. In a network game only the host
 * creates pellets and powerups, and it then sends them in a packet.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using GameStateManagement;

namespace GameStateManagement
{
    partial class GameplayScreen : GameScreen
    {

        /// <summary>
        /// Only sets the flag; the block stays in the list until the next DrawBlocks call removes
        /// it, and until then the Alive checks in UpdateBullets skip it.
        /// </summary>
        private void DestroyBlock(Block b)
        {
            b.Alive = false;
        }

        /// <summary>
        /// Dead blocks are purged with an index loop first, because removing from a List inside the
        /// foreach below would throw. This is the only place in this file where destroyed blocks
        /// leave the list; each remaining block is then drawn with a model chosen by its damage.
        /// </summary>
        private void DrawBlocks()
        {
            //Remove any blocks that have been destroyed
            for (int index = 0; index < blocks.Count; index++)
            {
                if (blocks[index].Alive == false)
                {
                    blocks.RemoveAt(index);
                    // Stepping back one undoes the shift that RemoveAt causes; e.g. with dead
                    // blocks at 2 and 3, removing 2 moves the old 3 down to index 2, and without
                    // the step it would be skipped.
                    index = index - 1;
                }
            }

            foreach (Block b in blocks)
            {
                Model mModel = blockModel;

                if (b.Destructible)
                {
                    // Only destructible blocks with Health 3, 2 or 1 switch models: 3 maps to
                    // blockBroken1Model, 2 to blockBroken2Model and 1 to blockBroken3Model. Any
                    // other health, and every indestructible block, keeps blockModel.
                    switch (b.Health)
                    {
                        case 3:
                            mModel = blockBroken1Model;
                            break;
                        case 2:
                            mModel = blockBroken2Model;
                            break;
                        case 1:
                            mModel = blockBroken3Model;
                            break;
                    }
                }

                foreach (ModelMesh mesh in mModel.Meshes)
                {
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        // With lighting off, the texture is shaded only by the fixed 0.5 diffuse
                        // and emissive terms; every block uses BlockTex1 whichever model was
                        // picked.
                        effect.LightingEnabled = false;
                        effect.TextureEnabled = true;
                        effect.Texture = (Texture2D)BlockTex1;
                        effect.DiffuseColor = new Vector3(0.5f, 0.5f, 0.5f);
                        effect.EmissiveColor = new Vector3(0.5f, 0.5f, 0.5f);
                        effect.Alpha = 1f;

                        // Destructible blocks get the same scale of 2 as the rest, so every block
                        // is drawn at twice its model size.
                        float scaleValue = 2f;

                        if (b.Destructible)
                        {
                            scaleValue = 2.0f;
                        }

                        // Each mesh is placed by scale and then translation only; no bone
                        // transforms are applied here, unlike in DrawShadowedModel.
                        effect.World = Matrix.CreateScale(scaleValue) * Matrix.CreateTranslation(b.position);

                        effect.Projection = cameraProjectionMatrix;
                        effect.View = cameraViewMatrix;
                    }

                    mesh.Draw();
                }
            }
        }

        /// <summary>
        /// Recomputes each block's shadow plane height on every call and then draws a flattened
        /// copy of blockModel, using a light position chosen by the world theme.
        /// </summary>
        private void DrawBlocksShadows()
        {
            Matrix shadowMatrix;
            // With an upward plane normal, an offset D puts the shadow plane at y = -D, so this
            // value lifts a shadow to y = 0.01 and each further -0.02 step lifts it higher.
            float baseShadowYoffset = -0.01f;

            //Reset the Y offset of all the shadows, then recalculate
            foreach (Block b in blocks)
            {
                shadowMatrix = Matrix.Identity;

                foreach (Block sb in blocks)
                {
                    if (sb != b)
                    {
                        // Within 9.8 units, a block whose offset equals a neighbour's flips to the
                        // other base height: a match at -0.01 becomes 0, and a match at 0 becomes
                        // -0.01. Both tests read the neighbour's offset, so only one of them can
                        // fire for a pair. Example: two blocks 4 units apart, both at 0, give the
                        // first block -0.01 when it meets the second.
                        if ((Vector3.Distance(b.position, sb.position) < 9.8f) && (b.ShadowYoffset == sb.ShadowYoffset))
                        {
                            if (sb.ShadowYoffset == baseShadowYoffset)
                            {
                                b.ShadowYoffset = 0;
                            }
                            if (sb.ShadowYoffset == 0)
                            {
                                b.ShadowYoffset = baseShadowYoffset;
                            }
                        }
                    }
                }

                //Make sure they aren't on the same z position or on each other
                foreach (Block sb in blocks)
                {
                    if (sb != b)
                    {
                        // Blocks closer than 4.9 units that still share an offset are pushed
                        // another -0.02, which raises their plane by 0.02. Later neighbours are
                        // compared against the updated value, so several near blocks can stack
                        // increments; offsets persist on the blocks between calls.
                        if ((Vector3.Distance(b.position, sb.position) < 4.9f) && (b.ShadowYoffset == sb.ShadowYoffset))
                        {
                            b.ShadowYoffset = b.ShadowYoffset + (baseShadowYoffset * 2);
                        }
                    }
                }

                //Create the shadows
                Plane floorPlane = new Plane(Vector3.Up, b.ShadowYoffset);
                Vector3 _lightPos = lightPos;

                if (CurrentWorld == WORLDTHEME_DESERT)
                {
                    float angle = 1.25f;
                    // In the desert the light sits 1000 units out at 1.25 radians between Right
                    // and Forward, and 1500 units up. That is about (315, 1500, -949), since
                    // Forward is -Z in XNA.
                    _lightPos = (Vector3.Right * 1000 * (float)Math.Cos(angle) + Vector3.Forward * 1000 * (float)Math.Sin(angle)) + (Vector3.Up * 1500);
                }

                if (CurrentWorld == WORLDTHEME_SNOW)
                {
                    float angle = 0.25f;
                    // Snow uses 0.25 radians, which puts the light at about (969, 1500, -247).
                    _lightPos = (Vector3.Right * 1000 * (float)Math.Cos(angle) + Vector3.Forward * 1000 * (float)Math.Sin(angle)) + (Vector3.Up * 1500);
                }

                // CreateShadow projects geometry onto floorPlane along the normalized light
                // direction; the matrix is passed as the world argument, so it is applied last.
                shadowMatrix = Matrix.CreateShadow(Vector3.Normalize(_lightPos), floorPlane);

                //Make the shadow non-tinted
                ScreenManager.GraphicsDevice.RenderState.BlendFactor = Color.Black;

                // This becomes the scale argument of DrawShadowedModel: 2 by default, 0.005 in the
                // desert and 0.015 in the snow. The shadow always uses blockModel, whichever
                // damaged model the block itself shows.
                float shadowMax = 2f;

                if (CurrentWorld == WORLDTHEME_DESERT)
                {
                    shadowMax = 0.005f;
                }

                if (CurrentWorld == WORLDTHEME_SNOW)
                {
                    shadowMax = 0.015f;
                }

                DrawShadowedModel(blockModel, b.position, Matrix.Identity, shadowMax, shadowMatrix, cameraViewMatrix, cameraProjectionMatrix, false);
            }
        }

        /// <summary>
        /// Draws a model as a black silhouette at alpha 0.6. Each mesh is placed by its bone
        /// transform, then the rotation, a uniform scale, the translation to pos, and last the
        /// world argument, which every call in this file passes a shadow matrix. The previous alpha
        /// blend and alpha test flags are saved here and restored at the end.
        /// </summary>
        void DrawShadowedModel(Model m, Vector3 pos, Matrix rotation, float scale, Matrix world, Matrix view, Matrix projection, bool Lit)
        {
            bool oldAlphaBlendEnable = ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable;
            bool oldAlphaTestEnable = ScreenManager.GraphicsDevice.RenderState.AlphaTestEnable;
            ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            ScreenManager.GraphicsDevice.RenderState.AlphaTestEnable = true;

            // Absolute bone transforms place each mesh within the model; the array holds one
            // matrix per bone and is indexed by ParentBone.Index.
            Matrix[] transforms = new Matrix[m.Bones.Count];
            m.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in m.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    // Turning off the texture and setting diffuse and emissive colours to zero
                    // leaves the silhouette black whatever the model's own material is.
                    effect.TextureEnabled = false;
                    effect.DiffuseColor = new Vector3(0);
                    effect.EmissiveColor = new Vector3(0);
                    effect.Alpha = 0.6f;
                    effect.View = view;
                    effect.Projection = projection;
                    effect.World = transforms[mesh.ParentBone.Index] * rotation * Matrix.CreateScale(scale) * Matrix.CreateTranslation(pos) * world;
                    // CommitChanges pushes the changed effect parameters before the mesh is drawn.
                    effect.CommitChanges();
                }
                mesh.Draw();
            }

            ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = oldAlphaBlendEnable;
            ScreenManager.GraphicsDevice.RenderState.AlphaTestEnable = oldAlphaTestEnable;
        }

        /// <summary>
        /// Converts a grid cell to world space at 4 units per cell on X and Z, then shifts it by
        /// OffsetEveryThingBy; e.g. cell (3, 2) lands at (12, 0, 8) plus the offset. The character
        /// 'e' is stored as '5', and any other character as given.
        /// </summary>
        void CreatePivot(int x, int y, char chr)
        {
            Pivot p = new Pivot();
            p.position = new Vector3((float)x * 4.0f, 0, (float)y * 4.0f);
            p.position = p.position + OffsetEveryThingBy;

            if (chr.ToString() == "e")
            {
                chr = '5'.ToString().ToCharArray()[0];
            }

            p.chrKind = chr;
            pivots.Add(p);
        }

        /// <summary>
        /// Marks each pivot with a small red ball: the pellet model at 0.1 scale, 7 units above the
        /// pivot.
        /// </summary>
        void DrawPivots()
        {
            foreach (Pivot p in pivots)
            {
                foreach (ModelMesh mesh in pelletModel.Meshes)
                {
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.EnableDefaultLighting();
                        effect.LightingEnabled = true;
                        effect.PreferPerPixelLighting = true;
                        effect.DiffuseColor = new Vector3(1, 0, 0);

                        Vector3 ballSize = new Vector3(0.1f, 0.1f, 0.1f);
                        Vector3 offsetPos = p.position;
                        offsetPos.Y = offsetPos.Y + 7;
                        effect.World = Matrix.CreateScale(ballSize) * Matrix.CreateTranslation(offsetPos);
                        effect.Projection = cameraProjectionMatrix;
                        effect.View = cameraViewMatrix;
                    }
                    mesh.Draw();
                }
            }
        }

        void CreatePellets()
        {
            // Single-player games and the host of a network game create pellets; other network
            // peers create none here.
            if ((!isNetworkGame) || (isNetworkGame && IsHost == true))//Only do this when we're the host!
            {
                int totalToCreate = 10;
                for (int index = 0; index < totalToCreate; index++)
                {
                    Pellet p = new Pellet();
                    // TotalPellets is increased before it is assigned, so IDs follow on from its
                    // previous value and do not repeat across calls.
                    TotalPellets++;
                    p.ID = TotalPellets;
                    // A spacing-checked pivot position is taken even in demo mode, where
                    // GetDestinationPosition then replaces it. Both paths raise the pellet 1 unit.
                    p.position = NewPowerPosition();
                    p.position.Y = p.position.Y + 1;
                    if (DemoMode == true)
                    {
                        p.position = GetDestinationPosition();
                        p.position.Y = p.position.Y + 1;
                    }
                    p.Alive = true;
                    pellets.Add(p);
                }
                if (isNetworkGame == true)
                {
                    // The packet is written once, after all ten pellets are in the list.
                    WriteNetworkPacket_Pellets();
                }
            }
        }

        void UpdatePelletSparkles()
        {
            foreach (Pellet pe in pellets)
            {
                if (pe.Alive == true)
                {
                    // TimeSpan.FromSeconds(0.25f).Milliseconds is 250, so each live pellet emits
                    // an orb particle at most once every 250 ms of Environment.TickCount time.
                    if (Environment.TickCount > pe.TimeSinceParticle + TimeSpan.FromSeconds(0.25f).Milliseconds)
                    {
                        pe.TimeSinceParticle = Environment.TickCount;
                        orbParticles.AddParticle(pe.position, Vector3.Zero);
                    }
                }
            }
        }

        /// <summary>
        /// Picks a random pivot and rerolls by recursion whenever the pick is within 10 units of a
        /// player, powerup or pellet, or within 3 units of a block. Each recursive call runs all
        /// four checks on its own pick, and the caller then continues its remaining loops with the
        /// returned position. At least one pivot is needed: with none, Next(0, 0) returns 0 and
        /// pivots[0] throws.
        /// </summary>
        Vector3 NewPowerPosition()
        {
            float minDistance = 10.0f;
            Vector3 newPosition = Vector3.Zero;
            int totalPivots = pivots.Count;
            int sel = random.Next(0, totalPivots);
            newPosition = pivots[sel].position;

            foreach (Player p in players)
            {
                if (Vector3.Distance(newPosition, p.position) < minDistance)
                {
                    newPosition = NewPowerPosition();
                }
            }

            foreach (PowerUp pe in powerups)
            {
                if (Vector3.Distance(newPosition, pe.position) < minDistance)
                {
                    newPosition = NewPowerPosition();
                }
            }

            foreach (Pellet pe in pellets)
            {
                if (Vector3.Distance(newPosition, pe.position) < minDistance)
                {
                    newPosition = NewPowerPosition();
                }
            }

            foreach (Block b in blocks)
            {
                if (Vector3.Distance(newPosition, b.position) < 3f)
                {
                    newPosition = NewPowerPosition();
                }
            }
            return newPosition;
        }

        /// <summary>
        /// Each live pellet is drawn in green at full size with per-pixel default lighting, using
        /// the same model as the pivot markers.
        /// </summary>
        void DrawPellets()
        {
            foreach (Pellet p in pellets)
            {
                if (p.Alive == true)
                {
                    foreach (ModelMesh mesh in pelletModel.Meshes)
                    {
                        foreach (BasicEffect effect in mesh.Effects)
                        {
                            effect.EnableDefaultLighting();
                            effect.LightingEnabled = true;
                            effect.PreferPerPixelLighting = true;
                            effect.DiffuseColor = new Vector3(0, 1, 0);

                            Vector3 ballSize = Vector3.One;
                            effect.World = Matrix.CreateScale(ballSize) * Matrix.CreateTranslation(p.position);
                            effect.Projection = cameraProjectionMatrix;
                            effect.View = cameraViewMatrix;
                        }
                        mesh.Draw();
                    }
                }
            }
        }

        /// <summary>
        /// Pellet shadows use the shared lightPos and lightPlane at scale 1, not the per-theme
        /// light and per-block planes of DrawBlocksShadows.
        /// </summary>
        void DrawPelletShadows()
        {
            Matrix shadowMatrix;

            foreach (Pellet p in pellets)
            {
                if (p.Alive == true)
                {
                    shadowMatrix = Matrix.Identity;

                    shadowMatrix = Matrix.CreateShadow(Vector3.Normalize(lightPos), lightPlane);
                    DrawShadowedModel(pelletModel, p.position, Matrix.Identity, 1, shadowMatrix, cameraViewMatrix, cameraProjectionMatrix, false);
                }
            }
        }

        /// <summary>
        /// Reuses the first dead bullet in the pool; if every bullet is alive, the call does
        /// nothing. The revived bullet is lifted 1 unit and takes a new ID from
        /// TotalShadowedModels. That ID is also given to a new shadowed model registered here, so
        /// UpdateBullets can find and move the model later.
        /// </summary>
        void CreateBullet(Vector3 pos, Vector3 vel, Vector3 rot, bool from, int fromID)
        {
            foreach (Bullet b in bullets)
            {
                if (b.Alive == false)
                {
                    b.Alive = true;
                    b.position = pos;
                    b.position.Y = b.position.Y + 1;
                    b.rotation = rot;
                    b.FromPlayer = from;
                    b.velocity = vel;
                    b.PlayerID = fromID;

                    Model mModel = bulletModel;

                    // This is an exact vector comparison: only rotations of exactly (4.712389, 0,
                    // 0) or (PiOver2, 0, 0) pick bullet2Model, and any small difference keeps
                    // bulletModel.
                    if ((b.rotation == new Vector3(4.712389f, 0, 0)) || (b.rotation == new Vector3(MathHelper.PiOver2, 0, 0)))
                    {
                        mModel = bullet2Model;
                    }

                    TotalShadowedModels++;
                    b.ID = TotalShadowedModels;
                    ShadowedModel sm = new ShadowedModel();
                    sm.CreateShadowMap = true;
                    sm.DrawWithShadowMap = true;
                    sm.ID = TotalShadowedModels;
                    sm.model = mModel;
                    sm.texture = bulletTexture;
                    // Yaw, pitch and roll come from the Y, X and Z rotation components; the model
                    // is then halved in size and moved to the bullet.
                    sm.world = Matrix.CreateFromYawPitchRoll(b.rotation.Y, b.rotation.X, b.rotation.Z) * Matrix.CreateScale(0.5f) * Matrix.CreateTranslation(b.position);
                    shadowedModels.Add(sm);
                    // The model is registered with shadowComponent and also added to
                    // shadowedModels; the break stops after one bullet has been revived.
                    shadowComponent.SetParameters(sm);
                    break;
                }
            }
        }

        void UpdateBullets()
        {
            foreach (Bullet b in bullets)
            {
                if (b.Alive == true)
                {
                    // Speed_Multiple_Bullets scales the step taken on each update call. The trail
                    // particle gets 75% of that same step as its velocity.
                    b.position = b.position + b.velocity * Speed_Multiple_Bullets;
                    b.smokeCounter++;
                    // The counter goes to 1 and then to 2; at 2 it resets and emits, so a trail
                    // particle appears on every second update.
                    if (b.smokeCounter > 1)
                    {
                        b.smokeCounter = 0;
                        projectileTrailParticles.AddParticle(b.position, b.velocity * Speed_Multiple_Bullets * 0.75f);
                    }

                    bool swap = false;
                    Model mModel = bulletModel;

                    // With Options_BulletType 0 the shadowed model matches the choice DrawBullets
                    // makes. Any other value uses missileModel and spins it by 0.1 radians of roll
                    // per update.
                    if (Options_BulletType == 0)
                    {//Normal Bullet
                        if ((b.rotation == new Vector3(4.712389f, 0, 0)) || (b.rotation == new Vector3(MathHelper.PiOver2, 0, 0)))
                        {
                            mModel = bullet2Model;
                        }
                    }
                    else
                    {//Missile
                        b.rotation.Z = b.rotation.Z + 0.1f;
                        // Only the X component is compared here, not the full vector. A match sets
                        // swap, which adds PiOver2 to the yaw and subtracts it from the pitch when
                        // the world matrix is built.
                        if ((b.rotation.X == 4.712389f) || (b.rotation.X == MathHelper.PiOver2))
                        {
                            mModel = missileModel;
                            swap = true;
                        }
                        else
                        {
                            mModel = missileModel;
                        }
                    }

                    float swapRot = 0;

                    if (swap)
                    {
                        swapRot = MathHelper.PiOver2;
                    }

                    // The shadowed model with this bullet's ID gets the new model and world
                    // matrix; if no model matches, nothing is updated.
                    foreach (ShadowedModel s in shadowedModels)
                    {
                        if (s.ID == b.ID)
                        {
                            s.model = mModel;
                            s.world = Matrix.CreateFromYawPitchRoll(b.rotation.Y + swapRot, b.rotation.X - swapRot, b.rotation.Z) * Matrix.CreateScale(0.5f) * Matrix.CreateTranslation(b.position);
                        }
                    }

                    // A radius-1 sphere tested against a radius-2 sphere for each live block
                    // counts as a hit whenever the centres are within 3 units of each other.
                    BoundingSphere sphere1 = new BoundingSphere(b.position, 1);
                    foreach (Block blk in blocks)
                    {
                        if (blk.Alive == true)
                        {
                            BoundingSphere sphere2 = new BoundingSphere(blk.position, 2);
                            if (sphere1.Intersects(sphere2))
                            {
                                // The bullet dies on the first block it touches, and the break
                                // below stops it from damaging a second block in the same update.
                                b.Alive = false;

                                if (b.FromPlayer == true)
                                {
                                    foreach (Player p in players)
                                    {
                                        if (b.PlayerID == p.PlayerID)
                                        {
                                            // Only player bullets adjust a counter: the first
                                            // player whose PlayerID matches has BulletsUsed
                                            // lowered by one.
                                            p.BulletsUsed = p.BulletsUsed - 1;
                                            break;
                                        }
                                    }
                                }

                                explosionParticles.AddParticle(b.position, Vector3.Zero);

                                //Update the blocks health here
                                if (blk.Destructible == true)
                                {
                                    // A destructible block loses one health per hit. E.g. a block
                                    // at 3 drops to 2 and plays "blockhit"; the third hit brings
                                    // it to 0, and it bursts into 20 tread particles and a second
                                    // shard explosion, is flagged dead and adds to
                                    // TotalBlocksDestroyedThisLevel. Indestructible blocks only
                                    // get the explosion particle above.
                                    blk.Health--;

                                    CreateTankShardExplosion(blk.position, 3);

                                    if (blk.Health <= 0)//Its fully destroyed now
                                    {
                                        for (int con = 0; con < 20; con++)
                                        {
                                            tankTreadParticles.AddParticle(blk.position, new Vector3(0, 1, 0));
                                        }

                                        CreateTankShardExplosion(blk.position, 4);
                                        DestroyBlock(blk);
                                        soundBank.PlayCue("BlockExplosion");
                                        TotalBlocksDestroyedThisLevel++;
                                    }
                                    else
                                    {
                                        soundBank.PlayCue("blockhit");
                                    }
                                }
                                break;
                            }
                        }
                    }

                    //Destroy old bullets
                    if (b.Alive == false)
                    {
                        // A bullet killed in this update records Millisecs as its death time, and
                        // its shadowed model is removed by ID. The Bullet object stays in the pool
                        // for CreateBullet to reuse.
                        b.TimeSinceDeath = Millisecs;
                        shadowComponent.RemoveModel(b.ID, shadowedModels);
                    }
                }
            }
        }

        /// <summary>
        /// Draws live bullets directly, in white at half size, choosing bullet2Model by the same
        /// exact-rotation test as CreateBullet; the missile model is not used here.
        /// </summary>
        void DrawBullets()
        {
            foreach (Bullet b in bullets)
            {
                if (b.Alive == true)
                {
                    Model _bulletModel = bulletModel;

                    if ((b.rotation == new Vector3(4.712389f, 0, 0)) || (b.rotation == new Vector3(MathHelper.PiOver2, 0, 0)))
                    {
                        _bulletModel = bullet2Model;
                    }

                    foreach (ModelMesh mesh in _bulletModel.Meshes)
                    {
                        foreach (BasicEffect effect in mesh.Effects)
                        {
                            float value = 1f;
                            effect.DiffuseColor = new Vector3(value, value, value);
                            Vector3 _bulletSize = new Vector3(0.5f, 0.5f, 0.5f);
                            effect.World = Matrix.CreateFromYawPitchRoll(b.rotation.Y, b.rotation.X, b.rotation.Z) * Matrix.CreateScale(_bulletSize) * Matrix.CreateTranslation(b.position);
                            effect.Projection = cameraProjectionMatrix;
                            effect.View = cameraViewMatrix;
                        }
                        mesh.Draw();
                    }
                }
            }
        }

        /// <summary>
        /// Every bullet shadow uses bulletModel at 0.005 scale, with the rotation's X plus PiOver2
        /// passed as the yaw, flattened onto lightPlane.
        /// </summary>
        void DrawBulletShadows()
        {
            Matrix shadowMatrix;

            foreach (Bullet b in bullets)
            {
                if (b.Alive == true)
                {
                    shadowMatrix = Matrix.Identity;

                    shadowMatrix = Matrix.CreateShadow(Vector3.Normalize(lightPos), lightPlane);
                    DrawShadowedModel(bulletModel, b.position, Matrix.CreateFromYawPitchRoll(b.rotation.X + MathHelper.PiOver2, b.rotation.Y, b.rotation.Z), 0.005f, shadowMatrix, cameraViewMatrix, cameraProjectionMatrix, false);
                }
            }
        }

        /// <summary>
        /// Like CreatePellets, this runs only on the host or in a single-player game. It creates
        /// four powerups with IDs from TotalShadowedModels, placed 2 units above a NewPowerPosition
        /// pick, or above GetDestinationPosition in demo mode. On some levels it then swaps one of
        /// them for an extra life, and finally it sends the network packet.
        /// </summary>
        void CreatePowerUps()
        {
            if ((!isNetworkGame) || (isNetworkGame && IsHost == true))//Only do this when we're the host!
            {
                int totalToCreate = 4;
                int totalType1 = 0;
                int totalType2 = 0;
                int totalType3 = 0;
                for (int index = 0; index < totalToCreate; index++)
                {
                    PowerUp p = new PowerUp();
                    TotalShadowedModels++;
                    p.ID = TotalShadowedModels;
                    p.position = NewPowerPosition();
                    p.position.Y = p.position.Y + 2;
                    if (DemoMode == true)
                    {
                        p.position = GetDestinationPosition();
                        p.position.Y = p.position.Y + 2;
                    }
                    p.rotation = Vector3.Zero;
                    // Next(1, 4) excludes 4, so rolls are 1, 2 or 3; type 4 only comes from the
                    // life replacement below.
                    p.Type = random.Next(1, 4);

                    // The extra unit of height goes with the rolled type and stays even if the
                    // rebalancing below changes the type.
                    if (p.Type == 3)
                    {
                        p.position.Y = p.position.Y + 1;
                    }

                    // The counts record rolled types, not reassigned ones. With four powerups a
                    // cap can only trigger when three share a roll: rolls of 1, 1, 1 make
                    // totalType1 reach 3 on the third, which becomes type 2 while totalType2 stays
                    // 0.
                    switch (p.Type)
                    {
                        case 1:
                            totalType1++;
                            break;

                        case 2:
                            totalType2++;
                            break;

                        case 3:
                            totalType3++;
                            break;
                    }

                    if ((p.Type == 1) && (totalType1 > 2))
                    {
                        p.Type = 2;
                    }

                    if ((p.Type == 2) && (totalType2 > 2))
                    {
                        p.Type = 3;
                    }

                    // A third rolled type 3 becomes type 1, or type 2 if type 1 has already passed
                    // its cap.
                    if ((p.Type == 3) && (totalType3 > 2))
                    {
                        p.Type = 1;
                        if (totalType1 > 2)
                        {
                            p.Type = 2;
                        }
                    }

                    p.Alive = true;
                    powerups.Add(p);
                }

                //Replace one powerup with a life
                int show_life_upgrade = 1;

                if (GAME_LEVEL == 5 || GAME_LEVEL == 10 || GAME_LEVEL == 15 || GAME_LEVEL == 20)
                {
                    show_life_upgrade = 0;
                }

                // On levels 5, 10, 15 and 20 the powerup at index 3 is removed; it is the last one
                // created only if the list was empty before this call. It is replaced by a type 4
                // life placed on a random pivot, without NewPowerPosition's spacing checks,
                // without an ID from TotalShadowedModels and without demo-mode placement.
                if (show_life_upgrade == 0)
                {
                    //Remove One powerup
                    powerups.RemoveAt(totalToCreate - 1);

                    PowerUp p = new PowerUp();
                    int totalPivots = pivots.Count;
                    int sel = random.Next(0, totalPivots);
                    p.position = pivots[sel].position;
                    p.position.Y = p.position.Y + 2;
                    p.rotation = Vector3.Zero;
                    p.Type = 4;
                    p.Alive = true;
                    powerups.Add(p);
                }
                if (isNetworkGame == true)
                {
                    WriteNetworkPacket_Powerups();
                }
            }
        }

        void UpdatePowerupSparkles()
        {
            foreach (PowerUp p in powerups)
            {
                if (p.Alive == true)
                {
                    // Every 250 ms a live powerup emits one particle coloured by its type, with
                    // types 3 and 4 both yellow. LastTimeParticles is the same timestamp that
                    // UpdatePowerupParticleSpawns reads and resets.
                    if (Environment.TickCount > p.LastTimeParticles + TimeSpan.FromSeconds(0.25f).Milliseconds)
                    {
                        p.LastTimeParticles = Environment.TickCount;

                        switch (p.Type)
                        {
                            case 1:
                                grayParticles.AddParticle(p.position, Vector3.Zero);
                                break;

                            case 2:
                                redParticles.AddParticle(p.position, Vector3.Zero);
                                break;

                            case 3:
                                yellowParticles.AddParticle(p.position, Vector3.Zero);
                                break;

                            case 4:
                                yellowParticles.AddParticle(p.position, Vector3.Zero);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Spins every powerup, alive or not, by 0.01 radians of yaw per call. It also moves the
        /// powerup's shadowed model, found by ID, to 1 unit below it for type 1 and 0.5 units below
        /// otherwise. DrawPowerUps rewrites the same world matrix with a 2-unit drop for live
        /// powerups, so which value sticks depends on call order.
        /// </summary>
        void UpdatePowerups()
        {
            foreach (PowerUp p in powerups)
            {
                p.rotation.Y += 0.01f;

                //Update the shadow
                foreach (ShadowedModel ss in shadowedModels)
                {
                    if (p.ID == ss.ID)
                    {
                        float yOffset = 0.5f;
                        if (p.Type == 1)
                        {
                            yOffset = 1.0f;
                        }
                        ss.world = Matrix.CreateFromYawPitchRoll(p.rotation.Y, p.rotation.X, p.rotation.Z) * Matrix.CreateTranslation(new Vector3(p.position.X, p.position.Y - yOffset, p.position.Z));
                    }
                }
            }
        }

        void UpdatePowerupParticleSpawns()
        {
            foreach (PowerUp p in powerups)
            {
                //Create the blast particles
                if (Environment.TickCount > p.LastTimeParticles + 2000)
                {
                    // Every 2000 ms of TickCount time a powerup launches a blast of ten particles
                    // coloured by its type.
                    p.LastTimeParticles = Environment.TickCount;
                    CreatePowerupParticleBlast(p.position, p.Type);
                }
            }
        }

        /// <summary>
        /// For live powerups, first moves the matching shadowed model 2 units below the powerup. It
        /// then draws the model for the type with default lighting and a type colour; an unknown
        /// type falls back to the more-bullets model and keeps whatever diffuse colour the effect
        /// already had.
        /// </summary>
        void DrawPowerUps()
        {
            foreach (PowerUp p in powerups)
            {
                if (p.Alive == true)
                {
                    //Update the shadow
                    foreach (ShadowedModel ss in shadowedModels)
                    {
                        if (p.ID == ss.ID)
                        {
                            ss.world = Matrix.CreateFromYawPitchRoll(p.rotation.Y, p.rotation.X, p.rotation.Z) * Matrix.CreateTranslation(new Vector3(p.position.X, p.position.Y - 2, p.position.Z));
                        }
                    }

                    //Draw the models
                    Model mModel = powerupMoreBulletsModel;

                    switch (p.Type)
                    {
                        case 1:
                            mModel = powerupMoreBulletsModel;
                            break;

                        case 2:
                            mModel = powerupFastBulletModel;
                            break;

                        case 3:
                            mModel = powerupSpeedBoost;
                            break;

                        case 4:
                            mModel = powerupExtraLifeModel;
                            break;
                    }

                    foreach (ModelMesh mesh in mModel.Meshes)
                    {
                        foreach (BasicEffect effect in mesh.Effects)
                        {
                            effect.EnableDefaultLighting();
                            effect.LightingEnabled = true;
                            effect.PreferPerPixelLighting = true;

                            switch (p.Type)
                            {
                                case 1:
                                    effect.DiffuseColor = new Vector3(0.2f, 0.2f, 0.2f);
                                    break;

                                case 2:
                                    effect.DiffuseColor = new Vector3(1f, 0, 0);
                                    break;

                                case 3:
                                    effect.DiffuseColor = new Vector3(1f, 0.8f, 0);
                                    break;

                                case 4:
                                    effect.DiffuseColor = new Vector3(1f, 1f, 0);
                                    break;
                            }

                            Vector3 ballSize = new Vector3(1, 1, 1);
                            effect.World = Matrix.CreateFromYawPitchRoll(p.rotation.Y, p.rotation.X, p.rotation.Z) * Matrix.CreateScale(ballSize) * Matrix.CreateTranslation(p.position);
                            effect.Projection = cameraProjectionMatrix;
                            effect.View = cameraViewMatrix;
                        }
                        mesh.Draw();
                    }
                }
            }
        }

        void DrawPowerupShadows()
        {
            Matrix shadowMatrix;
            Model mModel;
            float scale;

            foreach (PowerUp p in powerups)
            {
                if (p.Alive == true)
                {
                    shadowMatrix = Matrix.Identity;

                    //Draw the shadow
                    mModel = powerupMoreBulletsModel;
                    scale = 1;

                    // Type 1 shadows are shrunk to 0.001 scale and other types use full scale. All
                    // are flattened onto lightPlane, with the rotation's X, Y and Z passed as yaw,
                    // pitch and roll.
                    switch (p.Type)
                    {
                        case 1:
                            mModel = powerupMoreBulletsModel;
                            scale = 0.001f;
                            break;

                        case 2:
                            mModel = powerupFastBulletModel;
                            break;

                        case 3:
                            mModel = powerupSpeedBoost;
                            break;

                        case 4:
                            mModel = powerupExtraLifeModel;
                            break;
                    }

                    shadowMatrix = Matrix.CreateShadow(Vector3.Normalize(lightPos), lightPlane);
                    DrawShadowedModel(mModel, p.position, Matrix.CreateFromYawPitchRoll(p.rotation.X, p.rotation.Y, p.rotation.Z), scale, shadowMatrix, cameraViewMatrix, cameraProjectionMatrix, false);
                }
            }
        }

        /// <summary>
        /// The color argument is the powerup type: 1 gives gray, 2 red, 3 and 4 yellow, and
        /// anything else white. Each of the ten particles gets its own ID from TotalShadowedModels
        /// and a paired shadowed model, so UpdatePowerupParticles can move and remove both
        /// together.
        /// </summary>
        void CreatePowerupParticleBlast(Vector3 position, int color)
        {
            Color cl = Color.White;

            switch (color)
            {
                case 1:
                    cl = Color.Gray;
                    break;

                case 2:
                    cl = Color.Red;
                    break;

                case 3:
                    cl = Color.Yellow;
                    break;

                case 4:
                    cl = Color.Yellow;
                    break;
            }

            int totalToCreate = 10;
            for (int index = 0; index < totalToCreate; index++)
            {
                TotalShadowedModels++;
                PowerupParticle prt = new PowerupParticle();
                prt.color = cl;
                prt.alpha = 1;
                prt.position = position;
                // Yaw and pitch are random in [0, 10) radians, which gives each particle its own
                // flight direction through rotation.Forward.
                Vector3 randomRot = new Vector3((float)(random.NextDouble() * 10), (float)(random.NextDouble() * 10), 0);
                prt.rotation = Matrix.CreateFromYawPitchRoll(randomRot.Y, randomRot.X, randomRot.Z);
                prt.type = color;
                prt.id = TotalShadowedModels;
                powerupParticles.Add(prt);

                ShadowedModel sm = new ShadowedModel();
                sm.CreateShadowMap = false;
                sm.DrawWithShadowMap = true;
                sm.texture = enemyTexture;
                sm.model = powerupParticleMesh;
                sm.ID = prt.id;
                // The shadowed model starts at 5% scale at the blast point, turned by the
                // particle's rotation.
                sm.world = prt.rotation * Matrix.CreateScale(0.05f) * Matrix.CreateTranslation(prt.position);
                shadowComponent.SetParameters(sm);
                shadowedModels.Add(sm);
            }
        }

        /// <summary>
        /// Each update moves a particle 0.05 units along its rotation's Forward. If its shadowed
        /// model is found, alpha drops by 0.01 and the model moves with the particle; from alpha 1
        /// that takes about 100 updates, after which both entries are removed. Alpha only drops on
        /// updates where a matching shadowed model exists.
        /// </summary>
        void UpdatePowerupParticles()
        {
            for (int i = 0; i < powerupParticles.Count; i++)
            {
                PowerupParticle a = powerupParticles[i];
                if (a != null)
                {
                    a.position = a.position + a.rotation.Forward * 0.05f;

                    for (int j = 0; j < shadowedModels.Count; j++)
                    {
                        ShadowedModel d = shadowedModels[j];
                        if (d != null)
                        {
                            if (d.ID == a.id)
                            {
                                a.alpha = a.alpha - 0.01f;
                                d.world = a.rotation * Matrix.CreateScale(0.05f) * Matrix.CreateTranslation(a.position);
                                if (a.alpha <= 0)
                                {
                                    // The decrements keep the element that shifts into the freed
                                    // index from being skipped, and the break ends the search for
                                    // this particle.
                                    powerupParticles.RemoveAt(i);
                                    i--;
                                    shadowedModels.RemoveAt(j);
                                    j--;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        void DrawPowerupParticles()
        {
            foreach (PowerupParticle p in powerupParticles)
            {
            }
        }

        /// <summary>
        /// Picks the sprite texture by kind; 1 and any unlisted value use the extra-ammo texture.
        /// The new PowerUpSprite is built with the current camera matrices and Millisecs and added
        /// to PowerSprites.
        /// </summary>
        void CreatePowerUpSprite(Vector3 position, int kind)
        {
            Texture2D usedTexture = PowerUpSpriteTexture_ExtraAmmo;

            switch (kind)
            {
                case 2:
                    usedTexture = PowerUpSpriteTexture_BulletSpeedBoost;
                    break;

                case 3:
                    usedTexture = PowerUpSpriteTexture_SpeedBoost;
                    break;

                case 4:
                    usedTexture = PowerUpSpriteTexture_ExtraLife;
                    break;
            }

            PowerUpSprite temp = new PowerUpSprite(ScreenManager, cameraViewMatrix, cameraProjectionMatrix,
                                          position, usedTexture, Vector3.Backward, 1, Vector3.Up,
                                          15f, 5f, 1f, Millisecs);

            PowerSprites.Add(temp);
        }

        void UpdatePowerUpSprites()
        {
            // Mode 1 fades a sprite in by 0.01 per update until alpha reaches 0.98. Mode 2 then
            // fades it out by 0.0035 per update, starting in the same call because both checks run
            // in sequence, so from 0.98 the fade-out lasts about 280 updates. Every sprite also
            // rises 0.1 units per update and follows the current view matrix.
            foreach (PowerUpSprite s in PowerSprites)
            {
                if (s.Mode == 1)
                {
                    s.sprite.Alpha = s.sprite.Alpha + 0.01f;
                    if (s.sprite.Alpha >= 0.98f)
                    {
                        s.Mode = 2;
                    }
                }

                if (s.Mode == 2)
                {
                    s.sprite.Alpha = s.sprite.Alpha - 0.0035f;
                }

                s.sprite.SetCamera(cameraViewMatrix);
                s.sprite.Move(new Vector3(0, 0.1f, 0));
            }

            // Removal runs in a separate index loop because removing from a List during foreach
            // throws; the decrement keeps the next sprite, shifted into this index, from being
            // skipped.
            for (int index = 0; index < PowerSprites.Count; index++)
            {
                if (PowerSprites[index].sprite.Alpha <= 0f)
                {
                    PowerSprites.RemoveAt(index);
                    index--;
                }
            }
        }

        /// <summary>
        /// Alpha blending and the alpha render states are set before the sprites are drawn, and the
        /// regular states are restored afterwards, so later drawing does not stay in alpha mode.
        /// </summary>
        void DrawPowerUpSprites()
        {
            ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            this.SetRenderStatesForAlphaDrawing();
            foreach (PowerUpSprite s in PowerSprites)
            {
                s.sprite.Draw();
            }
            this.SetRenderStatesForRegularDrawing();
        }

    }
}
