using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// Custom particle system for creating a puff of gray smoke.
    /// </summary>
    class PowerupGrayParticleSystem : ParticleSystem
    {
        #region Load

        public PowerupGrayParticleSystem(Game game, ContentManager content)
            : base(game, content)
        {
        }

        /// Set the texture, and other particle settings
        /// that will be used by our particle system.
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "gray_smoke";

            settings.MaxParticles = 500;

            settings.Duration = TimeSpan.FromSeconds(2);

            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 4;
            settings.MaxHorizontalVelocity = 6;
            settings.MinVerticalVelocity = 3;
            settings.MaxVerticalVelocity = 6;

            settings.EndVelocity = 0;

            settings.MinColor = Color.DarkGray;
            settings.MaxColor = Color.Gray;

            settings.MinRotateSpeed = -2;
            settings.MaxRotateSpeed = 2;

            settings.MinStartSize = 3;
            settings.MaxStartSize = 3;

            settings.MinEndSize = 15;
            settings.MaxEndSize = 30;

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
