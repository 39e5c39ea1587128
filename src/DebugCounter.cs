using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// Named timers for profiling parts of a frame. SetCounter starts a timer under
    /// a name, EndCounter stops it, and ClearCounters forgets them all at the start
    /// of the next frame.
    /// </summary>
    public class DebugCounter
    {
        // Font the timings would be shown with.
        SpriteFont font;

        Dictionary<string, Stopwatch> counters = new Dictionary<string, Stopwatch>();

        public DebugCounter(SpriteFont font)
        {
            this.font = font;
        }

        /// <summary>
        /// Forgets every timer.
        /// </summary>
        public void ClearCounters()
        {
            counters.Clear();
        }

        /// <summary>
        /// Starts a new timer under the given name.
        /// </summary>
        public void SetCounter(string name)
        {
            counters[name] = Stopwatch.StartNew();
        }

        /// <summary>
        /// Stops the timer of that name, if it was started.
        /// </summary>
        public void EndCounter(string name)
        {
            Stopwatch counter;
            if (counters.TryGetValue(name, out counter))
                counter.Stop();
        }
    }
}
