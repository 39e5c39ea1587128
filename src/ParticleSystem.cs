#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// The main component in charge of displaying particles. Particles live in a
    /// fixed circular array: AddParticle writes at the free end, Update ages them
    /// and retires the ones that have outlived settings.Duration from the active
    /// end, and Draw renders the active ones as camera-facing quads. Subclasses
    /// choose the look through InitializeSettings.
    /// </summary>
    public abstract class ParticleSystem : DrawableGameComponent
    {
        #region Fields

        // Settings class controls the appearance and animation of this particle system.
        public ParticleSettings settings = new ParticleSettings();

        // When set, this texture is loaded instead of settings.TextureName.
        protected string textureFileName;

        // For loading the texture.
        ContentManager content;

        // Draw renders only while this is true. ManualDraw in the subclasses turns it
        // on around one base.Draw call; ScreenManager switches it for every system.
        bool autoDraw = true;

        Texture2D texture;
        BasicEffect particleEffect;
        VertexDeclaration vertexDeclaration;

        // One particle as it was emitted. Its position at any later time follows
        // from these values and its age.
        struct Particle
        {
            public Vector3 Position;
            public Vector3 Velocity;
            public float Time;
            public float DurationRandom;
            public float RotateSpeed;
            public float StartSize;
            public float EndSize;
        }

        // The circular queue of particles. Particles from firstActiveParticle up to
        // firstFreeParticle (wrapping round) are alive.
        Particle[] particles;
        int firstActiveParticle;
        int firstFreeParticle;

        // Seconds since this system started, used to age the particles.
        float currentTime;

        // Camera matrices.
        Matrix view = Matrix.Identity;
        Matrix projection = Matrix.Identity;

        // Particles drawn per draw call; four vertices each keeps the indices in a short.
        const int ParticlesPerBatch = 4096;
        VertexPositionNormalTexture[] vertices = new VertexPositionNormalTexture[ParticlesPerBatch * 4];
        short[] indices;

        // Shared random number generator.
        static Random random = new Random();

        #endregion

        #region Initialization

        protected ParticleSystem(Game game, ContentManager content)
            : base(game)
        {
            this.content = content;

            InitializeSettings(settings);

            particles = new Particle[settings.MaxParticles];

            indices = new short[ParticlesPerBatch * 6];
            for (int i = 0; i < ParticlesPerBatch; i++)
            {
                indices[i * 6 + 0] = (short)(i * 4 + 0);
                indices[i * 6 + 1] = (short)(i * 4 + 1);
                indices[i * 6 + 2] = (short)(i * 4 + 2);
                indices[i * 6 + 3] = (short)(i * 4 + 2);
                indices[i * 6 + 4] = (short)(i * 4 + 1);
                indices[i * 6 + 5] = (short)(i * 4 + 3);
            }
        }

        /// <summary>
        /// Derived particle system classes should override this method
        /// and use it to initalize their tweakable settings.
        /// </summary>
        protected abstract void InitializeSettings(ParticleSettings settings);

        protected override void LoadContent()
        {
            string name = textureFileName;
            if (name == null)
                name = settings.TextureName;
            texture = content.Load<Texture2D>(name);

            particleEffect = new BasicEffect(GraphicsDevice, null);
            particleEffect.TextureEnabled = true;
            particleEffect.Texture = texture;
            particleEffect.World = Matrix.Identity;

            vertexDeclaration = new VertexDeclaration(GraphicsDevice, VertexPositionNormalTexture.VertexElements);

            base.LoadContent();
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Draw renders the particles only while this is true.
        /// </summary>
        public bool AutoDraw
        {
            get { return autoDraw; }
            set { autoDraw = value; }
        }

        /// <summary>
        /// Ages the particles and retires those that have finished.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            float duration = (float)settings.Duration.TotalSeconds;

            while (firstActiveParticle != firstFreeParticle)
            {
                float age = currentTime - particles[firstActiveParticle].Time;

                if (age < duration)
                    break;

                firstActiveParticle = (firstActiveParticle + 1) % particles.Length;
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the active particles, when AutoDraw allows it.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (!AutoDraw || particleEffect == null || firstActiveParticle == firstFreeParticle)
                return;

            GraphicsDevice device = GraphicsDevice;

            // Camera-facing quads: the corners lie along the camera's right and up.
            Matrix camera = Matrix.Invert(view);
            Vector3 right = camera.Right;
            Vector3 up = camera.Up;

            float duration = (float)settings.Duration.TotalSeconds;

            // One draw colour for all particles: halfway between the settings' colours.
            particleEffect.View = view;
            particleEffect.Projection = projection;
            particleEffect.DiffuseColor = Vector3.Lerp(settings.MinColor.ToVector3(), settings.MaxColor.ToVector3(), 0.5f);
            particleEffect.Alpha = (settings.MinColor.A + settings.MaxColor.A) / 510f;

            device.VertexDeclaration = vertexDeclaration;
            device.RenderState.AlphaBlendEnable = true;
            device.RenderState.SourceBlend = settings.SourceBlend;
            device.RenderState.DestinationBlend = settings.DestinationBlend;
            device.RenderState.DepthBufferWriteEnable = false;

            int count = 0;
            for (int i = firstActiveParticle; i != firstFreeParticle; i = (i + 1) % particles.Length)
            {
                Particle p = particles[i];

                float age = currentTime - p.Time;
                float normalizedAge = age * (1 + p.DurationRandom * settings.DurationRandomness) / duration;
                if (normalizedAge >= 1)
                    continue;

                // The particle slows from its start speed to EndVelocity times that speed,
                // and falls with gravity.
                Vector3 position = p.Position;
                float startVelocity = p.Velocity.Length();
                if (startVelocity > 0)
                {
                    float endVelocity = startVelocity * settings.EndVelocity;
                    float velocityIntegral = startVelocity * normalizedAge +
                        (endVelocity - startVelocity) * normalizedAge * normalizedAge / 2;
                    position += Vector3.Normalize(p.Velocity) * velocityIntegral * duration;
                }
                position += settings.Gravity * age * normalizedAge;

                float size = MathHelper.Lerp(p.StartSize, p.EndSize, normalizedAge) / 2;
                float rotation = p.RotateSpeed * age;
                float c = (float)Math.Cos(rotation) * size;
                float s = (float)Math.Sin(rotation) * size;
                Vector3 axisX = right * c + up * s;
                Vector3 axisY = up * c - right * s;

                int v = count * 4;
                SetVertex(v + 0, position - axisX - axisY, 0, 1);
                SetVertex(v + 1, position - axisX + axisY, 0, 0);
                SetVertex(v + 2, position + axisX - axisY, 1, 1);
                SetVertex(v + 3, position + axisX + axisY, 1, 0);
                count++;

                if (count == ParticlesPerBatch)
                {
                    DrawBatch(device, count);
                    count = 0;
                }
            }
            if (count > 0)
                DrawBatch(device, count);

            device.RenderState.AlphaBlendEnable = false;
            device.RenderState.DepthBufferWriteEnable = true;
        }

        void SetVertex(int index, Vector3 position, float u, float v)
        {
            vertices[index].Position = position;
            vertices[index].Normal = Vector3.Backward;
            vertices[index].TextureCoordinate = new Vector2(u, v);
        }

        void DrawBatch(GraphicsDevice device, int count)
        {
            particleEffect.Begin();
            foreach (EffectPass pass in particleEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                device.DrawUserIndexedPrimitives<VertexPositionNormalTexture>(PrimitiveType.TriangleList,
                    vertices, 0, count * 4, indices, 0, count * 2);
                pass.End();
            }
            particleEffect.End();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the camera view and projection matrices
        /// that will be used to draw this particle system.
        /// </summary>
        public void SetCamera(Matrix view, Matrix projection)
        {
            this.view = view;
            this.projection = projection;
        }

        /// <summary>
        /// Adds a new particle to the system. When the array is full the particle
        /// is dropped.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            int nextFreeParticle = (firstFreeParticle + 1) % particles.Length;

            if (nextFreeParticle == firstActiveParticle)
                return;

            // Adjust the input velocity based on how much
            // this particle system wants to be affected by it.
            velocity *= settings.EmitterVelocitySensitivity;

            // Add in some random amount of horizontal velocity.
            float horizontalVelocity = MathHelper.Lerp(settings.MinHorizontalVelocity,
                                                       settings.MaxHorizontalVelocity,
                                                       (float)random.NextDouble());

            double horizontalAngle = random.NextDouble() * MathHelper.TwoPi;

            velocity.X += horizontalVelocity * (float)Math.Cos(horizontalAngle);
            velocity.Z += horizontalVelocity * (float)Math.Sin(horizontalAngle);

            // Add in some random amount of vertical velocity.
            velocity.Y += MathHelper.Lerp(settings.MinVerticalVelocity,
                                          settings.MaxVerticalVelocity,
                                          (float)random.NextDouble());

            particles[firstFreeParticle].Position = position;
            particles[firstFreeParticle].Velocity = velocity;
            particles[firstFreeParticle].Time = currentTime;
            particles[firstFreeParticle].DurationRandom = (float)random.NextDouble();
            particles[firstFreeParticle].RotateSpeed = MathHelper.Lerp(settings.MinRotateSpeed,
                                                                      settings.MaxRotateSpeed,
                                                                      (float)random.NextDouble());
            particles[firstFreeParticle].StartSize = MathHelper.Lerp(settings.MinStartSize,
                                                                    settings.MaxStartSize,
                                                                    (float)random.NextDouble());
            particles[firstFreeParticle].EndSize = MathHelper.Lerp(settings.MinEndSize,
                                                                  settings.MaxEndSize,
                                                                  (float)random.NextDouble());

            firstFreeParticle = nextFreeParticle;
        }

        #endregion
    }
}
