// Stand-in for UnityEngine.Audio.AudioMixerSnapshot (Unity 5.x): TransitionTo makes it the current snapshot.
namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : Object
	{
		// The last snapshot transitioned to (any mixer), and the time that transition took.
		internal static AudioMixerSnapshot Current;
		internal static float LastTransitionTime;

		AudioMixerSnapshot()
		{
		}

		internal static AudioMixerSnapshot Create(string name)
		{
			AudioMixerSnapshot snapshot = new AudioMixerSnapshot();
			snapshot.name = name;
			return snapshot;
		}

		public void TransitionTo(float timeToReach)
		{
			Current = this;
			LastTransitionTime = timeToReach;
		}
	}
}
