// Stand-in for UnityEngine.AudioSource and AudioRolloffMode (Unity 5.x): a source plays its clip for the clip's length, for real, without a sound card.
namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1
	}

	public sealed class AudioSource : Behaviour
	{
		AudioClip mClip;
		float mVolume = 1.0f;
		float mPitch = 1.0f;
		bool mLoop;
		float mDopplerLevel = 1.0f;
		bool mIgnoreListenerPause;
		float mMaxDistance = 500.0f;
		AudioRolloffMode mRolloffMode = AudioRolloffMode.Logarithmic;
		float mSpatialBlend;
		float mTime;
		bool mPlaying;
		bool mPaused;
		float mDelay;
		bool mAutoPlayed;

		// Unity's playOnAwake, for the sources the host builds into a scene: the first frame the source is enabled it starts playing.
		internal bool playOnAwake;

		AudioSource()
		{
		}

		public AudioClip clip
		{
			get { return mClip; }
			set
			{
				if (!ReferenceEquals(mClip, value))
				{
					Stop();
				}
				mClip = value;
			}
		}

		public float volume
		{
			get { return mVolume; }
			set { mVolume = Mathf.Clamp01(value); }
		}

		public float pitch
		{
			get { return mPitch; }
			set { mPitch = Mathf.Clamp(value, -3.0f, 3.0f); }
		}

		public bool loop
		{
			get { return mLoop; }
			set { mLoop = value; }
		}

		public float dopplerLevel
		{
			get { return mDopplerLevel; }
			set { mDopplerLevel = Mathf.Clamp(value, 0.0f, 5.0f); }
		}

		public bool ignoreListenerPause
		{
			get { return mIgnoreListenerPause; }
			set { mIgnoreListenerPause = value; }
		}

		public float maxDistance
		{
			get { return mMaxDistance; }
			set { mMaxDistance = value; }
		}

		public AudioRolloffMode rolloffMode
		{
			get { return mRolloffMode; }
			set { mRolloffMode = value; }
		}

		public float spatialBlend
		{
			get { return mSpatialBlend; }
			set { mSpatialBlend = Mathf.Clamp01(value); }
		}

		// The playback position in seconds; 0 when stopped.
		public float time
		{
			get
			{
				CheckDisabled();
				return mTime;
			}
			set { mTime = mClip == null ? 0.0f : Mathf.Clamp(value, 0.0f, mClip.length); }
		}

		// True from Play (or PlayDelayed, during its delay too) until the clip ends or Stop; false while paused by Pause.
		public bool isPlaying
		{
			get
			{
				CheckDisabled();
				return mPlaying && !mPaused;
			}
		}

		public void Play()
		{
			StartPlaying(0.0f);
		}

		public void PlayDelayed(float delay)
		{
			StartPlaying(Mathf.Max(0.0f, delay));
		}

		public void Stop()
		{
			mPlaying = false;
			mPaused = false;
			mDelay = 0.0f;
			mTime = 0.0f;
		}

		public void Pause()
		{
			if (mPlaying)
			{
				mPaused = true;
			}
		}

		public void UnPause()
		{
			mPaused = false;
		}

		void StartPlaying(float delay)
		{
			if (!IsActive())
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			if (mClip == null)
			{
				return;
			}
			// Playing again restarts from the beginning; a position set while stopped is kept as the start.
			if (mPlaying || mTime >= mClip.length)
			{
				mTime = 0.0f;
			}
			mPlaying = true;
			mPaused = false;
			mDelay = delay;
		}

		bool IsActive()
		{
			return mEnabled && mGameObject != null && mGameObject.activeInHierarchy;
		}

		// A disabled source (or one whose object went inactive) has stopped, as in Unity.
		void CheckDisabled()
		{
			if (mPlaying && !IsActive())
			{
				Stop();
			}
		}

		internal override void EngineUpdate()
		{
			if (playOnAwake && !mAutoPlayed)
			{
				mAutoPlayed = true;
				Play();
			}
			if (!mPlaying || mPaused || mClip == null)
			{
				return;
			}
			if (AudioListener.pause && !mIgnoreListenerPause)
			{
				return;
			}
			float step = Time.deltaTime;
			if (mDelay > 0.0f)
			{
				mDelay -= step;
				if (mDelay > 0.0f)
				{
					return;
				}
				step = -mDelay;
				mDelay = 0.0f;
			}
			float length = mClip.length;
			mTime += step * Mathf.Abs(mPitch);
			if (mTime >= length)
			{
				if (mLoop && length > 0.0f)
				{
					mTime = Mathf.Repeat(mTime, length);
				}
				else
				{
					Stop();
				}
			}
		}
	}
}
