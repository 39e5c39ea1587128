using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace GameStateManagement
{
    /// <summary>
    /// Custom particle system for creating a puff of red smoke: the yellow puff with another texture.
    /// </summary>
    class PowerupRedParticleSystem : PowerupYellowParticleSystem
    {
        #region Load

        public PowerupRedParticleSystem(Game game, ContentManager content)
            : base(game, content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            base.InitializeSettings(settings);
            settings.TextureName = "red_smoke";
        }

        #endregion
    }
}
