// Stand-in for XNA Framework 3.1: Color (namespace Graphics as in 3.1; non-premultiplied, 3.1's constructor set).
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Color : IEquatable<Color>
    {
        private byte r;
        private byte g;
        private byte b;
        private byte a;

        public Color(byte r, byte g, byte b)
            : this(r, g, b, (byte)255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b)
            : this(r, g, b, 1f)
        {
        }

        public Color(float r, float g, float b, float a)
            : this(ToByte(r), ToByte(g), ToByte(b), ToByte(a))
        {
        }

        public Color(Vector3 vector)
            : this(vector.X, vector.Y, vector.Z, 1f)
        {
        }

        public Color(Vector4 vector)
            : this(vector.X, vector.Y, vector.Z, vector.W)
        {
        }

        public Color(Color rgb, byte a)
            : this(rgb.r, rgb.g, rgb.b, a)
        {
        }

        public Color(Color rgb, float a)
            : this(rgb.r, rgb.g, rgb.b, ToByte(a))
        {
        }

        // Clamped to [0, 1], then scaled to 0..255 and rounded to the nearest integer.
        private static byte ToByte(float value)
        {
            if (float.IsNaN(value))
                return 0;
            return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);
        }

        public byte R { get { return r; } set { r = value; } }
        public byte G { get { return g; } set { g = value; } }
        public byte B { get { return b; } set { b = value; } }
        public byte A { get { return a; } set { a = value; } }

        public Vector3 ToVector3()
        {
            return new Vector3(r / 255f, g / 255f, b / 255f);
        }

        public Vector4 ToVector4()
        {
            return new Vector4(r / 255f, g / 255f, b / 255f, a / 255f);
        }

        public bool Equals(Color other)
        {
            return r == other.r && g == other.g && b == other.b && a == other.a;
        }

        public override bool Equals(object obj)
        {
            return obj is Color && Equals((Color)obj);
        }

        public override int GetHashCode()
        {
            return (a << 24) | (r << 16) | (g << 8) | b;
        }

        public static bool operator ==(Color a, Color b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Color a, Color b)
        {
            return !a.Equals(b);
        }

        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color BurlyWood { get { return new Color(222, 184, 135); } }
        public static Color CornflowerBlue { get { return new Color(100, 149, 237); } }
        public static Color DarkGray { get { return new Color(169, 169, 169); } }
        public static Color DarkGreen { get { return new Color(0, 100, 0); } }
        public static Color DarkRed { get { return new Color(139, 0, 0); } }
        public static Color Gray { get { return new Color(128, 128, 128); } }
        public static Color GreenYellow { get { return new Color(173, 255, 47); } }
        public static Color LightGreen { get { return new Color(144, 238, 144); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color SkyBlue { get { return new Color(135, 206, 235); } }
        public static Color Wheat { get { return new Color(245, 222, 179); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }
    }
}
