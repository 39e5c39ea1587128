// Stand-in for XNA Framework 3.1: Vector4.
namespace Microsoft.Xna.Framework
{
    public struct Vector4
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public Vector4(Vector3 value, float w)
        {
            X = value.X;
            Y = value.Y;
            Z = value.Z;
            W = w;
        }

        public static Vector4 Transform(Vector4 value, Matrix matrix)
        {
            System.Numerics.Vector4 result = System.Numerics.Vector4.Transform(
                new System.Numerics.Vector4(value.X, value.Y, value.Z, value.W), matrix.ToNumerics());
            return new Vector4(result.X, result.Y, result.Z, result.W);
        }

        public static Vector4 operator *(Vector4 value, float scaleFactor)
        {
            return new Vector4(value.X * scaleFactor, value.Y * scaleFactor, value.Z * scaleFactor, value.W * scaleFactor);
        }
    }
}
