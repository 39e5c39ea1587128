// Stand-in for XNA Framework 3.1: Model and its bones, meshes and effect lists. A loaded model is a
// placeholder: one bone "Root" with the identity transform and one mesh on that bone whose one
// effect is a BasicEffect. Drawing does nothing; the structure and the bone transforms are real.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class Model
    {
        readonly ModelBoneCollection bones;
        readonly ModelMeshCollection meshes;
        object tag;

        Model(IList<ModelBone> bones, IList<ModelMesh> meshes)
        {
            this.bones = new ModelBoneCollection(bones);
            this.meshes = new ModelMeshCollection(meshes);
        }

        /// <summary>
        /// The blank model the content manager gives for every model asset.
        /// </summary>
        internal static Model CreatePlaceholder(GraphicsDevice graphicsDevice)
        {
            ModelBone root = new ModelBone("Root", 0, null, Matrix.Identity);
            List<Effect> effects = new List<Effect>();
            effects.Add(new BasicEffect(graphicsDevice, null));
            ModelMesh mesh = new ModelMesh("Mesh", root, new ModelEffectCollection(effects));
            return new Model(new ModelBone[] { root }, new ModelMesh[] { mesh });
        }

        public ModelBoneCollection Bones { get { return bones; } }

        public ModelMeshCollection Meshes { get { return meshes; } }

        public ModelBone Root { get { return bones[0]; } }

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// Each bone's transform relative to the model: its own transform times its parent's
        /// absolute one (parents come before their children).
        /// </summary>
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            for (int i = 0; i < bones.Count; i++)
            {
                ModelBone bone = bones[i];
                if (bone.Parent == null)
                    destinationBoneTransforms[i] = bone.Transform;
                else
                    destinationBoneTransforms[i] = bone.Transform * destinationBoneTransforms[bone.Parent.Index];
            }
        }
    }

    public sealed class ModelBone
    {
        readonly string name;
        readonly int index;
        readonly ModelBone parent;
        Matrix transform;

        internal ModelBone(string name, int index, ModelBone parent, Matrix transform)
        {
            this.name = name;
            this.index = index;
            this.parent = parent;
            this.transform = transform;
        }

        public string Name { get { return name; } }
        public int Index { get { return index; } }
        public ModelBone Parent { get { return parent; } }

        public Matrix Transform
        {
            get { return transform; }
            set { transform = value; }
        }
    }

    public sealed class ModelBoneCollection : ReadOnlyCollection<ModelBone>
    {
        internal ModelBoneCollection(IList<ModelBone> bones)
            : base(bones)
        {
        }
    }

    public sealed class ModelMesh
    {
        readonly string name;
        readonly ModelBone parentBone;
        readonly ModelEffectCollection effects;

        internal ModelMesh(string name, ModelBone parentBone, ModelEffectCollection effects)
        {
            this.name = name;
            this.parentBone = parentBone;
            this.effects = effects;
        }

        public string Name { get { return name; } }
        public ModelBone ParentBone { get { return parentBone; } }
        public ModelEffectCollection Effects { get { return effects; } }

        public void Draw()
        {
        }
    }

    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> meshes)
            : base(meshes)
        {
        }
    }

    /// <summary>
    /// The effects of a mesh; `foreach (BasicEffect effect in mesh.Effects)` casts each one.
    /// </summary>
    public sealed class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> effects)
            : base(effects)
        {
        }
    }
}
