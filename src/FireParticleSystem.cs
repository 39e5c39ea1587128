/*
 * Configures a fire-style particle effect on top of the shared particle system. It can also be
 * drawn on demand instead of by the component's automatic draw.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Custom particle system for creating the fire effect.
    /// </summary>
    class FireParticleSystem : ParticleSystem
    {
        public FireParticleSystem(Game game, ContentManager content)
            : base(game, content) { }

        /// <summary>
        /// Microsoft has default auto draw. Call this function to have all particle system to draw itself like adding child to parent node in the good old flash day.
        /// </summary>
        /// <param name="gt"></param>
        public void ManualDraw(GameTime gt)
        {
            // AutoDraw is turned on only for this base.Draw call and is always false afterwards,
            // so any earlier SetAutoDrawMode(true) is undone by a manual draw.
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
            settings.TextureName = "fire";

            // Sets the capacity of the particle pool; this effect cannot have more than 2400
            // particles alive at once.
            settings.MaxParticles = 2400;

            settings.Duration = TimeSpan.FromSeconds(2);

            // Particles last about two seconds, varied by the randomness setting.
            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 1.5f;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 0.5f;

            settings.Gravity = new Vector3(-2, 5, 1);

            // The low alpha range, 10 to 40, keeps each particle faint. Brightness builds up where
            // many particles overlap.
            settings.MinColor = new Color(255, 255, 255, 10);
            settings.MaxColor = new Color(255, 255, 255, 40);

            settings.MinStartSize = 1;
            settings.MaxStartSize = 5;

            // Particles grow from a start size of 1 to 5 up to an end size of 8 to 10.
            settings.MinEndSize = 8;
            settings.MaxEndSize = 10;

            settings.SourceBlend = Blend.SourceAlpha;
            // SourceAlpha with One as the destination blend is additive blending, so overlapping
            // flames brighten instead of hiding each other.
            settings.DestinationBlend = Blend.One;
        }
    }
}
