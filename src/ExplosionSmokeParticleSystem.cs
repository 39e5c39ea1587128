/*
 * Sets up a particle system for explosion smoke by filling in its settings, and adds calls to draw
 * it once on demand or to set its AutoDraw flag.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// Custom particle system for creating the smoke left over
    /// by an explosion.
    /// </summary>
    class ExplosionSmokeParticleSystem : ParticleSystem
    {
        #region Load

        public ExplosionSmokeParticleSystem(Game game, ContentManager content)
            : base(game, content)
        {
        }

        /// Set the texture, and other particle settings
        /// that will be used by our particle system.
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            settings.MaxParticles = 5000;

            settings.Duration = TimeSpan.FromSeconds(4);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 5;
            settings.MinVerticalVelocity = -1;
            settings.MaxVerticalVelocity = 5;

            settings.Gravity = new Vector3(0, -2, 0);

            settings.EndVelocity = 0;

            settings.MinColor = Color.DarkGray;
            settings.MaxColor = Color.Gray;

            settings.MinRotateSpeed = -2;
            settings.MaxRotateSpeed = 2;

            // Both start sizes are 3, so every particle starts at one size, while the end sizes
            // range from 15 to 30.
            settings.MinStartSize = 3;
            settings.MaxStartSize = 3;

            settings.MinEndSize = 15;
            settings.MaxEndSize = 30;
        }

        #endregion
        public void ManualDraw(GameTime gt)
        {
            // AutoDraw is true only for the base Draw call and always ends false, so a ManualDraw
            // undoes an earlier SetAutoDrawMode(true).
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
