// Stand-in for XNA Framework 3.1: GameTime with the 3.1 constructors (real time and game time).
using System;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        TimeSpan totalRealTime;
        TimeSpan elapsedRealTime;
        TimeSpan totalGameTime;
        TimeSpan elapsedGameTime;
        bool isRunningSlowly;

        public GameTime()
        {
        }

        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
            : this(totalRealTime, elapsedRealTime, totalGameTime, elapsedGameTime, false)
        {
        }

        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime, bool isRunningSlowly)
        {
            this.totalRealTime = totalRealTime;
            this.elapsedRealTime = elapsedRealTime;
            this.totalGameTime = totalGameTime;
            this.elapsedGameTime = elapsedGameTime;
            this.isRunningSlowly = isRunningSlowly;
        }

        public TimeSpan TotalRealTime { get { return totalRealTime; } }
        public TimeSpan ElapsedRealTime { get { return elapsedRealTime; } }
        public TimeSpan TotalGameTime { get { return totalGameTime; } }
        public TimeSpan ElapsedGameTime { get { return elapsedGameTime; } }
        public bool IsRunningSlowly { get { return isRunningSlowly; } }
    }
}
