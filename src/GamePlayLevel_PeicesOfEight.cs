/*
 * Defines a level that adds pirate ships and pirate rafts to the shared gameplay screen. It loads
 * their assets in LoadContent and updates and draws both every frame. Layout pixels are read row
 * by row from a texture, bottom to top, as scroll distance builds up. Each non-white pixel spawns
 * boyds, coins, ships or rafts according to its colour, at an x taken from its column. Once the
 * rows run out, a finish line starts at Z 200 and approaches. When it drops below zero, gameState
 * becomes 100.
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
    class GamePlayLevel_PeicesOfEight : GameplayScreenParent
    {
        PirateShips pirateShips;
        PirateRafts pirateRafts;

        Random DELETEMERANDOM = new Random();

        /// <summary>
        /// Calls base.LoadContent before loading anything. The texture height gives the number of
        /// spawn rows, and its pixels are copied once into a flat array.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            levelNumber = 3;

            LevelInfo = content.Load<Texture2D>("LevelInfo//peicesOfEight");
            numLevelInfoLines = LevelInfo.Height;
            LevelInfoPixels = new Color[LevelInfo.Width * LevelInfo.Height];
            LevelInfo.GetData(LevelInfoPixels);

            terrain = content.Load<Model>("Terrain//tempGround");
            lightModel(terrain);
            beach = content.Load<Model>("Models//beach1");
            lightModel(beach);
            skyDome = content.Load<Model>("Terrain//stormDome");

            // Ships have separate body, sail and rigging models, but only the body is passed
            // through lightModel here.
            pirateShips = new PirateShips(waterHeight, ScreenManager.Game, content);
            pirateShips.pirateShipBodyModel = content.Load<Model>("Models//ship2body");
            pirateShips.pirateShipSailsModel = content.Load<Model>("Models//ship2sails");
            pirateShips.pirateShipRiggingModel = content.Load<Model>("Models//ship2rigging");
            lightModel(pirateShips.pirateShipBodyModel);
            pirateShips.surferHitShipSFX = content.Load<SoundEffect>("Sounds//boydHit");
            pirateShips.setupAvatars();

            // The raft type exposes icebergModel and addIceberg. Here the base and sail are loaded
            // into it, and both are lit.
            pirateRafts = new PirateRafts(waterHeight, ScreenManager.Game, content);
            pirateRafts.icebergModel = content.Load<Model>("Models//pirateRaftBase");
            pirateRafts.sails = content.Load<Model>("Models//pirateRaftSail");
            lightModel(pirateRafts.icebergModel);
            lightModel(pirateRafts.sails);
            pirateRafts.surferHitIcebergSFX = content.Load<SoundEffect>("Sounds//boydHit");
            pirateRafts.setupAvatars();


            
        }

        /// <summary>
        /// Calls the base reset first, then clears active ships and rafts so nothing survives into
        /// the restarted run.
        /// </summary>
        public override void restartLevel()
        {

            base.restartLevel();

            
            pirateShips.reset();
            pirateRafts.reset();
        }


        public override void LevelSpecificUpdate(GameTime gameTime)
        {
            // Ships update before rafts. Both share surferState by ref, so a ship hit is already
            // recorded when the rafts update.
            pirateShips.Update(scrollSpeed, SurferPosition, ref surferState, gameTime);
            pirateRafts.Update(scrollSpeed, SurferPosition, ref surferState, gameTime);
        }


        public override void updateLevelInfoReader()
        {
            

            if (levelInfoReaderLine < numLevelInfoLines)
            {
                // Adds the scroll distance and releases a row when it passes
                // levelInfoReaderReleaseMin. The surplus is kept for the next row.
                levelInfoReaderCounter += scrollSpeed;

                if (levelInfoReaderCounter > levelInfoReaderReleaseMin)
                {
                    for (int i = 0; i < LevelInfo.Width; i++)
                    {
                        int pixelIndex = (numLevelInfoLines - levelInfoReaderLine - 1) * LevelInfo.Width + i;

                        if (!LevelInfoPixels[pixelIndex].Equals(Color.White))
                        {
                            // Column 0 gives x 100, and x falls toward -100 at the right edge. A
                            // 50-pixel-wide image puts column 25 at 0.
                            float x = -200f * i / LevelInfo.Width + 100;

                            // R 255 gives a red boyd when G is 0 and a yellow one otherwise. The
                            // later colour tests still run, so one pixel can spawn more than one
                            // thing.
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
                            // G 199 spawns a ship and G 99 a raft, which is the reverse of the
                            // fruit level's codes. Both take direction (100 - R, 0, 100 - B).
                            if (LevelInfoPixels[pixelIndex].G == 199)
                            {
                                pirateShips.addShip(x, new Vector3(100 - LevelInfoPixels[pixelIndex].R, 0, 100 - LevelInfoPixels[pixelIndex].B));
                            }
                            if (LevelInfoPixels[pixelIndex].G == 99)
                            {
                                pirateRafts.addIceberg(x, new Vector3(100 - LevelInfoPixels[pixelIndex].R, 0, 100 - LevelInfoPixels[pixelIndex].B));
                            }
                        }


                    }
                    levelInfoReaderLine += 1;
                    levelInfoReaderCounter -= levelInfoReaderReleaseMin;
                }
            }
            else
            {
                // The first frame past the last row only places the finish line at Z 200. Later
                // frames move it by scrollSpeed until it goes below zero.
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

        /// <summary>
        /// Draws the opaque parts of both objects first. Then it draws the alpha-blended parts with
        /// blending enabled, rafts before ships. Blending is switched off afterwards so that later
        /// draws are not blended.
        /// </summary>
        public override void LevelSpecificDrawScene(Matrix viewToUse)
        {
            pirateShips.DrawStandard(viewToUse, projectionMatrix, transforms);
            pirateRafts.DrawStandard(viewToUse, projectionMatrix, transforms);

            ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            pirateRafts.DrawAlphaBlended(viewToUse, projectionMatrix, transforms);
            pirateShips.DrawAlphaBlended(viewToUse, projectionMatrix, transforms);
            ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = false;
        }
        
    }
}
