// Stand-in for XNA Framework 3.1: Matrix (row vectors, v' = v * M, translation in M41..M43).
// System.Numerics.Matrix4x4 has the same layout and conventions and does the work.
using System.Numerics;

namespace Microsoft.Xna.Framework
{
    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public static Matrix Identity { get { return From(Matrix4x4.Identity); } }

        public Vector3 Right { get { return new Vector3(M11, M12, M13); } }
        public Vector3 Up { get { return new Vector3(M21, M22, M23); } }
        public Vector3 Forward { get { return new Vector3(-M31, -M32, -M33); } }

        public static Matrix CreateTranslation(Vector3 position)
        {
            return From(Matrix4x4.CreateTranslation(position.ToNumerics()));
        }

        public static Matrix CreateTranslation(float xPosition, float yPosition, float zPosition)
        {
            return From(Matrix4x4.CreateTranslation(xPosition, yPosition, zPosition));
        }

        public static Matrix CreateScale(float scale)
        {
            return From(Matrix4x4.CreateScale(scale));
        }

        public static Matrix CreateScale(Vector3 scales)
        {
            return From(Matrix4x4.CreateScale(scales.ToNumerics()));
        }

        public static Matrix CreateRotationX(float radians)
        {
            return From(Matrix4x4.CreateRotationX(radians));
        }

        public static Matrix CreateRotationY(float radians)
        {
            return From(Matrix4x4.CreateRotationY(radians));
        }

        public static Matrix CreateFromYawPitchRoll(float yaw, float pitch, float roll)
        {
            return From(Matrix4x4.CreateFromYawPitchRoll(yaw, pitch, roll));
        }

        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            return From(Matrix4x4.CreateLookAt(cameraPosition.ToNumerics(), cameraTarget.ToNumerics(), cameraUpVector.ToNumerics()));
        }

        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
        {
            return From(Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance));
        }

        public static Matrix CreateOrthographic(float width, float height, float zNearPlane, float zFarPlane)
        {
            return From(Matrix4x4.CreateOrthographic(width, height, zNearPlane, zFarPlane));
        }

        public static Matrix CreateShadow(Vector3 lightDirection, Plane plane)
        {
            return From(Matrix4x4.CreateShadow(lightDirection.ToNumerics(),
                new System.Numerics.Plane(plane.Normal.ToNumerics(), plane.D)));
        }

        public static Matrix Invert(Matrix matrix)
        {
            Matrix4x4 result;
            Matrix4x4.Invert(matrix.ToNumerics(), out result);
            return From(result);
        }

        public static Matrix Transpose(Matrix matrix)
        {
            return From(Matrix4x4.Transpose(matrix.ToNumerics()));
        }

        public static Matrix operator *(Matrix matrix1, Matrix matrix2)
        {
            return From(matrix1.ToNumerics() * matrix2.ToNumerics());
        }

        internal Matrix4x4 ToNumerics()
        {
            return new Matrix4x4(M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44);
        }

        internal static Matrix From(Matrix4x4 m)
        {
            Matrix result;
            result.M11 = m.M11; result.M12 = m.M12; result.M13 = m.M13; result.M14 = m.M14;
            result.M21 = m.M21; result.M22 = m.M22; result.M23 = m.M23; result.M24 = m.M24;
            result.M31 = m.M31; result.M32 = m.M32; result.M33 = m.M33; result.M34 = m.M34;
            result.M41 = m.M41; result.M42 = m.M42; result.M43 = m.M43; result.M44 = m.M44;
            return result;
        }
    }
}
