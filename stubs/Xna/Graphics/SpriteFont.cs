// Stand-in for XNA Framework 3.1: SpriteFont with fixed metrics. Every character is 16 pixels wide
// and a line is 32 pixels high; MeasureString honours '\n'.
using System.Text;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class SpriteFont
    {
        const float CharacterWidth = 16;

        int lineSpacing = 32;
        float spacing;

        internal SpriteFont()
        {
        }

        public int LineSpacing
        {
            get { return lineSpacing; }
            set { lineSpacing = value; }
        }

        public float Spacing
        {
            get { return spacing; }
            set { spacing = value; }
        }

        /// <summary>
        /// Width of the longest line by height of all lines ('\r' takes no room).
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            if (text.Length == 0)
                return Vector2.Zero;

            int lines = 1;
            int longest = 0;
            int current = 0;
            foreach (char c in text)
            {
                if (c == '\n')
                {
                    lines++;
                    current = 0;
                }
                else if (c != '\r')
                {
                    current++;
                    if (current > longest)
                        longest = current;
                }
            }

            float width = longest == 0 ? 0 : longest * CharacterWidth + (longest - 1) * spacing;
            return new Vector2(width, lines * lineSpacing);
        }

        public Vector2 MeasureString(StringBuilder text)
        {
            return MeasureString(text.ToString());
        }
    }
}
