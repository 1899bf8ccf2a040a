// Stand-in for UnityEngine.Audio.AudioMixerSnapshot (Unity 5.x): TransitionTo makes it its mixer's current snapshot.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : Object
	{
		static readonly Dictionary<string, AudioMixerSnapshot> sCurrentByMixer = new Dictionary<string, AudioMixerSnapshot>();

		// The last snapshot transitioned to (any mixer), and the time that transition took.
		internal static AudioMixerSnapshot Current;
		internal static float LastTransitionTime;

		internal string mMixer = "";

		AudioMixerSnapshot()
		{
		}

		internal static AudioMixerSnapshot Create(string name, string mixer)
		{
			AudioMixerSnapshot snapshot = new AudioMixerSnapshot();
			snapshot.name = name;
			snapshot.mMixer = mixer ?? "";
			return snapshot;
		}

		internal static AudioMixerSnapshot GetCurrent(string mixer)
		{
			AudioMixerSnapshot snapshot;
			return sCurrentByMixer.TryGetValue(mixer ?? "", out snapshot) ? snapshot : null;
		}

		public void TransitionTo(float timeToReach)
		{
			Current = this;
			LastTransitionTime = timeToReach;
			sCurrentByMixer[mMixer] = this;
		}
	}
}
