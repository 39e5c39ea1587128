/*
 * Holds one score entry and converts it to text and network form. Encode and Decode use a
 * semicolon-separated string, and Write and Read send packet fields in the same order. CompareTo
 * sorts entries best first. Write trims Gamer and Message to 32 characters before sending, and
 * each conversion catches exceptions, traces them and returns false.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace GameStateManagement
{
    public class Highscore : IComparable<Highscore>
    {
        public DateTime When;
        public string Gamer;
        public long Score;
        public string Message;
        /// <summary>
        /// Not part of Encode or Write, so neither the text nor the packet form carries it.
        /// </summary>
        public bool IsLocal;

        public string Encode()
        {
            // Message goes last so it may itself contain semicolons.
            return String.Format("{0};{1};{2};{3}", When.Ticks, Gamer, Score, Message);
        }

        public bool Decode(string str)
        {
            try
            {
                if (str == null) return false;

                // The limit of 4 keeps any semicolons in the message: "5;Ann;100;a;b" gives
                // Message "a;b". Fewer than four parts fails.
                string[] split = str.Split(new char[] { ';' }, 4);
                if (split.Length != 4) return false;
                When = new DateTime(long.Parse(split[0]));
                Gamer = split[1];
                Score = long.Parse(split[2]);
                Message = split[3];
                return true;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(
                    String.Format("{0}: {1}", HighscoreComponent.HostType, e.Message));
                return false;
            }
        }

        public bool Write(PacketWriter wr)
        {
            try
            {
                // Trimming reassigns this instance's fields, so the entry stays shortened after
                // sending.
                if (Gamer.Length > 32) Gamer = Gamer.Substring(0, 32);
                if (Message.Length > 32) Message = Message.Substring(0, 32);

                wr.Write(When.Ticks);
                wr.Write(Gamer);
                wr.Write(Score);
                wr.Write(Message);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(
                    String.Format("{0}: {1}", HighscoreComponent.HostType, e.Message));
                return false;
            }

            return true;
        }

        public bool Read(PacketReader rd)
        {
            try
            {
                // Reads in the exact order Write sends: ticks, gamer, score, message.
                When = new DateTime(rd.ReadInt64());
                Gamer = rd.ReadString();
                Score = rd.ReadInt64();
                Message = rd.ReadString();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(
                    String.Format("{0}: {1}", HighscoreComponent.HostType, e.Message));
                return false;
            }

            return true;
        }

        #region IComparable<Highscore> Members

        /// <summary>
        /// Sorts descending: higher score first, then the later When, then gamer names in reverse
        /// order. A null other sorts after this entry.
        /// </summary>
        public int CompareTo(Highscore other)
        {
            if (other == null)
            {
                return -1;
            }

            if (other.Score > Score)
            {
                return 1;
            }
            else if (other.Score < Score)
            {
                return -1;
            }
            else if (other.When > When)
            {
                return 1;
            } 
            else if (other.When < When)
            {
                return -1;
            }
            else
            {
                return other.Gamer.CompareTo(Gamer);
            }
        }

        #endregion
    }
}
