using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace GameStateManagement
{
    /// <summary>
    /// Custom particle system for creating a puff of gray smoke: the yellow puff with another texture.
    /// </summary>
    class PowerupGrayParticleSystem : PowerupYellowParticleSystem
    {
        #region Load

        public PowerupGrayParticleSystem(Game game, ContentManager content)
            : base(game, content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            base.InitializeSettings(settings);
            settings.TextureName = "gray_smoke";
        }

        #endregion
    }
}
