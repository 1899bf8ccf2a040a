// Stand-in for UnityEngine.AudioClip (Unity 5.x): a sound asset reduced to its name and its length in seconds.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		float mLength;

		AudioClip()
		{
		}

		public float length
		{
			get { return mLength; }
		}

		internal static AudioClip Create(string name, float length)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.mLength = Mathf.Max(0.0f, length);
			return clip;
		}
	}
}
