/*
 * Keeps a fixed pool of two pirate ships in parallel arrays indexed by slot. addShip fills the
 * slots round-robin, and Update scrolls each active ship toward the surfer and tests the surfer
 * against a hull outline made of a tapered prow, a straight middle and a tapered stern. Drawing is
 * split in two: DrawStandard draws the body and passengers, and DrawAlphaBlended draws the rigging
 * and sails. The constructor calls reset, which puts one ship in slot 0. setupAvatars must run
 * before passengers are updated or drawn, and the caller sets the public models and the hit sound
 * before Draw or a collision.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
namespace GameStateManagement
{
	class PirateShips
	{
        /// <summary>
        /// Size of every per-ship array; a third addShip reuses slot 0.
        /// </summary>
        public const int maxShips = 2;

        /// <summary>
        /// Slot the next addShip writes, wrapping back to 0 after maxShips.
        /// </summary>
        int nextOverwrite = 0;

        /// <summary>
        /// Ends up true only when every passenger avatar was created, because the catch in
        /// setupAvatars sets it false.
        /// </summary>
        bool avatarsOn = false;

        Vector3[] boatPosses = new Vector3[maxShips];
        Vector3[] boatDirections = new Vector3[maxShips];
        float[] boatRots = new float[maxShips];
        bool[] boatOn = new bool[maxShips];

        Avatar[] passengers1 = new Avatar[maxShips];
        Vector3 AvatarOffset1 = new Vector3(0, 17, 0);
        Avatar[] passengers2 = new Avatar[maxShips];
        Vector3 AvatarOffset2 = new Vector3(0, 12, 0);

        public Model pirateShipBodyModel;
        public Model pirateShipSailsModel;
        public Model pirateShipRiggingModel;

        public SoundEffect surferHitShipSFX;

        /// <summary>
        /// Z where added ships spawn; Update then lowers Z by scrollSpeed each frame.
        /// </summary>
        public float initialZvalue = 250;

        float waterHeight = -300;

        Random random = new Random();

        /// <summary>
        /// Hull outline in boat-local space, with X along the length: the prow tip is at X 50, the
        /// stern tip at X -52, and the middle section between X -12 and 12 has a half-width of 13.
        /// </summary>
        Vector3 portVectProw = new Vector3(12, 0, 13);
        Vector3 rightAngleVectProw = new Vector3(12, 0, 0);
        Vector3 prowVect = new Vector3(50, 0, 0);
        Vector3 portVectAft = new Vector3(-12, 0, 13);
        Vector3 rightAngleVectAft = new Vector3(-12, 0, 0);
        Vector3 aftVect = new Vector3(-52, 0, 0);
        Vector3 hypotenuseProw;
        Vector3 hypotenuseAft;

        public PirateShips(float waterLevel, Game game, ContentManager content)
        {
            reset();
        }
        public void reset()
        {
            // Every slot except 0 is switched off, so only the ship placed below is active after a
            // reset.
            for (int i = 1; i < maxShips; i++) boatOn[i] = false;
            
            boatOn[0] = true;
            boatPosses[0] = new Vector3(20, -300, -50);
            Vector3 tempV = new Vector3(100, 0, 50);
            boatDirections[0] = tempV; boatDirections[0].Normalize();
            // The heading is atan(X / Z) plus a quarter turn: for (100, 0, 50) that is atan(2) ≈
            // 1.107 plus 1.571 ≈ 2.678 rad. Z is positive here, so the half-turn branch does not
            // apply.
            boatRots[0] = (float)Math.Atan(tempV.X / tempV.Z) + MathHelper.PiOver2;
            if (tempV.Z < 0)
                boatRots[nextOverwrite] += MathHelper.Pi;

            // The slanted hull sides run from each side corner to the tip: (50,0,0) - (12,0,13) =
            // (38,0,-13) at the prow, and (-52,0,0) - (-12,0,13) = (-40,0,-13) at the stern.
            hypotenuseProw = prowVect - portVectProw;
            hypotenuseAft = aftVect - portVectAft;
        }
        public void setupAvatars()
        {
            try
            {
                for (int i = 0; i < maxShips; i++)
                {
                    passengers1[i] = new Avatar(AvatarDescription.CreateRandom());
                    AvatarGenderNeutralAnimationPreset preset = AvatarGenderNeutralAnimationPreset.Celebrate;
                    // random.Next(0, 19) returns 0 to 18, so each passenger's preset is offset
                    // that many values from Celebrate.
                    preset += random.Next(0, 19);

                    passengers1[i].StartAnimation(preset, true);
                    passengers2[i] = new Avatar(AvatarDescription.CreateRandom());
                    preset = AvatarGenderNeutralAnimationPreset.Celebrate;
                    preset += random.Next(0, 19);
                    passengers2[i].StartAnimation(preset, true);

                    avatarsOn = true;
                }
            }
            catch {
                // If creating any avatar fails, passengers stay off, and Update and the draw
                // methods skip them.
                avatarsOn = false;
            }
        }

        public void addShip(float xValue, Vector3 direction)
        {
            boatOn[nextOverwrite] = true;
            boatPosses[nextOverwrite].X = xValue;
            boatPosses[nextOverwrite].Y = waterHeight;
            boatPosses[nextOverwrite].Z = initialZvalue;
            boatDirections[nextOverwrite] = direction;
            boatDirections[nextOverwrite].Normalize();

            // Heading is found the same way as in reset: direction (0, 0, 1) gives π/2, and (0, 0,
            // -1) gives π/2 plus the half turn, 3π/2. A zero Z makes the float division infinite,
            // and atan of that is ±π/2.
            boatRots[nextOverwrite] = (float)Math.Atan(direction.X / direction.Z) + MathHelper.PiOver2;
            if (direction.Z < 0)
                boatRots[nextOverwrite] += MathHelper.Pi;

            nextOverwrite++;
            if (nextOverwrite == maxShips)
                nextOverwrite = 0;
        }

        public void Update(float scrollSpeed, Vector3 surferPos, ref int surferState, GameTime gameTime)
        {
            for (int i = 0; i < maxShips; i++)
                if (boatOn[i])
                {
                    // Active ships only move here; none is switched off when it passes the surfer.
                    boatPosses[i].Z -= scrollSpeed;
                    if (avatarsOn)
                    {
                        passengers1[i].Update(gameTime);
                        passengers2[i].Update(gameTime);
                    }
                    
                    // Collision is checked only while surferState is 1, and a hit sets it to 2, so
                    // one ship can register a hit at most once per frame.
                    if (surferState == 1)
                    {
                        // Rotating the offset by the negative heading lines it up with the
                        // boat-local outline vectors.
                        Vector3 surferFromBoat = Vector3.Transform(boatPosses[i] - surferPos, Matrix.CreateRotationY(-boatRots[i]));
                        // A cheap bounding test within 52 units and inside the X range of the hull
                        // comes before the section-by-section test.
                        if (surferFromBoat.Length() < 52 && surferFromBoat.X < 52 && surferFromBoat.X > -50)
                        {
                            // In the prow section, half-width shrinks linearly toward the tip. At
                            // X 31 the factor is (50 - 31) / (50 - 12) = 0.5, so the point is
                            // (50,0,0) - (38,0,-13) * 0.5 = (31,0,6.5), and a hit needs |Z| below
                            // 6.5.
                            if (surferFromBoat.X > 12)
                            {
                                float tempZ = (surferFromBoat.Z > 0) ? surferFromBoat.Z : -surferFromBoat.Z;
                                Vector3 testingNearestPoint =
                                    prowVect - hypotenuseProw *
                                    ((prowVect.X - surferFromBoat.X) /
                                    (prowVect.X - portVectProw.X));
                                if (testingNearestPoint.Z > tempZ)
                                    hit(ref surferState);
                            }
                            else if (surferFromBoat.X > -12)
                            {
                                // The middle section is a straight box of half-width 13, compared
                                // as Z² < 169 to avoid an absolute value.
                                if ((surferFromBoat.Z * surferFromBoat.Z < 169))
                                    hit(ref surferState);
                            }
                            else
                            {
                                // The stern tapers the same way: at X -32 the factor is (-52 + 32)
                                // / (-52 + 12) = 0.5, giving (-32,0,6.5).
                                float tempZ = (surferFromBoat.Z > 0) ? surferFromBoat.Z : -surferFromBoat.Z;
                                Vector3 testingNearestPoint =
                                    aftVect - hypotenuseAft *
                                    ((aftVect.X - surferFromBoat.X) /
                                    (aftVect.X - portVectAft.X));
                                if (testingNearestPoint.Z > tempZ)
                                    hit(ref surferState);
                            }
                        }
                    }
                }
        }
        /// <summary>
        /// surferHitShipSFX must be set before any hit, or Play is called on null.
        /// </summary>
        private void hit(ref int surferState) { surferState = 2; surferHitShipSFX.Play(); }

        public void DrawStandard(Matrix viewToUse, Matrix projectionMatrix, Matrix[] transforms)
        {

            //boat bodies
            for (int j = 0; j < maxShips; j++)
                if (boatOn[j])
                {
                    if (avatarsOn)
                    {
                        try
                        {
                            // Passengers sit along the ship's direction, one 40 units back and
                            // raised 17, the other 22 ahead and raised 12. Failures while drawing
                            // them are caught, so the hull still draws.
                            passengers1[j].Position = boatPosses[j] - 40 * boatDirections[j] + AvatarOffset1;
                            passengers1[j].Draw(viewToUse, projectionMatrix, 0, 0);

                            passengers2[j].Position = boatPosses[j] + 22 * boatDirections[j] + AvatarOffset2;
                            passengers2[j].Draw(viewToUse, projectionMatrix, 0, 0);
                        }
                        catch { }
                    }

                    // transforms must have at least one entry per bone of each model drawn.
                    pirateShipBodyModel.CopyAbsoluteBoneTransformsTo(transforms);

                    foreach (ModelMesh mesh in pirateShipBodyModel.Meshes)
                    {
                        foreach (BasicEffect effect in mesh.Effects)
                        {
                            // Bone, then rotation, then translation: the ship is turned about its
                            // own origin before being moved to its position.
                            effect.World = transforms[mesh.ParentBone.Index] *
                                Matrix.CreateRotationY(boatRots[j]) * Matrix.CreateTranslation(boatPosses[j]);
                            effect.View = viewToUse;
                            effect.Projection = projectionMatrix;
                        }
                        mesh.Draw();
                    }
                }
        }
        /// <summary>
        /// Draws rigging and then sails for each active ship, using the same per-ship world
        /// transform as the body, in a call separate from DrawStandard.
        /// </summary>
        public void DrawAlphaBlended(Matrix viewToUse, Matrix projectionMatrix, Matrix[] transforms)
        {
            //rigging and sails
            for (int j = 0; j < maxShips; j++)
                if (boatOn[j])
                {
                    pirateShipRiggingModel.CopyAbsoluteBoneTransformsTo(transforms);

                    foreach (ModelMesh mesh in pirateShipRiggingModel.Meshes)
                    {
                        foreach (BasicEffect effect in mesh.Effects)
                        {
                            effect.World = transforms[mesh.ParentBone.Index] *
                                Matrix.CreateRotationY(boatRots[j]) * Matrix.CreateTranslation(boatPosses[j]);
                            effect.View = viewToUse;
                            effect.Projection = projectionMatrix;
                        }
                        mesh.Draw();
                    }

                    pirateShipSailsModel.CopyAbsoluteBoneTransformsTo(transforms);

                    foreach (ModelMesh mesh in pirateShipSailsModel.Meshes)
                    {
                        foreach (BasicEffect effect in mesh.Effects)
                        {
                            effect.World = transforms[mesh.ParentBone.Index] *
                                Matrix.CreateRotationY(boatRots[j]) * Matrix.CreateTranslation(boatPosses[j]);
                            effect.View = viewToUse;
                            effect.Projection = projectionMatrix;
                        }
                        mesh.Draw();
                    }
                }
        }
    }
}
