using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// Custom particle system for the small burst of glowing orbs
    /// left when a pellet is picked up.
    /// </summary>
    class OrbParticleSystem : ParticleSystem
    {
        #region Load

        public OrbParticleSystem(Game game, ContentManager content)
            : base(game, content)
        {
        }

        /// Set the texture, and other particle settings
        /// that will be used by our particle system.
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            settings.MaxParticles = 1000;

            settings.Duration = TimeSpan.FromSeconds(1);

            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 1;
            settings.MaxHorizontalVelocity = 3;
            settings.MinVerticalVelocity = 2;
            settings.MaxVerticalVelocity = 4;

            settings.EndVelocity = 0;

            settings.MinColor = new Color(0, 218, 0, 255);
            settings.MaxColor = Color.White;

            settings.MinStartSize = 1;
            settings.MaxStartSize = 2;

            settings.MinEndSize = 3;
            settings.MaxEndSize = 5;

            // Use additive blending.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }

        #endregion
        public void ManualDraw(GameTime gt)
        {
            AutoDraw = true;
            base.Draw(gt);
            AutoDraw = false;
        }

        public void SetAutoDrawMode(bool mode)
        {
            AutoDraw = mode;
        }
    }
}
