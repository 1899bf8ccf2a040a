// Stand-in for Colorful FX (namespace Colorful): CLib.Frac for real; the effects' values are kept and read back.
using System;
using UnityEngine;

namespace Colorful
{
	public static class CLib
	{
		public static float Frac(float f)
		{
			return f - (float)Math.Floor(f);
		}
	}

	public class Grayscale : MonoBehaviour
	{
		public float Amount = 1.0f;
	}

	public class HueFocus : MonoBehaviour
	{
		public float Amount = 1.0f;
	}

	public class LensDistortionBlur : MonoBehaviour
	{
		public float Distortion = 0.2f;
		public float Scale = 0.8f;
	}
}
