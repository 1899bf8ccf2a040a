// Stand-in for UnityEngine.Random (Unity 5.x): one shared, seedable generator, for real.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Rng = new System.Random();

		/// <summary>
		/// A seed gives a repeatable sequence here, but not the numbers Unity's own generator
		/// yields for that seed.
		/// </summary>
		internal static void InitState(int seed)
		{
			s_Rng = new System.Random(seed);
		}

		// Uniform in [0, 1], both ends included.
		internal static float value
		{
			get { return (float)(s_Rng.Next() / (double)(int.MaxValue - 1)); }
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return (int)s_Rng.NextInt64(min, max);
		}

		public static float RandomRange(float min, float max)
		{
			return Range(min, max);
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				double z = s_Rng.NextDouble() * 2.0 - 1.0;
				double phi = s_Rng.NextDouble() * 2.0 * Math.PI;
				double r = Math.Sqrt(1.0 - z * z);
				return new Vector3((float)(r * Math.Cos(phi)), (float)(r * Math.Sin(phi)), (float)z);
			}
		}
	}
}
