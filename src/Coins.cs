/*
 * Keeps a fixed ring of 50 coin slots in parallel arrays for position, spin angle and state. Level
 * code fills the slots with addCoin, Update advances them each frame and Draw renders them. The
 * state value drives everything: 0 is a live coin scrolling toward the player, 1 to 29 is a coin
 * being pulled into the surfer after pickup, and 30 is an empty slot that Update and Draw skip.
 * The model and sound fields must be assigned before Update or Draw runs.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;


namespace GameStateManagement
{
    public class Coins
    {
        public Model coinModel;
        public SoundEffect coinCollectSFX;

        private const int coinsToStore = 50;

        /// <summary>
        /// This is the slot addCoin writes next. It wraps to 0 after the last slot, so a 51st coin
        /// replaces the oldest slot even if that coin is still live.
        /// </summary>
        int nextOverwrite = 0;
        public int coinsCollected = 0;


        public Vector3[] coinPosses = new Vector3[coinsToStore];
        public float[] coinRots = new float[coinsToStore];
        public int[] coinState = new int[coinsToStore];

        float initialZvalue = 200.0f;
        float waterHeight = -300.0f;
        float coinSpinSpeed = 0.1F;

        public int pointsPerCoin = 10;
        /// <summary>
        /// This is compared against a squared distance, so the pickup radius is about 7.07 units.
        /// </summary>
        float colectRadiusSquared = 50.0F;

        Random random = new Random();

        public Coins(float waterLevel)
        {
            waterHeight = waterLevel;
            reset();

        }//constructor

        public void lightCoin()
        {
            foreach (ModelMesh mesh in coinModel.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.SpecularColor = new Vector3(1.0f, 1.0f, 1.0f);
                    effect.SpecularPower = 16;
                    effect.DiffuseColor = new Vector3(0.9f, 0.9f, 0.8f);

                }

            }

        }//lightUnskinnedModel

        public void reset()
        {
            coinPosses = new Vector3[coinsToStore];
            coinsCollected = 0;
            // Marks every slot with 30, the empty state, so nothing draws until addCoin runs.
            for (int i = 0; i < coinsToStore; i++) { coinState[i] = 30; }

        }//reset

        public void addCoin(float xValue)
        {
            coinState[nextOverwrite] = 0;
            // random.Next(314) gives 0 to 313, so the starting angle falls between 0 and 6.26
            // radians, just under a full turn.
            coinRots[nextOverwrite] = random.Next(314) / 50.0f;

            coinPosses[nextOverwrite].X = xValue;
            coinPosses[nextOverwrite].Y = waterHeight;
            coinPosses[nextOverwrite].Z = initialZvalue;

            nextOverwrite++;
            if (nextOverwrite == coinsToStore) { nextOverwrite = 0; } ;
        }//addShip


        /// <summary>
        /// Moves the coins, collects the ones the surfer touches and returns how many were collected.
        /// </summary>
        public int Update(float scrollSpeed, Vector3 surferPos, ref int surferState, int multiplier)
        {
            int points = 0;
            for (int i = 0; i < coinsToStore; i++)
            {
                if (coinState[i] == 0)
                {



                    // Pickup only moves the state to 1, and the coin still scrolls and spins for
                    // the rest of this frame.
                    if ((surferPos - coinPosses[i]).LengthSquared() < colectRadiusSquared)
                    { coinState[i] = 1; }

                    coinPosses[i].Z -= scrollSpeed;
                    coinRots[i] += coinSpinSpeed;

                    if (coinRots[i] > MathHelper.TwoPi) { coinRots[i] -= MathHelper.TwoPi; }


                }
                else if (coinState[i] < 30)
                {
                    // Each frame the coin closes state/30 of its remaining gap to the surfer. At
                    // state 1 it moves 1/30 of the gap and at state 15 half of it, so the pull
                    // speeds up until the slot empties at 30.
                    coinPosses[i] += (surferPos - coinPosses[i]) * (coinState[i] / 30.0f);
 

                    // Counting happens once, when the pull reaches state 5, so each coin scores
                    // and plays its sound a single time. The return value counts coins, not
                    // pointsPerCoin.
                    if (coinState[i] == 5)
                    {
                        coinsCollected++;
                        coinCollectSFX.Play();
                        points++;
                    }

                    coinState[i]++;
                }
            }//for each coin

            return points;

        }//update

        /// Draws the coins
        public void Draw(Matrix viewToUse, Matrix projectionMatrix, Matrix[] transforms)
        {
            for (int i = 0; i < coinsToStore; i++)
            {

                if (coinState[i] < 30)
                {
                    coinModel.CopyAbsoluteBoneTransformsTo(transforms);
                    foreach (ModelMesh mesh in coinModel.Meshes)
                    {
                        foreach (BasicEffect be in mesh.Effects)
                        {
                            be.World = transforms[mesh.ParentBone.Index] * Matrix.CreateRotationY(coinRots[i]) * Matrix.CreateTranslation(coinPosses[i]);
                            be.View = viewToUse;
                            be.Projection = projectionMatrix;
                        }
                        mesh.Draw();
                    }//for each mesh

                }
            }//for each coin


        }//draw




    }//class
}
