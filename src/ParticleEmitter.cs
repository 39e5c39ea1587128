/*
 * Spawns particles into a ParticleSystem at a steady rate along the straight path an object moves
 * each frame. Unspent time carries into the next frame, so the rate holds whatever the frame
 * length.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
#endregion

namespace GameStateManagement
{
    public class ParticleEmitter
    {
        ParticleSystem particleSystem;

        float timeBetweenParticles;
        Vector3 previousPosition;
        float timeLeftOver;

        public ParticleEmitter(ParticleSystem particleSystem,
            float particlesPerSecond, Vector3 initialPosition)
        {
            this.particleSystem = particleSystem;
            // A rate of zero makes this infinity, so the loop below never emits.
            timeBetweenParticles = 1.0f / particlesPerSecond;
            previousPosition = initialPosition;
        }

        public void Update(GameTime gameTime, Vector3 newPosition)
        {
            if (gameTime == null)
                throw new ArgumentNullException("gameTime");

            float timeInSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (timeInSeconds > 0)
            {
                Vector3 velocity = (newPosition - previousPosition) / timeInSeconds;
                float time = timeLeftOver + timeInSeconds;
                float offset = -timeLeftOver;

                // Example at 10 per second (0.1 s apart), with 0.25 s elapsed and nothing left
                // over: particles land at 0.4 and 0.8 of the way along the path, and 0.05 s
                // carries over to the next frame.
                while (time > timeBetweenParticles)
                {
                    offset += timeBetweenParticles;
                    time -= timeBetweenParticles;
                    float lerpAmount = offset / timeInSeconds;
                    Vector3 particlePosition = Vector3.Lerp(previousPosition, newPosition, lerpAmount);
                    particleSystem.AddParticle(particlePosition, velocity);
                }
                timeLeftOver = time;
            }

            previousPosition = newPosition;
        }
    }
}
