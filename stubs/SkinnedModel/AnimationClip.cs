// Replacement of the skinned-model runtime library: a named animation, its keyframes in time order.
using System;
using System.Collections.Generic;

namespace SkinnedModel
{
    public class AnimationClip
    {
        public AnimationClip(TimeSpan duration, List<Keyframe> keyframes)
        {
            Duration = duration;
            Keyframes = keyframes;
        }

        public TimeSpan Duration { get; private set; }

        public List<Keyframe> Keyframes { get; private set; }
    }
}
