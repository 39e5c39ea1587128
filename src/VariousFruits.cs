/*
 * Keeps a fixed pool of six fruit obstacles in parallel arrays. The pool is reused as a ring:
 * addObstacle writes at nextOverwrite and wraps, replacing the oldest slot even if it is still
 * active. Update moves each active fruit toward the surfer, adds its own drift and spin, and on
 * contact while surferState is 1 sets it to 2 and plays a sound. Only the constructors and reset
 * switch slots off.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using SkinnedModel;

namespace GameStateManagement
{
    class VariousFruits
    {
        public const int maxObstacles = 6;
        int nextOverwrite = 0;
        public SoundEffect surferHitobstacleSFX;
        public Model[] obstacleModels = new Model[3];
        protected Vector3[] obstaclePosses = new Vector3[maxObstacles];
        protected Vector3[] obstacleDirections = new Vector3[maxObstacles];
        protected float[] obstacleRots = new float[maxObstacles];
        private bool[] spinPositive = new bool[maxObstacles];
        /// <summary>
        /// Compared with squared distance, so 92 means a radius of about 9.6 units.
        /// </summary>
        public float colisionRadiusSquared = 92;
        public float spinSpeed = .01f; // radians per frame
        /// <summary>
        /// Distance added each update along the normalized direction, on top of the scroll.
        /// </summary>
        public float obstacleSpeed = .18f;
        protected bool[] obstacleOn = new bool[maxObstacles];
        /// <summary>
        /// New fruit start at this Z, at water height.
        /// </summary>
        float initialZvalue = 200;
        float waterHeight = -300;

        /// <summary>
        /// Uses the default collision radius. The second constructor differs only by taking the
        /// radius as a parameter.
        /// </summary>
        public VariousFruits(float waterLevel, Game game, ContentManager content)
        {
            waterHeight = waterLevel;

            

            for (int i = 0; i < maxObstacles; i++)
            {
                obstacleOn[i] = false;
            }
        }
        
        public VariousFruits(float waterLevel, Game game, ContentManager content, float colRadSqrd)
        {
            colisionRadiusSquared = colRadSqrd;
            
            waterHeight = waterLevel;
            for (int i = 0; i < maxObstacles; i++)
            {
                obstacleOn[i] = false;
            }
        }
        

        /// <summary>
        /// Only the active flags are cleared. nextOverwrite keeps its value, so later spawns
        /// continue the ring from where it stopped.
        /// </summary>
        public void reset()
        {
            for (int i = 0; i < maxObstacles; i++)
            {
                obstacleOn[i] = false;
            }

            
        }

        public void addObstacle(float xValue, Vector3 direction)
        {
            // Replaces whatever is in this slot, whether or not it is still active.
            obstacleOn[nextOverwrite] = true;
            obstaclePosses[nextOverwrite].X = xValue;
            obstaclePosses[nextOverwrite].Y = waterHeight;
            obstaclePosses[nextOverwrite].Z = initialZvalue;
            obstacleDirections[nextOverwrite] = direction;
            obstacleDirections[nextOverwrite].Normalize();
            // Faces the fruit along its direction, giving a value from 0 to 2π. For example, (0,
            // 0, 100) gives atan(0) + π/2 ≈ 1.57, and (0, 0, -100) adds π to give about 4.71.
            obstacleRots[nextOverwrite] = (float)Math.Atan(direction.X / direction.Z) + (float)Math.PI/2;
            if (direction.Z < 0)
            {
                obstacleRots[nextOverwrite] += (float)(Math.PI);
            }
            // The spin direction comes from the integer part of the starting rotation. 1.57
            // truncates to 1, which is odd, so the fruit spins negative. 4.71 truncates to 4, so
            // it spins positive.
            if ((int)obstacleRots[nextOverwrite] %2 == 0)
            {
                spinPositive[nextOverwrite] = true;
            }
            else
            {
                spinPositive[nextOverwrite] = false;
            }
            
            // After slot 5 the ring wraps back to slot 0.
            nextOverwrite++;
            if (nextOverwrite == maxObstacles)
            {
                nextOverwrite = 0;
            }

        }

        public virtual void Update(float scrollSpeed, Vector3 surferPos, ref int surferState, GameTime gameTime)
        {
            for (int i = 0; i < maxObstacles; i++)
            {
                if (obstacleOn[i])
                {
                    // The fruit scrolls toward the surfer, then drifts along its own direction.
                    obstaclePosses[i].Z -= scrollSpeed;
                    obstaclePosses[i] += obstacleDirections[i] * obstacleSpeed;
                    if (spinPositive[i])
                    {
                        obstacleRots[i] += spinSpeed;
                    }
                    else
                    {
                        obstacleRots[i] += -spinSpeed;
                    }

                    // Collisions count only while surferState is 1. Setting it to 2 stops later
                    // fruit in the same loop from triggering again.
                    if (surferState == 1)
                    {
                        if ((surferPos - obstaclePosses[i]).LengthSquared() < colisionRadiusSquared)
                        {
                            surferState = 2;
                            surferHitobstacleSFX.Play();
                        }
                    }
                }
            }

        }

        

        /// <summary>
        /// transforms must have at least as many entries as the largest fruit model has bones,
        /// because each model copies its bone transforms into it.
        /// </summary>
        public void Draw(Matrix viewToUse, Matrix projectionMatrix, Matrix[] transforms)
        {
            for (int i = 0; i < maxObstacles; i++)
            {
                if (obstacleOn[i])
                {
                    // Slots 0 and 3 share model 0, slots 1 and 4 share model 1, and slots 2 and 5
                    // share model 2.
                    int j = i % 3;
                    obstacleModels[j].CopyAbsoluteBoneTransformsTo(transforms);
                    foreach (ModelMesh mesh in obstacleModels[j].Meshes)
                    {
                        foreach (BasicEffect effect in mesh.Effects)
                        {
                            // Applies the bone's transform first, then the fruit's Y rotation,
                            // then its position.
                            effect.World = transforms[mesh.ParentBone.Index] * 
                                Matrix.CreateRotationY(obstacleRots[i]) * Matrix.CreateTranslation(obstaclePosses[i]);
                            effect.View = viewToUse;
                            effect.Projection = projectionMatrix;
                        }
                        mesh.Draw();
                    }
 
                }
            }
        }



    }
}
