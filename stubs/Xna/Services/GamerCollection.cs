// Stand-in for XNA Framework 3.1: GamerCollection<T> and SignedInGamerCollection (read-only to callers).
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        internal GamerCollection()
            : base(new List<T>())
        {
        }

        internal void AddGamer(T gamer)
        {
            Items.Add(gamer);
        }

        internal void RemoveGamer(T gamer)
        {
            Items.Remove(gamer);
        }
    }

    public class SignedInGamerCollection : GamerCollection<SignedInGamer>
    {
        internal SignedInGamerCollection()
        {
            Reset();
        }

        /// <summary>The gamer signed in on that pad, or null when nobody is.</summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in this)
                {
                    if (gamer.PlayerIndex == index)
                        return gamer;
                }
                return null;
            }
        }

        /// <summary>Signs the local profile of that pad in ("Player2" on pad Two), keeping pad order.</summary>
        internal SignedInGamer SignIn(PlayerIndex index)
        {
            SignedInGamer gamer = new SignedInGamer("Player" + ((int)index + 1), index);
            int position = 0;
            while (position < Count && this[position].PlayerIndex < index)
                position++;
            Items.Insert(position, gamer);
            return gamer;
        }

        /// <summary>A new console: "Player1" signed in on pad One only.</summary>
        internal void Reset()
        {
            Items.Clear();
            SignIn(PlayerIndex.One);
        }
    }
}
