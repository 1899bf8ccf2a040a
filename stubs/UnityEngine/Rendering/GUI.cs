// Stand-in for UnityEngine.GUI (Unity 5.x): immediate-mode labels draw nothing here.
namespace UnityEngine
{
	public static class GUI
	{
		public static void Label(Rect position, string text)
		{
		}
	}
}
