/*
 * Lets ContentManager.Load produce an InstancedModel by handing the content reader to its
 * constructor; any existingInstance is ignored and a new model is always built.
 */
using Microsoft.Xna.Framework.Content;

namespace GameStateManagement
{
    /// <summary>
    /// Custom XNA content pipeline type reader class, used to
    /// load InstancedModel.
    /// </summary>
    public class InstancedModelReader : ContentTypeReader<InstancedModel>
    {
        protected override InstancedModel Read(ContentReader input,
                                       InstancedModel existingInstance)
        {
            return new InstancedModel(input);
        }
    }
}
