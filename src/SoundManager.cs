/*
 * Central audio player for the scene, reached through the static Instance set in Awake. It starts
 * and stops the theme, wind, chase and menu music, and plays one-shot clips on temporary
 * GameObjects that destroy themselves after the clip length. Most volumes it sets are multiplied
 * by a music or effects scale loaded from the save data. During gameplay, Update runs countdowns
 * that fire random scares and wind gusts; on the front end it watches menu music part 1 and starts
 * the looping part 2 once part 1 ends. Chase tracks are indexed by enemy id minus one and fade out
 * through mixer snapshots in a coroutine.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;
using Wick.Common.Utils;

public class SoundManager : MonoBehaviour {

	/// <summary>
	/// SetRandomScareTime draws the scare delay in seconds uniformly between these bounds; e.g. a
	/// draw of 40 fires the next scare check after 40 seconds of gameplay.
	/// </summary>
	private const float RANDOM_SCARE_MIN_TIME = 35.0f;
	private const float RANDOM_SCARE_MAX_TIME = 45.0f;
	/// <summary>
	/// Bounds in seconds for the delay between wind gusts, drawn by SetRandomGustTime.
	/// </summary>
	private const float RANDOM_GUST_MIN_TIME = 25.0f;
	private const float RANDOM_GUST_MAX_TIME = 60.0f;

	/// <summary>
	/// SetMusicVolume rescales tracks 0..3 only, while StopAllChaseMusic loops one past this count
	/// to cover all five per-track slots.
	/// </summary>
	private const int NUM_CHASEMUSIC_TRACKS = 4;


	/// <summary>
	/// Per-array shuffle state for GetRandomClip: AudioClipIndices is a permutation of the array's
	/// indices, and PlayedCount is how many of them the current round has handed out.
	/// </summary>
	public class AudioClipPlaylist
	{
		public List<int> AudioClipIndices;
		public int PlayedCount;
	}


	/// <summary>
	/// Arrays compare by reference here, so two different arrays holding the same clips keep
	/// separate playlists; created in Awake.
	/// </summary>
	Dictionary<AudioClip[], AudioClipPlaylist> mAudioClipPlaylistDict;

	// Each effects source's own volume, and the volume its last PlaySFXAudioSource scaled that to
	Dictionary<AudioSource, Vector2> mSFXSourceVolumes = new Dictionary<AudioSource, Vector2>();



	/// <summary>
	/// Assigned in Awake, so the last SoundManager to wake becomes the instance.
	/// </summary>
	public static SoundManager sInstance = null;
	public static SoundManager Instance { get { return sInstance; } }
	
	AudioSource mMainThemeSource;
	public AudioSource mGhostlyWind;
	public AudioSource [] mChaseMusic;
	public AudioMixerSnapshot[] mChaseMusicOn;
	public AudioMixerSnapshot[] mChaseMusicOff;
	
	/// <summary>
	/// One flag per chase slot 0..4, set by SetChaseMusic(on) and cleared only when
	/// TimothyWaitAndDisable stops the track.
	/// </summary>
	private bool[] mChaseMusicActive = new bool[5]; 
	
	/// <summary>
	/// Pending fade-out coroutine per slot, kept so that SetChaseMusic(on) can cancel it before it
	/// stops the source.
	/// </summary>
	Coroutine[] mFadingCoroutine = new Coroutine[5];

	public AudioSource m_MenuMusicPart1;
	public AudioSource m_MenuMusicPart2Loop;	// This AudioSource is supposed to have 'loop' set TRUE.

	private int m_MenuMusicSegmentActive;		// 0 == NONE, 1 == Playing Part1, 2 == Playing Part2/Loop
	public int MenuMusicSegmentActive
	{
		get { return m_MenuMusicSegmentActive; }
		private set { m_MenuMusicSegmentActive = value; }
	}
	
	public AudioClip m_SfxFETitleToMenu;
	public AudioSource m_SfxFEMenuStart;
	
	/// <summary>
	/// Starting countdowns; Awake's call to Reset replaces both with random delays from the ranges
	/// above.
	/// </summary>
	private float mRandomScareTimer = 60.0f;
	private float mRandomGustTimer = 30.0f;
	private float mPanicAudioCooldown;
	private bool mBennyChaseOn;
	/// <summary>
	/// Previous scare choice, so PlayRandomScare never repeats the same one twice in a row.
	/// </summary>
	private int mLastRandomSound = 0;
	/// <summary>
	/// Seconds left of the current breathing clip; PlayPanicAudio does nothing while this is
	/// positive, and Update counts it down during gameplay.
	/// </summary>
	private float mPanicTimer;
	
	/// <summary>
	/// Multipliers in 0..1, loaded from the save data in Reset and changed by SetMusicVolume and
	/// SetSFXVolume.
	/// </summary>
	private float mMusicVolumeScale = 1.0f;
	private float mSFXVolumeScale = 1.0f;
	private float mSFXMinVolume = 0.0f;
	private float mSFXMaxVolume = 1.0f;
	/// <summary>
	/// When true, Update skips the gameplay timers and runs the menu music hand-off instead, and
	/// SetMusicVolume leaves the chase and ambient sources alone.
	/// </summary>
	public bool mIsFrontEnd = false;
	public float SoundVolumeScale
	{
		get { return mSFXVolumeScale; }
	}
	public float MusicVolumeScale
	{
		get { return mMusicVolumeScale; }
		private set {}
	}

	/// <summary>
	/// Rolls new scare and gust delays and stops the theme and wind. It then reloads both scales
	/// from the save data, defaulting to 1, and multiplies each chase source's current volume by
	/// the music scale.
	/// </summary>
	public void Reset()
	{
		SetRandomScareTime();
		SetRandomGustTime();
		
		SetMainThemeAudio(false);
		SetGhostlyWind(false);

		SaveGameController saveData = SaveGameController.Instance;
		mMusicVolumeScale = saveData.GetFloat("MusicVolume", 1.0f);
		mSFXVolumeScale = saveData.GetFloat("SFXVolume", 1.0f);

		foreach (AudioSource audio in mChaseMusic)
		{
			audio.volume = audio.volume * mMusicVolumeScale;
		}
	}

	/// <summary>
	/// The theme plays on the AudioSource found on this GameObject in Awake; turning it on first
	/// resets its volume to the music scale.
	/// </summary>
	public void SetMainThemeAudio(bool onoff)
	{
		if(onoff)
		{
			mMainThemeSource.volume = mMusicVolumeScale;
			mMainThemeSource.Play();
		}
		else
		{
			mMainThemeSource.Stop();
		}
	}

	public void SetGhostlyWind(bool onoff)
	{
		if(onoff)
		{
			mGhostlyWind.volume = mMusicVolumeScale;
			// Doppler is turned off so that movement of the player does not shift the wind's
			// pitch.
			mGhostlyWind.dopplerLevel = 0.0f;
			mGhostlyWind.Play();
		}
		else
		{
			if (mGhostlyWind != null)
			{
				mGhostlyWind.Stop();
			}

		}
	}

	/// <summary>
	/// Fade-out for one chase track. It waits 1 s, blends to the track's off snapshot over 3 s, and
	/// waits another 4 s so the blend has finished. Then it stops the source and clears the track's
	/// active flag and coroutine slot. SetChaseMusic(on) can cancel it at any point before that.
	/// </summary>
	IEnumerator TimothyWaitAndDisable(int trackNum)
	{
		Debug.Log("[MUSIC] - Turning off : " + trackNum);
		yield return new WaitForSeconds(1.0f);
		Debug.Log("[MUSIC] - Fading : " + trackNum);
		mChaseMusicOff[trackNum].TransitionTo(3.0f);
		
		yield return new WaitForSeconds(4.0f);
		Debug.Log("[MUSIC] - Stopping : " + trackNum);
		mChaseMusic[trackNum].Stop();
		mChaseMusicActive[trackNum] = false;
		mFadingCoroutine[trackNum] = null;
	}
	
	/// <summary>
	/// Starts one fade-out coroutine for each slot 0..4, so every chase track stops about 5 s
	/// later.
	/// </summary>
	public void StopAllChaseMusic()
	{
		for(int i=0;i<NUM_CHASEMUSIC_TRACKS+1;i++)
		{
			mFadingCoroutine[i] = StartCoroutine(TimothyWaitAndDisable(i));
		}
	}
	/// <summary>
	/// The track index is the enemy id's value minus one; e.g. an id with value 2 uses track 1.
	/// Turning on cancels a pending fade for an active track, plays the source and blends to its on
	/// snapshot over fadeInTime. Turning off schedules TimothyWaitAndDisable.
	/// </summary>
	public void SetChaseMusic(Enemy.EENEMYID id, bool onoff = true, float fadeInTime = 0.1f)
	{
		int trackNum = (int) id - 1;
		if(onoff)
		{
			// A fade that has already finished has nulled its slot and cleared the flag, so there
			// is nothing to cancel.
			if(mFadingCoroutine[trackNum] != null && mChaseMusicActive[trackNum])
			{
				StopCoroutine(mFadingCoroutine[trackNum]);
				mFadingCoroutine[trackNum] = null;
			}
			Debug.Log("[MUSIC] - Playing : " + trackNum);
			mChaseMusicActive[trackNum] = true;
			Instance.PlayMusicAudioSource(mChaseMusic[trackNum]);
			mChaseMusicOn[trackNum].TransitionTo(fadeInTime);
		}
		else
		{
			mFadingCoroutine[trackNum] = StartCoroutine(TimothyWaitAndDisable(trackNum));
		}
	}

	/// <summary>
	/// Needs both menu sources. Turning on always restarts from part 1 and marks segment 1, so that
	/// Update can hand over to the loop when part 1 ends.
	/// </summary>
	public void SetMainMenuAudio(bool onoff)
	{
		if( !m_MenuMusicPart1 || !m_MenuMusicPart2Loop)
		{
			Debug.LogWarning("SoundManager : Main Menu music part 1 and/or part 2 are not set");
			return;
		}

		if(onoff)
		{
			m_MenuMusicPart1.volume = 1.0f * mMusicVolumeScale;
			m_MenuMusicPart2Loop.volume = 1.0f * mMusicVolumeScale;

			m_MenuMusicPart2Loop.Stop();		// ensure part2 is not playing
			m_MenuMusicPart1.Play();

			m_MenuMusicSegmentActive = 1;		// Part 1 is active
		}
		else
		{
			m_MenuMusicPart1.Stop();
			m_MenuMusicPart2Loop.Stop();

			m_MenuMusicSegmentActive = 0;
		}
	}

	/// <summary>
	/// Only the on path does anything: the clip plays once on a temporary source and cannot be
	/// stopped from here.
	/// </summary>
	public void SetTitleToMenuAudio(bool onoff)
	{
		if (m_SfxFETitleToMenu == null) { return; }
		if (onoff)
		{
			PlayClip(m_SfxFETitleToMenu, 1.0f * mSFXVolumeScale, false);
		}
	}
	
	public void SetMenuStartAudio(bool onoff)
	{
		if (m_SfxFEMenuStart == null) { return; }
		if (onoff)
		{
			m_SfxFEMenuStart.volume = 1.0f * mSFXVolumeScale;
			m_SfxFEMenuStart.Play();
		}
		else
		{
			m_SfxFEMenuStart.Stop();
		}
	}

	/// <summary>
	/// Meant to be called once per frame; it lowers the volume by one unit per second. E.g. at 60
	/// fps each call takes about 0.0167 off, so a source at 1 is silent after about a second.
	/// </summary>
	public void FadeAudio(AudioSource audio)
	{
		audio.volume -= Time.deltaTime;
	}
	

	public void SetRandomScareTime()
	{
		mRandomScareTimer = Random.Range(RANDOM_SCARE_MIN_TIME, RANDOM_SCARE_MAX_TIME);
	}

	public void SetRandomGustTime()
	{
		mRandomGustTimer = Random.Range(RANDOM_GUST_MIN_TIME, RANDOM_GUST_MAX_TIME);
	}

	/// <summary>
	/// Plays the source at its current volume; no music scale is applied here.
	/// </summary>
	public void PlayMusicAudioSource(AudioSource source)
	{
		source.dopplerLevel = 0.0f;
		source.Play();
	}
	
	/// <summary>
	/// Scales the source's volume by the effects scale without compounding over repeat plays. The
	/// dictionary stores the source's own volume and its scaled volume; if the source still holds
	/// last time's scaled value, its own volume is restored first. E.g. own 0.8 with scale 0.5
	/// stores (0.8, 0.4); a second play sees 0.4, restores 0.8 and plays at 0.4 again.
	/// </summary>
	public void PlaySFXAudioSource(AudioSource source)
	{
		Vector2 volumes;
		if (mSFXSourceVolumes.TryGetValue(source, out volumes) && source.volume == volumes.y)
		{
			source.volume = volumes.x;		// untouched since its last play: scale its own volume again, not the scaled one
		}
		// This is read after any restore, so it holds the unscaled volume in both cases; a volume
		// changed by other code becomes the new own volume.
		volumes.x = source.volume;
		source.volume *= mSFXVolumeScale;
		mSFXSourceVolumes[source] = new Vector2(volumes.x, source.volume);
		source.dopplerLevel = 0.0f;
		source.Play();
	}



	/// <summary>
	/// Redraws until the pick differs from the previous one. A pick below 1 gives the wind gust,
	/// below 2 the owl, and anything higher the whoosh.
	/// </summary>
	public void PlayRandomScare()
	{
		int randomSound = mLastRandomSound;

		while(randomSound == mLastRandomSound)
		{
			randomSound = Utils.Random(3);
		}

		mLastRandomSound = randomSound;

		AudioClip clip;
		if(randomSound < 0)
		{
			clip = SoundBank.Instance.mWindGust;
		}
		else if(randomSound < 1)
		{
			clip = SoundBank.Instance.mWindGust;
		}
		else if(randomSound < 2)
		{
			clip = SoundBank.Instance.mOwl;
		}
		else
		{
			clip = SoundBank.Instance.mSpookyWhoosh2;
		}

		PlayClip(clip);
	}

	/// <summary>
	/// The creak is placed 20 to 39 units ahead of the player, since the integer Random.Range
	/// excludes its maximum. That offset is then turned about the vertical axis by
	/// Utils.Random(360) degrees, so the distance stays the same but the direction changes.
	/// </summary>
	public void PlayRandomCreak()
	{
		int randomSound = Random.Range(0, SoundBank.Instance.mTreeCreaks.Length);

		Transform camTrans = GameManager.Instance.Player.transform;
		
		Vector3 endPos = camTrans.position + camTrans.forward * (float)Random.Range(20, 40);
		Vector3 camPos = camTrans.position;

		Vector3 dir = endPos - camPos;
		dir = Quaternion.Euler(new Vector3(0, (float)Utils.Random(360), 0)) * dir;
		endPos = dir + camPos;

		PlayClipAtLocation(SoundBank.Instance.mTreeCreaks[randomSound], endPos);
	}
	
	/// <summary>
	/// Started by Update when the gust timer expires. It triggers the forest gust and rolls the
	/// next delay at once, then plays a random gust clip one second later at 0.15 before the
	/// effects scale.
	/// </summary>
	public IEnumerator PlayRandomGust()
	{
		AudioClip randClip = SoundBank.Instance.mWindGusts[Random.Range(0, SoundBank.Instance.mWindGusts.Length)];
		
		ForestManager.Instance.StartWindGust();
		// This must happen before the yield; otherwise Update would see the expired timer on every
		// frame of the wait and start another coroutine each time.
		SetRandomGustTime();

		yield return new WaitForSeconds(1.0f);
		PlayClip(randClip, 0.15f, false);
	}

	public AudioSource PlayClip_ReturnSource(AudioClip clip)
	{
		return PlayClip_ReturnSource(clip, 1.0f);
	}
	
	/// <summary>
	/// Same temporary-object pattern as PlayClip, but it returns the AudioSource so the caller can
	/// adjust or stop it. That source is destroyed with its object once the clip length has passed.
	/// </summary>
	public AudioSource PlayClip_ReturnSource(AudioClip clip, float volume)
	{
		GameObject temp_AS_GO = new GameObject("TempAudio");					// create the temp object
		AudioSource asource = temp_AS_GO.AddComponent<AudioSource>();			// add an audio source
		asource.clip = clip;													// define the clip
		// set other aSource properties:
		asource.volume = volume * mSFXVolumeScale;
		asource.dopplerLevel = 0.0f;

		asource.Play();															// start the sound

		if(temp_AS_GO != null && clip != null)									// safety check
		{
			Destroy(temp_AS_GO, clip.length);									// destroy object after clip duration
		}
		else
		{
			temp_AS_GO = null;
		}

		return asource;
	}

	/// <summary>
	/// Creates a GameObject with its own AudioSource and destroys it after clip.length seconds.
	/// Returns that length so callers can wait for the sound to end. ignorePause keeps it audible
	/// while AudioListener.pause is set.
	/// </summary>
	public float PlayClip(AudioClip clip, float volume, bool ignorePause = false)
	{
		//create a temp gameobject
		GameObject temp_AS_GO = new GameObject("TempAudio");					//create the temp object
		AudioSource asource = temp_AS_GO.AddComponent<AudioSource>();			//add an audio source
		asource.clip = clip;													//define the clip

		asource.dopplerLevel = 0.0f;
		asource.volume = volume * mSFXVolumeScale;
		asource.ignoreListenerPause = ignorePause;

		asource.Play ();														//start the sound

		Destroy (temp_AS_GO, clip.length);										//destroy object after clip duration

		return clip.length;													//return the clip length for use elsewhere
	}
	
	public void PlayClip(AudioClip clip)
	{
		PlayClip(clip, 1.0f, false);
	}

	/// <summary>
	/// 3D variant with linear rolloff and full spatial blend, so the sound is silent beyond
	/// maxDistance. It also rolls a new scare delay, so every positioned sound postpones the next
	/// random scare.
	/// </summary>
	public float PlayClipAtLocation(AudioClip clip, Vector3 loc, float volume, float maxDistance)
	{
		SetRandomScareTime();
		
		//create a temp gameobject
		GameObject temp_AS_GO = new GameObject("TempAudio");					//create the temp object
		temp_AS_GO.transform.position = loc;									//set its position
		AudioSource asource = temp_AS_GO.AddComponent<AudioSource>();			//add an audio source
		asource.clip = clip;													//define the clip
		asource.dopplerLevel = 0.0f;
		asource.rolloffMode = AudioRolloffMode.Linear;
		asource.spatialBlend = 1.0f;
		asource.maxDistance = maxDistance;
		asource.volume = volume * mSFXVolumeScale;

		asource.Play();															//start the sound

		Destroy(temp_AS_GO, clip.length);										//destroy object after clip duration
		
		return clip.length;													//return the clip length for use elsewhere
	}
	
	
	public void PlayClipAtLocation(AudioClip clip, Vector3 loc, float volume)
	{
		PlayClipAtLocation(clip, loc, volume, 100.0f);
	}
	
	
	public void PlayClipAtLocation(AudioClip clip, Vector3 loc)
	{
		PlayClipAtLocation(clip, loc, 1.0f, 100.0f);
	}

	
	/// <summary>
	/// Returns the next clip from a shuffled playlist kept per array. Each index is used once per
	/// round, and the same list is reshuffled when PlayedCount reaches the array length. E.g. three
	/// clips shuffled to [2,0,1] return clips 2, 0 and 1, then a fresh order. A null or empty array
	/// logs an error and returns null; a single clip is returned with a warning and gets no
	/// playlist.
	/// </summary>
	public AudioClip GetRandomClip(AudioClip[] clipArray)
	{
		if (clipArray == null || clipArray.Length == 0)
		{
			Debug.LogError("Empty or missing sound array");
			return null;
		}

		AudioClip randomClip = clipArray[0];	// default

		if (clipArray.Length <= 1)
		{
			Debug.LogWarning("GetRandomClip() - input clipArray only contains one element");
			return randomClip;
		}

		if (!mAudioClipPlaylistDict.ContainsKey(clipArray))
		{
			var clipIndices = new List<int>();
			for (int i = 0; i < clipArray.Length; i++)
			{
				clipIndices.Add(i);
			}
			clipIndices.Shuffle();

			var playlist = new AudioClipPlaylist();
			playlist.AudioClipIndices = clipIndices;
			playlist.PlayedCount = 0;

			int randomClipIndex = playlist.AudioClipIndices[playlist.PlayedCount];
			playlist.PlayedCount++;

			mAudioClipPlaylistDict.Add(clipArray, playlist);

			randomClip = clipArray[randomClipIndex];
		}
		else
		{
			var playlist = mAudioClipPlaylistDict[clipArray];

			if (playlist.PlayedCount == clipArray.Length)
			{
				playlist.AudioClipIndices.Shuffle();
				playlist.PlayedCount = 0;
			}

			int randomClipIndex = playlist.AudioClipIndices[playlist.PlayedCount];
			playlist.PlayedCount++;

			randomClip = clipArray[randomClipIndex];
		}
		
		return randomClip;
	}

	/// <summary>
	/// Like the other random-play overloads, this returns 0 for a null or empty array before
	/// GetRandomClip is reached.
	/// </summary>
	public float PlayRandomClipAtLocation(AudioClip[] clipArray, Vector3 loc, float volume, float maxDistance)
	{
		if (clipArray == null || clipArray.Length <= 0)
			return 0.0f;

		return PlayClipAtLocation(GetRandomClip(clipArray), loc, volume, maxDistance);
	}
	
	
	public float PlayRandomClipAtLocation(AudioClip[] clipArray, Vector3 loc, float volume)
	{
		if (clipArray == null || clipArray.Length <= 0)
			return 0.0f;

		return PlayClipAtLocation(GetRandomClip(clipArray), loc, volume, 100.0f);
	}
	

	public float PlayRandomClipAtLocation(AudioClip[] clipArray, Vector3 loc)	
	{
		if (clipArray == null || clipArray.Length <= 0)
			return 0.0f;

		return PlayClipAtLocation(GetRandomClip(clipArray), loc, 1.0f, 100.0f);
	}
	
	public float PlayRandomClip(AudioClip[] clipArray, float volume)
	{
		if (clipArray == null || clipArray.Length <= 0)
			return 0.0f;

		return PlayClip(GetRandomClip(clipArray), volume, false);
	}
	
	public float PlayRandomClip(AudioClip[] clipArray)
	{
		if (clipArray == null || clipArray.Length <= 0)
			return 0.0f;

		return PlayClip(GetRandomClip(clipArray), 1.0f, false);
	}
	
	/// <summary>
	/// Plays one breathing clip on the player's own AudioSource. It is skipped while audio banks
	/// are playing or a previous breath is still timed. Movement picks the index (running 2,
	/// walking 1, otherwise 0) and fear picks the set (above 20 heavy, above 10 medium, else
	/// light); e.g. fear 15 while walking plays mBreathingMedium[1].
	/// </summary>
	public void PlayPanicAudio()
	{
		if(AudioBanksManager.Exists() && AudioBanksManager.Instance.IsPlaying() == true)
		{
			return;
		}

		if(mPanicTimer > 0.0f)
		{
			return;
		}
		
		Player player = GameManager.Instance.Player;
		PlayerController controller = player.GetComponent<PlayerController>();
		int clipNumber;
		
		if(controller.IsRunning)
		{
			clipNumber = 2;
		}
		else if(controller.IsWalking)
		{
			clipNumber = 1;
		}
		else
		{
			clipNumber = 0;
		}
		
		AudioSource source = player.GetComponent<AudioSource>();
		if(player.FearRating > 20.0f)
		{
			source.clip = SoundBank.Instance.mBreathingHeavy[clipNumber];
		}
		else if(player.FearRating > 10.0f)
		{
			source.clip = SoundBank.Instance.mBreathingMedium[clipNumber];
		}
		else
		{
			source.clip = SoundBank.Instance.mBreathingLight[clipNumber];
		}
		
		// Blocks further breaths until Update has counted this clip's full length down.
		mPanicTimer = source.clip.length;
		source.dopplerLevel = 0.0f;
		source.volume = 0.2f * mSFXVolumeScale;
		source.Play();
	}

	public void StopPanicAudio()
	{
		AudioSource source = GameManager.Instance.Player.GetComponent<AudioSource>();
		if(source != null)
		{
			source.Stop();
		}
	}
	
	/// <summary>
	/// Clamps to 0..1 and applies it at once. The theme, wind and both menu parts get the full
	/// scale. Outside the front end, chase tracks 0..3 and the forest ambient sources get half of
	/// it.
	/// </summary>
	public void SetMusicVolume(float volume)
	{
		mMusicVolumeScale = Mathf.Clamp01(volume);
		if (mMainThemeSource != null)
		{
			mMainThemeSource.volume = mMusicVolumeScale;
		}

		if(mGhostlyWind != null)
		{
			mGhostlyWind.volume = mMusicVolumeScale;
		}

		if (!mIsFrontEnd)
		{
			for (int i = 0; i < NUM_CHASEMUSIC_TRACKS; ++i)
			{
				if (mChaseMusic.Length != 0 && mChaseMusic[i] != null)
				{
					mChaseMusic[i].volume = 0.5f * mMusicVolumeScale;
				}
			}

			for (int i = 0; i < ForestManager.Instance.mAmbientAudioSources.Length; ++i)
			{
				if (ForestManager.Instance.mAmbientAudioSources[i] != null)
				{
					ForestManager.Instance.mAmbientAudioSources[i].volume = 0.5f * mMusicVolumeScale;
				}
			}
		}

		// MAIN MENU MUSIC
		if (m_MenuMusicPart1 != null)
		{
			m_MenuMusicPart1.volume = mMusicVolumeScale;
		}
		if (m_MenuMusicPart2Loop != null)
		{
			m_MenuMusicPart2Loop.volume = mMusicVolumeScale;
		}
	}
	
	/// <summary>
	/// Only stores the clamped scale; sources already playing keep their volume, and the new value
	/// applies from their next play.
	/// </summary>
	public void SetSFXVolume(float volume)
	{
		mSFXVolumeScale = Mathf.Clamp(volume, mSFXMinVolume, mSFXMaxVolume);
	}
	
	// Use this for initialization
	void Awake () 
	{
		// Reset reads SaveGameController.Instance here, so that instance must already exist when
		// this object wakes.
		sInstance = this;
		mMainThemeSource = GetComponent<AudioSource>();
		mAudioClipPlaylistDict = new Dictionary<AudioClip[], AudioClipPlaylist>();
		Reset ();
	}
	
	/// <summary>
	/// During gameplay outside the front end, this counts down the scare, gust and breathing
	/// timers. A due scare always rolls a new delay but plays only when Utils.RandBool is true.
	/// </summary>
	void Update()
	{
		if (!mIsFrontEnd && GameManager.Instance.mCurrentGameState == GameManager.EGameState.GAMEPLAY)
		{
			mRandomScareTimer -= Time.deltaTime;
			mRandomGustTimer -= Time.deltaTime;
			mPanicAudioCooldown -= Time.deltaTime;

			if(mRandomScareTimer <= 0.0f)
			{
				SetRandomScareTime();
				if(Utils.RandBool)
				{
					PlayRandomScare();
				}
			}

			if(mPanicTimer > 0.0f)
			{
				mPanicTimer -= Time.deltaTime;
			}
		
			if(mRandomGustTimer <= 0.0f)
			{
				StartCoroutine(PlayRandomGust());		
			}
		}

		// Menu music hand-off. In segment 1, once part 1 stops or reaches its end, the looping
		// part 2 starts at the music scale and the segment becomes 2. Segment 2 only checks the
		// loop and logs.
		if (mIsFrontEnd && MenuMusicSegmentActive > 0)
		{
			if (MenuMusicSegmentActive > 2)
			{
				Debug.LogWarning("SoundManager : m_MenuMusicSegmentActive is invalid");
				return;
			}

			bool isPart1Playing = m_MenuMusicPart1.isPlaying;
			bool isPart2Playing = m_MenuMusicPart2Loop.isPlaying;

			if (MenuMusicSegmentActive == 1)		// Part 1 playing
			{
				// Either the play time reaching the clip length or isPlaying turning false counts
				// as part 1 being finished.
				bool isDone = (m_MenuMusicPart1.time >= m_MenuMusicPart1.clip.length);
				bool isLooping = m_MenuMusicPart1.loop;

				if (isLooping)
				{
					Debug.LogWarning("SoundManager : main menu music part 1 is set to loop. (bad!)");
					return;
				}

				if (isDone || !isPart1Playing)
				{
					m_MenuMusicPart1.Stop();
					m_MenuMusicPart2Loop.volume = 1.0f * mMusicVolumeScale;
					m_MenuMusicPart2Loop.Play();

					MenuMusicSegmentActive = 2;

					Debug.Log("SoundManager : transitioned main menu music from part 1 to part 2.");
				}

			}
			else if (MenuMusicSegmentActive == 2)	// Part 2 playing and looping
			{
				bool isDone = m_MenuMusicPart2Loop.time >= m_MenuMusicPart2Loop.clip.length;
				bool isLooping = m_MenuMusicPart2Loop.loop;

				if (!isLooping)
				{
					Debug.LogWarning("SoundManager : main menu music part 2 is NOT set to loop. (bad!)");
					return;
				}

				if (!isPart2Playing)
				{
					Debug.LogWarning("SoundManager : main menu music part 2 is supposed to be looping, but is not playing!");
					return;
				}

				if (isDone)
				{
					Debug.Log("SoundManager : Main menu music part 2 just looped.");
				}
			}
		}
	}
}
