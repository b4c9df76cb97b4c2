/*
 * A base for camera post-effect components that also run in edit mode. Start checks support and
 * disables the component if unsupported, then calls OnStart. CheckShaderAndCreateMaterial returns
 * a usable material for a shader, reusing the given one when possible.
 */
using UnityEngine;

namespace RealScene.Photography
{
    [RequireComponent(typeof(Camera))]
	[ExecuteInEditMode]
	public class PostEffectsBase : MonoBehaviour
    {
		protected void CheckResources ()
        {
			if (!CheckSupport ()) {
				NotSupported ();
			}
		}
		
		protected bool CheckSupport ()
        {
			// Always true, so NotSupported is never reached through CheckResources.
			return true;
		}

		protected void NotSupported ()
        {
			enabled = false;
		}
		
		protected virtual void OnStart () { }
		
		protected void Start ()
        {
			CheckResources ();
            OnStart();
        }
		
		protected Material CheckShaderAndCreateMaterial (Shader shader, Material material)
        {
			if (shader == null) {
				return null;
			}
			
			// The given material is reused only when the shader is supported and already on it.
			// Otherwise a new one is made, or null is returned for a missing or unsupported
			// shader.
			if (shader.isSupported && material && material.shader == shader)
				return material;
			
			if (!shader.isSupported) {
				return null;
			}
			else {
				material = new Material (shader);

				// DontSave keeps the generated material out of saved scenes.
				material.hideFlags = HideFlags.DontSave;
				if (material)
					return material;
				else 
					return null;
			}
		}
		
	}
}
