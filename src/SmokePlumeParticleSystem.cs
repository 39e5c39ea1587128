using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace GameStateManagement
{
    /// <summary>
    /// This class helps to draw our particle system using
    /// theParticleSystem plugged in to the game as a component
    /// all it needs is a reference to the content object
    /// so it can set everything up
    /// </summary>
    class SmokePlumeParticleSystem : ParticleSystem
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="game"></param>
        /// <param name="content"></param>
        public SmokePlumeParticleSystem(Game game, ContentManager content)
            : base(game, content)
        {
        }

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

        /// <summary>
        /// Intitialize settings
        /// </summary>
        /// <param name="settings"></param>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            settings.MaxParticles = 6000;

            settings.Duration = TimeSpan.FromSeconds(10);

            settings.MinHorizontalVelocity = 0.0f;
            settings.MaxHorizontalVelocity = 1.5f;

            settings.MinVerticalVelocity = 1.0f;
            settings.MaxVerticalVelocity = 4.0f;

            settings.Gravity = new Vector3(-5, 2, 1);

            settings.EndVelocity = 0.75f;

            settings.MinRotateSpeed = -1.0f;
            settings.MaxRotateSpeed = 1.0f;

            settings.MinStartSize = 5.0f;
            settings.MaxStartSize = 10.0f;

            settings.MinEndSize = 5.0f;
            settings.MaxEndSize = 20.0f;
        }
    }
}
