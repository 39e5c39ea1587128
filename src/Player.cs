#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
#endregion

namespace GameStateManagement
{
    internal partial class GameplayScreen : GameScreen
    {
        #region Player class
        /// <summary>
        /// A player's tank: where it is and where it heads, its lives, weapon and
        /// power-ups. In a network game it also moves itself (UpdateLocal, for the
        /// local tank from the pad and for the remote one from its last packet) and
        /// writes and reads its packets.
        /// </summary>
        class Player
        {
            // Length of the invincibility after a respawn.
            public static TimeSpan StaticInvincabilityTime = TimeSpan.FromSeconds(5);

            public Vector3 position;
            public Vector3 prevPosition;
            public Vector3 rotation;
            public Direction curDir;
            public Direction nextDir;

            public int PlayerID;    // 1 or 2
            public int ID;          // id of the tank's shadowed model

            public bool Alive;
            public int Lives;

            public bool Invincible;
            public TimeSpan InvincabilityTime;
            public int TimeSinceParticle;

            public int MaxBullets;
            public int BulletsUsed;
            public int BulletSpeed;
            public int MoveSpeed;

            public int SmokeCounter;
            public int FireCounter;
            public int DustCounter;

            public bool CanDrawShadow = true;
            public bool isStuck;

            public bool netIsAlreadyDead;
            public bool netJustShotBullet;

            // Average delay, in milliseconds, of this player's packets.
            public RollingAverage rollingAverage = new RollingAverage(100);

            /// <summary>
            /// Moves the tank one frame on the pivot grid and returns the new waiting state.
            /// While waiting, a move (iMoved) ends the wait if canReleaseWait allows it. Once
            /// not waiting, a shot is asked for (netJustShotBullet) when willShoot and a bullet
            /// is left; the tank takes the queued nextDir at the first pivot that has a road
            /// that way (or at once, to reverse), drives on at its MoveSpeed, and is pushed
            /// back from blocks, which makes it stuck.
            /// </summary>
            public bool UpdateLocal(Direction nextDir, bool willShoot, bool iMoved, bool canReleaseWait, bool waiting,
                float speedMultiple, List<Pivot> pivots, List<Block> blocks)
            {
                if (!Alive)
                    return waiting;

                if (waiting && iMoved && canReleaseWait)
                    waiting = false;

                if (waiting)
                    return waiting;

                this.nextDir = nextDir;

                if (willShoot && BulletsUsed < MaxBullets)
                    netJustShotBullet = true;

                float CurMoveSpeed = 0f;
                switch (MoveSpeed)
                {
                    case 1: CurMoveSpeed = 0.1f; break;
                    case 2: CurMoveSpeed = 0.15f; break;
                    case 3: CurMoveSpeed = 0.2f; break;
                }
                CurMoveSpeed *= speedMultiple;
                float moveSpeed = CurMoveSpeed - 0.01f;

                // Turn at a pivot that has a road in the queued direction.
                foreach (Pivot pivot in pivots)
                {
                    float distance = Vector3.Distance(position, pivot.position);
                    if (distance < moveSpeed || (distance < moveSpeed * 7.5f && isStuck))
                    {
                        if (CanTurn(pivot.chrKind.ToString(), this.nextDir))
                        {
                            curDir = this.nextDir;
                            position = pivot.position;
                            SetRotation();
                        }
                    }
                }

                switch (curDir)
                {
                    case Direction.Left: position.X -= CurMoveSpeed; break;
                    case Direction.Right: position.X += CurMoveSpeed; break;
                    case Direction.Up: position.Z += CurMoveSpeed; break;
                    case Direction.Down: position.Z -= CurMoveSpeed; break;
                }

                // Reversing needs no pivot.
                if ((this.nextDir == Direction.Left && curDir == Direction.Right) ||
                    (this.nextDir == Direction.Right && curDir == Direction.Left) ||
                    (this.nextDir == Direction.Up && curDir == Direction.Down) ||
                    (this.nextDir == Direction.Down && curDir == Direction.Up))
                {
                    curDir = this.nextDir;
                    SetRotation();
                }

                // Blocks push the tank back.
                bool stuck = false;
                foreach (Block block in blocks)
                {
                    if (block.Alive && Vector3.Distance(position, block.position) < 4.0f)
                    {
                        switch (curDir)
                        {
                            case Direction.Up: position.Z -= CurMoveSpeed; break;
                            case Direction.Down: position.Z += CurMoveSpeed; break;
                            case Direction.Left: position.X += CurMoveSpeed; break;
                            case Direction.Right: position.X -= CurMoveSpeed; break;
                        }
                        stuck = true;
                    }
                }
                isStuck = stuck;

                prevPosition = position;

                return waiting;
            }

            /// <summary>
            /// Whether a pivot of this kind has a road in the given direction.
            /// </summary>
            static bool CanTurn(string kind, Direction dir)
            {
                switch (dir)
                {
                    case Direction.Left:
                        return kind == "5" || kind == "9" || kind == "8" || kind == "7" || kind == "2" || kind == "4" || kind == "l";
                    case Direction.Right:
                        return kind == "5" || kind == "9" || kind == "8" || kind == "6" || kind == "1" || kind == "3" || kind == "l";
                    case Direction.Up:
                        return kind == "5" || kind == "9" || kind == "3" || kind == "4" || kind == "6" || kind == "7" || kind == "u";
                    case Direction.Down:
                        return kind == "5" || kind == "6" || kind == "7" || kind == "8" || kind == "1" || kind == "2" || kind == "u";
                }
                return false;
            }

            void SetRotation()
            {
                switch (curDir)
                {
                    case Direction.Up: rotation = new Vector3((float)Math.PI * 2.0f, 0f, 0f); break;
                    case Direction.Down: rotation = new Vector3((float)Math.PI * 1.0f, 0f, 0f); break;
                    case Direction.Left: rotation = new Vector3((float)Math.PI * 1.5f, 0f, 0f); break;
                    case Direction.Right: rotation = new Vector3((float)Math.PI * 0.5f, 0f, 0f); break;
                }
            }

            #region Network packets

            /// <summary>
            /// PLAYER_PACKET: id, send time, position, rotation, directions, weapon and speed.
            /// </summary>
            public void WriteNetworkPacket(PacketWriter writer, GameTime gameTime)
            {
                writer.Write((int)RecieveMode.PLAYER_PACKET);

                writer.Write(PlayerID);
                writer.Write((float)gameTime.TotalGameTime.TotalMilliseconds);
                writer.Write(position);
                writer.Write(rotation);
                writer.Write((byte)curDir);
                writer.Write((byte)nextDir);
                writer.Write(BulletsUsed);
                writer.Write(MaxBullets);
                writer.Write(BulletSpeed);
                writer.Write(MoveSpeed);
            }

            /// <summary>
            /// Reads the body of a PLAYER_PACKET (its type has been read already) and adds
            /// its delay to rollingAverage.
            /// </summary>
            public void ReadNetworkPacket(PacketReader reader, GameTime gameTime)
            {
                PlayerID = reader.ReadInt32();
                float sendTime = reader.ReadSingle();
                position = reader.ReadVector3();
                rotation = reader.ReadVector3();
                curDir = (Direction)reader.ReadByte();
                nextDir = (Direction)reader.ReadByte();
                BulletsUsed = reader.ReadInt32();
                MaxBullets = reader.ReadInt32();
                BulletSpeed = reader.ReadInt32();
                MoveSpeed = reader.ReadInt32();

                rollingAverage.AddValue((float)gameTime.TotalGameTime.TotalMilliseconds - sendTime);
            }

            /// <summary>
            /// SHOOT_BULLET: the receiver fires for this player from its own copy, so
            /// the rotation is sent only for the record.
            /// </summary>
            public void WriteNetworkPacket_Bullet(PacketWriter writer, Vector3 rotation)
            {
                writer.Write((int)RecieveMode.SHOOT_BULLET);
                writer.Write(rotation);
            }

            /// <summary>
            /// WAITING_FOR_OTHER_PLAYER with the waiting state.
            /// </summary>
            public void WriteNetworkPacket_WaitState(bool waiting, PacketWriter writer)
            {
                writer.Write((int)RecieveMode.WAITING_FOR_OTHER_PLAYER);
                writer.Write(waiting);
            }

            #endregion
        }
        #endregion
    }
}
