/*
 * Draws shadowed scenes in two passes with a directional light. Each frame Draw builds an
 * orthographic light matrix around a fixed box over the play area. It renders depth into a
 * 3072-square float render target, then draws everything again sampling that texture. Obstacle
 * blocks and two kinds of tank shards go through instance transform arrays, which the Init/Update
 * methods fill before drawing. Other objects come from a caller-owned ShadowedModel list. Update
 * must supply view and projection before Draw, and a theme change reloads the block model and
 * texture.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Encapsulates an object space to shadow space transformation for a particlular model
    /// </summary>
    internal class ShadowComponent
    {
        /// <summary>
        /// Used only by CatchFatalError to load the error and menu screens.
        /// </summary>
        ScreenManager screenManager;

        /// <summary>
        /// Replaced by ReloadBlockInstanceModel whenever the theme passed to InitBlockInstances
        /// changes.
        /// </summary>
        InstancedModel blockInstancedModel;
        /// <summary>
        /// Stays null until InitBlockInstances runs; Array.Resize on a null reference creates a new
        /// array of the requested length.
        /// </summary>
        Matrix[] blockInstanceTransforms;

        const int WORLDTHEME_DESERT = 1;
        const int WORLDTHEME_SNOW = 2;
        const int WORLDTHEME_TECH = 3;

        /// <summary>
        /// Starts at -1, which matches none of the themes, so the first InitBlockInstances call
        /// always reloads the block model.
        /// </summary>
        int prevWorldTheme = -1;

        InstancedModel tankShardInstancedModel;
        Texture2D tankShardInstanceTexture;
        /// <summary>
        /// Fixed at 1000 slots, so UpdateTankShardInstances can index at most 1000 type-1 shards.
        /// All slots are passed to DrawInstances, including ones never written.
        /// </summary>
        Matrix[] tankShardInstanceTransforms = new Matrix[1000];

        InstancedModel tankShard2InstancedModel;
        Texture2D tankShard2InstanceTexture;
        Matrix[] tankShard2InstanceTransforms = new Matrix[1000];

        ContentManager content;

        RenderTarget2D shadowRenderTarget;
        DepthStencilBuffer shadowDepthBuffer;
        /// <summary>
        /// 1024 * 3 = 3072 texels per side, used for both the render target and its matching depth
        /// buffer.
        /// </summary>
        public const int shadowMapWidthHeight = 1024 * 3;
        Texture2D shadowMap;

        BoundingFrustum cameraFrustum = new BoundingFrustum(Matrix.Identity);
        /// <summary>
        /// Its length is sqrt(1/9 + 4/9 + 4/9) = 1, so the Normalize call in the constructor leaves
        /// it unchanged unless the value is edited.
        /// </summary>
        public Vector3 lightDir = new Vector3(-1f/3f, 2f/3f, 2f/3f); // should be normalized!
        GraphicsDevice graphicsDevice;

        /// <summary>
        /// Set in the constructor, then replaced with a flatter box (Y from -0.5 to 1.5) on every
        /// CreateLightViewProjectionMatrix call.
        /// </summary>
        public BoundingBox ShadowBoundingBox; // used for computing "moving light" frustrum

        /// <summary>
        /// Camera matrices stored by Update and used by both render passes.
        /// </summary>
        Matrix view, projection;

        Model cube;
        Texture2D blockTexture;

        public bool UpdateNow = true;

        Matrix lightViewProjection;
        /// <summary>
        /// Light-space bounds from the last light matrix build, exposed through GetLightBoxCorners.
        /// </summary>
        BoundingBox lastLightBox;

        /// <summary>
        /// When false, Draw does nothing at all; toggled by Stop and Start.
        /// </summary>
        bool IsRunning = true;

        /// <summary>
        /// When true, blocks use doubled texture tiling (see GetBlockTexCoords).
        /// </summary>
        public bool IsCameraClose = false;

        public ShadowComponent(GraphicsDevice gd, ContentManager content, ScreenManager sm)
        {
            this.graphicsDevice = gd;
            SurfaceFormat format = SurfaceFormat.Unknown;
            this.content = content;
            this.screenManager = sm;

            // Picks the most precise float render target format the default adapter supports. If
            // neither check passes, format stays Unknown and is passed on as is.
            if (GraphicsAdapter.DefaultAdapter.CheckDeviceFormat(DeviceType.Hardware,
                GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Format,
                TextureUsage.Linear, QueryUsages.None, ResourceType.RenderTarget,
                SurfaceFormat.Single))
            {
                // If the device supports rendering to 32 bit float textures, use them
                format = SurfaceFormat.Single;
            }
            else if (GraphicsAdapter.DefaultAdapter.CheckDeviceFormat(DeviceType.Hardware,
                GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Format,
                TextureUsage.Linear, QueryUsages.None, ResourceType.RenderTarget,
                SurfaceFormat.HalfSingle))
            {
                // Otheriwse, use 16 bit. Because we normalize and bias the depth values
                // before we write them, the precision loss here isn't an issue
                format = SurfaceFormat.HalfSingle;
            }

            shadowRenderTarget = new RenderTarget2D(graphicsDevice, shadowMapWidthHeight,
                shadowMapWidthHeight, 1, format);

            // The render target needs its own depth buffer of the same 3072 size, because the back
            // buffer's depth surface is sized for the screen.
            shadowDepthBuffer = new DepthStencilBuffer(graphicsDevice, shadowMapWidthHeight,
                shadowMapWidthHeight, DepthFormat.Depth24);

            lightDir.Normalize();

            // Starts with the desert obstacle assets; InitBlockInstances reloads these for other
            // themes.
            blockInstancedModel = content.Load<InstancedModel>("pyramid2");

            blockTexture = content.Load<Texture2D>("pyramid tex 5");

            tankShardInstancedModel = content.Load<InstancedModel>("instancedBlock");
            tankShardInstanceTexture = content.Load<Texture2D>("tankshard_tex");

            tankShard2InstancedModel = content.Load<InstancedModel>("cyl");
            tankShard2InstanceTexture = content.Load<Texture2D>("cylinder_tex2");

            float borderMargin = 50;
            float minX = 45;
            float maxX = 48;

            ShadowBoundingBox = new BoundingBox(new Vector3(-borderMargin, -0.5f, -minX),
                new Vector3(maxX, 20f, maxX));
        }

        public void End()
        {
            content.Unload();
            shadowRenderTarget.Dispose();
            shadowDepthBuffer.Dispose();
        }

        /// <summary>
        /// Fills the two shard transform arrays in the order the shards appear. Type-1 and type-2
        /// shards use separate counters, so each array is packed from index 0. Other types are
        /// ignored. Dead shards keep their slot but are shrunk and moved out of view, so later
        /// shards keep their indices.
        /// </summary>
        public void UpdateTankShardInstances(ref TankShard[] shards)
        {
            int counter = 0;
            int counter2 = 0;
            foreach (TankShard ts in shards)
            {
                if (ts.Type == 1)
                {
                    if (ts.Alive)
                    {
                        // Rotate, then scale, then translate. For example, a scale of 100 gives a
                        // final factor of 0.8.
                        tankShardInstanceTransforms[counter] =
                            Matrix.CreateFromYawPitchRoll(ts.rotation.Y, ts.rotation.X, ts.rotation.Z) *
                            Matrix.CreateScale(ts.scale * 0.008f) *
                            Matrix.CreateTranslation(ts.position);
                    }
                    else
                    {
                        // ghostivá!
                        tankShardInstanceTransforms[counter] =
                            Matrix.CreateScale(0.001f) *
                            Matrix.CreateTranslation(new Vector3(0, -50, 0));
                    }
                    counter++;
                }

                if (ts.Type == 2)
                {
                    if (ts.Alive)
                    {
                        // Type-2 shards use 0.035 instead of 0.008, so a scale of 100 gives 3.5.
                        tankShard2InstanceTransforms[counter2] =
                            Matrix.CreateFromYawPitchRoll(ts.rotation.Y, ts.rotation.X, ts.rotation.Z) *
                            Matrix.CreateScale(ts.scale * 0.035f) *
                            Matrix.CreateTranslation(ts.position);
                    }
                    else
                    {
                        // ghostivá!
                        tankShard2InstanceTransforms[counter2] =
                            Matrix.CreateScale(0.001f) *
                            Matrix.CreateTranslation(new Vector3(0, -50, 0));
                    }
                    counter2++;
                }
            }
        }


        /// <summary>
        /// Rebuilds block transforms from scratch. The array has one entry per block in the list,
        /// at the block's list index, and dead blocks are hidden as UpdateBlockInstances does.
        /// The reload happens before filling so the theme's model and texture match the offsets
        /// below.
        /// </summary>
        public void InitBlockInstances(ref List<Block> blocks, int curWorldTheme)
        {
            if (curWorldTheme != prevWorldTheme)
            {
                ReloadBlockInstanceModel(curWorldTheme);
                prevWorldTheme = curWorldTheme;
            }
            // With no blocks c is 0, the array becomes empty and no blocks are drawn.
            int c = blocks.Count;
            Array.Resize(ref blockInstanceTransforms, c);

            // Each theme uses its own drop, rotation and scale to seat its model on the ground.
            // For a theme other than 1 to 3 no case runs, and entries keep what Array.Resize
            // carried over, or zero matrices for new slots.
            switch (curWorldTheme)
            {
                case WORLDTHEME_DESERT:
                    for (int i = 0; i < c; i++)
                    {
                        Vector3 adjblockpos = blocks[i].position;
                        // Desert example: a block at (10, 0, 5) becomes pitched by 1.5π, scaled
                        // 2.5 and placed at (10, -2, 5).
                        adjblockpos.Y -= 2;

                        blockInstanceTransforms[i] =
                            Matrix.CreateFromYawPitchRoll(0, (float)Math.PI * 1.5f, 0) *
                            Matrix.CreateScale(2.5f) *
                            Matrix.CreateTranslation(adjblockpos);
                    }
                    break;
                case WORLDTHEME_SNOW:
                    for (int i = 0; i < c; i++)
                    {
                        Vector3 adjblockpos = blocks[i].position;
                        adjblockpos.Y -= 0.5f;
                        // Snow models are drawn unrotated at 0.015 scale, lowered by 0.5.
                        blockInstanceTransforms[i] =
                            Matrix.CreateScale(0.015f) *
                            Matrix.CreateTranslation(adjblockpos);
                    }
                    break;
                case WORLDTHEME_TECH:
                    for (int i = 0; i < c; i++)
                    {
                        Vector3 adjblockpos = blocks[i].position;
                        adjblockpos.Y -= 1.5f;

                        blockInstanceTransforms[i] =
                            Matrix.CreateFromYawPitchRoll(0, (float)Math.PI * 1.5f, 0) *
                            Matrix.CreateScale(2f) *
                            Matrix.CreateTranslation(adjblockpos);
                    }
                    break;
            }
            UpdateBlockInstances(ref blocks);

        }

        /// <summary>
        /// Hides every dead block, indexed by its list position, through UpdateBlockInstances.
        /// </summary>
        public void RemoveInstancedBlockModel(List<Block> blocks, int id)
        {
            UpdateBlockInstances(ref blocks);
        }

        /// <summary>
        /// Hides dead blocks by list index: scale 0.000001 at y = -100 keeps the instance count
        /// unchanged. Indices must stay below the array length set by InitBlockInstances.
        /// </summary>
        public void UpdateBlockInstances(ref List<Block> blocks)
        {
            for (int i = 0; i < blocks.Count; i++)
            {
                if (blocks[i].Alive == false)
                {
                    blockInstanceTransforms[i] =
                        Matrix.CreateScale(0.000001f) *
                        Matrix.CreateTranslation(new Vector3(0, -100, 0));
                }
            }
        }


        /// <summary>
        /// An unknown theme matches no case and keeps the currently loaded model and texture.
        /// </summary>
        void ReloadBlockInstanceModel(int curWorldTheme)
        {
            switch (curWorldTheme)
            {
                case WORLDTHEME_DESERT:
                    blockInstancedModel = content.Load<InstancedModel>("pyramid2");
                    blockTexture = content.Load<Texture2D>("pyramid tex 5");
                    break;
                case WORLDTHEME_SNOW:
                    blockInstancedModel = content.Load<InstancedModel>("snowman3");
                    blockTexture = content.Load<Texture2D>("snowroad");
                    break;
                case WORLDTHEME_TECH:
                    blockInstancedModel = content.Load<InstancedModel>("defaultblock2");
                    blockTexture = content.Load<Texture2D>("blocktech2");
                    break;
            }
        }

        /// <summary>
        /// Must be called before Draw each frame, since both passes and DrawModel read view and
        /// projection from here.
        /// </summary>
        public void Update(BoundingFrustum cf, Matrix view, Matrix projection)
        {
            cameraFrustum = cf;

            this.view = view;
            this.projection = projection;

        }

        public void Stop()
        {
            IsRunning = false;
        }

        public void Start()
        {
            IsRunning = true;
        }


        /// <summary>
        /// Order matters. The light matrix must exist before the depth pass, and the depth pass
        /// swaps render targets, so the back buffer is cleared only after it is restored. The
        /// sprite s is drawn before depth testing is switched on, then the scene is drawn over it.
        /// </summary>
        public void Draw(List<ShadowedModel> shadowedModelList, Sprite s, RenderState r, DebugCounter dc, SpriteBatch spriteBatch)
        {
            if (IsRunning)
            {
                lightViewProjection = CreateLightViewProjectionMatrix();

                CreateShadowMap(shadowedModelList);

                // clear the background to the XNA Blue, but not on the shadow map
                graphicsDevice.Clear(Color.CornflowerBlue);

                s.Draw();
                r.DepthBufferEnable = true;


                DrawWithShadowMap(shadowedModelList);
            }
        }

        /// <summary>
        /// Marks each of the 8 shadow box corners with a cube scaled to 0.1 using the final-pass
        /// technique.
        /// </summary>
        void DrawShadowBoundingBox()
        {
            
            Vector3[] corners = ShadowBoundingBox.GetCorners();
            for (int i = 0; i < corners.Length; ++i)
            {
                DrawModel(cube, "DrawWithShadowMap",
                    Matrix.CreateScale(0.1f) * Matrix.CreateTranslation(corners[i])
                        , blockTexture, 1, 1);
            }
        }

        /// <summary>
        /// Removes every entry with a matching ID, not just the first. The i-- re-checks the index
        /// that the next element shifts into.
        /// </summary>
        public void RemoveModel(int index, List<ShadowedModel> shadowedModels)
        {
            for (int i = 0; i < shadowedModels.Count; i++)
            {
                if (shadowedModels[i].ID == index)
                {
                    shadowedModels.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Empties the list except for Protected models, which are added back in their original
        /// order.
        /// </summary>
        public void Clear(List<ShadowedModel> shadowedModels)
        {
            List<ShadowedModel> protectedModels = new List<ShadowedModel>();

            foreach (ShadowedModel sm in shadowedModels)
            {
                if (sm.Protected)
                {
                    protectedModels.Add(sm);
                }
            }

            shadowedModels.Clear();

            foreach (ShadowedModel sm in protectedModels)
            {
                shadowedModels.Add(sm);
            }
        }


        public Vector3[] GetLightBoxCorners()
        {
            return lastLightBox.GetCorners();
        }

        /// <summary>
        /// (2, 2) doubles the block texture tiling when the camera is close; otherwise it is (1,
        /// 1).
        /// </summary>
        private Vector2 GetBlockTexCoords()
        {
            if (IsCameraClose)
            {
                return Vector2.One * 2;
            }
            else
            {
                return Vector2.One;
            }
        }

        private Matrix CreateLightViewProjectionMatrix()
        {
            // Matrix with that will rotate in points the direction of the light
            Matrix lightRotation = Matrix.CreateLookAt(Vector3.Zero,
                                                       -lightDir,
                                                       Vector3.Up);

            // These values replace the constructor's box with one 95 wide, 2 high and 90 deep
            // (world X, Y, Z).
            float borderMargin = 50;
            float minX = 45;
            float maxX = 45;

            ShadowBoundingBox = new BoundingBox(new Vector3(-borderMargin, -0.5f, -minX),
                new Vector3(maxX, 1.5f, maxX));

            // Rotating the 8 corners into light space and boxing them gives the tightest
            // light-aligned box around the world box.
            Vector3[] shadowBoundingBoxCorners = ShadowBoundingBox.GetCorners();

            for (int i = 0; i < shadowBoundingBoxCorners.Length; i++)
            {
                shadowBoundingBoxCorners[i] = Vector3.Transform(shadowBoundingBoxCorners[i], lightRotation);
            }

            // Find the smallest box around the points
            BoundingBox lightBox = BoundingBox.CreateFromPoints(shadowBoundingBoxCorners);

            Vector3 boxSize = lightBox.Max - lightBox.Min;
            Vector3 halfBoxSize = boxSize * 0.5f;

            lastLightBox = lightBox;

            // Calculate the position of the light camera
            Vector3 lightPosition = lightBox.Min + halfBoxSize;
            // X and Y are centred, and Z is moved to the box's Min.Z face.
            lightPosition.Z = lightBox.Min.Z;

            // We need the position back in world coordinates so we transform 
            // the light position by the inverse of the lights rotation
            lightPosition = Vector3.Transform(lightPosition, Matrix.Invert(lightRotation));



            // Create the view matrix for the light
            Matrix lightView = Matrix.CreateLookAt(lightPosition,
                                                       lightPosition - lightDir,
                                                       Vector3.Up);

            // Create the projection matrix for the light
            // The projection is orthographic since we are using a directional light
            Matrix lightProjection = Matrix.CreateOrthographic(boxSize.X, boxSize.Y, -boxSize.Z, boxSize.Z);

            // The near plane at -boxSize.Z and far plane at boxSize.Z span the box depth on both
            // sides of lightPosition, so the box is covered in depth from either face.
            return lightView * lightProjection;
        }

        /// <summary>
        /// Renders depth from the light into shadowRenderTarget. The shadowMap passed to the draw
        /// calls here is still the previous frame's texture (null on the first frame); the new one
        /// is read only at the end.
        /// </summary>
        private void CreateShadowMap(List<ShadowedModel> shadowedModelList)
        {
            // Set the render target as our shadow map, we are drawing the
            // depth into this texture.
            graphicsDevice.SetRenderTarget(0, shadowRenderTarget);

            // we have to also set our 16 bit depthStencilBuffer instead of using the
            // back buffer of the render target
            DepthStencilBuffer originalStencilBuffer = graphicsDevice.DepthStencilBuffer;
            // The original buffer is saved above so it can be put back after the pass; leaving the
            // shadow buffer bound would break the screen pass.
            graphicsDevice.DepthStencilBuffer = shadowDepthBuffer;

            // clear the shadow map
            graphicsDevice.Clear(Color.White);

            // Culling is off so both faces of the geometry write depth; the default
            // counter-clockwise culling is restored below.
            graphicsDevice.RenderState.CullMode = CullMode.None;


            // The true flag here, versus false in DrawWithShadowMap, is the only argument
            // difference between the two passes.
            blockInstancedModel.DrawInstances(blockInstanceTransforms, view, projection,
                lightViewProjection, shadowMap, blockTexture, true, GetBlockTexCoords());

            tankShardInstancedModel.DrawInstances(tankShardInstanceTransforms, view, projection,
                lightViewProjection, shadowMap, tankShardInstanceTexture, true, Vector2.One);

            tankShard2InstancedModel.DrawInstances(tankShard2InstanceTransforms, view, projection,
                lightViewProjection, shadowMap, tankShard2InstanceTexture, true, Vector2.One);


            // For each shadowed model get the boneTransforms and the meshParts that make up the model
            // draw each mesh part geometry into the shadow map
            foreach (ShadowedModel sm in shadowedModelList)
            {
                // Effect parameters are pushed again only when a model's Model reference changed
                // since the last frame; prevModel is updated after drawing.
                if (sm.prevModel != sm.model)
                {
                    SetParameters(sm);
                }

                if (sm.CreateShadowMap)
                {
                    DrawModel(sm.model, "CreateShadowMap", sm.world, sm.texture, sm.NumTilesU, sm.NumTilesV);
                }

                sm.prevModel = sm.model;
            }


            graphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;


            // set the render target back to the back buffer, and set the depthStencilBuffer back
            // as well we are done updating the shadow map
            graphicsDevice.SetRenderTarget(0, null);
            // Puts back the depth buffer saved before the pass.
            graphicsDevice.DepthStencilBuffer = originalStencilBuffer;

            // save the ShadowMap
            shadowMap = shadowRenderTarget.GetTexture();
        }

        /// <summary>
        /// Second pass: the same instanced draws and model list as the depth pass, now using the
        /// new shadowMap, for models flagged DrawWithShadowMap.
        /// </summary>
        private void DrawWithShadowMap(List<ShadowedModel> shadowedModelList)
        {
            blockInstancedModel.DrawInstances(blockInstanceTransforms, view, projection,
                lightViewProjection, shadowMap, blockTexture, false, GetBlockTexCoords());

            tankShardInstancedModel.DrawInstances(tankShardInstanceTransforms, view, projection,
                lightViewProjection, shadowMap, tankShardInstanceTexture, false, Vector2.One);

            tankShard2InstancedModel.DrawInstances(tankShard2InstanceTransforms, view, projection,
                lightViewProjection, shadowMap, tankShard2InstanceTexture, false, Vector2.One);

            // draw each light model
            foreach (ShadowedModel sm in shadowedModelList)
            {
                if (sm.DrawWithShadowMap)
                {
                    DrawModel(sm.model, "DrawWithShadowMap", sm.world, sm.texture, sm.NumTilesU, sm.NumTilesV);
                }
                
            }
        }




        /// <summary>
        /// Selects the technique by name and sets per-draw parameters on every effect of every
        /// mesh. Each effect must define Texture, World, View, Projection, LightViewProj, ShadowMap
        /// and the named technique, or the lookups fail.
        /// </summary>
        private void DrawModel(Model model, string technique, Matrix mWorld, Texture2D texture, float NumTilesU, float NumTilesV)
        {
            Matrix[] boneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(boneTransforms);

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    effect.CurrentTechnique = effect.Techniques[technique];
                    
                    effect.Parameters["Texture"].SetValue(texture);
                    effect.Parameters["World"].SetValue(boneTransforms[mesh.ParentBone.Index] * mWorld);
                    effect.Parameters["View"].SetValue(view);
                    effect.Parameters["Projection"].SetValue(projection);

                    effect.Parameters["LightViewProj"].SetValue(lightViewProjection);
                    effect.Parameters["ShadowMap"].SetValue(shadowMap);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Pushes texture, tiling and light direction to every effect of models flagged
        /// UpdateTexture. The texture is only set when non-null, so a null keeps the effect's
        /// previous texture. Any exception inside a model sends the game to the error screens, and
        /// the loop goes on to the next model.
        /// </summary>
        public void SetParameters(List<ShadowedModel> shadowedModels)
        {
            Matrix[] bones;

            foreach (ShadowedModel sm in shadowedModels)
            {
                if (sm.UpdateTexture)
                {
                    try{
                            bones = new Matrix[sm.model.Bones.Count];
                            sm.model.CopyAbsoluteBoneTransformsTo(bones);

                            foreach (ModelMesh mesh in sm.model.Meshes)
                            {


                                foreach (Effect effect in mesh.Effects)
                                {
                                    if (sm.texture != null)
                                    {
                                        effect.Parameters["Texture"].SetValue(sm.texture);
                                    }

                                    effect.Parameters["NumTilesU"].SetValue(sm.NumTilesU);
                                    effect.Parameters["NumTilesV"].SetValue(sm.NumTilesV);

                                    effect.Parameters["LightDirection"].SetValue(lightDir);
                                }
                            }
                    }catch{ CatchFatalError(); }
                }
            }
        }

        /// <summary>
        /// Loads a new screen set through LoadingScreen: a menu with a message box. In a network
        /// session it shows different wording.
        /// </summary>
        void CatchFatalError()
        {
                string str = "A fatal error has occured!";

                if (NetworkSessionComponent.IsInNetworkSession)
                {
                    str = "A fatal internet error has occured!";
                }

                LoadingScreen.Load(screenManager, true,
                    new GameplayScreen(true),
                    new MainMenuScreen(),
                    new MessageBoxScreen(str + "\nA button = continue", false));
        }


        /// <summary>
        /// Single-model form of SetParameters with the same rules; CreateShadowMap calls it when a
        /// model's Model reference changes.
        /// </summary>
        public void SetParameters(ShadowedModel sm)
        {
            if (sm.UpdateTexture)
            {
                try {
                    
                    Matrix[] bones;
                        bones = new Matrix[sm.model.Bones.Count];
                        sm.model.CopyAbsoluteBoneTransformsTo(bones);

                        foreach (ModelMesh mesh in sm.model.Meshes)
                        {


                            foreach (Effect effect in mesh.Effects)
                            {
                                if (sm.texture != null)
                                {
                                    effect.Parameters["Texture"].SetValue(sm.texture);
                                }

                                effect.Parameters["NumTilesU"].SetValue(sm.NumTilesU);
                                effect.Parameters["NumTilesV"].SetValue(sm.NumTilesV);

                                effect.Parameters["LightDirection"].SetValue(lightDir);
                            }
                        }
                } catch { CatchFatalError(); }
            }
        }

        public void DrawShadowMapToScreen(SpriteBatch spriteBatch)
        {
            // jeleníti meg a ShadowMap-ot
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            // Draws the shadow map into a 384 by 384 square at the top-left corner. SaveState
            // restores device state afterward, so later 3D drawing is unaffected.
            spriteBatch.Draw(shadowMap, new Rectangle(0, 0, 384, 384), Color.White);
            spriteBatch.End();
        }
    }
}
