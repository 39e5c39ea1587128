/*
 * Holds the settings for one distorted model: its model, scale, world matrix, technique and blur
 * flag. ToString builds a label such as "technique name (tank), Blurred" from the technique's
 * friendly name and ModelName.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    public class Distorter
    {
        public override string ToString()
        {
            string str = DistortionComponent.GetDistortionTechniqueFriendlyName(this.Technique);
            str += " (" + this.ModelName + ")";
            if (this.DistortionBlur) { str += ", Blurred"; }
            return str;
        }

        public Model Model = null;
        public string ModelName = string.Empty;
        /// <summary>
        /// Default displacement strength used for this model.
        /// </summary>
        public float DistortionScale = 0.005f;
        public Matrix World = Matrix.Identity;
        public DistortionComponent.DistortionTechnique Technique = DistortionComponent.DistortionTechnique.ZeroDisplacement;
        public bool DistortionBlur = false;
    }

    
}
