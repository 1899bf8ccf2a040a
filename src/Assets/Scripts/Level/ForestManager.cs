/*
 * Runs one forest level from a single instance that Awake stores in sInstance. Start takes the
 * level length from mHourTimes for the current level and sets the bell, halfway and ambience
 * points from it. During GAMEPLAY, Update runs candle spawning, the level clock (bells, the end of
 * the night, enemy spawn checks), stepped ambient audio and any wind gust started by
 * StartWindGust. Candles are tracked in mCandles, and the location indices they use are tracked in
 * mCandlePosition, which GenerateCandles creates and GenerateSingleCandle needs. Each item
 * delivery moves the sky one hour on and unlocks evidence once; the fifth delivery runs the outro,
 * while earlier ones spawn a graveyard candle.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityStandardAssets.ImageEffects;
using System.Collections;
using System.Collections.Generic;

public class ForestManager : MonoBehaviour
{
	/// <summary>
	/// GenerateCandles places NUM_CANDLES - 1 candles, so 5.
	/// </summary>
	public const int NUM_CANDLES = 6;
	/// <summary>
	/// Deliveries needed for AllItemsDelivered and for the end-of-game branch in DeliverItem.
	/// </summary>
	private const int NUM_ITEMS = 5;
	private const float WIND_SPEED_LOW = 0.15f;
	private const float WIND_TURBULENCE_LOW = 0.001f;
	private const float WIND_PARTICLE_SPEED_LOW = 1.5f;
	private const float WIND_SPEED_HIGH = 0.3f;
	private const float WIND_TURBULENCE_HIGH = 0.01f;
	private const float WIND_PARTICLE_SPEED_HIGH = 3.5f;
	/// <summary>
	/// Gust duration in seconds; GetWindGustAmount also uses it as the half period of its sine.
	/// </summary>
	private const float WIND_GUST_LENGTH = 5f;

	/// <summary>
	/// Seconds of scaled time spent in SHOW_DAYLIGHT before the outro starts.
	/// </summary>
	private const float DAYLIGHT_TIME_LENGTH = 20f;
	private const float MINUTES_PER_HOUR = 60;
	private const float HOURS_PER_DAY = 24;

	/// <summary>
	/// The end bell rings this many seconds before mEndTime.
	/// </summary>
	private const float BELL_TIME = 1;
	/// <summary>
	/// The night is split into this many equal ambience steps.
	/// </summary>
	private const float NUM_AMBIENCE_LEVELS = 6;

	private const float EPILOGUE_WIND_SPEED = 6;

	/// <summary>
	/// A randomly chosen spawn location closer than this to the player is skipped for that attempt.
	/// </summary>
	private const float SPAWN_CANDLE_PROXIMITY = 30;

	public List<Candle> mCandles = new List<Candle>();
	public GameObject mPlayerFinishPoint;
	public GameObject mFinalGravestone;
	public Transform mEnemyDespawnPoint;
	public GameObject[] mCandleLocations;
	public GameObject[] mCalebSpawnPositions;
	public ScreamingLady mScreamingLady;
	public ItemPickup mCurrentHeldItem;

	// Evidence Unlock Terms
	public string mTimEvidenceUnlockedTerm;
	public string mLillianEvidenceUnlockedTerm;
	public string mTomEvidenceUnlockedTerm;
	public string mBennyEvidenceUnlockedTerm;
	public string mCalebEvidenceUnlockedTerm;

	static public ForestManager sInstance = null;
	static public ForestManager Instance { get { return sInstance; } }

	public int mItemsDelivered = 0;


	/// <summary>
	/// Indexed by GameManager.Level and multiplied by 60 in Start, so each entry gives the level
	/// length in minutes of play; 10 gives 600 seconds.
	/// </summary>
	public float[] mHourTimes;
	public ForestPositions mForestPositioner;

	public GlobalFog mGlobalFog;
	public GameObject[] mPointsOfInterest;
	public ParticleLOD[] mMistFX;
	public TOD_Sky mTODSky; 
	public WindZone mWindZone;
	/// <summary>
	/// Counts down from WIND_GUST_LENGTH; a value above 0 means a gust is running.
	/// </summary>
	float mGustTimeLength;
	
	/// <summary>
	/// Grows only in the SHOW_DAYLIGHT state and drives the fog distance and the outro.
	/// </summary>
	float mDaytimeTimer;

	// Audio System
	public AudioMixerSnapshot[] mAudioMixerSnapshots;
	public AudioSource[] mAmbientAudioSources;
	public AudioSource mEpilogueAudioSource;

	public LayerMask mStandableLayers;

	/// <summary>
	/// Indices into mCandleLocations that already hold a candle, so locations are not reused.
	/// </summary>
	List<int> mCandlePosition;
	public Transform mGraveyardCandleLocation;

	float mLevelTimer;
	float mHalfwayTime;
	float mEndTime;
	float mEndBellTime;
	float mAmbienceTimer;
	float mCandleCooldownTimer;	// Timer to control our spawning rate for candles
	/// <summary>
	/// Shared index into mAmbientAudioSources and mAudioMixerSnapshots.
	/// </summary>
	int	  mAmbienceLevel;
	int	  mLevel;

	bool   mTimeFrozen;
	bool   mInfiniteTime;
	bool   mPrequelLevel;
    private void Awake()
    {
		sInstance = this;
		mGustTimeLength = 0;
	}

	public Terrain mTerrain;

    public bool IsLevelComplete
	{
		// Turns true at mEndBellTime, one second before the night actually ends.
		get { return mLevelTimer >= mEndBellTime; }
	}

	public float LevelTimer			{ get { return mLevelTimer; } }
	/// <summary>
	/// Rises linearly from 0 to 25 over the night; halfway gives 12.5, and it keeps rising past 25
	/// if the timer runs on.
	/// </summary>
	public float TimeToFearRating	{ get { return (mLevelTimer / mEndTime) * 25f; } }
	public bool	 AllItemsDelivered	{ get { return mItemsDelivered >= NUM_ITEMS; } }
	private void Start()
	{
		mLevelTimer = 0;
		// With an entry of 10: mEndTime 600, mEndBellTime 599, mHalfwayTime 300, and ambience
		// steps every 100 seconds.
		mEndTime = mHourTimes[GameManager.Instance.Level] * MINUTES_PER_HOUR;
		mEndBellTime = mEndTime - BELL_TIME;
		mHalfwayTime = mEndTime / 2;
		mAmbienceTimer = mEndTime / NUM_AMBIENCE_LEVELS;

		// Integer division, so levels 2 and 3 both start at hour 1.
		mTODSky.Cycle.Hour = GameManager.Instance.Level / 2;
		// A 600 second level gives (600/60)*24 = 240 minutes per sky day, which is 10 minutes per
		// sky hour, so the sky moves about one hour over the level.
		mTODSky.Components.Time.DayLengthInMinutes = (mEndTime / MINUTES_PER_HOUR) * HOURS_PER_DAY;

		// Adjust the volume of the ambient audio;
		foreach (AudioSource source in mAmbientAudioSources)
		{
			source.volume = SoundManager.Instance.MusicVolumeScale;
		}

		mLevel = GameManager.Instance.Level;

		if (GameManager.Instance.IsLastLevel)
			SetMistFXSpeed(EPILOGUE_WIND_SPEED);

		mPrequelLevel = GameManager.Instance.IsPrequellevel;
		if (mPrequelLevel)
		{
			// Prequel time never ends the level: UpdateTime only counts up, and the huge day
			// length practically stops the sky.
			mInfiniteTime = true;
			mTODSky.Components.Time.DayLengthInMinutes = float.MaxValue;
		}
	}

	public void SetItemsAvailable(bool onoff)
	{
		// Searches the whole scene for pickups on every call, so pickups that are not registered
		// anywhere are still reached.
		ItemPickup[] itemArray = FindObjectsOfType<ItemPickup>();

		for (int i = 0; i < itemArray.Length; i++)
		{
			itemArray[i].SetVisible(onoff);
		}
	}

	IEnumerator PlayBellSound(float delay = 0)
	{
		// Waits 2 seconds of scaled time before the bell plays.
		yield return new WaitForSeconds(2.0f);
		SoundManager.Instance.PlayClip(SoundBank.Instance.mBell, 0.7f,false);
	}

	// Called by the "delivery area" collider
	public void DeliverItem()
	{
		// Counted first, so the audio and end checks below already see this delivery; the first
		// delivery reads as 1.
		mItemsDelivered++;

		// If it's the 1st time delivering that item, trigger the "unlocked" text
		switch (mCurrentHeldItem.mEnemyID)
		{
			case Enemy.EENEMYID.TIMOTHY:
				if (!SaveGameController.Instance.GetLostItem(LostItem.LOSTITEMTYPE.LOSTITEM_06))
				{
					LostItemsManager.Instance.DisplayUnlockedMessage(mTimEvidenceUnlockedTerm);
					SaveGameController.Instance.SaveLostItem(LostItem.LOSTITEMTYPE.LOSTITEM_06, true);
				}
				break;
			case Enemy.EENEMYID.LILLIAN:
				if (!SaveGameController.Instance.GetLostItem(LostItem.LOSTITEMTYPE.LOSTITEM_04))
				{
					LostItemsManager.Instance.DisplayUnlockedMessage(mLillianEvidenceUnlockedTerm);
					SaveGameController.Instance.SaveLostItem(LostItem.LOSTITEMTYPE.LOSTITEM_04, true);
				}
				break;
			case Enemy.EENEMYID.THOMAS:
				if (!SaveGameController.Instance.GetLostItem(LostItem.LOSTITEMTYPE.LOSTITEM_07))
				{
					LostItemsManager.Instance.DisplayUnlockedMessage(mTomEvidenceUnlockedTerm);
					SaveGameController.Instance.SaveLostItem(LostItem.LOSTITEMTYPE.LOSTITEM_07, true);
				}
				break;
			case Enemy.EENEMYID.BENNY:
				if (!SaveGameController.Instance.GetLostItem(LostItem.LOSTITEMTYPE.LOSTITEM_05))
				{
					LostItemsManager.Instance.DisplayUnlockedMessage(mBennyEvidenceUnlockedTerm);
					SaveGameController.Instance.SaveLostItem(LostItem.LOSTITEMTYPE.LOSTITEM_05, true);
				}
				break;
			case Enemy.EENEMYID.CALEB:
				if (!SaveGameController.Instance.GetLostItem(LostItem.LOSTITEMTYPE.LOSTITEM_08))
				{
					LostItemsManager.Instance.DisplayUnlockedMessage(mCalebEvidenceUnlockedTerm);
					SaveGameController.Instance.SaveLostItem(LostItem.LOSTITEMTYPE.LOSTITEM_08, true);
				}
				break;
		}
        // Each delivery moves the sky one hour on, on top of its own cycle.
        mTODSky.Cycle.Hour++;

		mCurrentHeldItem = null;

		if (AudioBanksManager.Exists())
		{
			// Count 1 gives the first-item bark, counts 2 to 4 give the next-item bark, and 5 or
			// more give the last-item bark.
			AudioBank.Availability availability =
				mItemsDelivered == 1						? AudioBank.Availability.DeliveringFirstItem :
				mItemsDelivered < NUM_ITEMS					? AudioBank.Availability.DeliveringNextItem :
															  AudioBank.Availability.DeliveringLastItem;
			AudioBanksManager.Instance.PlayAudioBark(AudioBank.Content.DeliverItem, availability);
		}

		if (GuideRavenManager.Exists())
		{
			GuideRavenManager.Instance.CurrentDeliveryType = Collectible.COLLECTIBLETYPE.INVALID;
		}

		if (mItemsDelivered >= NUM_ITEMS)
		{
			Debug.Log("FOUND ALL ITEMS!!! GOOD JOB!!! ");
			EnemyManager.Instance.DespawnAndRemoveAllEnemies();

			EventManager.Instance.ForceStartEvent(EventManager.Instance.mPrequelOutroEvent);

			if (GuideRavenManager.Exists())
			{
				GuideRavenManager.Instance.SetState(GuideRavenManager.State.END_GAME);
			}
			mScreamingLady.gameObject.SetActive(false);

			SoundManager.Instance.StopAllChaseMusic();

			Achievements.SetAchievement(ACHIEVEMENTS.LAID_TO_REST);
		}
		else
		{
			Debug.Log("Spawning new graveyard candle.");
			GenerateGraveyardCandle();
		}

		// Both branches ring the delayed bell and show the pickups again.
		StartCoroutine(PlayBellSound());
		SetItemsAvailable(true);
    }

	public void StartWindGust()
	{
		// Gusts are ignored while the prequel event runs.
		if (EventManager.Instance.IsPrequelEventActive)
			return;

		mGustTimeLength = WIND_GUST_LENGTH;
		mWindZone.windMain = WIND_SPEED_HIGH;
		mWindZone.windTurbulence = WIND_TURBULENCE_HIGH;

		// Each gust sets the player's body warmth to zero.
		GameManager.Instance.Player.mBodyWarmth = 0f;
	}

	void SetMistFXSpeed(float speed)
	{
		if (mMistFX != null)
		{
			int count = mMistFX.Length;
			for (int i = 0; i < count; i++)
			{
				mMistFX[i].playbackSpeed = speed;
			}
		}
	}

	public float GetWindGustAmount()
	{
		if (mGustTimeLength <= 0)
			return 0;

		// sin(t*π/5) runs from about 0 at t=5 up to 1 at t=2.5 and back toward 0, so strength
		// rises and falls over the gust.
		return Mathf.Sin(mGustTimeLength * Mathf.PI / WIND_GUST_LENGTH);
	}

	public float GetTimeOfDay()
	{
		return mTODSky.Cycle.Hour;
	}

	public void HideTreesOnTerrain()
	{
		mTerrain.drawTreesAndFoliage = false;
	}

	public void ShowTreesOnTerrain()
	{
		mTerrain.drawTreesAndFoliage = true;
	}

	/// <summary>
	/// Casts down from testHeight over 2*testHeight, by default from y=30 to y=-30, and takes the
	/// first hit on a standable layer. If nothing is hit, it falls back to the sampled terrain
	/// height.
	/// </summary>
	public Vector3 FixTerrainPosition(Vector3 pos, float testHeight = 30)
	{
		Vector3 start = new Vector3(pos.x, testHeight, pos.z);
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(start, Vector3.down, out hit, testHeight * 2, mStandableLayers))
		{
			return hit.point;
		}
		pos.y = mTerrain.SampleHeight(new Vector3(pos.x, 0, pos.z)); 
		return pos;
	}

	/// <summary>
	/// Only lit candles count. Each gives (15 - distance), clamped to 0..15, times its light
	/// intensity; a candle 5 m away at intensity 2 gives 20. The result is the strongest single
	/// value, not a sum, and 0 when no candle is lit.
	/// </summary>
	public float GetIlluminanceRating(Vector3 pos)
	{
		float maxLight = 0;
		for (int i = 0; i < mCandles.Count; i++)
		{
			if (!mCandles[i].IsLit)
				continue;
			float dist = Vector3.Distance(pos, mCandles[i].transform.position);
			dist = Mathf.Clamp(15 - dist, 0, 15);
			float currentLight = dist * mCandles[i].Light.intensity;
			if (currentLight > maxLight)
				maxLight = currentLight;
		}
		return maxLight;
	}

	public void ClearCandles()
	{
		// Destroys every Candle in the scene, including ones not in mCandles, and then empties the
		// list.
		Candle[] candles = FindObjectsOfType<Candle>();

		foreach (Candle candle in candles)
		{
			Destroy(candle.gameObject);
		}

		mCandles.Clear();
	}

	public void GenerateGraveyardCandle()
	{
		// Delete any candles around graveyard point;
		for (int i = mCandles.Count-1; i >= 0; i--)
		{
			if (Vector3.Distance(mCandles[i].transform.position, mGraveyardCandleLocation.position) < 20)
			{
				mCandles[i].SetCandleState(Candle.CandleState.REMOVED);
				Debug.Log("Clearing out stupid candle first...");
			}
		}

		GameObject tParentCandle = Instantiate(Resources.Load("Prefabs/Candle_Prequel")) as GameObject;
		Candle candleScript = tParentCandle.GetComponent<Candle>();

		mCandles.Add(candleScript);
		tParentCandle.transform.position = mGraveyardCandleLocation.position;
		// Lifetime shrinks as the ambience rises: level 0 gives 100 and level 4 gives 70.
		candleScript.LifeTime = 100 - (mAmbienceLevel * 7.5f);
		candleScript.UpdateCandleHeight();
	}

	public void GenerateSingleCandle()
	{
		// During the prequel event, spawning is retried 30 seconds later.
		if (EventManager.Instance.IsPrequelEventActive)
		{
			mCandleCooldownTimer = 30;
			return;
		}

		// After 22 used locations, the cooldown is set so high that spawning stops.
		if (mCandlePosition.Count >= 22)
		{
			mCandleCooldownTimer = float.MaxValue; // Infinite cooldown
			return;
		}

		// The integer Random.Range excludes its upper bound, so picks run from 1 to 23; the loop
		// draws again until it finds an unused index.
		int nextLocation = Random.Range(1,24);	
		while (mCandlePosition.Contains(nextLocation))
		{
			nextLocation = Random.Range(1,24);
		}

		// Returns without resetting the cooldown, so the still-negative timer retries on the next
		// frame with a new pick.
		if (Utils.PlayerDistToObject(mCandleLocations[nextLocation].transform.position) < SPAWN_CANDLE_PROXIMITY)
			return;
		
		GameObject tParentCandle = Instantiate(Resources.Load("Prefabs/Candle")) as GameObject;
		Candle candleScript = tParentCandle.GetComponent<Candle>();

		mCandlePosition.Add(nextLocation);
		mCandles.Add(candleScript);
		tParentCandle.transform.position = mCandleLocations[nextLocation].transform.position;
		// Gives 50 to 99; a lifetime of 90 gives a cooldown of 60 seconds.
		candleScript.LifeTime = Random.Range(50, 100);
		candleScript.UpdateCandleHeight();

		mCandleCooldownTimer = candleScript.LifeTime / 1.5f; // When the candle will be out, the cooldown begins
	}

	public void GenerateCandles()
	{
		// Recreated on every call, and before the prequel return, so GenerateSingleCandle always
		// finds a list.
		mCandlePosition = new List<int>();

		if (mPrequelLevel)
			return;

		// Places five candles at distinct locations: the first two from indices 0 to 3, the rest
		// from 0 to 23.
		for (int i = 0; i < NUM_CANDLES-1; i++)
		{
			GameObject tParentCandle = Instantiate(Resources.Load("Prefabs/Candle")) as GameObject;
			Candle candleScript = tParentCandle.GetComponent<Candle>();

			int tNextPlace = 1;

			if (i < 2)
			{
				tNextPlace = Random.Range(0, 4);
				while (mCandlePosition.Contains(tNextPlace))
				{
					tNextPlace = Random.Range(0, 4);
				}
			}
			else
			{
				tNextPlace = Random.Range(0, 24);
				while (mCandlePosition.Contains(tNextPlace))
				{
					tNextPlace = Random.Range(0, 24);
				}
			}

			mCandlePosition.Add(tNextPlace);
			mCandles.Add(candleScript);
			tParentCandle.transform.position = mCandleLocations[tNextPlace].transform.position;

			int level = GameManager.Instance.Level;
			// Later candles burn shorter on higher levels; level 3 with i=4 gives 88.
			candleScript.LifeTime = 100 - (level * i);
			candleScript.UpdateCandleHeight();
		}
	}

	public void InitEnemies()
	{
	}

	/// <summary>
	/// Clears candles, places the player and the first candle, sets the sky to hour 0 and calm
	/// wind, and gives spawning a 30 second delay. On the last level it keeps the final gravestone
	/// and blocks candle spawning.
	/// </summary>
	public void Initialize()
	{
		ClearCandles();

		mForestPositioner.SetPositions();
		mTODSky.Cycle.Hour = 0;
		mWindZone.windMain = WIND_SPEED_LOW;
		mWindZone.windTurbulence = WIND_TURBULENCE_LOW;

		if (!GameManager.Instance.IsLastLevel)
		{
			mFinalGravestone.SetActive(false);
			mCandleCooldownTimer = 30;
		}
		else
		{
			mCandleCooldownTimer = float.MaxValue;
		}
	}

	public void ResetWorld()
	{
		// Initialize has to run first because it destroys all candles before new ones are
		// generated.
		Initialize();

		if (!GameManager.Instance.IsLastLevel)
			GenerateCandles();

	}

	/// <summary>
	/// Removes candles, brings back the sun light and strong wind from hour 6, and doubles game
	/// speed. At scale 2 the 20 second daylight phase in Update lasts about 10 real seconds before
	/// Update resets the scale to 1.
	/// </summary>
	public void SetDaylightMode()
	{
		ClearCandles();

        mTODSky.GetComponentInChildren<Light>().enabled = true;
		mTODSky.GetComponentInChildren<Light>().shadows = LightShadows.Soft;
		
	        mWindZone.windMain = WIND_SPEED_HIGH;
	        mWindZone.windTurbulence = WIND_TURBULENCE_HIGH;
			mTODSky.Cycle.Hour = 6;

		mTODSky.Ambient.UpdateInterval = 0.05f;
		Time.timeScale = 2f;
		mTODSky.Components.Time.DayLengthInMinutes = DAYLIGHT_TIME_LENGTH / 4f;

		GameManager.Instance.Player.mArmAnimator.SetBool("IsRunning", false);
		GameManager.Instance.Player.mArmAnimator.SetTrigger("StartDiscardCandle");
	}

	public void SetFreezeForestTime(bool onoff)
	{
		// Freezing also pauses UpdateTime and UpdateAmbience, not only the sky.
		mTimeFrozen = onoff;
		mTODSky.Components.Time.FreezeTime = onoff;
	}

	public void StopAmbience()
	{
		mAmbientAudioSources[mAmbienceLevel].Stop();
	}

	/// <summary>
	/// Increments before indexing, so the source and snapshot used are the new level's. The timer
	/// restarts at one sixth of the night, and a null source stops before the snapshot changes.
	/// </summary>
	public void IncreaseAmbienceLevel(float fadeDuration = 5)
	{
		mAmbienceLevel++;

		mAmbienceTimer = mEndTime / NUM_AMBIENCE_LEVELS;

		if (mAmbientAudioSources[mAmbienceLevel] == null)
			return;

		SoundManager.Instance.PlayMusicAudioSource(mAmbientAudioSources[mAmbienceLevel]);
		mAudioMixerSnapshots[mAmbienceLevel].TransitionTo(fadeDuration);

		// Stop off the old ambiences.
		if (mAmbienceLevel > 2  && mAmbientAudioSources[mAmbienceLevel - 2] != null)
		{
			mAmbientAudioSources[mAmbienceLevel - 2].Stop();
		}
	}

	void UpdateAmbience()
	{
		if (mTimeFrozen || mPrequelLevel)
			return;

		// Ambience stops stepping after level 6.
		if (mAmbienceLevel >= NUM_AMBIENCE_LEVELS)
			return;

		mAmbienceTimer -= Time.deltaTime;
		if (mAmbienceTimer <= 0)
		{
			IncreaseAmbienceLevel();
		}
	}

	void UpdateCandleSpawning ()
	{
		mCandleCooldownTimer -= Time.deltaTime;
		// Once below zero, this calls GenerateSingleCandle every frame until that call resets the
		// cooldown.
		if (mCandleCooldownTimer < 0)
			GenerateSingleCandle();	
	}

	void UpdateTime()
	{
		// Prequel time only counts up, with no bells, no end and no enemy spawn checks.
		if (mInfiniteTime)
		{
			mLevelTimer += Time.deltaTime;
			return;
		}

		if (mTimeFrozen)
			return;

		// Events pause the clock on levels below 5.
		if (EventManager.Instance.IsEventActive && mLevel < 5)
			return;

		// Comparing the old and new timer makes each threshold fire on exactly one frame.
		float newTimer = mLevelTimer + Time.deltaTime;

		// Bell sounds
		if (mLevelTimer < mHalfwayTime && newTimer >= mHalfwayTime)
		{
			SoundManager.Instance.PlayClip(SoundBank.Instance.mBell);
		}

		if (mLevelTimer < mEndBellTime && newTimer >= mEndBellTime && !GameManager.Instance.IsLastLevel)
		{
			SoundManager.Instance.PlayClip(SoundBank.Instance.mBell);
		}

		// Fires once at the end of the night: the last level starts the epilogue, and other levels
		// finish.
		if (mLevelTimer < mEndTime && newTimer >= mEndTime)
		{
			// Despawn Benny & Caleb
			EnemyManager.Instance.DespawnBennyCaleb();

			// Sunrise!
			if (GameManager.Instance.IsLastLevel)
				EventManager.Instance.StartEpilogueEvent();
			else
				GameManager.Instance.FinishLevel();
		}

		// Update the time in the level
		mLevelTimer += Time.deltaTime;	

		// Enemy spawns are checked against the updated timer every frame the clock runs.
		EnemyManager.Instance.CheckEnemySpawnTime(mLevelTimer);
	}

	void Update ()
	{
		if (GameManager.Instance.GameState == GameManager.EGameState.GAMEPLAY)
		{
			UpdateCandleSpawning();
			UpdateTime();
			UpdateAmbience();

			if (mGustTimeLength > 0)
			{
				// utilTime grows from 0 over the gust. Lerp clamps it to 1, so mist speed reaches
				// 3.5 after the first second.
				float utilTime = WIND_GUST_LENGTH - mGustTimeLength;
				SetMistFXSpeed(Mathf.Lerp(1, WIND_PARTICLE_SPEED_HIGH, utilTime));

				// Covering starts once 4.5 seconds or less remain, so half a second into the gust.
				if (mGustTimeLength <= WIND_GUST_LENGTH - (WIND_GUST_LENGTH / 10))
				{
					GameManager.Instance.Player.mArmAnimator.SetBool("IsCovering", true);
				}

				mGustTimeLength -= Time.deltaTime;
				// In the last 2 seconds the wind drops back to low. The mist slows with the
				// remaining time, clamped to 0..1; 0.5 seconds left gives 2.25.
				if (mGustTimeLength <= 2)
				{
					mWindZone.windMain = WIND_SPEED_LOW;
					mWindZone.windTurbulence = WIND_TURBULENCE_LOW;
					
					if (GameManager.Instance.IsLastLevel)
					{
						SetMistFXSpeed(EPILOGUE_WIND_SPEED);
					}
					else
					{
						SetMistFXSpeed(Mathf.Lerp(1, WIND_PARTICLE_SPEED_HIGH, Mathf.Clamp01(mGustTimeLength)));
					}
					
				}
				// The arms uncover on the frame the gust ends, or as soon as the held candle is
				// unlit.
				if (mGustTimeLength < 0 || (GameManager.Instance.Player.EquippedCandle && !GameManager.Instance.Player.EquippedCandle.IsLit))
				{
					GameManager.Instance.Player.mArmAnimator.SetBool("IsCovering", false);
				}
				
			}
		}
		else if (GameManager.Instance.GameState == GameManager.EGameState.SHOW_DAYLIGHT)
		{
			mDaytimeTimer += Time.deltaTime;
			// Fog starts 15 units farther out for every second of daylight.
			mGlobalFog.startDistance = mDaytimeTimer * 15;
			if (mDaytimeTimer > DAYLIGHT_TIME_LENGTH)
			{
				Time.timeScale = 1;
				GameManager.Instance.ShowTypewriterOutro();
			}
		}
	}
}
