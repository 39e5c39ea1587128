/*
 * Sets up a sandy smoke particle system for tread trails and lets callers choose when it draws.
 * The ParticleSystem base does the simulation and rendering. This subclass only fills in its
 * settings and toggles its AutoDraw flag.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    class TankTreadParticleSystem: ParticleSystem
    {        
        public TankTreadParticleSystem(Game game, ContentManager content)
            : base(game, content)
        {
        }
        /// <summary>
        /// Turns AutoDraw on only for the duration of the base Draw call and then sets it to false,
        /// whatever its value was before.
        /// </summary>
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
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke_sand";
            // Particles last about 8 seconds, and up to 20000 of them can exist at once.
            settings.MaxParticles = 20000;
            settings.Duration = TimeSpan.FromSeconds(8);
            settings.DurationRandomness = 1.5f;
            settings.EmitterVelocitySensitivity = 0.1f;
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 1;
            settings.Gravity = new Vector3(-1, 0.25f, 0);

            settings.MinVerticalVelocity = -1;
            settings.MaxVerticalVelocity = 1;

            settings.MinColor = new Color(64, 96, 128, 255);
            settings.MaxColor = new Color(255, 255, 255, 128);

            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;

            settings.MinStartSize = 2;
            settings.MaxStartSize = 4;

            // End sizes of 5 to 15 are well above the start sizes of 2 to 4, so each puff grows as
            // it ages.
            settings.MinEndSize = 5;
            settings.MaxEndSize = 15;
        }
    }
}
