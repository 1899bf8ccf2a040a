// Stand-in for Unity's standard-assets image effects (UnityStandardAssets.ImageEffects): their values are kept and read back; nothing is rendered.
namespace UnityStandardAssets.ImageEffects
{
	public class BloomOptimized : PostEffectsBase
	{
		public float intensity = 0.75f;
	}

	public class CameraMotionBlur : PostEffectsBase
	{
		public float velocityScale = 0.375f;
	}

	public class ColorCorrectionLookup : PostEffectsBase
	{
		public float intensity = 1.0f;
	}

	public class GlobalFog : PostEffectsBase
	{
		public float startDistance = 0.0f;
	}

	public class ScreenOverlay : PostEffectsBase
	{
		public float intensity = 1.0f;
	}
}
