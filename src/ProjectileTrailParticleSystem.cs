/*
 * Configures a particle system that draws a smoky trail behind projectiles, giving it a smoke
 * texture, a 20000-particle cap and ranges for lifetime, velocity, color, spin and size. Callers
 * can also switch automatic drawing off and draw on demand through ManualDraw.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Custom particle system for creating the smoky trail behind
    /// projectiles. This derives from ParticleSystem.
    /// </summary>
    class ProjectileTrailParticleSystem : ParticleSystem
    {
        public ProjectileTrailParticleSystem(Game game, ContentManager content)
            : base(game, content)
        {
        }
        public void SetAutoDrawMode(bool mode)
        {
            AutoDraw = mode;
        }

        /// <summary>
        /// Sets AutoDraw true only around this one base Draw call and always leaves it false on
        /// return, even if it was true before, so SetAutoDrawMode(true) is needed to resume
        /// automatic drawing.
        /// </summary>
        public void ManualDraw(GameTime gt)
        {
            AutoDraw = true;
            base.Draw(gt);
            AutoDraw = false;
        }

        /// <summary>
        /// Sets the particle texture and effect parameter names.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            settings.MaxParticles = 20000;

            settings.Duration = System.TimeSpan.FromSeconds(3);

            settings.DurationRandomness = 1.5f;

            settings.EmitterVelocitySensitivity = 0.1f;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 1;

            settings.MinVerticalVelocity = -1;
            settings.MaxVerticalVelocity = 1;

            // Colors range from an opaque bluish grey to white at alpha 128 of 255.
            settings.MinColor = new Color(64, 96, 128, 255);
            settings.MaxColor = new Color(255, 255, 255, 128);

            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;

            settings.MinStartSize = 2;
            settings.MaxStartSize = 4;

            settings.MinEndSize = 5;
            settings.MaxEndSize = 15;
        }
    }
}
