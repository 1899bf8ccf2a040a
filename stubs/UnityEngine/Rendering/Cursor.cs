// Stand-in for UnityEngine.Cursor and CursorLockMode (Unity 5.x): the cursor's visibility and lock state are kept.
namespace UnityEngine
{
	public enum CursorLockMode
	{
		None = 0,
		/// <summary>
		/// Unity also has Confined (2), which this enum lacks.
		/// </summary>
		Locked = 1
	}

	public static class Cursor
	{
		static CursorLockMode sLockState = CursorLockMode.None;
		static bool sVisible = true;

		public static CursorLockMode lockState
		{
			get { return sLockState; }
			set { sLockState = value; }
		}

		public static bool visible
		{
			get { return sVisible; }
			set { sVisible = value; }
		}
	}
}
