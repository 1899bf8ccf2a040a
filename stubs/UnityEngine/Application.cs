// Stand-in for UnityEngine.Application (Unity 5.x): the data folder the host names, and loading a scene by name.
namespace UnityEngine
{
	public static class Application
	{
		internal static string DataPath = ".";

		public static string streamingAssetsPath
		{
			get { return DataPath; }
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return Engine.LoadScene(name);
		}
	}
}
