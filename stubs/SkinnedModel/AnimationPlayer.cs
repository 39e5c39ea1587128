// Replacement of the skinned-model runtime library: plays an AnimationClip on a skeleton and gives
// the matrices that skin the model.
using System;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    public class AnimationPlayer
    {
        private readonly SkinningData skinningData;
        private readonly Matrix[] boneTransforms;
        private readonly Matrix[] worldTransforms;
        private readonly Matrix[] skinTransforms;

        private AnimationClip currentClip;
        private TimeSpan currentTime;
        private int nextKeyframe;

        public AnimationPlayer(SkinningData skinningData)
        {
            this.skinningData = skinningData;
            int bones = skinningData.BindPose.Count;
            boneTransforms = new Matrix[bones];
            worldTransforms = new Matrix[bones];
            skinTransforms = new Matrix[bones];
        }

        /// <summary>
        /// Unlike the library's player, which throws ArgumentNullException, this stub takes a null
        /// clip; the next Update then throws NullReferenceException.
        /// </summary>
        public void StartClip(AnimationClip clip)
        {
            currentClip = clip;
            currentTime = TimeSpan.Zero;
            nextKeyframe = 0;
            skinningData.BindPose.CopyTo(boneTransforms, 0);
        }

        // Moves the clip to a time (or on by a time, looping, when relativeToCurrentTime) and
        // recomputes the bone, world and skin transforms.
        public void Update(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
        {
            UpdateBoneTransforms(time, relativeToCurrentTime);
            UpdateWorldTransforms(rootTransform);
            UpdateSkinTransforms();
        }

        /// <summary>
        /// Before any StartClip this throws NullReferenceException on currentClip, where the
        /// library's player throws InvalidOperationException.
        /// </summary>
        private void UpdateBoneTransforms(TimeSpan time, bool relativeToCurrentTime)
        {
            if (relativeToCurrentTime)
            {
                time += currentTime;
                while (time >= currentClip.Duration)
                    time -= currentClip.Duration;
            }
            if (time < TimeSpan.Zero || time >= currentClip.Duration)
                throw new ArgumentOutOfRangeException("time");

            // Going back in time: start again from the bind pose and the first keyframe.
            if (time < currentTime)
            {
                nextKeyframe = 0;
                skinningData.BindPose.CopyTo(boneTransforms, 0);
            }
            currentTime = time;

            var keyframes = currentClip.Keyframes;
            while (nextKeyframe < keyframes.Count && keyframes[nextKeyframe].Time <= currentTime)
            {
                Keyframe keyframe = keyframes[nextKeyframe];
                boneTransforms[keyframe.Bone] = keyframe.Transform;
                nextKeyframe++;
            }
        }

        private void UpdateWorldTransforms(Matrix rootTransform)
        {
            // Any bone with a negative parent takes rootTransform here; the library's player gives
            // rootTransform to bone 0 only.
            for (int bone = 0; bone < worldTransforms.Length; bone++)
            {
                int parent = skinningData.SkeletonHierarchy[bone];
                Matrix parentWorld = parent < 0 ? rootTransform : worldTransforms[parent];
                worldTransforms[bone] = boneTransforms[bone] * parentWorld;
            }
        }

        private void UpdateSkinTransforms()
        {
            for (int bone = 0; bone < skinTransforms.Length; bone++)
                skinTransforms[bone] = skinningData.InverseBindPose[bone] * worldTransforms[bone];
        }

        public Matrix[] GetBoneTransforms()
        {
            return boneTransforms;
        }

        public Matrix[] GetWorldTransforms()
        {
            return worldTransforms;
        }

        public Matrix[] GetSkinTransforms()
        {
            return skinTransforms;
        }
    }
}
