// Stand-in for UnityEngine.ParticleSystem (Unity 5.x): no particles, only whether it plays and emits, and its playback speed; Play and Stop also act on child systems, as in Unity.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		bool mEnableEmission = true;
		float mPlaybackSpeed = 1.0f;
		// Unity's default playOnAwake: a system in a scene plays until stopped.
		bool mPlaying = true;

		ParticleSystem()
		{
		}

		public bool enableEmission
		{
			get { return mEnableEmission; }
			set { mEnableEmission = value; }
		}

		public float playbackSpeed
		{
			get { return mPlaybackSpeed; }
			set { mPlaybackSpeed = value; }
		}

		public void Play()
		{
			foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
			{
				system.mPlaying = true;
			}
		}

		public void Stop()
		{
			foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
			{
				system.mPlaying = false;
			}
		}

		// There are no particles to clear.
		public void Clear()
		{
		}
	}
}
