/*
 * Keeps a fixed ring of up to five drifting, spinning obstacles, each optionally carrying a
 * randomly generated avatar, and knocks the surfer off when one gets too close. Slots are parallel
 * arrays indexed by the same counter: addObstacle fills the next slot and overwrites the oldest
 * once all five are used, Update moves every active slot and tests it against the surfer, and Draw
 * renders active slots with their rotation and passenger. setupAvatars has to run before Update or
 * Draw while useAvatars is true, because both call into the passenger for each active slot.
 * surferState is shared with the caller by reference; a hit changes it from 1 to 2.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace GameStateManagement
{
    class CircularObstacles
    {
        /// <summary>
        /// Size of the ring; addObstacle wraps nextOverwrite back to 0 when it reaches this value.
        /// </summary>
        public const int maxObstacles = 5;

        /// <summary>
        /// Position, heading, yaw and on flag for one obstacle all sit at the same index in these
        /// arrays.
        /// </summary>
        protected Vector3[] obstaclePosses = new Vector3[maxObstacles];
        protected Vector3[] obstacleDirections = new Vector3[maxObstacles];
        protected float[] obstacleRots = new float[maxObstacles];
        private bool[] spinPositive = new bool[maxObstacles];
        
        /// <summary>
        /// Slot the next addObstacle writes into; because it cycles 0..4, a sixth obstacle replaces
        /// the first.
        /// </summary>
        private int nextOverwrite = 0;

        private float initialZvalue = 200.0f;
        private float waterHeight = -300.0f;
        /// <summary>
        /// Squared distance, so 900 means the surfer is hit within 30 units of an obstacle's
        /// centre.
        /// </summary>
        public float colisionRadiusSquared = 900f;

        public float spinSpeed = 0.01f;
        public float obstacleSpeed = 0.18f;

        protected bool[] obstacleOn = new bool[maxObstacles];
        public Model obstacleModel;
        public SoundEffect surferHitobstacleSFX;

        private Random random = new Random();

        public bool useAvatars = true;

        /// <summary>
        /// One passenger per slot, filled only by setupAvatars.
        /// </summary>
        private Avatar[] passengers = new Avatar[maxObstacles];

        // Offset of the avatar riding each obstacle
        private Vector3 AvatarOffset = new Vector3(0, 5, 0);

        /// <summary>
        /// waterLevel sets the height every new obstacle spawns at; all slots start inactive.
        /// </summary>
        public CircularObstacles(float waterLevel, Game game, ContentManager content)
        {
            this.waterHeight = waterLevel;
            for (int obstacleCounter = 0; obstacleCounter < maxObstacles; obstacleCounter++)
            {
                this.obstacleOn[obstacleCounter] = false;
            }
        }
        /// <summary>
        /// Same as the other constructor, but also sets the squared hit radius, e.g. 400 for a
        /// 20-unit radius.
        /// </summary>
        public CircularObstacles(float waterLevel, Game game, ContentManager content, float colRadSqrd)
        {
            this.colisionRadiusSquared = colRadSqrd;
            this.waterHeight = waterLevel;
            for (int obstacleCounter = 0; obstacleCounter < maxObstacles; obstacleCounter++)
            {
                this.obstacleOn[obstacleCounter] = false;
            }
        }

        public void setupAvatars()
        {
            if (this.useAvatars)
            {
                // An exception while creating avatars stops filling at the slot that failed, and
                // the passengers are then left out, since Update and Draw call into every slot.
                try
                {
                    // Set random avatars
                    for (int avpCtr = 0; avpCtr < maxObstacles; avpCtr++)
                    {
                        this.passengers[avpCtr] = new Avatar(AvatarDescription.CreateRandom());
                        AvatarGenderNeutralAnimationPreset newAnim = AvatarGenderNeutralAnimationPreset.Celebrate;
                        // Picks the animation by adding an offset of 0 to 18 to the Celebrate
                        // preset's enum value.
                        newAnim += random.Next(0, 19);
                        passengers[avpCtr].StartAnimation(newAnim, true);
                    }
                }
                catch
                {
                    this.useAvatars = false;
                }
            }
        }

        /// <summary>
        /// Only switches slots off; positions and nextOverwrite keep their values, and the next
        /// addObstacle resets a slot fully.
        /// </summary>
        public void reset()
        {
            for (int obstacleCounter = 0; obstacleCounter < maxObstacles; obstacleCounter++)
            {
                obstacleOn[obstacleCounter] = false;
            }
        }

        public void addObstacle(float xValue, Vector3 direction)
        {
            this.obstacleOn[nextOverwrite] = true;
            this.obstaclePosses[nextOverwrite].X = xValue;
            this.obstaclePosses[nextOverwrite].Y = waterHeight;
            this.obstaclePosses[nextOverwrite].Z = initialZvalue;

            this.obstacleDirections[nextOverwrite] = direction;
            // Only the stored copy is normalised, so the speed along the path is always
            // obstacleSpeed whatever length the caller passed; the yaw below uses the raw
            // direction, but the X/Z ratio is the same either way.
            this.obstacleDirections[nextOverwrite].Normalize();

            // Yaw faces the direction of travel: for direction (1,0,1), Atan(1) is π/4 and adding
            // π/2 gives 3π/4. Atan only covers a half circle, so a heading with negative Z gets
            // another π added below.
            this.obstacleRots[nextOverwrite] = (float)Math.Atan(direction.X / direction.Z) + (float)(Math.PI/2);
            if (direction.Z < 0)
            {
                this.obstacleRots[nextOverwrite] = this.obstacleRots[nextOverwrite] + (float)(Math.PI); 
            }
            if ((int)this.obstacleRots[nextOverwrite] % 2 == 0)
                this.spinPositive[nextOverwrite] = true;
            else
                this.spinPositive[nextOverwrite] = false;


            nextOverwrite++;
            if (nextOverwrite == maxObstacles)
            {
                nextOverwrite = 0;
            }
        }

        public virtual void Update(float scrollSpeed, Vector3 surferPos, ref int surferState, GameTime gameTime)
        {
            for (int obstacleCounter = 0; obstacleCounter < maxObstacles; obstacleCounter++)
            {
                if (this.obstacleOn[obstacleCounter])
                {
                    // Scrolls the obstacle toward the surfer along with the world, then moves it
                    // along its own heading.
                    this.obstaclePosses[obstacleCounter].Z -= scrollSpeed;
                    this.obstaclePosses[obstacleCounter] += this.obstacleDirections[obstacleCounter] * this.obstacleSpeed;
                    if (this.spinPositive[obstacleCounter])
                        this.obstacleRots[obstacleCounter] += this.spinSpeed;
                    else
                        this.obstacleRots[obstacleCounter] -= this.spinSpeed;
                    // Collision is only tested while surferState is 1; once a hit sets it to 2,
                    // later obstacles in this loop and later updates don't replay the sound.
                    if (surferState == 1)
                    {
                        if ((surferPos - this.obstaclePosses[obstacleCounter]).LengthSquared() < this.colisionRadiusSquared)
                        {
                            surferState = 2;
                            surferHitobstacleSFX.Play();
                            
                        }
                    }
                    if (useAvatars)
                        passengers[obstacleCounter].Update(gameTime);
                }
            }
        }

        /// <summary>
        /// Uses custom rendering rather than instances/effects for this object
        /// </summary>
        public void Draw(Matrix viewToUse, Matrix projectionMatrix, Matrix[] transforms)
        {
            for (int obstacleCounter = 0; obstacleCounter < maxObstacles; obstacleCounter++)
            {
                if (this.obstacleOn[obstacleCounter])
                {
                    // Refills the caller's bone matrix array for every obstacle, so it must hold
                    // at least one entry per bone in obstacleModel.
                    obstacleModel.CopyAbsoluteBoneTransformsTo(transforms);

                    foreach (ModelMesh mesh in obstacleModel.Meshes)
                    {
                        foreach (BasicEffect be in mesh.Effects)
                        {
                            // Bone transform first, then spin about Y, then move to the obstacle's
                            // position, so the model turns in place.
                            be.World = transforms[mesh.ParentBone.Index] *
                                Matrix.CreateRotationY(this.obstacleRots[obstacleCounter]) * 
                                Matrix.CreateTranslation(this.obstaclePosses[obstacleCounter]);
                            be.View = viewToUse;
                            be.Projection = projectionMatrix;
                        }
                        mesh.Draw();
                    }

                    // Draw passengers
                    if (this.useAvatars)
                    {
                        try
                        {
                            // The avatar sits 5 units above the obstacle and is drawn with the
                            // obstacle's yaw so it turns with it; failures only skip the
                            // passenger.
                            this.passengers[obstacleCounter].Position = this.obstaclePosses[obstacleCounter] + this.AvatarOffset;
                            this.passengers[obstacleCounter].Draw(viewToUse, projectionMatrix, 0, obstacleRots[obstacleCounter]);
                        }
                        catch
                        {
                            // in case of exceptions
                        }
                    }

                }
            }
        }
    }
}
