namespace GameStateManagement
{
    /// <summary>
    /// Keeps the average of the last few values added, e.g. the network latency
    /// of a remote player. Once sampleCount values are in, each new value replaces
    /// the oldest one.
    /// </summary>
    class RollingAverage
    {
        // The most recent values, used as a circular buffer.
        float[] sampleValues;

        // How many of the slots hold a value so far.
        int sampleCount;

        // Sum of the values in the buffer.
        float valueSum;

        // Slot the next value goes into.
        int currentPosition;

        public RollingAverage(int sampleCount)
        {
            sampleValues = new float[sampleCount];
        }

        /// <summary>
        /// Adds a new value, replacing the oldest one when the buffer is full.
        /// </summary>
        public void AddValue(float newValue)
        {
            if (sampleCount < sampleValues.Length)
                sampleCount++;
            else
                valueSum -= sampleValues[currentPosition];

            valueSum += newValue;
            sampleValues[currentPosition] = newValue;

            currentPosition++;
            if (currentPosition >= sampleValues.Length)
                currentPosition = 0;
        }

        /// <summary>
        /// The average of the values held, or 0 before any was added.
        /// </summary>
        public float AverageValue
        {
            get
            {
                if (sampleCount == 0)
                    return 0;

                return valueSum / sampleCount;
            }
        }
    }
}
