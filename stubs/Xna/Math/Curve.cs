// Stand-in for XNA Framework 3.1: Curve, with XNA's defaults only (smooth keys, constant before the
// first and after the last key). A curve without keys evaluates to 0.
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework
{
    public class Curve
    {
        private readonly CurveKeyCollection keys = new CurveKeyCollection();

        public CurveKeyCollection Keys { get { return keys; } }

        public float Evaluate(float position)
        {
            if (keys.Count == 0)
                return 0f;
            CurveKey first = keys[0];
            CurveKey last = keys[keys.Count - 1];
            if (position <= first.Position)
                return first.Value;
            if (position >= last.Position)
                return last.Value;

            int next = 1;
            while (keys[next].Position < position)
                next++;
            CurveKey k0 = keys[next - 1];
            CurveKey k1 = keys[next];
            float span = k1.Position - k0.Position;
            if (span == 0f)
                return k1.Value;

            // Cubic Hermite between the two keys.
            float t = (position - k0.Position) / span;
            float t2 = t * t;
            float t3 = t2 * t;
            return k0.Value * (2 * t3 - 3 * t2 + 1)
                + k0.TangentOut * (t3 - 2 * t2 + t)
                + k1.Value * (-2 * t3 + 3 * t2)
                + k1.TangentIn * (t3 - t2);
        }
    }

    public class CurveKey
    {
        public CurveKey(float position, float value)
            : this(position, value, 0f, 0f)
        {
        }

        public CurveKey(float position, float value, float tangentIn, float tangentOut)
        {
            Position = position;
            Value = value;
            TangentIn = tangentIn;
            TangentOut = tangentOut;
        }

        public float Position { get; private set; }
        public float Value { get; set; }
        public float TangentIn { get; set; }
        public float TangentOut { get; set; }
    }

    // Keys stay sorted by position; a key goes after those at the same position.
    public class CurveKeyCollection : Collection<CurveKey>
    {
        protected override void InsertItem(int index, CurveKey item)
        {
            index = Count;
            while (index > 0 && this[index - 1].Position > item.Position)
                index--;
            base.InsertItem(index, item);
        }
    }
}
