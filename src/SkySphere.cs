/*
 * Draws a sky model centred on the camera so that the camera always stays inside it, without
 * letting the sky hide anything drawn afterwards. Load must run before Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using GameStateManagement;

namespace GameStateManagement
{
  public class SkySphere
  {
	#region Properties
	private Model skySphere;
	#endregion
	
	#region Initialization
	public void Load(ContentManager content)
	{
	   skySphere = content.Load<Model>("skysphere");
	}
	#endregion

	#region Drawing
	public void Draw(Vector3 cameraPosition, Matrix cameraProjectionMatrix, Matrix cameraViewMatrix, GraphicsDevice graphicsDevice)
	{
	   // Depth writes are turned off so the sky leaves the depth buffer untouched, and the
	   // caller's previous setting is restored at the end.
	   bool old = graphicsDevice.RenderState.DepthBufferWriteEnable;
	   graphicsDevice.RenderState.DepthBufferWriteEnable = false;

	   // The sky is scaled by 500, placed at the camera position and lowered by 40.03, so it moves
	   // along with the camera.
	   Matrix world = Matrix.CreateScale(new Vector3(500,500,500)) 
		  * Matrix.CreateFromYawPitchRoll(90,0,0)
		  * Matrix.CreateTranslation(cameraPosition)
		  * Matrix.CreateTranslation(0,-40.03f,0);
	   foreach (ModelMesh mesh in skySphere.Meshes)
	   {
		// The foreach casts every mesh effect to BasicEffect, so an effect of any other type would
		// throw.
		foreach (BasicEffect effect in mesh.Effects)
		{
		    effect.World = world;
		    effect.View = cameraViewMatrix;
		    effect.Projection = cameraProjectionMatrix;
		}
		mesh.Draw();
	   }

	   graphicsDevice.RenderState.DepthBufferWriteEnable = old;
	}
	#endregion
  }
}
