/*
 * Runs one level whose layout is read from an image. LoadContent copies every pixel of the level
 * texture into an array and loads the terrain, the beach, the sky dome and two obstacle sets:
 * flower rafts and a yellow submarine. Each frame, updateLevelInfoReader reads one pixel row once
 * enough scroll distance has built up, and turns coloured pixels into boyds, coins and obstacles
 * at a sideways offset. The update, draw and restart overrides pass the shared scroll speed,
 * surfer state, view and projection on to both obstacle sets.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
#endregion

namespace GameStateManagement
{
    class GamePlayLevel_FlowerPower : GameplayScreenParent
    {
        #region Fields
        CircularObstacles flowerRafts;
        YellowSubmarine yellowSubmarine;
        #endregion

        public override void LoadContent()
        {
            base.LoadContent();

            levelNumber = 4;

            //setup level info reader
            LevelInfo = content.Load<Texture2D>("LevelInfo//flowerPower");
            numLevelInfoLines = LevelInfo.Height;
            LevelInfoPixels = new Color[LevelInfo.Width * LevelInfo.Height];
            // One pixel row is one line of level data, and the pixels are copied out here once so
            // that updateLevelInfoReader indexes this array every frame.
            LevelInfo.GetData<Color>(LevelInfoPixels);

            //load terrain from model
            terrain = content.Load<Model>("Terrain//tempGround");
            lightModel(terrain);
            beach = content.Load<Model>("Models//beach1");
            lightModel(beach);
            skyDome = content.Load<Model>("Terrain//hippySkyDome");

            // obstacles model
            flowerRafts = new CircularObstacles(waterHeight, ScreenManager.Game, content);
            flowerRafts.obstacleModel = content.Load<Model>("Models//flowerRaft");
            lightModel(flowerRafts.obstacleModel);
            flowerRafts.surferHitobstacleSFX = content.Load<SoundEffect>("Sounds//boydHit");
            flowerRafts.setupAvatars();
            flowerRafts.obstacleSpeed = 0.2f;

            // obstacles model
            yellowSubmarine = new YellowSubmarine(waterHeight, ScreenManager.Game, content);
            yellowSubmarine.pirateShipBodyModel = content.Load<Model>("Models//yellowSubmarine");
            lightUnskinnedModel(yellowSubmarine.pirateShipBodyModel);
            yellowSubmarine.surferHitShipSFX = content.Load<SoundEffect>("Sounds//boydHit");
            yellowSubmarine.setupAvatars();
        }

        public override void lightModel(Model model)
        {
            // The foreach casts every effect to BasicEffect, so a mesh that uses any other effect
            // type throws InvalidCastException. The diffuse colour is replaced outright, so
            // calling this twice gives the same result.
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.DiffuseColor = new Vector3(0.98f, 0.98f, 0.98f);
                    effect.SpecularPower = 2;
                }
            }
        }

        /// <summary>
        /// needed because obstacles aren't skinned
        /// </summary>
        /// <param name="model"></param>
        public void lightUnskinnedModel(Model model)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    // This adds to the model's existing colour instead of replacing it, so each
                    // extra call brightens it by another 0.1 per channel; a diffuse of (0.5, 0, 0)
                    // becomes (0.6, 0.1, 0.1).
                    effect.DiffuseColor += new Vector3(0.1f, 0.1f, 0.1f);
                    effect.SpecularPower = 2;
                }
            }
        }

        public override void restartLevel()
        {
            base.restartLevel();
            yellowSubmarine.reset();
            flowerRafts.reset();
        }

        #region specific levels updates
        public override void LevelSpecificUpdate(GameTime gameTime)
        {
            // surferState is passed by reference, so either obstacle set can change it, and the
            // submarine update runs second and sees any change the rafts made this frame.
            flowerRafts.Update(scrollSpeed, SurferPosition, ref surferState, gameTime);
            yellowSubmarine.Update(scrollSpeed, SurferPosition, ref surferState, gameTime);
        }
        #endregion

        #region levelinfo updates
        public override void updateLevelInfoReader()
        {
            // While rows remain, scroll distance builds up until it passes
            // levelInfoReaderReleaseMin. At most one row is read per call, however large the
            // counter has grown.
            if (levelInfoReaderLine < numLevelInfoLines)
            {
                levelInfoReaderCounter += scrollSpeed;
                if (levelInfoReaderCounter > levelInfoReaderReleaseMin)
                {
                    for (int i = 0; i < LevelInfo.Width; i++)
                    {
                        int j = (numLevelInfoLines - levelInfoReaderLine - 1) * LevelInfo.Width + i;
                        if (!LevelInfoPixels[j].Equals(Color.White))
                        {
                            // Maps the column to a sideways offset that runs from 100 at the left
                            // edge toward -100 at the right; with a width of 200, column 0 gives
                            // 100, column 100 gives 0 and column 199 gives -99.
                            float distFromCentre = -200f * i / LevelInfo.Width + 100f;
                            // The colour tests here are independent, so one pixel can spawn more
                            // than one thing. Full red with zero green adds a red boyd, and full
                            // red with any other green adds a yellow one.
                            if (LevelInfoPixels[j].R == 255)
                            {
                                if (LevelInfoPixels[j].G == 0)
                                    boyds.addRed(distFromCentre);
                                else
                                    boyds.addYellow(distFromCentre);
                            }
                            if (LevelInfoPixels[j].Equals(Color.Black))
                            {
                                coins.addCoin(distFromCentre);
                            }

                            if (LevelInfoPixels[j].G == 199)
                            // these flag the creation of obstacles
                            {
                                // The pixel's red and blue give the obstacle's vector: R 90 and B
                                // 100 produce (10, 0, 0).
                                flowerRafts.addObstacle(distFromCentre, new Vector3(100 - LevelInfoPixels[j].R, 0, 100 - LevelInfoPixels[j].B));
                            }
                            if (LevelInfoPixels[j].G == 99)
                            // these flag the creation of obstacles
                            {
                                yellowSubmarine.addShip(distFromCentre, new Vector3(100 - LevelInfoPixels[j].R, 0, 100 - LevelInfoPixels[j].B));
                            }
                        }
                    }
                    levelInfoReaderLine++;
                    // Subtracting instead of zeroing keeps the leftover distance, so a counter of
                    // 7 against a minimum of 5 starts the next row at 2.
                    levelInfoReaderCounter -= levelInfoReaderReleaseMin;
                }
            }
            else
            {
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
                        // Once Z drops below zero, gameState becomes 100 and its counter restarts;
                        // because Z keeps falling, this repeats on every later call.
                        gameState = 100;
                        gameStateCounter = 0;
                    }
                }
            }
        }
        #endregion

        public override void LevelSpecificDrawScene(Matrix viewToUse)
        {
            flowerRafts.Draw(viewToUse, projectionMatrix, transforms);
            yellowSubmarine.Draw(viewToUse, projectionMatrix, transforms);
        }
    }
}
