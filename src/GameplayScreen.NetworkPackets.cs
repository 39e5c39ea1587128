/*
 * Carries the networked game's state between consoles. ReadIncomingPackets drains every waiting
 * packet, reads a leading RecieveMode int, and applies that packet's fields to players, enemies,
 * bullets, powerups, pellets and the score. The WriteNetworkPacket_ methods write the same mode
 * int and field order into the shared packetWriter and send it from each local gamer. Powerup and
 * pellet layouts arrive as SET_ packets, are taken only the first time and are acknowledged back,
 * and score for remote kills and pickups is added only on the host. Deaths go through
 * CheckIfNetPlayerAlive, which either announces one player out or ends the game on both consoles
 * through GAME_OVER and NetworkGameOver.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    internal partial class GameplayScreen : GameScreen
    {
        /// <summary>
        /// Applies every packet queued for one local gamer. Each packet starts with a RecieveMode
        /// int, and the fields after it must be read in the exact order the matching
        /// WriteNetworkPacket_ method wrote them, or every later read in that packet is misaligned.
        /// </summary>
        void ReadIncomingPackets(LocalNetworkGamer gamer, GameTime gameTime)
        {
            // Loops until the queue is empty, so several packets that arrived since the last frame
            // are all applied in the same update.
            while (gamer.IsDataAvailable)
            {
                NetworkGamer sender;
                gamer.ReceiveData(packetReader, out sender);

                // Packets whose sender is a gamer on this console are skipped, so only remote
                // gamers' packets are applied.
                if (sender.IsLocal)
                    continue;

                // The mode is compared against each RecieveMode value in turn; since a packet has
                // one mode, at most one branch below reads the rest of its fields.
                int type = packetReader.ReadInt32();

                //Reads player's packet, [id, direction, position. misc)
                if (type == (int)RecieveMode.PLAYER_PACKET)
                {
                    // The sender's Tag is taken to hold its Player, so the player's own reader
                    // consumes the remaining fields of this packet.
                    Player player = sender.Tag as Player;
                    player.ReadNetworkPacket(packetReader, gameTime);
                    continue;
                }

                //shoot bullet
                if (type == (int)RecieveMode.SHOOT_BULLET)
                {
                    Player player = sender.Tag as Player;
                    ShootBullet(player, true);
                }

                //Pause for the other player?
                if (type == (int)RecieveMode.WAITING_FOR_OTHER_PLAYER)
                {
                    // Reading the flag before the accept checks keeps the packet fully consumed
                    // even when the value is then ignored.
                    bool waiting = packetReader.ReadBoolean();

                    Player player = sender.Tag as Player;

                    // After a death, only the player who died may change Waiting. A packet from
                    // the other player is dropped while PlayerJustDied holds.
                    bool accept = true;

                    //if you're not waiting for this player OR you just died
                    if (PlayerJustDied && player.PlayerID != Player_Died_ID)
                        accept = false;

                    // TimeSinceLevel is compared with Environment.TickCount in milliseconds. For
                    // example, a level switched at tick 10000 ignores this packet at tick 10300
                    // and applies it at tick 10600.
                    if (accept)
                        //give some buffer time for after a network Level switch...
                        if (Environment.TickCount > TimeSinceLevel + 500)
                            Waiting = waiting;
                }

                //powerups
                if (type == (int)RecieveMode.CLIENT_RECIEVED_POWERUPS)
                {
                    // Received by the side that sent SET_POWERUPS, as the other console's
                    // acknowledgement.
                    ClientRecievedPowerups = true;
                }
                if (type == (int)RecieveMode.SET_POWERUPS)
                {
                    // Only the first SET_POWERUPS is applied. Resent copies are skipped without
                    // reading their body, and since nothing else follows in the packet, nothing is
                    // misread.
                    if (!ClientRecievedPowerups)
                    {
                        ClientRecievedPowerups = true;
                        int num = packetReader.ReadInt32();

                        WEAPONLESS = false;
                        // Each powerup takes the next TotalShadowedModels number as its ID, so its
                        // ID does not collide with other shadowed models and can later be passed
                        // to RemoveModel.
                        for (int i = 0; i < num; i++)
                        {
                            PowerUp pu = new PowerUp();
                            pu.Alive = true;
                            TotalShadowedModels++;
                            pu.ID = TotalShadowedModels;
                            pu.position = packetReader.ReadVector3();
                            pu.Type = packetReader.ReadInt32();
                            pu.rotation = Vector3.Zero;
                            powerups.Add(pu);
                        }
                        // Registers the new powerups as shadowed models and then acknowledges, so
                        // the sender sees CLIENT_RECIEVED_POWERUPS only after the layout is in
                        // place.
                        SetPowerupsToShadowedModels();

                        WriteNetworkPacket_ClientRecievedPowerups();
                    }
                }

                //Pellets
                if (type == (int)RecieveMode.CLIENT_RECIEVED_PELLETS)
                    ClientRecievedPellets = true;

                if (type == (int)RecieveMode.SET_PELLETS)
                {
                    // Same once-only guard and acknowledgement as the powerup layout; a pellet
                    // packet carries only a count and positions.
                    if (!ClientRecievedPellets)
                    {
                        ClientRecievedPellets = true;
                        int num = packetReader.ReadInt32();

                        for (int i = 0; i < num; i++)
                        {
                            Pellet p = new Pellet();
                            p.Alive = true;
                            TotalShadowedModels++;
                            p.ID = TotalShadowedModels;
                            p.position = packetReader.ReadVector3();
                            pellets.Add(p);
                        }

                        SetPelletsToShadowedModels();

                        WriteNetworkPacket_ClientRecievedPellets();
                    }
                }


                //WriteCreateExplosion([expl position]) - when an enemy explodes
                if (type == (int)RecieveMode.CREATE_EXPLOSION)
                {
                    //server-client
                    Vector3 pos = packetReader.ReadVector3();
                    // The enemy id follows the position, matching the write order in
                    // WriteNetworkPacket_EnemyBlewUp.
                    int ID = packetReader.ReadInt32();
                    for (int i = 0; i < 70; i++)
                        explosionParticles.AddParticle(pos, Vector3.Zero);

                    CreateTankShardExplosion(pos, 1);

                    soundBank.PlayCue("Explo2");

                    //kill bullets near explosion
                    foreach (Bullet b in bullets)
                    {
                        // Only live bullets fired by a player other than this one, within 5 units
                        // of the blast, are removed. This console's own bullets are left alone.
                        if (b.Alive)
                            if (b.PlayerID != thisPlayerID)
                                if (Vector3.Distance(b.position, pos) < 5)
                                {
                                    //give back bulletsUsed to the right player
                                    foreach (Player p in players)
                                        if (p.PlayerID == b.PlayerID)
                                            if (thisPlayerID != p.PlayerID)
                                            {
                                                // Refunds the owner's shot: ShootBullet refuses to
                                                // fire once BulletsUsed reaches MaxBullets, so
                                                // without this the removed bullet would keep using a
                                                // slot.
                                                p.BulletsUsed--;
                                                break;
                                            }

                                    b.Alive = false;
                                    shadowComponent.RemoveModel(b.ID, shadowedModels);
                                }
                    }

                    //if player 1 was the one who blew up this enemy,
                    //tell that enemy to die
                    foreach (Enemy e in enemies)
                    {
                        // Matches on the enemy's lowercase id field, the value the sender wrote,
                        // not on ID or smID.
                        if (e.id == ID) //client-client
                        {
                            // The host keeps the score: a kill made on the other console counts once.
                            if (IsHost && e.Alive && !e.NeedsToDie)
                                SCORE += 50;
                            // The enemy is only flagged here; NeedsToDie is checked before the
                            // score is added, so a second explosion packet for the same enemy adds
                            // nothing.
                            e.NeedsToDie = true;
                        }
                    }
                }

                //WriteGotPowerup([position]) - when player gets a powerup
                //WriteGotPellet() - when player gets a pellet
                if (type == (int)RecieveMode.REMOVE_POWERUP)
                {
                    // Position then type, as written by WriteNetworkPacket_GotPowerup.
                    Vector3 pos = packetReader.ReadVector3();
                    int ptype = packetReader.ReadInt32();

                    foreach (PowerUp p in powerups)
                    {
                        // Vector3 equality compares components exactly, so the powerup is found
                        // only if the sent position equals the stored one component for component.
                        // Any powerup matching both position and type is removed.
                        if (p.position == pos)
                            if (p.Type == ptype)
                            {
                                // Only a still-live powerup scores, so repeated pickup packets for
                                // the same one add 25 once.
                                if (IsHost && p.Alive)
                                    SCORE += 25;
                                p.Alive = false;
                                shadowComponent.RemoveModel(p.ID, shadowedModels);
                                WEAPONLESS = false;
                                // Types 1 to 4 pick the sound and sprite. Any other type is still
                                // removed but plays nothing.
                                switch (p.Type)
                                {
                                    case 1:
                                        soundBank.PlayCue("Pickup_MoreBullets");

                                        CreatePowerUpSprite(p.position, 1);

                                        break;

                                    case 2:
                                        soundBank.PlayCue("Pickup_FastBullet");

                                        CreatePowerUpSprite(p.position, 2);
                                        break;

                                    case 3:
                                        soundBank.PlayCue("Pickup_Speed");

                                        CreatePowerUpSprite(p.position, 3);
                                        break;

                                    case 4:
                                        soundBank.PlayCue("Pickup_ExtraLife");

                                        CreatePowerUpSprite(p.position, 4);

                                        // The extra life goes to the sender's Player, the one who
                                        // picked it up, not to this console's player.
                                        Player player = sender.Tag as Player;
                                        player.Lives++;
                                        break;
                                }
                            }
                    }
                }

                if (type == (int)RecieveMode.REMOVE_PELLET)
                {
                    Vector3 pos = packetReader.ReadVector3();

                    foreach (Pellet p in pellets)
                    {
                        // Every pellet at exactly this position is removed, each adding 25 on the
                        // host while still alive.
                        if (p.position == pos)
                        {
                            if (IsHost && p.Alive)
                                SCORE += 25;
                            p.Alive = false;
                            shadowComponent.RemoveModel(p.ID, shadowedModels);
                            // Any remote pellet pickup clears Warlord on this console too.
                            Warlord = false;

                            soundBank.PlayCue("Pickup_Pellet");

                            for (int i = 0; i < 10; i++)
                                orbParticles.AddParticle(pos, Vector3.Zero);
                        }
                    }
                }

                //WriteScore([enemydata]) - every "x" seconds, but not after a player dies
                if (type == (int)RecieveMode.UPDATE_SCORE)
                {
                    // Overwrites the local score, so a client's SCORE follows this packet.
                    SCORE = packetReader.ReadInt32();

                    // Reads five fields per enemy in the local enemies list order. The packet must
                    // therefore have been written for the same number of enemies in the same
                    // order, or reads drift and later enemies get wrong values.
                    foreach (Enemy e in enemies)
                    {
                        e.position = packetReader.ReadVector3();
                        e.SpeedLevel = packetReader.ReadInt32();
                        e.BulletSpeed = packetReader.ReadInt32();
                        // Directions travel as single bytes and are unpacked with
                        // DecompressDirection; an unknown byte becomes Up.
                        e.curDir = DecompressDirection(packetReader.ReadByte());
                        e.nextDir = DecompressDirection(packetReader.ReadByte());
                    }
                }

                if (type == (int)RecieveMode.PLAYER_DEATH)
                {
                    //server & client
                    int playerID = packetReader.ReadInt32();
                    PlayerDeath(playerID, gameTime);
                }
                // Reads exactly two id/lives pairs and sets the lives of every player with a
                // matching PlayerID. An id that matches nobody is read and dropped.
                if (type == (int)RecieveMode.SOMEONE_DIED)
                {
                    //server & client
                    //id, lives
                    int[] ID = new int[2];
                    int[] L = new int[2];

                    for (int i = 0; i < 2; i++)
                    {
                        ID[i] = packetReader.ReadInt32();
                        L[i] = packetReader.ReadInt32();
                        foreach (Player p in players)
                        {
                            if (p.PlayerID == ID[i])
                            {
                                p.Lives = L[i];
                            }
                        }
                    }

                    // Runs after both lives are set, so the alive check sees the updated counts.
                    CheckIfNetPlayerAlive(gameTime);
                }

                // The message and id are read to consume the packet before the alive check runs.
                if (type == (int)RecieveMode.THIS_PLAYER_DIED)
                {
                    //server

                    string msg = packetReader.ReadString();
                    int ID = packetReader.ReadInt32();
                    CheckIfNetPlayerAlive(gameTime);
                }
                //WriteGameOver() - when P1 & P2 lives = 0. - server-client - if lives are both 0, game is over
                if (type == (int)RecieveMode.GAME_OVER)
                {
                    // NetworkGameOver returns early once the screen is exiting, so repeated
                    // GAME_OVER packets are harmless.
                    NetworkGameOver(gameTime);
                }
                //Puts a life in one player's account
                if (type == (int)RecieveMode.GIFT_LIFE)
                {
                    //server & client
                    int SenderID = packetReader.ReadInt32();
                    // Moves one life from the sender to every other player. With two players, a
                    // sender at 3 lives and a partner at 1 end at 2 and 2.
                    foreach (Player p in players)
                    {
                        if (p.PlayerID != SenderID)
                            p.Lives++;
                        else p.Lives--;
                    }
                }

                //WriteNetworkPacket_NewLevel(msg) - all enemies are dead.. server-client
                if (type == (int)RecieveMode.NEW_LEVEL)
                {
                    string msg = packetReader.ReadString();
                    
                    // The level counter is raised before NewLevel runs, so NewLevel builds the
                    // next level rather than the current one.
                    GAME_LEVEL++;
                    
                    NewLevel(null, null);

                    // The sender's message is shown once the new level is set up.
                    ScreenManager.AddScreen(new MessageBoxScreen(msg, false, true));
                }

                //WriteEnemyFiredBullet(position, v, rotation) - whenever an enemy fires..
                if (type == (int)RecieveMode.ENEMY_SHOOTING)
                {
                    //client-client
                    Vector3 position = packetReader.ReadVector3();
                    Vector3 v = packetReader.ReadVector3();
                    Vector3 rotation = packetReader.ReadVector3();

                    //make enemy bullet spawn a little faster for the client
                    //so he can catch up a bit
                    Player p2 = sender.Tag as Player;
                    // p1 is this console's player, whose rollingAverage sets how far the bullet is
                    // pushed ahead.
                    Player p1 = gamer.Tag as Player;
                    float estimatedTime = p1.rollingAverage.AverageValue;
                    
                    // One velocity step per whole 60 of the rolling average, truncated. An average
                    // of 130 gives up = 2, so the bullet starts at position + 2v; below 60 it
                    // starts where it was sent.
                    int up = (int)(estimatedTime / 60f);
                    for (int i = 0; i < up; i++)
                        position += v;

                    // Created with the sender's PlayerID as owner, so a later explosion near it
                    // refunds that player's BulletsUsed.
                    CreateBullet(position, v, rotation, false, p2.PlayerID);

                    soundBank.PlayCue("shoot1");
                }
            }
        }

        /// <summary>
        /// Fires one bullet from the player's position along its current direction, if it has a
        /// free slot.
        /// </summary>
        void ShootBullet(Player p, bool AccountForLag)
        {
            // BulletsUsed counts live shots against MaxBullets. Explosions and other code
            // decrement it to free a slot.
            if (p.BulletsUsed < p.MaxBullets)
            {
                p.BulletsUsed++;

                //construct the velocity for the bullet from the direction
                float bulletSpeed = 0;

                // BulletSpeed 1, 2 or 3 maps to 0.3, 0.6 or 1 units per step. Any other value
                // leaves the speed at 0, and the bullet does not move.
                switch (p.BulletSpeed)
                {
                    case 1:
                        bulletSpeed = 0.3f;
                        break;
                    case 2:
                        bulletSpeed = 0.6f;
                        break;
                    case 3:
                        bulletSpeed = 1f;
                        break;
                }

                Vector3 v = Vector3.Zero;
                // Left and Right move along X, Up is +Z and Down is -Z. A BulletSpeed of 2 facing
                // Down gives v = (0, 0, -0.6).
                switch (p.curDir)
                {
                    case Direction.Left:
                        v.X = -bulletSpeed;
                        break;
                    case Direction.Right:
                        v.X = bulletSpeed;
                        break;
                    case Direction.Up:
                        v.Z = bulletSpeed;
                        break;
                    case Direction.Down:
                        v.Z = -bulletSpeed;
                        break;
                }

                // Any shot fired, local or remote, clears Pacifist.
                Pacifist = false;

                CreateBullet(p.position, v, p.rotation, true, p.PlayerID);
                soundBank.PlayCue("shoot1");
            }
        }

        /// <summary>
        /// Sends the full powerup layout as a count followed by position and type for each, the
        /// exact order SET_POWERUPS reads.
        /// </summary>
        void WriteNetworkPacket_Powerups()
        {
            packetWriter.Write((int)RecieveMode.SET_POWERUPS);

            packetWriter.Write(powerups.Count);
            WEAPONLESS = false;
            foreach (PowerUp pu in powerups)
            {
                packetWriter.Write(pu.position);
                packetWriter.Write(pu.Type);
            }

            // Layout packets use ReliableInOrder, so they arrive and in send order; pickups and
            // explosions below use plain Reliable, which guarantees arrival but not order.
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                gamer.SendData(packetWriter, SendDataOptions.InOrder | SendDataOptions.ReliableInOrder);
        }
        /// <summary>
        /// Sends the pellet layout as a count followed by one position per pellet, matching the
        /// SET_PELLETS reader.
        /// </summary>
        void WriteNetworkPacket_Pellets()
        {
            packetWriter.Write((int)RecieveMode.SET_PELLETS);

            packetWriter.Write(pellets.Count);
            foreach (Pellet p in pellets)
            {
                packetWriter.Write(p.position);
            }

            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                gamer.SendData(packetWriter, SendDataOptions.InOrder | SendDataOptions.ReliableInOrder);
        }
        /// <summary>
        /// Acknowledges a layout with a mode-only packet; the receiver sets its
        /// ClientRecievedPowerups flag.
        /// </summary>
        void WriteNetworkPacket_ClientRecievedPowerups()
        {
            packetWriter.Write((int)RecieveMode.CLIENT_RECIEVED_POWERUPS);

            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                gamer.SendData(packetWriter, SendDataOptions.InOrder | SendDataOptions.ReliableInOrder);
        }
        void WriteNetworkPacket_ClientRecievedPellets()
        {
            packetWriter.Write((int)RecieveMode.CLIENT_RECIEVED_PELLETS);

            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                gamer.SendData(packetWriter, SendDataOptions.InOrder | SendDataOptions.ReliableInOrder);
        }

        /// <summary>
        /// The position and type must be the exact values stored on the powerup, since the receiver
        /// finds it by exact equality on both.
        /// </summary>
        void WriteNetworkPacket_GotPowerup(Vector3 pos, int type)
        {
            packetWriter.Write((int)RecieveMode.REMOVE_POWERUP);

            packetWriter.Write(pos);
            packetWriter.Write(type);

            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                gamer.SendData(packetWriter, SendDataOptions.Reliable);
        }

        void WriteNetworkPacket_GotPellet(Vector3 pos)
        {
            packetWriter.Write((int)RecieveMode.REMOVE_PELLET);

            packetWriter.Write(pos);

            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                gamer.SendData(packetWriter, SendDataOptions.Reliable);
        }

        /// <summary>
        /// Writes position before id; the CREATE_EXPLOSION reader depends on that order.
        /// </summary>
        void WriteNetworkPacket_EnemyBlewUp(int id, Vector3 pos)
        {
            packetWriter.Write((int)RecieveMode.CREATE_EXPLOSION);

            packetWriter.Write(pos);
            packetWriter.Write(id);

            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                gamer.SendData(packetWriter, SendDataOptions.Reliable);
        }

        /// <summary>
        /// Sends the bullet's position, velocity and rotation; the receiver pushes the position
        /// ahead by its rolling average before spawning it.
        /// </summary>
        void WriteNetworkPacket_EnemyShotBullet(Vector3 position, Vector3 v, Vector3 rotation)
        {
            packetWriter.Write((int)RecieveMode.ENEMY_SHOOTING);

            packetWriter.Write(position);
            packetWriter.Write(v);
            packetWriter.Write(rotation);

            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                gamer.SendData(packetWriter, SendDataOptions.Reliable);
        }

        /// <summary>
        /// Sends only the dying player's id; the receiver hands it to PlayerDeath.
        /// </summary>
        void WriteNetworkPacket_PlayerDeath(int id)
        {
            packetWriter.Write((int)RecieveMode.PLAYER_DEATH);
            packetWriter.Write(id);

            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                gamer.SendData(packetWriter, SendDataOptions.InOrder | SendDataOptions.ReliableInOrder);
        }

        /// <summary>
        /// Writes under THIS_PLAYER_DIED, sending the message and Player_Died_ID; the receiver runs
        /// its own alive check.
        /// </summary>
        void WriteNetworkPacket_SomeoneDied(string msg)
        {
            packetWriter.Write((int)RecieveMode.THIS_PLAYER_DIED);
            packetWriter.Write(msg);
            packetWriter.Write(Player_Died_ID);

            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                gamer.SendData(packetWriter, SendDataOptions.Reliable);
        }
        void WriteNetworkPacket_GameOver()
        {
            packetWriter.Write((int)RecieveMode.GAME_OVER);

            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                gamer.SendData(packetWriter, SendDataOptions.Reliable);
        }

        /// <summary>
        /// The receiver takes one life from senderID and gives one to each other player.
        /// </summary>
        void WriteNetworkPacket_GiftLife(int senderID)
        {
            packetWriter.Write((int)RecieveMode.GIFT_LIFE);
            packetWriter.Write(senderID);

            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                gamer.SendData(packetWriter, SendDataOptions.InOrder | SendDataOptions.ReliableInOrder);
        }

        /// <summary>
        /// For each player at zero lives or fewer, either announces that player out while another
        /// player still has lives, or ends the game on both consoles.
        /// </summary>
        void CheckIfNetPlayerAlive(GameTime gameTime)
        {//called from server & client
            foreach (Player p in players)
            {
                if (p.Lives <= 0)
                {
                    if (OtherNetPlayerAlive(p.PlayerID))
                    {
                        // netIsAlreadyDead makes the out-of-game message appear only once per
                        // player, however often this check runs.
                        if (!p.netIsAlreadyDead)
                        {
                            p.netIsAlreadyDead = true;
                            MessageBoxScreen msg
                                = new MessageBoxScreen(GetGamerTag(p.PlayerID)
                                     + " is out of the game!", false, true);
                            
                            ScreenManager.AddScreen(msg);
                            p.Alive = false;
                        }
                    }
                    else
                    {
                        // When no other player has lives left, GAME_OVER is sent before the local
                        // game over so the other console ends too. The loop stops here, so later
                        // players are not examined.
                        WriteNetworkPacket_GameOver();
                        NetworkGameOver(gameTime);
                        break;
                    }
                    p.Alive = false; //no matter if other player is alive!
                }
            }
        }

        /// <summary>
        /// Ends the networked game: updates awards, plays the cue, records the high score unless
        /// CHEATER is set, and loads a fresh network gameplay screen with the high-score screen.
        /// </summary>
        void NetworkGameOver(GameTime gameTime)
        {
            // Both consoles keep reporting the game over while this screen transitions off.
            if (IsExiting)
                return;

            UpdateAwards_GameEnd();

            soundBank.PlayCue("Game Over");

            DateTime SetDT;
            if (!CHEATER)
            {
                // The level is stored as text with "2" in front, so level 7 is saved as "27".
                HighscoreComponent.Global.SetNewScore(
                     Player1GamerTag, Player2GamerTag, SCORE,
                    "2" + GAME_LEVEL.ToString(), true, out SetDT);
            }

            // Uses the PlayerIndex of the last local gamer in the loop, or PlayerIndex.One if
            // there are none.
            PlayerIndex pI = PlayerIndex.One;

            foreach(LocalNetworkGamer g in networkSession.LocalGamers)
                pI = g.SignedInGamer.PlayerIndex;
            
            LoadingScreen.Load(ScreenManager, true, new GameScreen[] {
                new GameplayScreen(true),
                //the "newhighscore passes true since it's a network game"
                new HighScoreScreen(pI, true, networkSession)
            });
        }

        /// <summary>
        /// Announces a new level with a message. The receiver raises GAME_LEVEL, rebuilds the level
        /// and shows the message.
        /// </summary>
        void WriteNetworkPacket_NewLevel(string msg)
        {
            packetWriter.Write((int)RecieveMode.NEW_LEVEL);

            packetWriter.Write(msg);

            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                gamer.SendData(packetWriter, SendDataOptions.InOrder | SendDataOptions.ReliableInOrder);
        }

        /// <summary>
        /// Maps player ids 1 and 2 to the stored gamer tags; any other id gives "?".
        /// </summary>
        string GetGamerTag(int id)
        {
            if (id == 1)
                return Player1GamerTag;
            if (id == 2)
                return Player2GamerTag;
            return "?";
        }

        /// <summary>
        /// Decides from the first player whose id differs from the given one: true if that player
        /// has lives left, otherwise false. It also returns false when no such player exists.
        /// </summary>
        bool OtherNetPlayerAlive(int id)
        {
            foreach (Player p in players)
            {
                if (p.PlayerID != id)
                {
                    if (p.Lives > 0)
                        return true;
                    else return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Packs a direction into one byte for UPDATE_SCORE packets: Up 0, Down 1, Left 2, Right 3.
        /// Any other value packs as 0.
        /// </summary>
        byte CompressDirection(Direction d)
        {
            byte b = 0;
            switch (d)
            {
                case Direction.Up:
                    b = 0;
                    break;
                case Direction.Down:
                    b = 1;
                    break;
                case Direction.Left:
                    b = 2;
                    break;
                case Direction.Right:
                    b = 3;
                    break;
            }
            return b;
        }
        /// <summary>
        /// Inverse of CompressDirection; bytes outside 0 to 3 unpack as Up, so a round trip of the
        /// four directions is exact.
        /// </summary>
        Direction DecompressDirection(byte b)
        {
            Direction d = Direction.Up;
            switch (b)
            {
                case 0:
                    d = Direction.Up;
                    break;
                case 1:
                    d = Direction.Down;
                    break;
                case 2:
                    d = Direction.Left;
                    break;
                case 3:
                    d = Direction.Right;
                    break;
            }
            return d;
        }

        /// <summary>
        /// Only the host changes the network simulation settings and publishes them in session
        /// properties 0 and 1; clients copy them from there each call. Both sides then apply the
        /// chosen latency and packet loss.
        /// </summary>
        void UpdateOptions()
        {
            if (networkSession.IsHost)
            {
                if (IsPressed(Keys.A, Buttons.LeftShoulder))
                {
                    // Steps through the enum order Typical, Poor, Perfect and wraps past Perfect
                    // back to Typical.
                    networkQuality += 1;

                    if (networkQuality > NetworkQuality.Perfect)
                        networkQuality = NetworkQuality.Typical;
                }

                if (IsPressed(Keys.B, Buttons.RightShoulder))
                {
                    // Cycles 6, 3, 1 frames between packets; any other value restarts at 6.
                    if (framesBetweenPackets == 6)
                        framesBetweenPackets = 3;
                    else if (framesBetweenPackets == 3)
                        framesBetweenPackets = 1;
                   else
                        framesBetweenPackets = 6;
                }

                // Write the new settings into the session properties.
                networkSession.SessionProperties[0] = (int)networkQuality;
                networkSession.SessionProperties[1] = framesBetweenPackets;
            }
            else
            {
                // Read the current settings from the session properties.
                try
                {
                    // The properties are nullable ints, and Value throws while the host has not
                    // set them; the empty catch keeps the current values until it has.
                    networkQuality = (NetworkQuality)networkSession.SessionProperties[0].Value;
                    framesBetweenPackets = networkSession.SessionProperties[1].Value;
                }
                catch { }
            }

            // Update the network simulation settings.
            switch (networkQuality)
            {
                // Typical adds 100 ms of latency and 10% loss, Poor 200 ms and 20%, and Perfect
                // removes both.
                case NetworkQuality.Typical:
                    networkSession.SimulatedLatency = TimeSpan.FromMilliseconds(100);
                    networkSession.SimulatedPacketLoss = 0.1f;
                    break;

                case NetworkQuality.Poor:
                    networkSession.SimulatedLatency = TimeSpan.FromMilliseconds(200);
                    networkSession.SimulatedPacketLoss = 0.2f;
                    break;

                case NetworkQuality.Perfect:
                    networkSession.SimulatedLatency = TimeSpan.Zero;
                    networkSession.SimulatedPacketLoss = 0;
                    break;
            }
        }
        /// <summary>
        /// Returns true as soon as one of the four gamepads has the button down this frame and up
        /// in prevGamePadState at the same index, so a held button counts once.
        /// </summary>
        bool IsPressed(Keys key, Buttons button)
        {
            int i = 0;
            for (PlayerIndex player = PlayerIndex.One; player <= PlayerIndex.Four; player++)
            {
                GamePadState state = GamePad.GetState(player);

                if (state.IsButtonDown(button) &&
                    prevGamePadState[i].IsButtonUp(button))
                {
                    return true;
                }
                i++;
            }

            return false;
        }

        void DrawOptions(SpriteBatch spriteBatch)
        {
            string message = string.Format("Network simulation = {0} ms, {1}% packet loss",
                                           networkSession.SimulatedLatency.TotalMilliseconds,
                                           networkSession.SimulatedPacketLoss * 100);

            // Integer division of 60 updates per second: 6 frames gives 10 packets per second, 3
            // gives 20 and 1 gives 60.
            string message2 = string.Format("Packets per second = {0}", 60 / framesBetweenPackets);

            if (networkSession.IsHost)
            {
                message += " (LB to change)";
                message2 += " (RB to change)";
            }

            string buffMessage = message + "\n" + message2 + "\n";
            // The black copy drawn one pixel right and down under the white copy gives the text a
            // drop shadow.
            spriteBatch.DrawString(this.ScreenManager.Font_Small, buffMessage, new Vector2(161, 321), Color.Black);
            spriteBatch.DrawString(this.ScreenManager.Font_Small, buffMessage, new Vector2(160, 320), Color.White);
        }

        /// <summary>
        /// Packet mode ids, written as the first int of each packet. Both consoles must agree on
        /// these numbers, and they need not be contiguous.
        /// </summary>
        enum RecieveMode
        {
            PLAYER_PACKET = 1, //player packets include direction, position, bulletsUsed, etc.
            SHOOT_BULLET = 3,
            WAITING_FOR_OTHER_PLAYER = 4,

            CLIENT_RECIEVED_POWERUPS = 9,
            SET_POWERUPS = 10, //int num, then position and type for each
            
            CLIENT_RECIEVED_PELLETS = 11,
            SET_PELLETS = 12,

            CREATE_EXPLOSION = 15, //position, enemy id
            REMOVE_POWERUP = 20, //position, type
            UPDATE_SCORE = 30,
            REMOVE_PELLET = 22,
            

            PLAYER_DEATH = 40,  
            SOMEONE_DIED = 45, //id, lives for each player

            SOMEONE_MUST_LOSE_LIFE = 50,
            THIS_PLAYER_DIED = 51, //msg, id

            GIFT_LIFE = 71,

            GAME_OVER = 62, //happens from CheckIfNetPlayerAlive
            NEW_LEVEL = 82, //msg

            ENEMY_SHOOTING = 101
        }

        /// <summary>
        /// Order matters: UpdateOptions increments the value and wraps once it passes Perfect.
        /// </summary>
        enum NetworkQuality
        {
            Typical,
            Poor,
            Perfect
        }

        #region Enemy class
        /// <summary>
        /// Enemy state kept by the screen. UPDATE_SCORE overwrites position, SpeedLevel,
        /// BulletSpeed, curDir and nextDir, and CREATE_EXPLOSION matches on id and sets NeedsToDie.
        /// </summary>
        class Enemy
        {
            public Vector3 position;
            public Vector3 rotation;
            public Direction curDir;
            public Direction nextDir;

            public int TimeSinceLastShot;
            public int ShootDelay;

            public int TimeSinceDirChange;
            public int DirChangeDelay;
            public int SpeedLevel;

            public bool Alive;
            public bool CanDrawShadow = true;
            public BulletFrequency bulletFrequency;
            public int TimeSinceDeath;
            public int ShootCheckDelay = 1000;
            public int PivotsPast;
            public int PivotsToDirChange;
            public bool HasJustSeenPlayer;
            public int BulletSpeed;

            public int NumFireParts;
            public int NumSmokeParts;

            public int TimeSinceTreadDrop;

            public int DeathTime;

            public bool ReadyToDie;

            /// <summary>
            /// The value CREATE_EXPLOSION packets match on; it is a separate field from ID and
            /// smID.
            /// </summary>
            public int id;
            public bool HasReleasedCamera;

            public bool CanBeSetOnFire;

            public int DustCounter;
            public int ID;
            public int smID; //used to remove this enemy from shadowedmodels..
            public int TimeSinceShootCheck;
            public bool NeedsToDie;
        }
        enum BulletFrequency
        {
            Pacifist,
            Granny,
            Average,
            TriggerHappy,
            Insane
        }
        #endregion

        #region Bullet class
        /// <summary>
        /// PlayerID records the owning player, used to refund that player's BulletsUsed when an
        /// explosion removes the bullet. ID is its shadowed-model id.
        /// </summary>
        class Bullet
        {
            public Vector3 position;
            public Vector3 velocity;
            public Vector3 rotation;
            public bool FromPlayer;
            public bool Alive;
            public int smokeCounter;
            public int TimeSinceDeath = -500000;
            public int ID;

            public int PlayerID;
        }
        #endregion

        #region Powerup class
        /// <summary>
        /// Type 1 to 4 chooses the pickup sound and sprite, and type 4 adds a life. ID is the
        /// shadowed-model id passed to RemoveModel.
        /// </summary>
        class PowerUp
        {
            public Vector3 position;
            public Vector3 rotation;
            public int Type;
            public bool Alive;
            public int ID;
            public int LastTimeParticles;
        }
        #endregion

        #region PellePowerup class
        /// <summary>
        /// Position is also the pellet's identity on the network, since REMOVE_PELLET finds pellets
        /// by exact position.
        /// </summary>
        class Pellet
        {
            public Vector3 position;
            public bool Alive;
            public int ID;
            public int TimeSinceParticle;
        }
        #endregion

        #region Sprite Classes
        class PowerUpSprite
        {
            /// <summary>
            /// Mode starts at 1 for every new sprite.
            /// </summary>
            public int Mode = 1;
            public Sprite sprite;
            public int TimeSinceStart;
            public PowerUpSprite(ScreenManager screenManager, Matrix cameraViewMatrix, Matrix cameraProjectionMatrix,
                Vector3 origin, Texture2D tex, Vector3 normal, float alpha, Vector3 up, float width, float height,
                float TextureScale, int Millisecs)
            {
                // The alpha argument is replaced with 0 before the sprite is built, so every
                // powerup sprite starts fully transparent.
                alpha = 0;
                sprite = new Sprite(screenManager, cameraViewMatrix, cameraProjectionMatrix,
                   origin, tex, normal, alpha, up, width, height, TextureScale);

                TimeSinceStart = Millisecs;
            }
        }

        class TankTreadSprite
        {
            public Sprite sprite;
            public int TimeSinceStart;
            /// <summary>
            /// Unlike the powerup sprite, the given alpha is passed through unchanged.
            /// TimeSinceStart stores the millisecond value given at creation.
            /// </summary>
            public TankTreadSprite(ScreenManager screenManager, Matrix cameraViewMatrix, Matrix cameraProjectionMatrix,
                Vector3 origin, Texture2D tex, Vector3 normal, float alpha, Vector3 up, float width, float height,
                float TextureScale, int Millisecs)
            {
                sprite = new Sprite(screenManager, cameraViewMatrix, cameraProjectionMatrix,
                   origin, tex, normal, alpha, up, width, height, TextureScale);

                TimeSinceStart = Millisecs;
            }
        }
        #endregion

        #region Destination and PowerupParticle
        /// <summary>
        /// Pairs a world position with a priority value computed for it.
        /// </summary>
        class Destination
        {
            public Vector3 Position;
            public float ComputedPriority;
        }

        class PowerupParticle
        {
            public Vector3 position;
            public Matrix rotation;
            public Color color;
            public float alpha;
            public int type;
            public int id;
        }
        #endregion
    }
}
