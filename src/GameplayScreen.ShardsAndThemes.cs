namespace GameStateManagement
{
    internal partial class GameplayScreen : GameScreen
    {
        void CreateTankTreadSprite(Microsoft.Xna.Framework.Vector3 position)
        {
            GameplayScreen.TankTreadSprite tankTreadSprite = new GameplayScreen.TankTreadSprite(this.ScreenManager, cameraViewMatrix, cameraProjectionMatrix, position, TankTreadTexture, Microsoft.Xna.Framework.Vector3.Up, 0.99f, Microsoft.Xna.Framework.Vector3.Forward, 1f, 1f, 5f, Millisecs);
            tankTreadSprite.sprite.Move(new Microsoft.Xna.Framework.Vector3(0, 0.5f, 0));
            TankTreadSprites.Add(tankTreadSprite);
        }
        void UpdateTankTreadSprites()
        {
            foreach (GameplayScreen.TankTreadSprite tankTreadSprite in TankTreadSprites)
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
            for (int s = 0; s < TankTreadSprites.Count; s++)
            {
                if (TankTreadSprites[s] != null)
                {
                    if (TankTreadSprites[s].sprite.Alpha <= 0)
                    {
                        TankTreadSprites.RemoveAt(s);
                        s--;
                    }
                }
            }
        }
        void DrawTankTreadSprites()
        {
            this.ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            foreach (GameplayScreen.TankTreadSprite tankTreadSprite in TankTreadSprites)
            {
                tankTreadSprite.sprite.Draw();
            }
            this.ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = false;
        }
        void DrawModel(Microsoft.Xna.Framework.Graphics.Model model, Microsoft.Xna.Framework.Matrix rotation, Microsoft.Xna.Framework.Vector3 scale, Microsoft.Xna.Framework.Vector3 pos, Microsoft.Xna.Framework.Vector3 color)
        {
            foreach (Microsoft.Xna.Framework.Graphics.ModelMesh modelMesh in model.Meshes)
            {
                foreach (Microsoft.Xna.Framework.Graphics.Effect effect in modelMesh.Effects)
                {
                    Microsoft.Xna.Framework.Graphics.BasicEffect basicEffect = (Microsoft.Xna.Framework.Graphics.BasicEffect)effect;
                    basicEffect.PreferPerPixelLighting = true;
                    basicEffect.DiffuseColor = color;
                    basicEffect.World = rotation * Microsoft.Xna.Framework.Matrix.CreateScale(scale) * Microsoft.Xna.Framework.Matrix.CreateTranslation(pos);
                    basicEffect.Projection = cameraProjectionMatrix;
                    basicEffect.View = cameraViewMatrix;
                }
                modelMesh.Draw();
            }
        }
        void DrawModel(Microsoft.Xna.Framework.Graphics.Model model, Microsoft.Xna.Framework.Matrix rotation, Microsoft.Xna.Framework.Vector3 scale, Microsoft.Xna.Framework.Vector3 pos, Microsoft.Xna.Framework.Vector3 color, float alpha)
        {
            foreach (Microsoft.Xna.Framework.Graphics.ModelMesh modelMesh in model.Meshes)
            {
                foreach (Microsoft.Xna.Framework.Graphics.Effect effect in modelMesh.Effects)
                {
                    Microsoft.Xna.Framework.Graphics.BasicEffect basicEffect = (Microsoft.Xna.Framework.Graphics.BasicEffect)effect;
                    basicEffect.EnableDefaultLighting();
                    basicEffect.PreferPerPixelLighting = true;
                    basicEffect.DiffuseColor = color;
                    basicEffect.EmissiveColor = color;
                    basicEffect.Alpha = alpha;
                    basicEffect.World = rotation * Microsoft.Xna.Framework.Matrix.CreateScale(scale) * Microsoft.Xna.Framework.Matrix.CreateTranslation(pos);
                    basicEffect.Projection = cameraProjectionMatrix;
                    basicEffect.View = cameraViewMatrix;
                }
                modelMesh.Draw();
            }
        }
        void DrawSkybox(Microsoft.Xna.Framework.Graphics.Model model, Microsoft.Xna.Framework.Matrix rotation, Microsoft.Xna.Framework.Vector3 scale, Microsoft.Xna.Framework.Vector3 pos, Microsoft.Xna.Framework.Vector3 color)
        {
            foreach (Microsoft.Xna.Framework.Graphics.ModelMesh modelMesh in model.Meshes)
            {
                foreach (Microsoft.Xna.Framework.Graphics.Effect effect in modelMesh.Effects)
                {
                    Microsoft.Xna.Framework.Graphics.BasicEffect basicEffect = (Microsoft.Xna.Framework.Graphics.BasicEffect)effect;
                    basicEffect.EnableDefaultLighting();
                    basicEffect.TextureEnabled = true;
                    basicEffect.Texture = SkySphereTexture;
                    basicEffect.PreferPerPixelLighting = true;
                    basicEffect.DiffuseColor = color;
                    basicEffect.World = rotation * Microsoft.Xna.Framework.Matrix.CreateScale(scale) * Microsoft.Xna.Framework.Matrix.CreateTranslation(pos);
                    basicEffect.Projection = cameraProjectionMatrix;
                    basicEffect.View = cameraViewMatrix;
                }
                modelMesh.Draw();
            }
        }
        void StartExplosionRumble()
        {
            if (Options_RumbleMode != 0 || DemoMode || isNetworkGame || GAME_TYPE != 1)
            {
                return;
            }
            Microsoft.Xna.Framework.Input.GamePad.SetVibration(ControllingPlayer, 1.0f, 1.0f);
            TimeSinceRumbleStarted = Millisecs;
        }
        void EndExplosionRumble()
        {
            for (Microsoft.Xna.Framework.PlayerIndex playerIndex = Microsoft.Xna.Framework.PlayerIndex.One; playerIndex <= Microsoft.Xna.Framework.PlayerIndex.Four; playerIndex++)
            {
                Microsoft.Xna.Framework.Input.GamePad.SetVibration(playerIndex, 0, 0);
            }
        }
        void CreateTankShardExplosion(Microsoft.Xna.Framework.Vector3 position, int fromWho)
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
        void CreateTankShard(Microsoft.Xna.Framework.Vector3 position, int FromWho)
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
                    item.position.Y += 1f;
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
                    Y *= 0.01f;
                    X *= 0.1f;
                    Y *= 0.1f;
                    Z *= 0.1f;
                    item.velocity = new Microsoft.Xna.Framework.Vector3(X, Y, Z);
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
                    item.rotation = new Microsoft.Xna.Framework.Vector3(X, Y, Z);
                    item.rotation_velocity = new Microsoft.Xna.Framework.Vector3(X, Y, Z);
                    //Scale
                    X = random.Next(15, GameplayScreen.NumBullets);
                    X *= 0.01f;
                    Y = random.Next(15, GameplayScreen.NumBullets);
                    Y *= 0.01f;
                    Z = random.Next(15, GameplayScreen.NumBullets);
                    Z *= 0.01f;
                    item.scale = new Microsoft.Xna.Framework.Vector3(X, Y, Z);
                    averageScale = (item.scale.X + item.scale.Y + item.scale.Z) / 3;
                    item.velocity *= (3 - averageScale * 3);
                    item.velocity *= 0.45f;
                    if (FromWho == 1)
                    {
                        item.color = new Microsoft.Xna.Framework.Vector3((float)random.NextDouble() / 2);
                    }
                    if (FromWho == 2)
                    {
                        item.color = new Microsoft.Xna.Framework.Vector3(0.1f);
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
                    TotalShadowedModels += 1;
                    item.ID = TotalShadowedModels;
                    break;
                }
            }
        }
        void UpdateTankShards()
        {
            foreach (TankShard item in tankShardPool)
            {
                if (item.poolAlive)
                {
                    item.velocity.Y -= 0.005f;
                    if (item.position.Y <= 0)
                    {
                        item.CanMove = false;
                    }
                    if (item.CanMove == true)
                    {
                        item.position += item.velocity;
                        item.rotation += item.rotation_velocity;
                    }
                    if (Millisecs > item.TimeSinceStart + 5000)
                    {
                        item.Alpha -= 0.005f;
                    }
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
        Microsoft.Xna.Framework.Vector3 GetDestinationPosition()
        {
            Microsoft.Xna.Framework.Vector3 destPos = Microsoft.Xna.Framework.Vector3.Zero;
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
        void SetRenderStatesForAlphaDrawing()
        {
            this.ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            this.ScreenManager.GraphicsDevice.RenderState.AlphaTestEnable = true;
            Microsoft.Xna.Framework.Graphics.GraphicsDevice device = ScreenManager.GraphicsDevice;
            device.RenderState.AlphaBlendEnable = true;
            device.RenderState.SourceBlend = Microsoft.Xna.Framework.Graphics.Blend.SourceAlpha;
            device.RenderState.AlphaSourceBlend = Microsoft.Xna.Framework.Graphics.Blend.One;
            device.RenderState.DestinationBlend = Microsoft.Xna.Framework.Graphics.Blend.InverseSourceAlpha;
            device.RenderState.BlendFunction = Microsoft.Xna.Framework.Graphics.BlendFunction.Add;
            device.RenderState.AlphaDestinationBlend = Microsoft.Xna.Framework.Graphics.Blend.InverseSourceAlpha;
            device.RenderState.AlphaTestEnable = true;
            device.RenderState.AlphaFunction = Microsoft.Xna.Framework.Graphics.CompareFunction.Greater;
            device.RenderState.ReferenceAlpha = 0;
        }
        void SetRenderStatesForRegularDrawing()
        {
            this.ScreenManager.GraphicsDevice.RenderState.AlphaTestEnable = false;
            this.ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = false;
        }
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
        string GetLevelString()
        {
            string output = "";
            int currWorld = 0;
            for (int crap = 0; crap < GAME_LEVEL; crap++)
            {
                currWorld++;
                if (currWorld > 3)
                {
                    currWorld = 1;
                }
            }
            switch (currWorld)
            {
                case 1:
                    output += Data( "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "/");
                    output += Data( "-", "3", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "4", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "e", "l", "e", "l", "e", "l", "e", "l", "5", "l", "e", "l", "e", "l", "e", "l", "e", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "p", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "1", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "2", "-", "/");
                    output += Data( "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "/");
                    break;
                case 2:
                    output += Data( "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "/");
                    output += Data( "-", "3", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "4", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "e", "l", "e", "l", "e", "l", "e", "l", "5", "l", "e", "l", "e", "l", "e", "l", "e", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "U", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "L", "F", "L", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "U", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "5", "l", "5", "l", "F", "L", "F", "l", "5", "l", "F", "L", "F", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "L", "5", "L", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "p", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "1", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "2", "-", "/");
                    output += Data( "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "/");
                    break;
                case 3:
                    output += Data( "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "/");
                    output += Data( "-", "3", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "9", "l", "4", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "U", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "e", "l", "e", "l", "e", "l", "e", "l", "5", "l", "e", "l", "e", "l", "e", "l", "e", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "5", "l", "5", "l", "5", "L", "5", "l", "5", "l", "5", "L", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "U", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "5", "l", "5", "l", "5", "L", "F", "L", "F", "L", "F", "L", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "5", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "U", "-", "u", "-", "u", "-", "u", "-", "u", "-", "u", "-", "U", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "6", "l", "5", "l", "F", "l", "5", "l", "5", "L", "5", "L", "5", "l", "5", "l", "F", "l", "5", "l", "7", "-", "/");
                    output += Data( "-", "u", "-", "u", "-", "U", "-", "u", "-", "u", "-", "p", "-", "u", "-", "u", "-", "U", "-", "u", "-", "u", "-", "/");
                    output += Data( "-", "1", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "8", "l", "2", "-", "/");
                    output += Data( "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "-", "/");
                    break;
            }
            return output;
        }
        Microsoft.Xna.Framework.Graphics.Texture2D GetGroundTexture()
        {
            Microsoft.Xna.Framework.Graphics.Texture2D ctext = GroundTex;
            if (CurrentWorld == 1)
            {
                ctext = GroundTex2;
            }
            return ctext;
        }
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
            blockModel = null;
            BlockTex1 = null;
            switch (CurrentWorld)
            {
                case 1:
                    blockModel = content.Load<Microsoft.Xna.Framework.Graphics.Model>("pyramid1");
                    BlockTex1 = content.Load<Microsoft.Xna.Framework.Graphics.Texture>("pyramid tex 5");
                    GroundTex = null;
                    GroundTex = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Earth or Stone_01");
                    GroundSprite = null;
                    GroundSprite = new GameStateManagement.Sprite(ScreenManager, cameraViewMatrix, cameraProjectionMatrix, Microsoft.Xna.Framework.Vector3.Zero, GetGroundTexture(), Microsoft.Xna.Framework.Vector3.Up, 1.0f, Microsoft.Xna.Framework.Vector3.Forward, 3000, 3000, GroundSpriteTextureScale);
                    GroundSprite.Move(new Microsoft.Xna.Framework.Vector3(0, -0.1f, 0));
                    break;
                case 3:
                    blockModel = content.Load<Microsoft.Xna.Framework.Graphics.Model>("defaultblock");
                    BlockTex1 = content.Load<Microsoft.Xna.Framework.Graphics.Texture>("blocktech2");
                    GroundTex = null;
                    GroundTex = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("techworld_groundtex2");
                    GroundSprite = null;
                    GroundSprite = new GameStateManagement.Sprite(ScreenManager, cameraViewMatrix, cameraProjectionMatrix, Microsoft.Xna.Framework.Vector3.Zero, GetGroundTexture(), Microsoft.Xna.Framework.Vector3.Up, 1.0f, Microsoft.Xna.Framework.Vector3.Forward, 3000, 3000, 1500);
                    GroundSprite.Move(new Microsoft.Xna.Framework.Vector3(0, -0.1f, 0));
                    break;
                case 2:
                    blockModel = content.Load<Microsoft.Xna.Framework.Graphics.Model>("snowman2");
                    BlockTex1 = content.Load<Microsoft.Xna.Framework.Graphics.Texture>("snowroad");
                    GroundTex = null;
                    GroundTex = (Microsoft.Xna.Framework.Graphics.Texture2D)BlockTex1;
                    GroundSprite = null;
                    GroundSprite = new GameStateManagement.Sprite(ScreenManager, cameraViewMatrix, cameraProjectionMatrix, Microsoft.Xna.Framework.Vector3.Zero, GetGroundTexture(), Microsoft.Xna.Framework.Vector3.Up, 1.0f, Microsoft.Xna.Framework.Vector3.Forward, 3000, 3000, 75);
                    GroundSprite.Move(new Microsoft.Xna.Framework.Vector3(0, -0.1f, 0));
                    foreach (Block item in blocks)
                    {
                        item.position.Y -= 1.5f;
                    }
                    break;
            }
            shadowComponent.Clear(shadowedModels);
            for (int i = 0; i < tankShardPool.Length; i++)
            {
                tankShardPool[i].Alive = true;
                tankShardPool[i].position = new Microsoft.Xna.Framework.Vector3(0, -50, 0);
            }
            foreach (GameplayScreen.Enemy c in enemies)
            {
                TotalShadowedModels += 1;
                c.smID = TotalShadowedModels;
                ShadowedModel sm = new ShadowedModel();
                sm.CreateShadowMap = true;
                sm.DrawWithShadowMap = true;
                sm.ID = c.smID;
                sm.texture = enemyTexture;
                sm.model = enemyModel;
                sm.world = Microsoft.Xna.Framework.Matrix.CreateFromYawPitchRoll(c.rotation.Y, c.rotation.X, c.rotation.Z) * Microsoft.Xna.Framework.Matrix.CreateScale(3.5f) * Microsoft.Xna.Framework.Matrix.CreateTranslation(c.position);
                shadowComponent.SetParameters(sm);
                shadowedModels.Add(sm);
            }
            TotalBlocks = 0;
            foreach (Block item in blocks)
            {
                item.ID = TotalBlocks;
                TotalBlocks += 1;
            }
            SetPelletsToShadowedModels();
            SetPowerupsToShadowedModels();
            CreateGroundPlane();
            float mult = 1;
            if (CurrentWorld == 3)
            {
                SkySphereTexture = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("techworld_groundtex2");
                mult = 20;
            }
            if (CurrentWorld != 3)
            {
                SkySphereTexture = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Clouds1");
            }
            SkyboxSprite = new GameStateManagement.Sprite(ScreenManager, cameraViewMatrix, cameraProjectionMatrix, new Microsoft.Xna.Framework.Vector3(0, 750, -3000), SkySphereTexture, Microsoft.Xna.Framework.Vector3.Backward, 1.0f, Microsoft.Xna.Framework.Vector3.Up, 6000, 2000, mult);
            SkyboxSprite2 = new GameStateManagement.Sprite(ScreenManager, cameraViewMatrix, cameraProjectionMatrix, new Microsoft.Xna.Framework.Vector3(-3000, 750, 0), SkySphereTexture, Microsoft.Xna.Framework.Vector3.Right, 1.0f, Microsoft.Xna.Framework.Vector3.Up, 6000, 2000, mult);
            SkyboxSprite3 = new GameStateManagement.Sprite(ScreenManager, cameraViewMatrix, cameraProjectionMatrix, new Microsoft.Xna.Framework.Vector3(3000, 750, 0), SkySphereTexture, Microsoft.Xna.Framework.Vector3.Left, 1.0f, Microsoft.Xna.Framework.Vector3.Up, 6000, 2000, mult);
            SkyboxSprite4 = new GameStateManagement.Sprite(ScreenManager, cameraViewMatrix, cameraProjectionMatrix, new Microsoft.Xna.Framework.Vector3(0, 750, 3000), SkySphereTexture, Microsoft.Xna.Framework.Vector3.Forward, 1.0f, Microsoft.Xna.Framework.Vector3.Up, 6000, 2000, mult);
            shadowComponent.SetParameters(shadowedModels);
            shadowComponent.InitBlockInstances(ref blocks, CurrentWorld);
        }
        void SetPelletsToShadowedModels()
        {
            foreach (GameplayScreen.Pellet item in pellets)
            {
                ShadowedModel sm = new ShadowedModel();
                sm.CreateShadowMap = true;
                sm.DrawWithShadowMap = true;
                sm.model = pelletModel;
                sm.texture = pelletTexture;
                sm.ID = item.ID;
                sm.world = Microsoft.Xna.Framework.Matrix.CreateTranslation(item.position);
                shadowedModels.Add(sm);
            }
        }
        void SetPowerupsToShadowedModels()
        {
            foreach (GameplayScreen.PowerUp item in powerups)
            {
                ShadowedModel sm = new ShadowedModel();
                sm.CreateShadowMap = true;
                sm.DrawWithShadowMap = true;
                sm.ID = item.ID;
                Microsoft.Xna.Framework.Graphics.Model model = powerupMoreBulletsModel;
                Microsoft.Xna.Framework.Graphics.Texture2D tex = powerupMoreBulletsTexture;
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
                sm.world = Microsoft.Xna.Framework.Matrix.CreateTranslation(item.position);
                shadowedModels.Add(sm);
            }
        }
    }
}
