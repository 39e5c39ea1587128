// Replacement of the skinned-model runtime library: one bone's transform at one time of a clip.
using System;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    public class Keyframe
    {
        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            Bone = bone;
            Time = time;
            Transform = transform;
        }

        // Index of the bone in the skeleton.
        public int Bone { get; private set; }

        // Time from the start of the clip.
        public TimeSpan Time { get; private set; }

        // The bone's transform relative to its parent.
        public Matrix Transform { get; private set; }
    }
}
