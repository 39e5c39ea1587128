#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Settings class describes all the tweakable options used
    /// to control the appearance of a particle system. Each particle
    /// system fills these in from its InitializeSettings.
    /// </summary>
    public class ParticleSettings
    {
        // Name of the texture used by this particle system.
        public string TextureName = null;

        // Maximum number of particles that can be displayed at one time.
        public int MaxParticles = 100;

        // How long these particles will last.
        public TimeSpan Duration = TimeSpan.FromSeconds(1);

        // If greater than zero, some particles will last a shorter time than others.
        public float DurationRandomness = 0;

        // Controls how much particles are influenced by the velocity of the object
        // which created them.
        public float EmitterVelocitySensitivity = 1;

        // Range of values controlling how much X and Z axis velocity to give each
        // particle. Values for individual particles are randomly chosen from somewhere
        // between these limits.
        public float MinHorizontalVelocity = 0;
        public float MaxHorizontalVelocity = 0;

        // Range of values controlling how much Y axis velocity to give each particle.
        public float MinVerticalVelocity = 0;
        public float MaxVerticalVelocity = 0;

        // Direction and strength of the gravity effect. A field, so callers can
        // change one component of it in place.
        public Vector3 Gravity = Vector3.Zero;

        // Controls how the particle velocity will change over their lifetime. If set
        // to 1, particles will keep going at the same speed as when they were created.
        // If set to 0, particles will come to a complete stop right before they die.
        public float EndVelocity = 1;

        // Range of values controlling the particle color and alpha.
        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;

        // Range of values controlling how fast the particles rotate.
        public float MinRotateSpeed = 0;
        public float MaxRotateSpeed = 0;

        // Range of values controlling how big the particles are when first created.
        public float MinStartSize = 100;
        public float MaxStartSize = 100;

        // Range of values controlling how big particles become at the end of their life.
        public float MinEndSize = 100;
        public float MaxEndSize = 100;

        // Alpha blending settings.
        public Blend SourceBlend = Blend.SourceAlpha;
        public Blend DestinationBlend = Blend.InverseSourceAlpha;
    }
}
