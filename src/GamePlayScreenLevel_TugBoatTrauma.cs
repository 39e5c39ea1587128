/*
 * Runs one level in which tugboats, red and yellow boyds and coins are spawned by reading a
 * level-layout texture one pixel row at a time as the player scrolls. levelSpecificLoad copies
 * that texture's pixels and loads the scenery and tugboat resources. LevelSpecificUpdate and
 * LevelSpecificDrawScene pass each frame to the TugBoats object, and restartLevel and
 * UnloadContent reset it or remove its wakes. After the last row, updateLevelInfoReader moves a
 * finish line toward the surfer and sets gameState to 100 once it passes zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace GameStateManagement
{
    class GamePlayScreenLevel_TugBoatTrauma : GameplayScreenParent
    {
        
        TugBoats tugBoats;

        
        public override void restartLevel()
        {
            base.restartLevel();
            tugBoats.reset();
        }

        public override void UnloadContent()
        {
            tugBoats.removeWakes(ScreenManager.Game);
            base.UnloadContent();
        }

        
        public override bool levelSpecificLoad()
        {
            levelNumber = 1;
            LevelInfo = content.Load<Texture2D>("LevelInfo//testLevel");
            // Each pixel row of the texture is one spawn line, so the height is the number of
            // lines to read.
            numLevelInfoLines = LevelInfo.Height;
            LevelInfoPixels = new Color[LevelInfo.Width * LevelInfo.Height];
            LevelInfo.GetData(LevelInfoPixels);
            
            terrain = content.Load<Model>("Terrain//tempGround");
            lightModel(terrain);
            beach = content.Load<Model>("Models//beach1");
            lightModel(beach);
            skyDome = content.Load<Model>("Terrain//blueSkyDome");

            tugBoats = new TugBoats(waterHeight, ScreenManager.Game, content);
            tugBoats.tugBoatModel = content.Load<Model>("Models//smallTugBoat");
            lightModel(tugBoats.tugBoatModel);
            tugBoats.surferHitTugSFX = content.Load<SoundEffect>("Sounds//boydHit");

            tugBoats.setupAvatars();

            return true;
        }

        
        public override void LevelSpecificUpdate(GameTime gameTime)
        {
            tugBoats.Update(scrollSpeed, SurferPosition, ref surferState, gameTime);
        }

        
        public override void LevelSpecificDrawScene(Matrix viewToUse)
        {
            tugBoats.Draw(viewToUse, projectionMatrix, transforms);

        }

        public override void updateLevelInfoReader()
        {
            if (levelInfoReaderLine < numLevelInfoLines)
            {
                // The counter builds up scrolled distance. At most one row is read per call, and
                // subtracting the minimum below keeps any leftover distance for the next row.
                levelInfoReaderCounter += scrollSpeed;
                if (levelInfoReaderCounter > levelInfoReaderReleaseMin)
                {
                    for(int i = 0;i<LevelInfo.Width;i++)
                    {
                        int pixel = (numLevelInfoLines - levelInfoReaderLine - 1) * LevelInfo.Width + i;
                        if (!LevelInfoPixels[pixel].Equals(Color.White))
                        {
                            // Maps the column linearly from X = 100 at column 0 down toward -100.
                            // With width 20, column 5 gives -50+100 = 50.
                            float X = -200 * (float)i / LevelInfo.Width + 100;
                            // These colour checks are independent, so one pixel can spawn more
                            // than one object.
                            if (LevelInfoPixels[pixel].R == 255)
                            {
                                if(LevelInfoPixels[pixel].G == 0)
                                    boyds.addRed(X);
                                else
                                    boyds.addYellow(X);
                            }
                                
                            if (LevelInfoPixels[pixel].Equals(Color.Black))
                                coins.addCoin(X);
                            // A green channel of exactly 201 marks a boat, and R and B set its
                            // offset. R=90, B=100 gives (10, 0, 0).
                            if (LevelInfoPixels[pixel].G == 201)
                                tugBoats.addBoat(X, new Vector3(100 - LevelInfoPixels[pixel].R, 0, 100 - LevelInfoPixels[pixel].B));
                        }
                    }
                    
                    levelInfoReaderLine++;
                    levelInfoReaderCounter -= levelInfoReaderReleaseMin;
                }
            }
            else
            {
                // On the first call past the last row, the finish line is placed at Z 200. Later
                // calls move it closer by scrollSpeed each.
                if (!levelInfoReaderEOF)
                {
                    levelInfoReaderEOF = true;
                    finishLinePos.Z = 200;
                }
                else
                {
                    finishLinePos.Z -= scrollSpeed;
                    if(finishLinePos.Z < 0)
                    {
                        gameState = 100;
                        gameStateCounter = 0;
                    }
                }
            }
        }
    }
}
