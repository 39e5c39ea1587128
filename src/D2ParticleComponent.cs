/*
 * Runs a fixed pool of 2D screen-space particles that burst outward from a point, then drift,
 * slow, shrink and fade. A caller requests a blast, and CreateD2Particle revives dead slots in the
 * preallocated array. Update advances every live particle once per call, and Draw renders them
 * with the shared SpriteBatch using the loaded blank texture. When all 5000 slots are alive,
 * further particles are silently dropped.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace GameStateManagement
{
    class D2ParticleComponent : DrawableGameComponent
    {
        private ContentManager content;
        private ScreenManager screenManager;

        /// <summary>
        /// Allocated once in the constructor; the alive flag marks which slots are in use, so slots
        /// are reused rather than created.
        /// </summary>
        private D2Particle[] D2Particles;
        private int D2ParticleCount = 5000;
        private Random random;

        private Texture2D blank;

        public D2ParticleComponent(Game game, ScreenManager sc)
            : base(game)
        {
            D2Particles = new D2Particle[D2ParticleCount];

            for (int i = 0; i < D2ParticleCount; i++)
            {
                D2Particles[i] = new D2Particle();
                D2Particles[i].alive = false;
            }

            // Seeded from the tick count, so bursts scatter differently on each run.
            random = new Random(Environment.TickCount);

            screenManager = sc;
        }
        protected override void LoadContent()
        {
            base.LoadContent();
            // Creates the content manager only on the first load, so a repeated LoadContent reuses
            // it.
            if (content == null)
                content = new ContentManager(screenManager.Game.Services, "Content");
            blank = content.Load<Texture2D>("blank");
        }
        public void CreateD2ParticleBlast(Vector2 startPosition, Color color)
        {
            for (int i = 0; i < 150; i++)
            {
                CreateD2Particle(startPosition, color);
            }
        }
        /// <summary>
        /// Emits 75 particles, half of the two-argument overload's burst.
        /// </summary>
        public void CreateD2ParticleBlast(Vector2 startPosition, Color color, bool Half)
        {
            for (int i = 0; i < 75; i++)
            {
                CreateD2Particle(startPosition, color);
            }
        }
        private void CreateD2Particle(Vector2 startPosition, Color color)
        {
            // Scans linearly for the first dead slot, revives it and returns; if every slot is
            // alive, the request does nothing.
            for (int i = 0; i < D2ParticleCount; i++)
            {
                if (D2Particles[i].alive == false)
                {
                    D2Particles[i].alive = true;
                    D2Particles[i].alpha = 1;
                    D2Particles[i].color = color;
                    D2Particles[i].position = startPosition;

                    // Each axis gets a speed in [0, 1.25) pixels per update, and FlipCoin then
                    // picks its sign. Velocities therefore fill a square around the start point
                    // rather than a circle.
                    float xSpeed = (((float)random.NextDouble() * 1.25f));
                    float ySpeed = (((float)random.NextDouble() * 1.25f));
                    if (FlipCoin())
                        xSpeed = -xSpeed;
                    if (FlipCoin())
                        ySpeed = -ySpeed;

                    D2Particles[i].velocity = new Vector2(xSpeed,ySpeed);
                    
                    return;
                }
            }
        }
        private bool FlipCoin()
        {
            // NextDouble returns a value in [0, 1), so values below 0.5 give true about half the
            // time.
            float flip = (float)random.NextDouble();
            if (flip < .5)
                return true;
            return false;
        }

        /// <summary>
        /// Each step happens once per call and is not scaled by elapsed time, so speed and lifetime
        /// depend on the update rate. Alpha falls by 0.005 per update, so a particle lives about
        /// 200 updates. Velocity keeps 99% each update, so after 100 updates it is about 37% of its
        /// start.
        /// </summary>
        private void UpdateD2Particles()
        {
            for (int i = 0; i < D2ParticleCount; i++)
            {
                if (D2Particles[i].alive)
                {
                    D2Particles[i].position += D2Particles[i].velocity;
                    D2Particles[i].velocity *= .99f;

                    D2Particles[i].alpha -= .005f;

                    if (D2Particles[i].alpha <= 0)
                        D2Particles[i].alive = false;
                }
            }
        }
        private void DrawD2Particles(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < D2ParticleCount; i++)
            {
                if (D2Particles[i].alive)
                {
                    // Size follows alpha: a new particle is drawn at 3 times the texture size and
                    // shrinks to nothing as it fades; for example, alpha 0.5 gives scale 1.5.
                    float scale = D2Particles[i].alpha * 3;
                    // Keeps the particle's RGB and replaces its alpha with the current fade value.
                    spriteBatch.Draw(blank, D2Particles[i].position, null, new Color(D2Particles[i].color, D2Particles[i].alpha), 0,
                            Vector2.Zero, scale, SpriteEffects.None, 0f);
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            UpdateD2Particles();
        }
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // Begins and ends its own batch, so Draw must not run while other code holds the
            // shared SpriteBatch open, because SpriteBatch throws on a nested Begin.
            screenManager.SpriteBatch.Begin();
            DrawD2Particles(screenManager.SpriteBatch);
            screenManager.SpriteBatch.End();
        }

        /// <summary>
        /// A class rather than a struct, so the array slots are updated in place through
        /// D2Particles[i].
        /// </summary>
        private class D2Particle
        {
            public Vector2 position;
            public Vector2 velocity;
            public float alpha;
            public Color color;
            public bool alive;
        }
    }
}
