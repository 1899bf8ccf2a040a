/*
 * Plays an enemy's voice clips through SoundManager, choosing clips from SoundBank by enemy ID,
 * speech type, state and distance to the player. mSpeechTimer counts up each frame while the
 * enemy's state is neither NONE nor INVALID. PlaySpeech only speaks once that timer reaches 5
 * seconds, unless told to ignore the cooldown. Every request that passes calls
 * ResetSpeechCooldown, which zeroes the timer and draws a new automatic-taunt target between 20
 * and 50 seconds. When AutoSpeech is on, Update issues a TAUNT once that target is reached. An
 * Enemy component must sit on the same GameObject.
 */
using UnityEngine;

public class EnemySpeech : MonoBehaviour 
{
	public enum SpeechLibrary
	{
		NONE = 0,
		SPOTTED = 1,
		SHRIEK = 2,
		FROMBEHIND = 3,
		TAUNT = 4,
		THREAT = 5,
		BURN = 6,
		LIGHTDIM = 7,
		LIGHTOUT = 8,
		SINGING = 9,
		CRYING = 10,
		PLAYING = 11,
		TROUBLE = 12,
		ATTACK = 13,
		KILL = 14,
		MISC = 15,
		/// <summary>
		/// Follows MISC and so equals 16.
		/// </summary>
		COUNT,	
	};

	/// <summary>
	/// Range for the automatic taunt target, in seconds.
	/// </summary>
	const float SPEECH_MAX_COOLDOWN = 50.0f;
	const float SPEECH_MIN_COOLDOWN = 20.0f;
	/// <summary>
	/// Distance bands for the LILLIAN and BENNY taunts: over 50 picks the far clip, over 20 the
	/// medium one, otherwise the close one.
	/// </summary>
	const float SPEECH_DIST_FAR_RANGE = 50.0f;
	const float SPEECH_DIST_MEDIUM_RANGE = 20.0f;
	/// <summary>
	/// Minimum timer value before PlaySpeech will speak without ignoreCooldown.
	/// </summary>
	const float SPEECH_NO_TALK_TIME = 5.0f;

	Enemy mEnemy;
	float mSpeechTimer;
	float mSpeechTargetTime;
	bool mAutoSpeechEnabled;

	public bool AutoSpeech
	{
		get
		{ return mAutoSpeechEnabled; }
		set
		{ mAutoSpeechEnabled = value; }
	}

	/// <summary>
	/// Subtracting pushes both the 5-second gate and the auto-taunt target further away. For
	/// example, a timer of 3 buffered by 4 becomes -1 and needs 6 more seconds before PlaySpeech
	/// will speak.
	/// </summary>
	public void BufferSpeechTimer(float time)
	{
		mSpeechTimer -= time;
	}

	public void ResetSpeechCooldown()
	{
		mSpeechTimer = 0.0f;
		mSpeechTargetTime = UnityEngine.Random.Range (SPEECH_MIN_COOLDOWN, SPEECH_MAX_COOLDOWN);
	}

	void PlayFromBehindSpeech()
	{
	}

	void PlayTauntSpeech()
	{
		// Needed for the LILLIAN and BENNY distance bands; reading it requires
		// GameManager.Instance.Player to be set.
		float distToPlayer = Vector3.Distance (transform.position, GameManager.Instance.Player.transform.position);

		switch (mEnemy.EnemyID) 
		{
		case Enemy.EENEMYID.CALEB:
				// In Caleb's taunt state the same clip set plays with a last argument of 100
				// instead of 25.
				if (mEnemy.CurrentState == CharacterStates.CALEB_TAUNT)
					SoundManager.Instance.PlayRandomClipAtLocation (SoundBank.Instance.mCalebNoise, this.transform.position, 1.0f, 100.0f);
				else 
				{
					SoundManager.Instance.PlayRandomClipAtLocation (SoundBank.Instance.mCalebNoise, transform.position, 1.0f, 25.0f);
				}
				break;
		case Enemy.EENEMYID.THOMAS:
			SoundManager.Instance.PlayRandomClipAtLocation (SoundBank.Instance.mThomasTaunt, this.transform.position, 1.0f, 100.0f);
			break;
		case Enemy.EENEMYID.TIMOTHY:
			SoundManager.Instance.PlayRandomClipAtLocation (SoundBank.Instance.mTimothyTaunt, this.transform.position, 1.0f, 100.0f);
			break;
		case Enemy.EENEMYID.LILLIAN:
			// Example: at 35 units the value is not over 50 but is over 20, so the medium clip
			// plays.
			if (distToPlayer > SPEECH_DIST_FAR_RANGE)
				SoundManager.Instance.PlayRandomClipAtLocation (SoundBank.Instance.mLilianFarDistance, this.transform.position, 1.0f, 100.0f);
			else if (distToPlayer > SPEECH_DIST_MEDIUM_RANGE)
				SoundManager.Instance.PlayRandomClipAtLocation (SoundBank.Instance.mLilianMediumDistance, this.transform.position, 1.0f, 100.0f);
			else
				SoundManager.Instance.PlayRandomClipAtLocation (SoundBank.Instance.mLilianSpotted, this.transform.position, 1.0f, 100.0f);
			break;
		case Enemy.EENEMYID.BENNY:
			// Benny stays silent while sleeping or waking up.
			if (mEnemy.CurrentState != CharacterStates.SLEEPING && mEnemy.CurrentState != CharacterStates.WAKEUP)
			{
				if (distToPlayer > SPEECH_DIST_FAR_RANGE)
					SoundManager.Instance.PlayRandomClipAtLocation (SoundBank.Instance.mBennyChaseFar, this.transform.position, 1.0f, 100.0f);
				else if (distToPlayer > SPEECH_DIST_MEDIUM_RANGE)
					SoundManager.Instance.PlayRandomClipAtLocation (SoundBank.Instance.mBennyChaseMedium, this.transform.position, 1.0f, 100.0f);
				else
					SoundManager.Instance.PlayRandomClipAtLocation (SoundBank.Instance.mBennyChaseClose, this.transform.position, 1.0f, 100.0f);
			}
			break;
		}
	}

	void PlaySpottedSpeech()
	{
		switch (mEnemy.EnemyID) 
		{
		case Enemy.EENEMYID.LILLIAN:
			SoundManager.Instance.PlayRandomClipAtLocation (SoundBank.Instance.mLilianSpotted, transform.position, 1.0f, 100.0f);
			break;
		case Enemy.EENEMYID.TIMOTHY:
			SoundManager.Instance.PlayRandomClipAtLocation (SoundBank.Instance.mTimothyTaunt, this.transform.position, 1.0f, 100.0f);
			break;
		case Enemy.EENEMYID.THOMAS:
			SoundManager.Instance.PlayRandomClipAtLocation (SoundBank.Instance.mThomasTaunt, this.transform.position, 1.0f, 100.0f);
			break;
		case Enemy.EENEMYID.BENNY:
			if (mEnemy.CurrentState != CharacterStates.SLEEPING && mEnemy.CurrentState != CharacterStates.WAKEUP)
				SoundManager.Instance.PlayRandomClipAtLocation (SoundBank.Instance.mBennyChaseClose, transform.position, 1.0f, 100.0f);
			break;
		}
	}

	void PlayShriekSpeech()
	{
		switch (mEnemy.EnemyID) 
		{
		case Enemy.EENEMYID.LILLIAN:
			SoundManager.Instance.PlayRandomClipAtLocation (SoundBank.Instance.mLilianShriek, transform.position, 1.0f, 100.0f);
			break;
		}
	}

	void PlayAttackSpeech()
	{
		switch (mEnemy.EnemyID) 
		{
		case Enemy.EENEMYID.BENNY: 
			SoundManager.Instance.PlayRandomClipAtLocation (SoundBank.Instance.mBennyAttack, transform.position, 1.0f, 50.0f);
			break;
		}
			
	}

	void PlayKillSpeech()
	{
		switch (mEnemy.EnemyID) 
		{
		case Enemy.EENEMYID.BENNY:
			SoundManager.Instance.PlayRandomClipAtLocation (SoundBank.Instance.mBennyAttack, transform.position, 1.0f, 50.0f);
			break;
		}
	}
		
	public void PlaySpeech(SpeechLibrary speechLibrary, bool ignoreCooldown = false)
	{
		// ignoreCooldown skips only the 5-second gate; the cooldown is still reset below.
		if (mSpeechTimer >= SPEECH_NO_TALK_TIME || ignoreCooldown) 
		{
			// The reset runs before the switch, so types with no case here, such as THREAT or
			// KILL, use up the cooldown and play nothing.
			ResetSpeechCooldown ();

			switch (speechLibrary) 
			{
			case EnemySpeech.SpeechLibrary.TAUNT:
				PlayTauntSpeech ();
				break;
			case EnemySpeech.SpeechLibrary.SPOTTED:
				PlaySpottedSpeech ();
				break;
			case EnemySpeech.SpeechLibrary.ATTACK:
				PlayAttackSpeech ();
				break;
			case EnemySpeech.SpeechLibrary.SHRIEK:
				PlayShriekSpeech ();
				break;
			case EnemySpeech.SpeechLibrary.SINGING:
				SoundManager.Instance.PlayRandomClipAtLocation (SoundBank.Instance.mLilianSinging, transform.position, 1.0f, 50.0f);
				break;
			case EnemySpeech.SpeechLibrary.PLAYING:
				SoundManager.Instance.PlayRandomClipAtLocation (SoundBank.Instance.mLilianPlaying, transform.position, 1.0f, 21.0f);
				break;
			case EnemySpeech.SpeechLibrary.CRYING:
				SoundManager.Instance.PlayRandomClipAtLocation (SoundBank.Instance.mLilianCrying, transform.position, 1.0f, 31.0f);
				break;
			}
		}
	}

	void Awake()
	{
		mEnemy = GetComponent<Enemy> ();
		ResetSpeechCooldown ();
	}

	void Update () 
	{
		// Time does not build up while the enemy has no valid state.
		if (mEnemy.CurrentState != CharacterStates.INVALID && mEnemy.CurrentState != CharacterStates.NONE) 
		{
			mSpeechTimer += Time.deltaTime;

			// The target is at least 20 seconds, so reaching it also passes PlaySpeech's 5-second
			// gate.
			if (mSpeechTimer >= mSpeechTargetTime && mAutoSpeechEnabled) 
			{
				PlaySpeech (EnemySpeech.SpeechLibrary.TAUNT);
			}
		}
	}
}
