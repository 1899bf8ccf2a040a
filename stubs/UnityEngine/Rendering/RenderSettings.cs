// Stand-in for UnityEngine.RenderSettings (Unity 5.x): the scene's ambient light and fog are kept.
namespace UnityEngine
{
	public static class RenderSettings
	{
		static Color sAmbientLight = new Color(0.212f, 0.227f, 0.259f, 1.0f);
		static bool sFog;
		static Color sFogColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
		static float sFogStartDistance;
		static float sFogEndDistance = 300.0f;

		public static Color ambientLight
		{
			get { return sAmbientLight; }
			set { sAmbientLight = value; }
		}

		public static bool fog
		{
			get { return sFog; }
			set { sFog = value; }
		}

		public static Color fogColor
		{
			get { return sFogColor; }
			set { sFogColor = value; }
		}

		public static float fogStartDistance
		{
			get { return sFogStartDistance; }
			set { sFogStartDistance = value; }
		}

		public static float fogEndDistance
		{
			get { return sFogEndDistance; }
			set { sFogEndDistance = value; }
		}
	}
}
