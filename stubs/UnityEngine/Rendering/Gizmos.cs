// Stand-in for UnityEngine.Gizmos (Unity 5.x): editor drawing, nothing drawn; the colour is kept.
namespace UnityEngine
{
	public static class Gizmos
	{
		static Color sColor = Color.white;

		public static Color color
		{
			get { return sColor; }
			set { sColor = value; }
		}

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawRay(Vector3 from, Vector3 direction)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}
}
