/*
 * Particle system that TugBoats uses for its wakes. The constructor picks a texture file under the
 * Shaders folder, and InitializeSettings fixes particle count, lifetime, motion, spin and growth.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    class GreenFlareParticleSystem : ParticleSystem
    {
        


        public GreenFlareParticleSystem(Game game, ContentManager content): base(game, content)
        {
            textureFileName = "Shaders//greenSmoke";
        }


        public GreenFlareParticleSystem(Game game, ContentManager content, String texName)
            : base(game, content)
        {
            // texName is appended to the Shaders folder path, so callers pass only the asset name,
            // such as greySmoke.
            textureFileName = "Shaders//" + texName;
        }//constructor 2


        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";


            // With 10-second lifetimes, 600 caps how many emitted particles can be alive at once.
            settings.MaxParticles = 600;

            settings.Duration = TimeSpan.FromSeconds(10);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 1;

            settings.MinVerticalVelocity = 5;
            settings.MaxVerticalVelocity = 8;

            // Set gravity upside down, so the flames will 'fall' upward.
            settings.Gravity = new Vector3(10, 50, -220);

            settings.EndVelocity = 10;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 10;
            settings.MaxStartSize = 20;

            settings.MinEndSize = 50;
            settings.MaxEndSize = 200;
        }
    }
}
