// Stand-in for UnityEngine.AudioListener (Unity 5.x): the global pause that holds every AudioSource not set to ignore it.
namespace UnityEngine
{
	public sealed class AudioListener : Behaviour
	{
		static bool sPause;

		AudioListener()
		{
		}

		public static bool pause
		{
			get { return sPause; }
			set { sPause = value; }
		}
	}
}
