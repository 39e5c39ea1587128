/*
 * Defines a level that adds banana ships and fruit obstacles to the shared gameplay screen. It
 * loads their assets and passes each frame's update and draw calls to both. The layout comes from
 * a texture. Each pixel row is one spawn line, and rows are released bottom to top as scroll
 * distance builds up. A non-white pixel's colour decides what spawns, at an x taken from its
 * column. After the last row, a finish line starts at Z 200 and moves in by the scroll speed. When
 * it drops below zero, gameState becomes 100.
 */
using System;
using System.Timers;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using SkinnedModel;

namespace GameStateManagement
{
    class GamePlayLevel_FruitLevel : GameplayScreenParent
    {
        YellowSubmarine bananas;
        VariousFruits fruits;

        /// <summary>
        /// Used only for fruit directions, whose X and Z come from Next(-100, 100) instead of from
        /// the pixel colour.
        /// </summary>
        Random DELETEMERANDOM = new Random();
                
        

        /// <summary>
        /// Restores the base level state, then clears all active ships and fruit so none carry over
        /// into the new run.
        /// </summary>
        public override void restartLevel()
        {
            base.restartLevel();
            bananas.reset();
            fruits.reset();
        }


        /// <summary>
        /// Copies the level texture into a flat pixel array once, so the reader can index rows
        /// directly. The texture height sets the number of spawn rows.
        /// </summary>
        public override bool levelSpecificLoad()
        {
            levelNumber = 6;

            LevelInfo = content.Load<Texture2D>("LevelInfo//fruitLevel");
            numLevelInfoLines = LevelInfo.Height;
            LevelInfoPixels = new Color[LevelInfo.Width * LevelInfo.Height];
            LevelInfo.GetData(LevelInfoPixels);

            terrain = content.Load<Model>("Terrain//tempGround");
            lightModel(terrain);
            beach = content.Load<Model>("Models//beach1");
            lightModel(beach);
            skyDome = content.Load<Model>("Terrain//blueSkyDome");
            
            // The banana ships use the YellowSubmarine type with a banana body model.
            // AvatarOffset1 is set only after setupAvatars has run.
            bananas = new YellowSubmarine(waterHeight, ScreenManager.Game, content);
            bananas.pirateShipBodyModel = content.Load<Model>("Models//banana");
            lightModel(bananas.pirateShipBodyModel);
            bananas.surferHitShipSFX = content.Load<SoundEffect>("Sounds//boydHit");
            bananas.setupAvatars();
            bananas.AvatarOffset1 = new Vector3(0, 4, 0);
            fruits = new VariousFruits(waterHeight, ScreenManager.Game, content);
            // All three model slots must be filled, because VariousFruits.Draw picks a model by
            // slot index modulo 3.
            fruits.obstacleModels[0] = content.Load<Model>("Models//apple");
            fruits.obstacleModels[1] = content.Load<Model>("Models//orrange");
            fruits.obstacleModels[2] = content.Load<Model>("Models//pear");
            lightModel(fruits.obstacleModels[0]);
            lightModel(fruits.obstacleModels[1]);
            lightModel(fruits.obstacleModels[2]);
            fruits.surferHitobstacleSFX = content.Load<SoundEffect>("Sounds//boydHit");


            return true;
        }

        
        public override void LevelSpecificUpdate(GameTime gameTime)
        {
            // Both take surferState by ref. A fruit hit changes it to 2 before the bananas are
            // updated in the same frame.
            fruits.Update(scrollSpeed, SurferPosition, ref surferState, gameTime);
            bananas.Update(scrollSpeed, SurferPosition, ref surferState, gameTime);
        }

        
        public override void LevelSpecificDrawScene(Matrix viewToUse)
        {
            bananas.Draw(viewToUse, projectionMatrix, transforms);
            fruits.Draw(viewToUse, projectionMatrix, transforms);
        }



        

        public override void updateLevelInfoReader()
        {


            if (levelInfoReaderLine < numLevelInfoLines)
            {
                // Scroll distance builds up until it passes levelInfoReaderReleaseMin, which
                // releases one row. The surplus carries over: with a minimum of 10, a counter at 9
                // plus a speed of 3 gives 12, releases a row and leaves 2.
                levelInfoReaderCounter += scrollSpeed;

                if (levelInfoReaderCounter > levelInfoReaderReleaseMin)
                {
                    for (int i = 0; i < LevelInfo.Width; i++)
                    {
                        int pixelIndex = (numLevelInfoLines - levelInfoReaderLine - 1) * LevelInfo.Width + i;

                        if (!LevelInfoPixels[pixelIndex].Equals(Color.White))
                        {
                            // Maps the column to x, from 100 at the left edge toward -100 at the
                            // right. With width 50, column 0 gives 100 and column 25 gives 0.
                            float x = -200f * i / LevelInfo.Width + 100;

                            // The colour tests are not exclusive. A pixel with R 255 and G 99, for
                            // example, adds a yellow boyd and also a banana ship.
                            if (LevelInfoPixels[pixelIndex].R == 255)
                            {
                                if (LevelInfoPixels[pixelIndex].G == 0)
                                {
                                    boyds.addRed(x);
                                }
                                else
                                {
                                    boyds.addYellow(x);
                                }
                            }
                            if (LevelInfoPixels[pixelIndex].Equals(Color.Black))
                            {
                                coins.addCoin(x);
                            }
                            // The direction is (100 - R, 0, 100 - B). For example, R 100 and B 0
                            // give (0, 0, 100).
                            if (LevelInfoPixels[pixelIndex].G == 99)
                            {
                                bananas.addShip(x, new Vector3(100 - LevelInfoPixels[pixelIndex].R, 0, 100 - LevelInfoPixels[pixelIndex].B));
                            }
                            if (LevelInfoPixels[pixelIndex].G == 199)
                            {
                                fruits.addObstacle(x, new Vector3(DELETEMERANDOM.Next(-100, 100), 0, DELETEMERANDOM.Next(-100, 100)));
                            }
                            
                        }

                        


                    }
                    levelInfoReaderLine += 1;
                    levelInfoReaderCounter -= levelInfoReaderReleaseMin;
                }
            }
            else
            {
                // On the first frame after the last row, the finish line is only placed at Z 200.
                // It starts moving on the next frame.
                if (!levelInfoReaderEOF)
                {
                    levelInfoReaderEOF = true;
                    finishLinePos.Z = 200;
                }
                else
                {
                    finishLinePos.Z -= scrollSpeed;

                    if (finishLinePos.Z < 0)
                    {
                        gameState = 100;
                        gameStateCounter = 0;
                    }

                }
            }
        }
    }
}
