// Replacement of the skinned-model runtime library: what a skinned model carries in Model.Tag.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    public class SkinningData
    {
        public SkinningData(Dictionary<string, AnimationClip> animationClips, List<Matrix> bindPose,
            List<Matrix> inverseBindPose, List<int> skeletonHierarchy)
        {
            AnimationClips = animationClips;
            BindPose = bindPose;
            InverseBindPose = inverseBindPose;
            SkeletonHierarchy = skeletonHierarchy;
        }

        public Dictionary<string, AnimationClip> AnimationClips { get; private set; }

        // Each bone's transform relative to its parent in the bind pose.
        public List<Matrix> BindPose { get; private set; }

        // Each bone's inverse absolute transform in the bind pose.
        public List<Matrix> InverseBindPose { get; private set; }

        // Each bone's parent index; parents come before their children, the root has -1.
        public List<int> SkeletonHierarchy { get; private set; }
    }
}
