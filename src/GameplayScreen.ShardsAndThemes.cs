/*
 * Part of the gameplay screen that runs short-lived effects, draws models, and switches world
 * themes. Tread-mark sprites and a fixed pool of tank shards are spawned, aged against the shared
 * Millisecs clock, faded out and then dropped or recycled. Helpers draw models and a textured sky
 * through BasicEffect using the screen's camera matrices, and switch render states between
 * alpha-blended and opaque drawing. SetCurrentTheme advances the world theme, reloads block,
 * ground and sky assets, and rebuilds the shadowed-model list from enemies, pellets and powerups.
 * TotalShadowedModels is the running ID counter shared by shards and enemy shadow entries.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    internal partial class GameplayScreen : GameScreen
    {
        void CreateTankTreadSprite(Vector3 position)
        {
            // Stamps the sprite with the current Millisecs so UpdateTankTreadSprites can measure
            // its age from creation.
            TankTreadSprite tankTreadSprite = new TankTreadSprite(this.ScreenManager, cameraViewMatrix, cameraProjectionMatrix, position, TankTreadTexture, Vector3.Up, 0.99f, Vector3.Forward, 1f, 1f, 5f, Millisecs);
            // Raises the new sprite half a unit above the given position.
            tankTreadSprite.sprite.Move(new Vector3(0, 0.5f, 0));
            TankTreadSprites.Add(tankTreadSprite);
        }
        /// <summary>
        /// Ages every tread sprite once per call. Each sprite is first synced to the current view
        /// matrix; once it is more than 1000 ms old its alpha drops by 0.05 per call, so it reaches
        /// zero about 20 calls later and is then removed.
        /// </summary>
        void UpdateTankTreadSprites()
        {
            // Fading and removal are two passes, because a foreach over the list cannot remove
            // entries from it.
            foreach (TankTreadSprite tankTreadSprite in TankTreadSprites)
            {
                if (tankTreadSprite != null)
                {
                    tankTreadSprite.sprite.SetCamera(cameraViewMatrix);
                    if (Millisecs > tankTreadSprite.TimeSinceStart + 1000)
                    {
                        tankTreadSprite.sprite.Alpha -= 0.05f;
                    }
                }
            }
            // Index loop used so entries can be removed while walking the list.
            for (int s = 0; s < TankTreadSprites.Count; s++)
            {
                if (TankTreadSprites[s] != null)
                {
                    if (TankTreadSprites[s].sprite.Alpha <= 0)
                    {
                        TankTreadSprites.RemoveAt(s);
                        // Steps back after RemoveAt so the element that shifted into slot s is
                        // checked too and not skipped.
                        s--;
                    }
                }
            }
        }
        /// <summary>
        /// Blending is switched on only around the sprite draws and is left off afterwards,
        /// whatever state it had before the call.
        /// </summary>
        void DrawTankTreadSprites()
        {
            this.ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            foreach (TankTreadSprite tankTreadSprite in TankTreadSprites)
            {
                tankTreadSprite.sprite.Draw();
            }
            this.ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = false;
        }
        /// <summary>
        /// Draws a model with only its diffuse colour and transform changed. Lighting settings
        /// already on each effect are kept, because default lighting is not enabled here. Every
        /// mesh effect must be a BasicEffect, or the cast throws.
        /// </summary>
        void DrawModel(Model model, Matrix rotation, Vector3 scale, Vector3 pos, Vector3 color)
        {
            foreach (ModelMesh modelMesh in model.Meshes)
            {
                foreach (Effect effect in modelMesh.Effects)
                {
                    BasicEffect basicEffect = (BasicEffect)effect;
                    basicEffect.PreferPerPixelLighting = true;
                    basicEffect.DiffuseColor = color;
                    // XNA multiplies row vectors, so this order rotates first, then scales along
                    // world axes, then translates. A non-uniform scale therefore stretches the
                    // already rotated model.
                    basicEffect.World = rotation * Matrix.CreateScale(scale) * Matrix.CreateTranslation(pos);
                    basicEffect.Projection = cameraProjectionMatrix;
                    basicEffect.View = cameraViewMatrix;
                }
                modelMesh.Draw();
            }
        }
        /// <summary>
        /// Same as the overload above, but it enables default lighting and sets the colour as both
        /// diffuse and emissive. The emissive term shows the colour even on unlit faces, and alpha
        /// sets the effect's opacity; blending must be enabled by the caller for it to show.
        /// </summary>
        void DrawModel(Model model, Matrix rotation, Vector3 scale, Vector3 pos, Vector3 color, float alpha)
        {
            foreach (ModelMesh modelMesh in model.Meshes)
            {
                foreach (Effect effect in modelMesh.Effects)
                {
                    BasicEffect basicEffect = (BasicEffect)effect;
                    basicEffect.EnableDefaultLighting();
                    basicEffect.PreferPerPixelLighting = true;
                    basicEffect.DiffuseColor = color;
                    basicEffect.EmissiveColor = color;
                    basicEffect.Alpha = alpha;
                    basicEffect.World = rotation * Matrix.CreateScale(scale) * Matrix.CreateTranslation(pos);
                    basicEffect.Projection = cameraProjectionMatrix;
                    basicEffect.View = cameraViewMatrix;
                }
                modelMesh.Draw();
            }
        }
        /// <summary>
        /// Draws a model textured with SkySphereTexture, which SetCurrentTheme loads, so it has to
        /// run after a theme has been set.
        /// </summary>
        void DrawSkybox(Model model, Matrix rotation, Vector3 scale, Vector3 pos, Vector3 color)
        {
            foreach (ModelMesh modelMesh in model.Meshes)
            {
                foreach (Effect effect in modelMesh.Effects)
                {
                    BasicEffect basicEffect = (BasicEffect)effect;
                    basicEffect.EnableDefaultLighting();
                    basicEffect.TextureEnabled = true;
                    basicEffect.Texture = SkySphereTexture;
                    basicEffect.PreferPerPixelLighting = true;
                    basicEffect.DiffuseColor = color;
                    basicEffect.World = rotation * Matrix.CreateScale(scale) * Matrix.CreateTranslation(pos);
                    basicEffect.Projection = cameraProjectionMatrix;
                    basicEffect.View = cameraViewMatrix;
                }
                modelMesh.Draw();
            }
        }
        /// <summary>
        /// Vibrates only when the rumble option is 0, outside demo mode, outside network games and
        /// when GAME_TYPE is 1; in every other case it returns without touching the pad.
        /// </summary>
        void StartExplosionRumble()
        {
            if (Options_RumbleMode != 0 || DemoMode || isNetworkGame || GAME_TYPE != 1)
            {
                return;
            }
            GamePad.SetVibration(ControllingPlayer, 1.0f, 1.0f);
            // Records when the rumble began, on the shared Millisecs clock.
            TimeSinceRumbleStarted = Millisecs;
        }
        /// <summary>
        /// Stops vibration on all four pad slots instead of only the controlling player's, so it
        /// works whichever pad was started.
        /// </summary>
        void EndExplosionRumble()
        {
            for (PlayerIndex playerIndex = PlayerIndex.One; playerIndex <= PlayerIndex.Four; playerIndex++)
            {
                GamePad.SetVibration(playerIndex, 0, 0);
            }
        }
        /// <summary>
        /// Picks the shard count and colour source from fromWho. Any value other than 3 or 4 spawns
        /// 35 shards coloured by that value. A 3 spawns 3 grey shards (passed on as 1). A 4 spawns
        /// 8 shards passed on as -1, which forces type 1 and leaves their colour as the pooled
        /// shard last had it.
        /// </summary>
        void CreateTankShardExplosion(Vector3 position, int fromWho)
        {
            if (fromWho != 3 && fromWho != 4)
            {
                for (int i = 0; i < 35; i++)
                {
                    CreateTankShard(position, fromWho);
                }
            }
            if (fromWho == 3)
            {
                for (int i = 0; i < 3; i++)
                {
                    CreateTankShard(position, 1);
                }
            }
            if (fromWho == 4)
            {
                for (int i = 0; i < 8; i++)
                {
                    CreateTankShard(position, -1);
                }
            }
        }
        /// <summary>
        /// Reuses the first shard in tankShardPool whose poolAlive flag is false and randomises its
        /// motion, spin, size and colour. If every shard is in use, nothing is spawned and nothing
        /// is reported.
        /// </summary>
        void CreateTankShard(Vector3 position, int FromWho)
        {
            int randChance;
            float X;
            float Y;
            float Z;
            float averageScale;
            foreach (TankShard item in tankShardPool)
            {
                if (item.poolAlive == false)
                {
                    randChance = random.Next(0, 10);
                    // Next(0, 10) yields 0..9, so type 1 comes from draws 6..9 (4 in 10) and type
                    // 2 from 0..5 (6 in 10).
                    if (randChance > 5)
                    {
                        item.Type = 1;
                    }
                    else
                    {
                        item.Type = 2;
                    }
                    if (FromWho == -1)
                    {
                        item.Type = 1;
                    }
                    item.position = position;
                    // Spawns one unit above the given point, so the shard does not start at or
                    // below the ground check in UpdateTankShards.
                    item.position.Y += 1f;
                    // Draws 0..2; the clamps map 0 and 1 to kind 1 and 2 to kind 2, so kind 1
                    // comes up about two times in three.
                    item.kind = random.Next(0, 3);
                    if (item.kind < 1)
                    {
                        item.kind = 1;
                    }
                    if (item.kind > 2)
                    {
                        item.kind = 2;
                    }
                    //Velocity
                    X = random.Next(25, 150);
                    // Horizontal speed is 0.25..1.49 with a random sign per axis. After the 0.1
                    // factor below it becomes 0.025..0.149.
                    X *= 0.01f;
                    if (FlipCoin())
                    {
                        X = -X;
                    }
                    Z = random.Next(25, 150);
                    Z *= 0.01f;
                    if (FlipCoin())
                    {
                        Z = -Z;
                    }
                    Y = random.Next(150, 400);
                    // Upward speed is 1.50..3.99, always positive, and 0.150..0.399 after the 0.1
                    // factor.
                    Y *= 0.01f;
                    X *= 0.1f;
                    Y *= 0.1f;
                    Z *= 0.1f;
                    item.velocity = new Vector3(X, Y, Z);
                    //Rotation and velocity
                    X = random.Next(5, 25);
                    X *= 0.01f;
                    if (FlipCoin())
                    {
                        X = -X;
                    }
                    Y = random.Next(5, 25);
                    Y *= 0.01f;
                    if (FlipCoin())
                    {
                        Y = -Y;
                    }
                    Z = random.Next(5, 25);
                    Z *= 0.01f;
                    if (FlipCoin())
                    {
                        Z = -Z;
                    }
                    item.rotation = new Vector3(X, Y, Z);
                    item.rotation_velocity = new Vector3(X, Y, Z);
                    //Scale
                    X = random.Next(15, 50);
                    // Each scale axis is 0.15..0.49, drawn independently.
                    X *= 0.01f;
                    Y = random.Next(15, 50);
                    Y *= 0.01f;
                    Z = random.Next(15, 50);
                    Z *= 0.01f;
                    item.scale = new Vector3(X, Y, Z);
                    averageScale = (item.scale.X + item.scale.Y + item.scale.Z) / 3;
                    // Smaller shards fly faster. For an average scale of 0.3 the factor is 3 - 0.9
                    // = 2.1, times 0.45 gives 0.945, so an upward speed of 0.2 becomes 0.189. The
                    // factor ranges from about 1.15 at the largest average down to about 0.69 at
                    // the smallest... inverted: it ranges from about 1.15 at the smallest average
                    // scale down to about 0.69 at the largest.
                    item.velocity *= (3 - averageScale * 3);
                    item.velocity *= 0.45f;
                    if (FromWho == 1)
                    {
                        // Grey: all three channels share one value in [0, 0.5).
                        item.color = new Vector3((float)random.NextDouble() / 2);
                    }
                    if (FromWho == 2)
                    {
                        // Dark green: red and blue are 0.1 and green is clamped into 0.1..0.3.
                        // FromWho values other than 1 and 2 skip both branches, so color keeps its
                        // previous value.
                        item.color = new Vector3(0.1f);
                        item.color.Y = (float)random.NextDouble();
                        if (item.color.Y < 0.1f)
                        {
                            item.color.Y = 0.1f;
                        }
                        if (item.color.Y > 0.3f)
                        {
                            item.color.Y = 0.3f;
                        }
                    }
                    item.Alpha = 1;
                    item.TimeSinceStart = Millisecs;
                    item.CanMove = true;
                    item.Alive = true;
                    item.poolAlive = true;
                    // Takes the next value of the shared counter as the shard's ID;
                    // UpdateTankShards passes it to shadowComponent.RemoveModel when the shard
                    // dies.
                    TotalShadowedModels += 1;
                    item.ID = TotalShadowedModels;
                    break;
                }
            }
        }
        /// <summary>
        /// Advances every active pooled shard by one step.
        /// </summary>
        void UpdateTankShards()
        {
            foreach (TankShard item in tankShardPool)
            {
                if (item.poolAlive)
                {
                    // Gravity takes 0.005 off the vertical speed on every call, even after the
                    // shard has stopped moving.
                    item.velocity.Y -= 0.005f;
                    // The ground test runs before the move, so the step that crosses Y = 0 still
                    // happens and the shard can rest slightly below zero. CanMove is never set
                    // back to true here, so a grounded shard stays put.
                    if (item.position.Y <= 0)
                    {
                        item.CanMove = false;
                    }
                    if (item.CanMove == true)
                    {
                        item.position += item.velocity;
                        item.rotation += item.rotation_velocity;
                    }
                    // After 5000 ms the shard fades by 0.005 per call, so it disappears about 200
                    // calls later.
                    if (Millisecs > item.TimeSinceStart + 5000)
                    {
                        item.Alpha -= 0.005f;
                    }
                    // A fully faded shard frees its pool slot for CreateTankShard and is removed
                    // from the shadow component by its ID.
                    if (item.Alpha <= 0)
                    {
                        item.Alpha = 0;
                        item.Alive = false;
                        item.poolAlive = false;
                        shadowComponent.RemoveModel(item.ID, shadowedModels);
                    }
                }
            }
        }
        /// <summary>
        /// Draws random pivots until one whose chrKind renders as "5" is found, retrying through
        /// recursion, and returns that pivot's position. Each failed draw adds another nested call.
        /// </summary>
        Vector3 GetDestinationPosition()
        {
            Vector3 destPos = Vector3.Zero;
            int selectDestRand = random.Next(0, pivots.Count);
            if (pivots[selectDestRand].chrKind.ToString() != "5")
            {
                destPos = GetDestinationPosition();
            }
            else
            {
                destPos = pivots[selectDestRand].position;
            }
            return destPos;
        }
        /// <summary>
        /// Standard "source over" blending: colour is source alpha times source plus inverse source
        /// alpha times destination. The alpha test with Greater and reference 0 discards pixels
        /// whose alpha is exactly zero, so fully transparent texels write nothing.
        /// </summary>
        void SetRenderStatesForAlphaDrawing()
        {
            this.ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            this.ScreenManager.GraphicsDevice.RenderState.AlphaTestEnable = true;
            GraphicsDevice device = ScreenManager.GraphicsDevice;
            device.RenderState.AlphaBlendEnable = true;
            device.RenderState.SourceBlend = Blend.SourceAlpha;
            device.RenderState.AlphaSourceBlend = Blend.One;
            device.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            device.RenderState.BlendFunction = BlendFunction.Add;
            device.RenderState.AlphaDestinationBlend = Blend.InverseSourceAlpha;
            device.RenderState.AlphaTestEnable = true;
            device.RenderState.AlphaFunction = CompareFunction.Greater;
            device.RenderState.ReferenceAlpha = 0;
        }
        /// <summary>
        /// Turns off only the two enable flags. The blend factors and alpha function set above stay
        /// on the device and apply the next time blending is enabled.
        /// </summary>
        void SetRenderStatesForRegularDrawing()
        {
            this.ScreenManager.GraphicsDevice.RenderState.AlphaTestEnable = false;
            this.ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = false;
        }
        /// <summary>
        /// Plays the cue only outside demo mode and only when the trumpet sound option is 0.
        /// </summary>
        void PlayChargeSound()
        {
            if (DemoMode == false)
            {
                if (Options_TrumpetSoundMode == 0)
                {
                    soundBank.PlayCue("Charge");
                }
            }
        }
        /// <summary>
        /// Builds the layout string for the current level. The world is chosen by cycling 1, 2, 3
        /// once per level up to GAME_LEVEL, which works out to ((GAME_LEVEL - 1) mod 3) + 1.
        /// Example: GAME_LEVEL 4 gives 1, 2, 3, 1, so case 1; GAME_LEVEL 5 gives case 2. If
        /// GAME_LEVEL is 0 or less, currWorld stays 0, no case matches and an empty string is
        /// returned.
        /// </summary>
        string GetLevelString()
        {
            string output = "";
            int currWorld = 0;
            for (int level = 0; level < GAME_LEVEL; level++)
            {
                currWorld++;
                if (currWorld > 3)
                {
                    currWorld = 1;
                }
            }
            switch (currWorld)
            {
                // Each layout is 21 LevelRow calls of 24 entries each, every row ending in "/".
                // The three layouts share their outer rows and differ only in some interior
                // entries.
                case 1:
                    output += LevelRow( "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "/");
                    output += LevelRow( "-", "3", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "4", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "e", "l", "e", "l", "e", "l", "e", "l", "5", "l", "e", "l", "e", "l", "e", "l", "e", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "p", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "1", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "2", "-", "/");
                    output += LevelRow( "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "/");
                    break;
                case 2:
                    output += LevelRow( "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "/");
                    output += LevelRow( "-", "3", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "4", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "e", "l", "e", "l", "e", "l", "e", "l", "5", "l", "e", "l", "e", "l", "e", "l", "e", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "U", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "L", "F", "L", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "U", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "5", "l", "5", "l", "F", "L", "F", "l", "5", "l", "F", "L", "F", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "L", "5", "L", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "p", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "1", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "2", "-", "/");
                    output += LevelRow( "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "/");
                    break;
                case 3:
                    output += LevelRow( "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "/");
                    output += LevelRow( "-", "3", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "4", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "U", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "e", "l", "e", "l", "e", "l", "e", "l", "5", "l", "e", "l", "e", "l", "e", "l", "e", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "5", "l", "5", "l", "5", "L", "5", "l", "5", "l", "5", "L", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "U", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "5", "l", "5", "l", "5", "L", "F", "L", "F", "L", "F", "L", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "U", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "U", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "6", "l", "5", "l", "F", "l", "5", "l", "5", "L", "5", "L", "5", "l", "5", "l", "F", "l", "5", "l", "7", "-", "/");
                    output += LevelRow( "-", "u", "-", "u", "-", "U", "-", "u", "-", "u", "-", "p", "-", "u", "-", "u", "-", "U", "-", "u", "-", "u", "-", "/");
                    output += LevelRow( "-", "1", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "2", "-", "/");
                    output += LevelRow( "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "/");
                    break;
            }
            return output;
        }
        /// <summary>
        /// In the desert theme it returns GroundTex2; in every other theme it returns GroundTex.
        /// </summary>
        Texture2D GetGroundTexture()
        {
            Texture2D ctext = GroundTex;
            if (CurrentWorld == WORLDTHEME_DESERT)
            {
                ctext = GroundTex2;
            }
            return ctext;
        }
        /// <summary>
        /// Advances the theme counter, reloads the theme's assets and rebuilds the shadow data.
        /// CurrentWorldCounter goes up on every call; when it passes 3 the world advances and the
        /// counter resets, so the world changes on every fourth call, wrapping from 3 back to 1.
        /// Example: counter 3 and world 3 become counter 0 and world 1.
        /// </summary>
        void SetCurrentTheme()
        {
            CurrentWorldCounter++;
            if (CurrentWorldCounter > 3)
            {
                CurrentWorld += 1;
                CurrentWorldCounter = 0;
                if (CurrentWorld > 3)
                {
                    CurrentWorld = 1;
                }
            }
            // Clears the old references before the switch, so a CurrentWorld matching no case
            // leaves no block model or texture.
            blockModel = null;
            BlockTex1 = null;
            switch (CurrentWorld)
            {
                case WORLDTHEME_DESERT:
                    blockModel = content.Load<Model>("pyramid1");
                    BlockTex1 = content.Load<Texture>("pyramid tex 5");
                    GroundTex = null;
                    GroundTex = content.Load<Texture2D>("Earth or Stone_01");
                    GroundSprite = null;
                    // The ground sprite gets its texture from GetGroundTexture, which in this
                    // theme returns GroundTex2 rather than the GroundTex loaded just above. Each
                    // theme passes its own value as the last constructor argument.
                    GroundSprite = new Sprite(ScreenManager, cameraViewMatrix, cameraProjectionMatrix, Vector3.Zero, GetGroundTexture(), Vector3.Up, 1.0f, Vector3.Forward, 3000, 3000, GroundSpriteTextureScale);
                    // Drops the ground 0.1 below zero, below the shards' Y <= 0 ground check.
                    GroundSprite.Move(new Vector3(0, -0.1f, 0));
                    break;
                case WORLDTHEME_TECH:
                    blockModel = content.Load<Model>("defaultblock");
                    BlockTex1 = content.Load<Texture>("blocktech2");
                    GroundTex = null;
                    GroundTex = content.Load<Texture2D>("techworld_groundtex2");
                    GroundSprite = null;
                    GroundSprite = new Sprite(ScreenManager, cameraViewMatrix, cameraProjectionMatrix, Vector3.Zero, GetGroundTexture(), Vector3.Up, 1.0f, Vector3.Forward, 3000, 3000, 1500);
                    GroundSprite.Move(new Vector3(0, -0.1f, 0));
                    break;
                case WORLDTHEME_SNOW:
                    blockModel = content.Load<Model>("snowman2");
                    BlockTex1 = content.Load<Texture>("snowroad");
                    GroundTex = null;
                    // The cast requires the loaded "snowroad" asset to be a Texture2D, or it
                    // throws. The same texture then serves the blocks and the ground.
                    GroundTex = (Texture2D)BlockTex1;
                    GroundSprite = null;
                    GroundSprite = new Sprite(ScreenManager, cameraViewMatrix, cameraProjectionMatrix, Vector3.Zero, GetGroundTexture(), Vector3.Up, 1.0f, Vector3.Forward, 3000, 3000, 75);
                    GroundSprite.Move(new Vector3(0, -0.1f, 0));
                    // Lowers every block from its current height on each call that lands on this
                    // theme.
                    foreach (Block item in blocks)
                    {
                        item.position.Y -= BlockMoveDownAmount;
                    }
                    break;
            }
            // The shadow component is cleared before the enemy, pellet and powerup entries are
            // re-added below, so the list is rebuilt rather than appended to.
            shadowComponent.Clear(shadowedModels);
            // Every pooled shard is marked Alive and moved to Y = -50. Their poolAlive flags are
            // left unchanged.
            for (int i = 0; i < tankShardPool.Length; i++)
            {
                tankShardPool[i].Alive = true;
                tankShardPool[i].position = new Vector3(0, -50, 0);
            }
            // Each enemy gets a fresh ID from the shared counter, so the IDs do not clash with
            // shard IDs drawn from the same counter.
            foreach (Enemy c in enemies)
            {
                TotalShadowedModels += 1;
                c.smID = TotalShadowedModels;
                ShadowedModel sm = new ShadowedModel();
                sm.CreateShadowMap = true;
                sm.DrawWithShadowMap = true;
                sm.ID = c.smID;
                sm.texture = enemyTexture;
                sm.model = enemyModel;
                // Same order as DrawModel: yaw-pitch-roll from the enemy's rotation (Y, X, Z), a
                // uniform scale of 3.5, then its position.
                sm.world = Matrix.CreateFromYawPitchRoll(c.rotation.Y, c.rotation.X, c.rotation.Z) * Matrix.CreateScale(3.5f) * Matrix.CreateTranslation(c.position);
                shadowComponent.SetParameters(sm);
                shadowedModels.Add(sm);
            }
            // Block IDs are renumbered 0..n-1 in list order before the blocks are handed to
            // InitBlockInstances at the end.
            TotalBlocks = 0;
            foreach (Block item in blocks)
            {
                item.ID = TotalBlocks;
                TotalBlocks += 1;
            }
            SetPelletsToShadowedModels();
            SetPowerupsToShadowedModels();
            CreateGroundPlane();
            // Sky texture tiling factor: 20 for the tech theme, 1 for the other themes.
            float mult = 1;
            if (CurrentWorld == WORLDTHEME_TECH)
            {
                SkySphereTexture = content.Load<Texture2D>("techworld_groundtex2");
                mult = 20;
            }
            if (CurrentWorld != WORLDTHEME_TECH)
            {
                SkySphereTexture = content.Load<Texture2D>("Clouds1");
            }
            // Four 6000 by 2000 walls, 3000 units out on each side and centred at height 750, each
            // facing the origin, form the sky around the play area.
            SkyboxSprite = new Sprite(ScreenManager, cameraViewMatrix, cameraProjectionMatrix, new Vector3(0, 750, -3000), SkySphereTexture, Vector3.Backward, 1.0f, Vector3.Up, 6000, 2000, mult);
            SkyboxSprite2 = new Sprite(ScreenManager, cameraViewMatrix, cameraProjectionMatrix, new Vector3(-3000, 750, 0), SkySphereTexture, Vector3.Right, 1.0f, Vector3.Up, 6000, 2000, mult);
            SkyboxSprite3 = new Sprite(ScreenManager, cameraViewMatrix, cameraProjectionMatrix, new Vector3(3000, 750, 0), SkySphereTexture, Vector3.Left, 1.0f, Vector3.Up, 6000, 2000, mult);
            SkyboxSprite4 = new Sprite(ScreenManager, cameraViewMatrix, cameraProjectionMatrix, new Vector3(0, 750, 3000), SkySphereTexture, Vector3.Forward, 1.0f, Vector3.Up, 6000, 2000, mult);
            // Runs only after enemies, pellets and powerups have all been added, so every entry
            // gets its parameters; the blocks are initialised last with their new IDs.
            shadowComponent.SetParameters(shadowedModels);
            shadowComponent.InitBlockInstances(ref blocks, CurrentWorld);
        }
        /// <summary>
        /// Adds one shadow entry per pellet, reusing the pellet's own ID rather than the shared
        /// counter, placed by translation only.
        /// </summary>
        void SetPelletsToShadowedModels()
        {
            foreach (Pellet item in pellets)
            {
                ShadowedModel sm = new ShadowedModel();
                sm.CreateShadowMap = true;
                sm.DrawWithShadowMap = true;
                sm.model = pelletModel;
                sm.texture = pelletTexture;
                sm.ID = item.ID;
                sm.world = Matrix.CreateTranslation(item.position);
                shadowedModels.Add(sm);
            }
        }
        /// <summary>
        /// Adds one shadow entry per powerup, choosing model and texture by Type. Types outside
        /// 1..4 fall back to the more-bullets model and texture set before the switch.
        /// </summary>
        void SetPowerupsToShadowedModels()
        {
            foreach (PowerUp item in powerups)
            {
                ShadowedModel sm = new ShadowedModel();
                sm.CreateShadowMap = true;
                sm.DrawWithShadowMap = true;
                sm.ID = item.ID;
                Model model = powerupMoreBulletsModel;
                Texture2D tex = powerupMoreBulletsTexture;
                switch (item.Type)
                {
                    case 1:
                        model = powerupMoreBulletsModel;
                        tex = powerupMoreBulletsTexture;
                        break;
                    case 2:
                        model = powerupFastBulletModel;
                        tex = powerupFastBulletsTexture;
                        break;
                    case 3:
                        model = powerupSpeedBoost;
                        tex = powerupSpeedBoostTexture;
                        break;
                    case 4:
                        model = powerupExtraLifeModel;
                        tex = powerupSpeedBoostTexture;
                        break;
                }
                sm.model = model;
                sm.texture = tex;
                sm.world = Matrix.CreateTranslation(item.position);
                shadowedModels.Add(sm);
            }
        }
    }
}
