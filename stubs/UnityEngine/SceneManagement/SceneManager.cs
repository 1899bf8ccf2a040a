// Stand-in for UnityEngine.SceneManagement (Unity 5.3): the active scene's name.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal string mName;

		public string name
		{
			get { return mName; }
		}
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene()
		{
			Scene scene = new Scene();
			scene.mName = Engine.ActiveScene;
			return scene;
		}
	}
}
