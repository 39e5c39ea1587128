/*
 * Runs one gameplay level whose spawns come from an image read one pixel row at a time as the
 * level scrolls, adding boyds, coins, icebergs and tug boats at positions taken from each pixel's
 * column and colour. After the last row, a finish line is placed ahead, moved toward the player,
 * and ends the level once it passes zero. levelSpecificLoad must run first, because it creates the
 * iceberg and tug boat managers that restart, update, draw and unload all call.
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
    class GamePlayScreenLevel_IceWithThat : GameplayScreenParent
	{
        Random DELETEMERANDOM = new Random();

        /// <summary>
        /// Both managers are created in levelSpecificLoad and stay null until it runs.
        /// </summary>
        Icebergs icebergs;
        TugBoats tugBoats;

        public override void restartLevel()
        {
            base.restartLevel();
            // Obstacles are reset after the base restart so a replay starts without those from the
            // previous run.
            icebergs.reset(); tugBoats.reset();
        }

        public override void UnloadContent()
        {
            // Tug boat wakes are removed from the Game before the base unload runs.
            tugBoats.removeWakes(ScreenManager.Game);
            base.UnloadContent();
        }
        
        public override bool levelSpecificLoad()
        {
            levelNumber = 2;
            
            // load Level info
            LevelInfo = content.Load<Texture2D>("LevelInfo//iceWithThat");
            // Each pixel row of the image is one spawn line, so the image height is the number of
            // lines to read.
            numLevelInfoLines = LevelInfo.Height;
            LevelInfoPixels = new Color[LevelInfo.Width * LevelInfo.Height];
            // Copies the pixels once into a flat row-major array, so pixel (column c, row r) is at
            // r * Width + c.
            LevelInfo.GetData(LevelInfoPixels);
            terrain = content.Load<Model>("Terrain//tempGround");
            lightModel(terrain);
            beach = content.Load<Model>("Models//beach1");
            lightModel(beach);


            skyDome = content.Load<Model>("Terrain//iceSkyDome");

            icebergs = new Icebergs(waterHeight, ScreenManager.Game, content);
            icebergs.icebergModel = content.Load<Model>("Models//iceberg1");
            lightModel(icebergs.icebergModel);
            icebergs.surferHitIcebergSFX = content.Load<SoundEffect>("Sounds//boydHit");

            tugBoats = new TugBoats(waterHeight, ScreenManager.Game, content);
            tugBoats.tugBoatModel = content.Load<Model>("Models//smallTugBoat");
            lightModel(tugBoats.tugBoatModel);
            tugBoats.surferHitTugSFX = content.Load<SoundEffect>("Sounds//boydHit");


            tugBoats.setupAvatars();

            return true;
        }
        public override void LevelSpecificUpdate(GameTime gameTime)
        {
            icebergs.Update(scrollSpeed, SurferPosition,ref surferState, gameTime);
            tugBoats.Update(scrollSpeed, SurferPosition, ref surferState, gameTime);
        }

        public override void updateLevelInfoReader()
        {
            if (levelInfoReaderLine < numLevelInfoLines)//stuff to read, still
            {
                //scroll speed so no extra crap left at end of level
                levelInfoReaderCounter += scrollSpeed;
                
                // The counter gains scrollSpeed each call, and a row is read once it exceeds
                // levelInfoReaderReleaseMin. Subtracting the minimum afterwards keeps the
                // remainder, and at most one row is read per call.
                if (levelInfoReaderCounter > levelInfoReaderReleaseMin)
                {
                    //run through line and check what the colour is
                    for (int i = 0; i < LevelInfo.Width; i++)
                    {
                        int index = ((numLevelInfoLines - levelInfoReaderLine -1 )
                            * LevelInfo.Width) + i;
                        // White means nothing to spawn. The colour tests below are separate ifs,
                        // so one pixel can match more than one of them. The x value maps column 0
                        // to 100 and falls toward -100 at the right edge: with width 20, column 5
                        // gives -200 * 5 / 20 + 100 = 50.
                        if (LevelInfoPixels[index] != Color.White)
                        {
                            //get x value
                            float xAddValue = -200f * i / LevelInfo.Width + 100;
                            //if red, norm
                            if (LevelInfoPixels[index].R == 255)
                            {
                                //if red, norm..
                                if (LevelInfoPixels[index].G == 0)
                                    boyds.addRed(xAddValue);
                                else
                                    boyds.addYellow(xAddValue);
                            }
                            //if black, point
                            if (LevelInfoPixels[index] == Color.Black)
                            {
                                coins.addCoin(xAddValue);
                            }
                            // A green channel of 101 marks an iceberg, with its direction taken
                            // from red and blue as 100 minus each: R 100 and B 0 give (0, 0, 100).
                            if (LevelInfoPixels[index].G == 101)
                            {
                                icebergs.addIceberg(xAddValue, new Vector3(100 - LevelInfoPixels[index].R, 0, 100 - LevelInfoPixels[index].B));
                            }
                            // A green channel of 201 marks a tug boat, with its direction built
                            // from red and blue the same way as for icebergs.
                            if (LevelInfoPixels[index].G == 201)
                            {
                                tugBoats.addBoat(xAddValue, new Vector3(100 - LevelInfoPixels[index].R, 0, 100 - LevelInfoPixels[index].B));
                            }

                        }
                    }
                    levelInfoReaderLine++;
                    levelInfoReaderCounter -= levelInfoReaderReleaseMin;
                }
            }
            else //no more stuff to read in
            {
                // On the first call after the last row, the finish line is placed at Z 200. Later
                // calls move it by scrollSpeed, and once it drops below 0, gameState is set to 100
                // and its counter restarted.
                if (levelInfoReaderEOF == false) //just finished, start finish line
                {
                    levelInfoReaderEOF = true;
                    finishLinePos.Z = 200;
                }
                else
                {
                    //move finish line
                    finishLinePos.Z -= scrollSpeed;

                    //end
                    if (finishLinePos.Z < 0)
                    {
                        gameState = 100;
                        gameStateCounter = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Obstacles are drawn with whichever view matrix the caller passes in.
        /// </summary>
        public override void LevelSpecificDrawScene(Matrix viewToUse)
        {
            icebergs.Draw(viewToUse, projectionMatrix, transforms);
            tugBoats.Draw(viewToUse, projectionMatrix, transforms);
        }

        /// <summary>
        /// Used here for the terrain, beach, iceberg and tug boat models. Every mesh effect is cast
        /// to BasicEffect, so a mesh with any other effect type throws InvalidCastException in the
        /// foreach.
        /// </summary>
        public override void lightModel(Model model)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.DiffuseColor = new Vector3(.98f, .98f, 1);
                    effect.SpecularPower = 16;
                }
            }
        }
	}
}
