/*
 * Sets up and runs the fifth level. levelSpecificLoad loads terrain, scenery and three obstacle
 * groups (tugboats, battleships and mines), and the per-frame overrides pass scroll speed and
 * surfer position to each group's Update and Draw. Spawns come from a level-info texture that is
 * read one pixel row at a time as the level scrolls, and each pixel's colour chooses what to add
 * at an x position. When every row is used, a finish line scrolls in and ends the level by setting
 * gameState to 100.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace GameStateManagement
{
    class GamePlayLevel_ArmyLevel : GameplayScreenParent
    {
        private Random DELETEMERANDOM = new Random();

        PirateShips battleships;
        CircularObstacles mines;
        TugBoats tugBoats;

        /// <summary>
        /// The base restart runs first, and then each obstacle group clears its active slots.
        /// </summary>
        public override void restartLevel()
        {
            base.restartLevel();
            battleships.reset();
            mines.reset();
            tugBoats.reset();

        }//restartLevel

        public override void UnloadContent()
        {
            // The tugboats put one particle system per boat into the game's components. Those
            // systems have to come out before the base unload, or they stay in the component list
            // after the level is gone.
            tugBoats.removeWakes(ScreenManager.Game);
            base.UnloadContent();
        }

        public override bool levelSpecificLoad()
        {

            levelNumber = 5;

            LevelInfo = content.Load<Texture2D>("LevelInfo//armyLevel");
            // Each texture row is one spawn line, so the texture height is the number of lines the
            // level holds.
            numLevelInfoLines = LevelInfo.Height;
            LevelInfoPixels = new Color[LevelInfo.Width * LevelInfo.Height];
            LevelInfo.GetData(LevelInfoPixels);

            terrain = content.Load<Model>("Terrain//tempGround");
            lightModel(terrain);

            beach = content.Load<Model>("Models//beach1");
            lightModel(beach);

            skyDome = content.Load<Model>("Terrain//stormDome");


            tugBoats = new TugBoats(waterHeight, ScreenManager.Game, content);
            tugBoats.tugBoatModel = content.Load<Model>("Models//armyTugBoat");
            lightModel(tugBoats.tugBoatModel);
            tugBoats.surferHitTugSFX = content.Load<SoundEffect>("Sounds//boydHit");
            tugBoats.setupAvatars();
            
            battleships = new PirateShips(waterHeight, ScreenManager.Game, content);
            battleships.pirateShipBodyModel = content.Load<Model>("Models//battleship");
            lightModel(battleships.pirateShipBodyModel);
            battleships.surferHitShipSFX = content.Load<SoundEffect>("Sounds//boydHit");
            battleships.initialZvalue = 200;

            mines = new CircularObstacles(waterHeight, ScreenManager.Game, content);
            mines.obstacleModel = content.Load<Model>("Models//mine");
            lightUnskinnedModel(mines.obstacleModel);
            mines.surferHitobstacleSFX = content.Load<SoundEffect>("Sounds//boydHit");
            mines.useAvatars = false;
            mines.obstacleSpeed = 0.1f;
            mines.spinSpeed = 0.01f;
            // 64 is a squared distance, so mines collide within 8 units.
            mines.colisionRadiusSquared = 64;



            return true;
        }//levelSpecificLoad

        public void lightUnskinnedModel(Model model)
        {
            
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    // This adds to the existing diffuse colour, so each call on the same model
                    // brightens it by a further 0.1 per channel.
                    effect.DiffuseColor += new Vector3(0.1f, 0.1f, 0.1f);
                    effect.SpecularPower = 2.0f;

                }

            }

        }//lightUnskinnedModel

        public override void LevelSpecificUpdate(GameTime gameTime)
        {
            tugBoats.Update(scrollSpeed, SurferPosition, ref surferState, gameTime);
            battleships.Update(scrollSpeed, SurferPosition, ref surferState, gameTime);
            mines.Update(scrollSpeed, SurferPosition, ref surferState, gameTime);
        }//levelSpecificUpdate

        public override void LevelSpecificDrawScene(Matrix viewToUse)
        {
            tugBoats.Draw(viewToUse, projectionMatrix, transforms);
            battleships.DrawStandard(viewToUse, projectionMatrix, transforms);
            mines.Draw(viewToUse, projectionMatrix, transforms);
        }//levelSpecficDrawScratch


        public override void updateLevelInfoReader()
        {
            if (levelInfoReaderLine < numLevelInfoLines)
            {
                // Scroll distance accumulates, and a row is read only once the total passes
                // levelInfoReaderReleaseMin. Subtracting at the end, rather than zeroing, keeps
                // the leftover so that rows stay evenly spaced.
                levelInfoReaderCounter += scrollSpeed;
                if (levelInfoReaderCounter > levelInfoReaderReleaseMin)
                {
                    for (int x = 0; x < LevelInfo.Width; x++)
                    {
                        int ndx = (numLevelInfoLines - levelInfoReaderLine - 1) * LevelInfo.Width + x;
                        if (!LevelInfoPixels[ndx].Equals(Color.White))
                        {
                            // Maps the pixel column to world x, from 100 down toward -100. With a
                            // 64-wide texture, x=0 gives 100, x=16 gives 50 and x=32 gives 0.
                            float xValue = 200f * -x / LevelInfo.Width + 100f;
                            // The colour tests are independent, so one pixel can trigger several
                            // spawns. Full red with green 0 adds a red one, and any other full-red
                            // pixel adds a yellow one.
                            if (LevelInfoPixels[ndx].R == 255)
                            {
                                if (LevelInfoPixels[ndx].G == 0)
                                {
                                    boyds.addRed(xValue);
                                }
                                else
                                {
                                    boyds.addYellow(xValue);
                                }
                            }
                            if (LevelInfoPixels[ndx].Equals(Color.Black))
                            {
                                coins.addCoin(xValue);
                            }
                            if (LevelInfoPixels[ndx].G == 99)
                            {
                                // Green values of 99, 149 and 199 pick the obstacle type, and red
                                // and blue set its heading as (100 - R, 0, 100 - B). For example,
                                // R=100 and B=0 give (0, 0, 100), which points straight along +Z.
                                tugBoats.addBoat(xValue, new Vector3(100 - LevelInfoPixels[ndx].R, 0, 100 - LevelInfoPixels[ndx].B));

                            }//if

                            if (LevelInfoPixels[ndx].G == 149)
                            {
                                battleships.addShip(xValue, new Vector3(100 - LevelInfoPixels[ndx].R, 0, 100 - LevelInfoPixels[ndx].B));

                            }//if

                            if (LevelInfoPixels[ndx].G == 199)
                            {
                                mines.addObstacle(xValue, new Vector3(100 - LevelInfoPixels[ndx].R, 0, 100 - LevelInfoPixels[ndx].B));

                            }//if


                        }
                    }
                    levelInfoReaderLine++;
                    levelInfoReaderCounter -= levelInfoReaderReleaseMin;
                }
            }
            else
            {
                // The first pass after the last row places the finish line at Z 200, and later
                // passes scroll it in.
                if (levelInfoReaderEOF == false)
                {
                    levelInfoReaderEOF = true;
                    finishLinePos.Z = 200;
                }
                else
                {
                    finishLinePos.Z -= scrollSpeed;
                }

                if (finishLinePos.Z < 0)
                {
                    // Once the finish line passes Z 0, the level ends by setting gameState to 100
                    // with a fresh counter.
                    gameState = 100;
                    gameStateCounter = 0;
                }
            }
        }//updateLevelInfoReader







    }//class
}//namespace
