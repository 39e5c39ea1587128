/*
 * Stores a point in 3D space with a one-character kind tag.
 */
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    public class Pivot
    {
        public Vector3 position;
        public char chrKind;
    }
}
