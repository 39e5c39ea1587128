/*
 * Tracks up to five submarine slots in a ring. reset always starts with slot 0 active and heading
 * along +Z, and collision follows the hull outline rather than circles. Update rotates the
 * boat-minus-surfer offset into the boat's own frame and tests it against a shape that is 6 units
 * wide either side of the centreline from x -27 to 27. The shape tapers to a point at x 30 on one
 * end and x -37 on the other. Draw renders the body and, where a passenger exists, the avatar.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;

namespace GameStateManagement
{
    class YellowSubmarine
    {

        /// <summary>
        /// Because this starts at 0, the first addShip reuses slot 0 and replaces the starting
        /// submarine.
        /// </summary>
        private int nextOverwrite = 0;
        public const int maxShips = 5;

        public Model pirateShipBodyModel;
        public SoundEffect surferHitShipSFX;

        private Vector3[] boatPosses = new Vector3[maxShips];
        private Vector3[] boatDirections = new Vector3[maxShips];

        /// <summary>
        /// These are the edges of the tapered ends, from each hull corner to its tip. reset
        /// computes them from the vectors below as (3, 0, -6) for the prow and (-10, 0, -6) for the
        /// aft.
        /// </summary>
        private Vector3 hypotenuseProw;
        private Vector3 hypotenuseAft;

        private float[] boatRots = new float[maxShips];
        private Boolean[] boatOn = new Boolean[maxShips];
        private Avatar[] passengers = new Avatar[maxShips];

        public Vector3 AvatarOffset1 = new Vector3(0, 10, 0);

        private float initialZvalue = 200.0f;
        private float waterHeight = -300.0f;



        private Random random = new Random();


        /// <summary>
        /// Hull outline in the boat's frame: a corner at x 27 or -27 with half-width 6, the same x
        /// on the centreline, and a tip at x 30 or -37.
        /// </summary>
        private Vector3 portVectProw = new Vector3(27, 0, 6);
        private Vector3 rightAngleVectProw = new Vector3(27, 0, 0);
        private Vector3 prowVect = new Vector3(30, 0, 0);

        private Vector3 portVectAft = new Vector3(-27, 0, 6);
        private Vector3 rightAngleVectAft = new Vector3(-27, 0, 0);
        private Vector3 aftVect = new Vector3(-37, 0, 0);


        public YellowSubmarine(float waterLevel, Game game, ContentManager content)
        {

            reset();

        }//constructor

        public void reset()
        {


            // Slots 1 to 4 are cleared, and slot 0 is always re-enabled below.
            for (int i = 1; i < maxShips; i++)
            {
                boatOn[i] = false;
            }
            boatOn[0] = true;


            // Slot 0 is placed at x 20, z -50, heading straight along +Z, so its rotation works
            // out to pi/2.
            boatPosses[0] = new Vector3(20, waterHeight, -50);

            Vector3 tempvect = new Vector3(0, 0, 50);

            boatDirections[0] = tempvect;
            boatDirections[0].Normalize();


            boatRots[0] = (float)Math.Atan(tempvect.X / tempvect.Z) + MathHelper.PiOver2;
            if (tempvect.Z < 0) { boatRots[nextOverwrite] += MathHelper.Pi; }



            hypotenuseProw = prowVect - portVectProw;
            hypotenuseAft = aftVect - portVectAft;

        }//reset

        public void setupAvatars()
        {
            try
            {
                for (int i = 0; i < maxShips; i++)
                {
                    passengers[i] = new Avatar(AvatarDescription.CreateRandom());
                    AvatarGenderNeutralAnimationPreset AGNAP = AvatarGenderNeutralAnimationPreset.Celebrate;
                    AGNAP += random.Next(0, 19);
                    passengers[i].StartAnimation(AGNAP, true);
                }
            }
            catch { }
        }//setupAvatars

        public void addShip(float xValue, Vector3 direction)
        {
            boatOn[nextOverwrite] = true;

            boatPosses[nextOverwrite].X = xValue;
            boatPosses[nextOverwrite].Y = waterHeight;
            boatPosses[nextOverwrite].Z = initialZvalue;

            boatDirections[nextOverwrite] = direction;
            boatDirections[nextOverwrite].Normalize();

            boatRots[nextOverwrite] = (float)Math.Atan(direction.X / direction.Z) + MathHelper.PiOver2;

            if (direction.Z < 0) { boatRots[nextOverwrite] += MathHelper.Pi; }




            nextOverwrite++;
            if (nextOverwrite == maxShips) { nextOverwrite = 0; }

        }//addShip

        /// <summary>
        /// Moves the submarines and checks them for collisions with the surfer.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public void Update(float scrollSpeed, Vector3 surferPos, ref int surferState, GameTime gameTime)
        {
            for (int i = 0; i < maxShips; i++)
            {
                if (boatOn[i])
                {

                    boatPosses[i].Z -= scrollSpeed;
                    boatPosses[i] += boatDirections[i] * 0.3F;
                    if (passengers[i] != null) { passengers[i].Update(gameTime); }

                    if (surferState == 1)
                    {


                        // Rotating by minus the yaw undoes the model's rotation, so X runs along
                        // the hull and Z runs across it.
                        Vector3 vectToBoat = Vector3.Transform(boatPosses[i] - surferPos, Matrix.CreateRotationY(-boatRots[i]));
                        // Cheap bounds are checked first: the offset must be within 52 units
                        // overall and between -50 and 52 along the hull.
                        if (vectToBoat.Length() < 52 && vectToBoat.X < 52 && vectToBoat.X > -50)
                        {

                            if (vectToBoat.X > portVectProw.X)
                            {

                                float absZ = (vectToBoat.Z > 0) ? vectToBoat.Z : -vectToBoat.Z;

                                // Linear interpolation along the prow edge gives the half-width at
                                // this X. At X 28.5 the factor is 0.5, the point is (28.5, 0, 3),
                                // and a hit needs |Z| below 3.
                                Vector3 portHypotenPoint = prowVect - hypotenuseProw * ((prowVect.X - vectToBoat.X) / (prowVect.X - portVectProw.X));

                                if (portHypotenPoint.Z > absZ) { hit(ref surferState); }

                            }
                            else if (vectToBoat.X > portVectAft.X)
                            {

                                // The midsection has a constant half-width of 6, and both sides
                                // are compared squared so no absolute value is needed.
                                if ((vectToBoat.Z * vectToBoat.Z) < (portVectProw.Z * portVectProw.Z))
                                { hit(ref surferState); }
                            }
                            else
                            {
                                float absZ = (vectToBoat.Z > 0) ? vectToBoat.Z : -vectToBoat.Z;
                                // The same interpolation runs on the aft edge. At X -32 the factor
                                // is (-37 + 32)/(-10) = 0.5, which gives a half-width of 3.
                                Vector3 portHypotenPoint = aftVect - hypotenuseAft * ((aftVect.X - vectToBoat.X) / (aftVect.X - portVectAft.X));

                                if (portHypotenPoint.Z > absZ) { hit(ref surferState); }

                            }

                        }//if close









                    }//if not stright

                }//if boat on

            }//for

        }//update

        /// <summary>
        /// All three hull zones share this: it marks the surfer as hit (state 2) and plays the
        /// impact sound.
        /// </summary>
        private void hit(ref int surferState)
        {
            surferState = 2;
            surferHitShipSFX.Play();

        }//colizionOccured

        /// Draws the submarines and their passengers
        public void Draw(Matrix viewToUse, Matrix projectionMatrix, Matrix[] transforms)
        {

            for (int i = 0; i < maxShips; i++)
            {
                if (boatOn[i])
                {

                    pirateShipBodyModel.CopyAbsoluteBoneTransformsTo(transforms);

                    foreach (ModelMesh mesh in pirateShipBodyModel.Meshes)
                    {
                        foreach (BasicEffect be in mesh.Effects)
                        {
                            be.World = transforms[mesh.ParentBone.Index] * Matrix.CreateRotationY(boatRots[i])  * Matrix.CreateTranslation(boatPosses[i]);
                            be.View = viewToUse;
                            be.Projection = projectionMatrix;
                        }
                        mesh.Draw();
                    }//for each mesh

                    // The try covers slots whose passenger was never created. Without it, a null
                    // passenger would throw and stop the drawing of later submarines.
                    try
                    {
                        // The passenger sits 3 units behind the centre along the heading and 10
                        // units up, and turns with the hull.
                        passengers[i].Position = boatPosses[i] - 3 * boatDirections[i] + AvatarOffset1;
                        passengers[i].Draw(viewToUse, projectionMatrix, 0, boatRots[i]);
                    }
                    catch { }
                }//if boat on
            }

        }//draw




    }//class
}//namespace
