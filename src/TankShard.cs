/*
 * State for one piece of a flying tank: position, velocity, spin, scale, colour, fade alpha and
 * liveness flags.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// This class represents a piece of a flying tank.
    /// </summary>
    public class TankShard
    {
        public int Type = 1;
        public int kind;
        public Vector3 position;
        public Vector3 velocity;
        public Vector3 rotation;
        public Vector3 rotation_velocity;
        public Vector3 scale;
        public Vector3 color;
        public bool CanMove;
        public int TimeSinceStart;
        public float Alpha;
        public bool Alive;
        public bool poolAlive;
        public int ID;
    }
}
