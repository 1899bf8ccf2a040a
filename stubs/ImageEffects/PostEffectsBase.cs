// Stand-in for Unity's standard-assets PostEffectsBase (UnityStandardAssets.ImageEffects, and the Unity 4 global one the game's effects derive from): image effects are always supported; a material is made for the effect's shader.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class PostEffectsBase : MonoBehaviour
	{
		protected bool isSupported = true;

		public virtual bool CheckResources()
		{
			Debug.LogWarning(ToString() + " has no CheckResources of its own; each effect is meant to override it.");
			return isSupported;
		}

		protected bool CheckSupport(bool needDepth)
		{
			isSupported = true;
			return true;
		}

		protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
		{
			if (s == null)
			{
				Debug.Log("Missing shader in " + ToString());
				enabled = false;
				return null;
			}
			if (m2Create != null && m2Create.shader == s)
			{
				return m2Create;
			}
			return new Material(s);
		}

		protected void ReportAutoDisable()
		{
			Debug.LogWarning(ToString() + " is switched off: this platform cannot run that image effect.");
		}
	}
}

// The game's effects (ScreenDistort, ScreenEffects) derive from PostEffectsBase without importing the namespace, as with Unity 4's standard assets.
public class PostEffectsBase : UnityStandardAssets.ImageEffects.PostEffectsBase
{
}
