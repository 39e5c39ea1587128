/*
 * The tank game's heads-up display: rows of a label, its value and a line of icons, one row per
 * element. GameplayScreen adds the rows when a game starts, updates their values every frame, and
 * sets the alpha the whole HUD fades toward. Each row draws its label with its value ("Lives 3",
 * or "Ammo 2/3" for a row that shows its maximum), then one icon per point of value, laid out from
 * the row's position to the right or to the left. Rows that show their maximum also draw the empty
 * slots up to it, faintly. When a value goes up, the new icons fade in and a small burst of 2D
 * particles marks them. Nothing is updated or drawn while ACTIVE is false or the game is paused.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    class GraphicHUD : DrawableGameComponent
    {
        /// <summary>
        /// Which way a row's icons run from its position.
        /// </summary>
        public enum SpriteDirection
        {
            ToRight,
            ToLeft
        }

        /// <summary>
        /// The HUD updates and draws only while this is true.
        /// </summary>
        public bool ACTIVE = false;

        // Alpha of empty slots in rows that show their maximum.
        const float EmptySlotAlpha = 0.25f;

        // How fast the whole HUD fades toward alphaDest, per update.
        const float FadeSpeed = 0.05f;

        ScreenManager screenManager;
        D2ParticleComponent particles;
        List<HUDElement> elements = new List<HUDElement>();

        float alpha = 0;
        float alphaDest = 1;
        bool paused = false;

        /// <summary>
        /// One row of the HUD.
        /// </summary>
        class HUDElement
        {
            public string Label;
            public Texture2D Icon;
            public Vector2 Position;
            public SpriteFont Font;
            public int IconOffset;      // distance from the position to the first icon
            public int IconSpacing;     // distance between icons at full scale
            public float FadeInSpeed;   // icon alpha gained per update while filling
            public float FadeOutSpeed;  // icon alpha lost per update while emptying
            public float IconScale;
            public int Value;
            public int Max;
            public SpriteDirection Direction;
            public Color LabelColor;
            public Color IconColor;
            public bool ShowMax;

            public List<float> IconAlpha = new List<float>();

            // False until the first value is taken after a reset, so that
            // value does not count as a gain.
            public bool HasValue;
        }

        public GraphicHUD(Game game, ScreenManager screenManager)
            : base(game)
        {
            this.screenManager = screenManager;
        }

        /// <summary>
        /// Adds a row and returns its id for UpdateHUDElement.
        /// </summary>
        public int AddHUDElement(string label, Texture2D icon, Vector2 position, SpriteFont font,
            int iconOffset, int iconSpacing, float fadeInSpeed, float fadeOutSpeed, float iconScale,
            int value, int max, SpriteDirection direction, Color labelColor, Color iconColor, bool showMax)
        {
            HUDElement e = new HUDElement();
            e.Label = label;
            e.Icon = icon;
            e.Position = position;
            e.Font = font;
            e.IconOffset = iconOffset;
            e.IconSpacing = iconSpacing;
            e.FadeInSpeed = fadeInSpeed;
            e.FadeOutSpeed = fadeOutSpeed;
            e.IconScale = iconScale;
            e.Value = value;
            e.Max = max;
            e.Direction = direction;
            e.LabelColor = labelColor;
            e.IconColor = iconColor;
            e.ShowMax = showMax;

            elements.Add(e);
            return elements.Count - 1;
        }

        /// <summary>
        /// Sets a row's value and maximum. A gain is marked with particles.
        /// </summary>
        public void UpdateHUDElement(int id, int value, int max)
        {
            HUDElement e = elements[id];

            if (e.HasValue && value > e.Value && particles != null && alpha > 0)
            {
                for (int i = e.Value; i < value; i++)
                {
                    particles.CreateD2ParticleBlast(IconPosition(e, i), e.IconColor, true);
                }
            }

            e.Value = value;
            e.Max = max;
            e.HasValue = true;
        }

        /// <summary>
        /// Removes every row. A game left from its pause menu (Restart, Quit) never unpauses
        /// the HUD, so the next game's rows start unpaused.
        /// </summary>
        public void ClearHUDElements()
        {
            elements.Clear();
            paused = false;
        }

        /// <summary>
        /// Sets the alpha (0..1) the HUD fades toward.
        /// </summary>
        public void SetAlphaDest(float alpha)
        {
            alphaDest = alpha;
        }

        /// <summary>
        /// Hides the HUD while the game is paused.
        /// </summary>
        public void Pause()
        {
            paused = true;
        }

        public void UnPause()
        {
            paused = false;
        }

        /// <summary>
        /// Forgets the values seen so far, so the next values (a new level's) are
        /// taken without particles.
        /// </summary>
        public void ResetParticleStates()
        {
            foreach (HUDElement e in elements)
            {
                e.HasValue = false;
            }
        }

        protected override void LoadContent()
        {
            foreach (IGameComponent component in Game.Components)
            {
                if (component is D2ParticleComponent)
                    particles = (D2ParticleComponent)component;
            }

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            if (!ACTIVE || paused)
                return;

            if (alpha < alphaDest)
                alpha = Math.Min(alpha + FadeSpeed, alphaDest);
            if (alpha > alphaDest)
                alpha = Math.Max(alpha - FadeSpeed, alphaDest);

            foreach (HUDElement e in elements)
            {
                int slots = e.Value;
                if (e.ShowMax && e.Max > slots)
                    slots = e.Max;

                while (e.IconAlpha.Count < slots)
                    e.IconAlpha.Add(0);
                while (e.IconAlpha.Count > slots)
                    e.IconAlpha.RemoveAt(e.IconAlpha.Count - 1);

                for (int i = 0; i < slots; i++)
                {
                    float dest = EmptySlotAlpha;
                    if (i < e.Value)
                        dest = 1;

                    if (e.IconAlpha[i] < dest)
                        e.IconAlpha[i] = Math.Min(e.IconAlpha[i] + e.FadeInSpeed, dest);
                    if (e.IconAlpha[i] > dest)
                        e.IconAlpha[i] = Math.Max(e.IconAlpha[i] - e.FadeOutSpeed, dest);
                }
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (!ACTIVE || paused || alpha <= 0)
                return;

            SpriteBatch spriteBatch = screenManager.SpriteBatch;

            spriteBatch.Begin();
            foreach (HUDElement e in elements)
            {
                string text = ElementText(e);
                Vector2 textPosition = e.Position;

                // Rows running to the left are aligned on the right end of their label.
                if (e.Direction == SpriteDirection.ToLeft)
                    textPosition.X += e.Font.MeasureString(e.Label).X - e.Font.MeasureString(text).X;

                spriteBatch.DrawString(e.Font, text, textPosition, new Color(e.LabelColor, alpha));

                if (e.Icon == null)
                    continue;

                for (int i = 0; i < e.IconAlpha.Count; i++)
                {
                    Vector2 iconPosition = IconPosition(e, i);
                    Rectangle rect = new Rectangle((int)iconPosition.X, (int)iconPosition.Y,
                        (int)(e.Icon.Width * e.IconScale), (int)(e.Icon.Height * e.IconScale));

                    spriteBatch.Draw(e.Icon, rect, new Color(e.IconColor, alpha * e.IconAlpha[i]));
                }
            }
            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// The label and the value: the label alone for a row without values,
        /// "value/max" for a row that shows its maximum.
        /// </summary>
        string ElementText(HUDElement e)
        {
            if (e.Value == 0 && e.Max == 0)
                return e.Label;

            string text = e.Label.TrimEnd() + " " + e.Value;
            if (e.ShowMax)
                text += "/" + e.Max;
            return text;
        }

        /// <summary>
        /// Screen position of a row's icon number i.
        /// </summary>
        Vector2 IconPosition(HUDElement e, int i)
        {
            float distance = e.IconOffset + i * e.IconSpacing * e.IconScale;

            if (e.Direction == SpriteDirection.ToLeft)
                return new Vector2(e.Position.X - distance, e.Position.Y);

            return new Vector2(e.Position.X + distance, e.Position.Y);
        }
    }
}
