/*
 * A player avatar riding along in the surf levels: the rider on the surfboard and the passengers
 * on boats and rafts. It keeps the avatar's description, position and the animation it plays,
 * and cross-fades to another animation on request. The console's avatar renderer draws it; this
 * platform has no avatar renderer, so Draw has nothing to hand the pose to.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// An avatar with a position and a playing animation.
    /// </summary>
    public class Avatar
    {
        #region Fields

        /// <summary>
        /// How long a cross-fade started by blendTo lasts.
        /// </summary>
        static readonly TimeSpan BlendTime = TimeSpan.FromSeconds(0.25);

        AvatarDescription description;

        public Vector3 Position;

        int animation;
        bool loop;
        TimeSpan animationTime;

        /// <summary>
        /// The animation being faded in by blendTo, and how far the fade has gone (0 to 1).
        /// </summary>
        int blendTarget = -1;
        float blendAmount;

        #endregion

        #region Initialization

        public Avatar(AvatarDescription description)
        {
            this.description = description;
        }

        #endregion

        #region Animation

        /// <summary>
        /// Starts one of the gender-neutral animations from its beginning.
        /// </summary>
        public void StartAnimation(AvatarGenderNeutralAnimationPreset preset, bool loop)
        {
            animation = (int)preset;
            this.loop = loop;
            animationTime = TimeSpan.Zero;
            blendTarget = -1;
        }

        /// <summary>
        /// Cross-fades from the current animation to one of the player presets.
        /// </summary>
        public void blendTo(PlayerAvatarPreset preset)
        {
            blendTarget = (int)preset;
            blendAmount = 0;
        }

        public void Update(GameTime gameTime)
        {
            animationTime += gameTime.ElapsedGameTime;

            if (blendTarget >= 0)
            {
                blendAmount += (float)(gameTime.ElapsedGameTime.TotalSeconds / BlendTime.TotalSeconds);
                if (blendAmount >= 1)
                {
                    animation = blendTarget;
                    animationTime = TimeSpan.Zero;
                    blendTarget = -1;
                }
            }
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the avatar at Position, rolled and turned as given.
        /// </summary>
        public void Draw(Matrix view, Matrix projection, float roll, float rotationY)
        {
        }

        #endregion
    }
}
