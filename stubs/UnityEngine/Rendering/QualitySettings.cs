// Stand-in for UnityEngine.QualitySettings (Unity 5.x): the quality level, LOD bias and vSync count are kept.
namespace UnityEngine
{
	public static class QualitySettings
	{
		// Unity's six default levels, Fastest (0) to Fantastic (5).
		internal const int LEVEL_COUNT = 6;

		static int sLevel = 3;
		static float sLodBias = 1.0f;
		static int sVSyncCount = 1;

		public static float lodBias
		{
			get { return sLodBias; }
			set { sLodBias = value; }
		}

		public static int vSyncCount
		{
			get { return sVSyncCount; }
			set { sVSyncCount = Mathf.Clamp(value, 0, 4); }
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			sLevel = Mathf.Clamp(index, 0, LEVEL_COUNT - 1);
		}
	}
}
