/*
 * Manages up to five tugboats in a reusable ring of slots. Each slot has a position, unit heading,
 * yaw, active flag, its own smoke particle system and an optional avatar passenger. addBoat fills
 * the next slot; Update scrolls and steers active boats, emits smoke and tests the surfer for
 * hits; Draw renders hulls and passengers. The constructor adds the particle systems to the game's
 * components, and removeWakes must take them off before the owner goes away.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;

namespace GameStateManagement
{
    class TugBoats
    {

        /// <summary>
        /// This is the slot the next addBoat writes. After slot 4 it wraps to 0, so a sixth boat
        /// replaces the oldest one even if it is still on screen.
        /// </summary>
        private int nextOverwrite = 0;
        public const int maxBoats = 5;

        public Model tugBoatModel;
        public SoundEffect surferHitTugSFX;

        private Vector3[] boatPosses = new Vector3[maxBoats];
        private Vector3[] boatDirections = new Vector3[maxBoats];
        private float[] boatRots = new float[maxBoats];
        private Boolean[] boatOn = new Boolean[maxBoats];


        private ParticleSystem[] wakeParticles = new ParticleSystem[maxBoats];


        private Avatar[] passengers = new Avatar[maxBoats];

        private Vector3 AvatarOffset = new Vector3(0, 3, 0);
        private Vector3 steamOffset = new Vector3(0, 15, 0);

        private Random random;



        private float initialZvalue = 200.0f;
        private float waterHeight = -300.0f;


        /// <summary>
        /// This is a squared value, so each collision circle has a radius of 10.
        /// </summary>
        private float colisionRadiusSquared = 100;


        public TugBoats(float waterLevel, Game game, ContentManager content)
        {
            waterHeight = waterLevel;
            random = new Random();


            for (int i = 0; i < maxBoats; i++)
            {
                boatOn[i] = false;

                // Wake systems are created for every slot up front, so addBoat never allocates.
                wakeParticles[i] = new GreenFlareParticleSystem(game, content, "greySmoke");
                game.Components.Add(wakeParticles[i]);

                


            }//for


        }//constructor

        public void removeWakes(Game game)
        {
            for (int i = 0; i < maxBoats; i++)
            {
                game.Components.Remove(wakeParticles[i]);
            }
        }//removeWakes

        public void reset()
        {
            for (int i = 0; i < maxBoats; i++)
            {
                boatOn[i] = false;
            }

        }//reset


        public void setupAvatars()
        {
            // If avatar creation throws, the empty catch leaves this slot and all later ones null.
            // Update and Draw check for null before using a passenger.
            try
            {
                for (int i = 0; i < maxBoats; i++)
                {
                    passengers[i] = new Avatar(AvatarDescription.CreateRandom());
                    AvatarGenderNeutralAnimationPreset AGNAP = AvatarGenderNeutralAnimationPreset.Celebrate;
                    // Offsets the preset by 0 to 18 steps from Celebrate, which gives each
                    // passenger a random looping animation.
                    AGNAP += random.Next(0, 19);
                    passengers[i].StartAnimation(AGNAP, true);
                }
            }
            catch { }

        }//setupAvatars

        public void addBoat(float xValue, Vector3 direction)
        {
            boatOn[nextOverwrite] = true;

            boatPosses[nextOverwrite].X = xValue;
            boatPosses[nextOverwrite].Y = waterHeight;
            boatPosses[nextOverwrite].Z = initialZvalue;

            boatDirections[nextOverwrite] = direction;
            // Only the stored copy is normalized. The raw direction feeds the angle below, which
            // depends only on the ratio X/Z.
            boatDirections[nextOverwrite].Normalize();


            // The yaw turns the model to face its heading: (0,0,1) gives pi/2 and (1,0,1) gives
            // pi/4 + pi/2. A negative Z adds pi, because Atan covers only half the circle. A Z of
            // 0 with a non-zero X divides to infinity, which Atan maps to plus or minus pi/2.
            boatRots[nextOverwrite] = (float)Math.Atan(direction.X / direction.Z) + MathHelper.PiOver2;
            if (direction.Z < 0) { boatRots[nextOverwrite] += MathHelper.Pi; }
            wakeParticles[nextOverwrite].settings.Gravity = new Vector3(0, 0, 0);
            



            nextOverwrite++;
            if (nextOverwrite == maxBoats) { nextOverwrite = 0; }
        }//addShip

        /// <summary>
        /// Moves the tugboats and checks them for collisions with the surfer.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public void Update(float scrollSpeed, Vector3 surferPos, ref int surferState, GameTime gameTime)
        {
            for (int i = 0; i < maxBoats; i++)
            {
                if (boatOn[i])
                {

                    boatPosses[i].Z -= scrollSpeed;

                    // Boats move 0.3 units per frame along their heading, on top of the shared
                    // scroll.
                    boatPosses[i] += boatDirections[i] * 0.3F;

                    // Smoke is emitted 15 units up and 2 units ahead of the boat, with no initial
                    // velocity.
                    wakeParticles[i].AddParticle(boatPosses[i] + steamOffset + boatDirections[i] * 2,  Vector3.Zero);


                    if (passengers[i] != null) { passengers[i].Update(gameTime); }


                    // Hits are tested only while surferState is 1. A hit sets it to 2, so later
                    // boats in the same loop skip their tests.
                    if (surferState == 1)
                    {

                        
                        Vector3 vectSurferToBoat = boatPosses[i] - surferPos;

                        if (vectSurferToBoat.LengthSquared() < colisionRadiusSquared)
                        {
                            surferState = 2;
                            surferHitTugSFX.Play();

                        }
                        else
                        {

                            // The hull is treated as three circles of radius 10: one at the centre
                            // and one 10 units ahead and behind along the heading. Any circle
                            // touching the surfer counts as a hit.
                            Vector3 surferToBoat = boatDirections[i];
                            surferToBoat.Normalize();
                            Vector3 tempSurfBoatvect1 = boatPosses[i] + surferToBoat * 10 - surferPos;

                            if (tempSurfBoatvect1.LengthSquared() < colisionRadiusSquared)
                            {
                                surferState = 2;
                                surferHitTugSFX.Play();


                            }
                            else
                            {

                                Vector3 tempSurfBoatvect2 = boatPosses[i] - surferToBoat * 10 - surferPos;

                                if (tempSurfBoatvect2.LengthSquared() < colisionRadiusSquared)
                                {
                                    surferState = 2;
                                    surferHitTugSFX.Play();

                                }


                            }//else




                        }//if
                            

                    }


                }//if boat on

            }//for
        }//update

        /// <summary>
        /// Draws the tugboats and their passengers
        /// </summary>
        public void Draw(Matrix viewToUse, Matrix projectionMatrix, Matrix[] transforms)
        {
            try
            {
            for(int i = 0; i < maxBoats; i++)
            {

                // The camera is set on every wake system, including those whose boat is inactive.
                wakeParticles[i].SetCamera(viewToUse, projectionMatrix);

                

                if (boatOn[i])
                {

                    tugBoatModel.CopyAbsoluteBoneTransformsTo(transforms);

                    foreach (ModelMesh mesh in tugBoatModel.Meshes)
                    {
                        foreach (BasicEffect be in mesh.Effects)
                        {
                            be.World = transforms[mesh.ParentBone.Index] * Matrix.CreateRotationY(boatRots[i]) * Matrix.CreateTranslation(boatPosses[i]);
                            be.View = viewToUse;
                            be.Projection = projectionMatrix;
                        }
                        mesh.Draw();
                    }//for each mesh



                    if (passengers[i] != null)
                    {
                        // The passenger stands 10 units behind the boat's centre along its heading
                        // and 3 units up.
                        passengers[i].Position = boatPosses[i] - 10 * boatDirections[i] + AvatarOffset;
                        passengers[i].Draw(viewToUse, projectionMatrix, 0, 0);
                    }

                }//if boat on
            }
            }catch{}

        }//draw




    }//class
}
