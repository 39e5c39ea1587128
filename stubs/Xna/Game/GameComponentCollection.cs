// Stand-in for XNA Framework 3.1: GameComponentCollection. Keeps insertion order (the game indexes it
// by position); the owning Game is told of every add and remove.
using System;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework
{
    public sealed class GameComponentCollection : Collection<IGameComponent>
    {
        internal Action<IGameComponent> Added;
        internal Action<IGameComponent> Removed;

        protected override void InsertItem(int index, IGameComponent item)
        {
            if (IndexOf(item) != -1)
                throw new ArgumentException("Cannot add the same game component to a game component collection multiple times.");
            base.InsertItem(index, item);
            if (Added != null)
                Added(item);
        }

        protected override void RemoveItem(int index)
        {
            IGameComponent item = this[index];
            base.RemoveItem(index);
            if (Removed != null)
                Removed(item);
        }

        protected override void SetItem(int index, IGameComponent item)
        {
            throw new NotSupportedException();
        }

        protected override void ClearItems()
        {
            while (Count > 0)
                RemoveItem(Count - 1);
        }
    }
}
