/*
 * Lays out a row of textures side by side and scrolls them left on every update. Each image grows
 * from thumbnail size toward focused size while it is near a focus point, and shrinks again
 * elsewhere. The manager owns the images and one fade alpha shared by all of them. Each Update
 * moves, rescales and wraps the images. Draw then gives every image the two sizes, a blank texture
 * for its outline and the current alpha.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    public class SlidingImage
    {
        public Texture2D image;
        public float MinScale;
        public float MaxScale;
        /// <summary>
        /// Interpolation weight between the thumbnail size and the focused size, which the manager
        /// keeps between MinScale and MaxScale. It starts at MinScale, so a new image is drawn at
        /// thumbnail size.
        /// </summary>
        public float scale;
        public Vector2 image_center;
        public Vector2 Position;
        public bool ScaleUp;
        /// <summary>
        /// Size worked out by Draw and stored here, so the corner helpers that Draw calls right
        /// afterwards can use it.
        /// </summary>
        Vector2 cLERP;
        public SlidingImage(Texture2D img, Vector2 pos)
        {
            image = img;
            Position = pos;
            ScaleUp = false;

            MinScale = 0;
            MaxScale = 1.0f;
            scale = MinScale;
            // Integer halves of the texture size, used as the draw origin so that the image is
            // centred on Position.
            image_center = new Vector2(image.Width / 2, image.Height / 2);
        }
        public void Draw(SpriteBatch sBatch, Vector2 minScal, Vector2 maxScale, Texture2D blank, float alpha)
        {
            // Example: a thumbnail size of 100x75, a focused size of 200x150 and a scale of 0.5
            // give 150x112.5, which the rectangle casts to 150x112.
            Vector2 cLERP = Vector2.Lerp(new Vector2(minScal.X, minScal.Y), new Vector2(maxScale.X, maxScale.Y), scale);
            this.cLERP = cLERP;

                sBatch.Draw(image, new Rectangle((int)Position.X, (int)Position.Y, (int)cLERP.X, (int)cLERP.Y), null, new Color(Color.White, alpha), 0, image_center,
                    SpriteEffects.None, 0);
                // The outline is two pixels thick, red along the top and left edges and blue along
                // the bottom and right edges, and it fades with the same alpha as the image.
                sBatch.Draw(blank, new Rectangle((int)GetTopLeftCorner().X, (int)GetTopLeftCorner().Y - 1, (int)cLERP.X, 2), new Color(Color.Red, alpha));
                sBatch.Draw(blank, new Rectangle((int)GetTopLeftCorner().X - 1, (int)GetTopLeftCorner().Y, 2, (int)cLERP.Y), new Color(Color.Red, alpha));

                sBatch.Draw(blank, new Rectangle((int)GetTopLeftCorner().X, (int)GetBottomLeftCorner().Y, (int)cLERP.X, 2), new Color(Color.Blue, alpha));
                sBatch.Draw(blank, new Rectangle((int)GetTopRightCorner().X, (int)GetTopLeftCorner().Y, 2, (int)cLERP.Y), new Color(Color.Blue, alpha));
        }

        #region Dear Lord why
        /// <summary>
        /// Corners of the box centred on Position, using the size stored by the current Draw.
        /// </summary>
        Vector2 GetTopLeftCorner()
        {
            return new Vector2(Position.X - cLERP.X / 2, Position.Y - cLERP.Y / 2);
        }
        Vector2 GetTopRightCorner()
        {
            return new Vector2(Position.X + cLERP.X / 2, Position.Y - cLERP.Y / 2);
        }
        Vector2 GetBottomLeftCorner()
        {
            return new Vector2(Position.X - cLERP.X / 2, Position.Y + cLERP.Y / 2);
        }
        Vector2 GetBottomRightCorner()
        {
            return new Vector2(Position.X + cLERP.X / 2, Position.Y + cLERP.Y / 2);
        } 
        #endregion
    }
    public class SlidingImageManager
    {
        List<SlidingImage> slidingImages = new List<SlidingImage>();
        Vector2 FocusedSize;
        Vector2 ThumbnailSize;
        Vector2 FocusPosition;
        ScreenManager screenManager;
        Texture2D blank;
        int yPos;
        int xPos;
        float alpha;
        public bool AlphaGoingUp;
        float spd = 3f;

        /// <summary>
        /// Images are spaced one focused width plus ten percent apart, starting at x = 0, all at
        /// the given height; with a focused width of 200 they start at 0, 220, 440 and so on.
        /// </summary>
        public SlidingImageManager(ScreenManager sm, Vector2 focusedSize, Vector2 thumbnailSize, Vector2 focusPos, int ypos, Texture2D bk, params Texture2D[] images)
        {
            screenManager = sm;
            FocusedSize = focusedSize;
            ThumbnailSize = thumbnailSize;
            FocusPosition = focusPos;
            blank = bk;
            yPos = ypos;
            for (int i = 0; i < images.Length; i++)
            {
                int x = (int)(i * (focusedSize.X + focusedSize.X * 0.1f));
                SlidingImage img = new SlidingImage(images[i], new Vector2(x, yPos));

                slidingImages.Add(img);
            }

            AlphaGoingUp = true;
        }
        public void Update()
        {
            // Alpha is clamped to the range 0 to 1 after each step, so fading in takes 50 updates
            // and fading out takes about 34.
            if (AlphaGoingUp) alpha += 0.02f;
            else alpha -= 0.03f;
            if (alpha > 1.0f) alpha = 1.0f;
            if (alpha < 0) alpha = 0;
            xPos -= (int)spd;

            foreach (SlidingImage img in slidingImages)
            {
                // Every update shifts each image 3 pixels to the left.
                img.Position.X -= (int)spd;
                float dif = Math.Abs(img.Position.X - FocusPosition.X);
                // An image is in focus while its centre lies within one spacing (the focused width
                // times 1.1) of the focus X. At 0.025 per update, an image needs 40 updates to go
                // from MinScale 0 to MaxScale 1.
                if (dif < Math.Abs(FocusedSize.X + FocusedSize.X * 0.1f))
                {
                    img.ScaleUp = true;
                }
                else
                {
                    img.ScaleUp = false;
                }
                if (img.ScaleUp)
                {
                    img.scale += 0.025f;
                    if (img.scale > img.MaxScale)
                        img.scale = img.MaxScale;
                }
                else
                {
                    img.scale -= 0.025f;
                    if (img.scale < img.MinScale)
                        img.scale = img.MinScale;
                }
                int FocusedW = (int)(FocusedSize.X + FocusedSize.X * 0.1f);
                // Once an image is more than one spacing past the left edge, it jumps to the last
                // slot. With three images spaced 220 apart, that slot is x = 440, which puts the
                // image behind the rest of the row.
                if (img.Position.X < -FocusedW)
                {
                    img.Position.X = ((slidingImages.Count - 1) * (FocusedSize.X + FocusedSize.X * 0.1f));
                }
            }

        }
        public void Draw(SpriteBatch tehBATCHd00d)
        {
            foreach (SlidingImage img in slidingImages)
            {
                img.Draw(tehBATCHd00d, ThumbnailSize, FocusedSize, blank, alpha);
            }
        }
    }
}
