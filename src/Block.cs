/*
 * Holds one block's state as public fields with no behavior: a world position, health starting at
 * 3, an alive flag starting true, plus a destructible flag, shadow offset and two integer IDs.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace GameStateManagement
{
    public class Block
    {
        public Vector3 position;
        public int Health = 3;
        public bool Alive = true;
        public bool Destructible;
        public float ShadowYoffset;
        public int ID;
        public int InstancedID;
    }
}
