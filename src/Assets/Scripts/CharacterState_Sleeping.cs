/*
 * Keeps an enemy asleep and decides each frame whether it wakes, fades out or, in prequel mode,
 * starts sleepwalking. OnEnter either falls asleep on the spot when coming from chase or
 * sleepwalk, or looks for a spot around the player's parent transform. That spot must not be in
 * the shack, the bus or on the bridge, and must lie on the navmesh; otherwise the enemy despawns.
 * OnUpdate fills a wakeup meter from nearby lit candles, and a despawn meter from time spent
 * without candle pressure. OnLeave stops the snoring source and clears the Sleeping animator flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterState_Sleeping : CharacterStateBase
{
	private const float WAKEUP_PROXIMITY_DISTANCE = 15f;
	/// <summary>
	/// OnEnter uses this smaller candle radius on the last level and the prequel level, and the
	/// 80-unit radius otherwise, storing the choice in mCandleProximity.
	/// </summary>
	private const float WAKEUP_EPILOGUE_CANDLE_PROXIMITY = 50.0f;
	private const float WAKEUP_CANDLE_PROXIMITY = 80.0f;

	/// <summary>
	/// WAKEUP_LIMIT is compared with mWakeupAmount; DESPAWN_LIMIT is compared with mDespawnAmount,
	/// which counts seconds without candle pressure.
	/// </summary>
	private const float WAKEUP_LIMIT 	  = 50.0f;
	private const float DESPAWN_LIMIT	  = 25.0f;
	private const float SLEEPWALK_PROXIMITY = 40.0f;

	/// <summary>
	/// After each update this is never below zero: candle pressure raises it, and it drains one
	/// unit per second without pressure.
	/// </summary>
	private float mWakeupAmount;
	private float mDespawnAmount;
	private float mPlayerDist;
	private float mCandleProximity; 
	private bool mPrequelMode;

	private List<Candle> mCandles;
	private AudioSource mAudioSource;

	public override void Init(Enemy enemy)
	{
		base.Init(enemy);
		mCandles = ForestManager.Instance.mCandles; 
	}

	public override void OnEnter()
	{
		SoundManager.Instance.SetChaseMusic(mEnemy.EnemyID, false, 0.1f);
		mPrequelMode = GameManager.Instance.IsPrequellevel;

		mCandleProximity = WAKEUP_CANDLE_PROXIMITY;
		if (GameManager.Instance.IsLastLevel || GameManager.Instance.IsPrequellevel)
		{
			mCandleProximity = WAKEUP_EPILOGUE_CANDLE_PROXIMITY;
		}

		mWakeupAmount 	= 0.0f;
		mDespawnAmount 	= 0.0f;

		mEnemy.mFadeEffect.SetActive(false);

		Vector3 targetLocation = Vector3.zero;
        bool result = false;

		// Coming from chase or sleepwalk, the enemy sleeps where it stands, and the early return
		// skips the location checks, visibility and fade-in below.
		if (mEnemy.PreviousState == CharacterStates.CHASE || mEnemy.PreviousState == CharacterStates.SLEEPWALK)
        {
			// Sleep without search
    	    mEnemy.Animator.SetBool("Sleeping", true);
			mEnemy.NavAgent.speed = 0;
			
			mAudioSource = mEnemy.GetComponent<AudioSource>();
			SoundManager.Instance.PlaySFXAudioSource(mAudioSource);
            
            return;
        }
        else
        {
            // Search for location
			result = FindLocation(out targetLocation, mPlayer.transform.parent, 90f, 150f, 1f, 359f);

			// A spot inside the shack or bus, or on the bridge, counts as a failure even when
			// FindLocation succeeded.
			if (EventManager.Instance.PointInsideLocation(targetLocation, EventLocationType.INSIDESHACK) ||
				EventManager.Instance.PointInsideLocation(targetLocation, EventLocationType.INSIDEBUS) ||
				EventManager.Instance.PointInsideLocation(targetLocation, EventLocationType.ONBRIDGE))
			{
				result = false;
			}

			NavMeshHit hit = new NavMeshHit();
			// The target needs navmesh within 0.5 units, or the enemy despawns at once; this runs
			// even when result is already false.
			if (!NavMesh.SamplePosition(targetLocation, out hit, 0.5f, NavMesh.AllAreas))
			{
				mEnemy.SetCharacterState(CharacterStates.DESPAWN);
				return;
			}
        }

		if (!result)
		{
			mEnemy.SetCharacterState(CharacterStates.DESPAWN);
			return;		
		}

		mAudioSource = mEnemy.GetComponent<AudioSource>();
		// Without an audio source the enemy is sent to DESPAWN, but execution still continues to
		// the lines below.
		if (mAudioSource != null)
		{
			mAudioSource.volume = 1.0f;
			SoundManager.Instance.PlaySFXAudioSource(mAudioSource);
			CalculatePath(mEnemy.transform.position);
		}
		else
		{
			Debug.LogError("Missing snoring audioclip! Despawning!");
			mEnemy.SetCharacterState(CharacterStates.DESPAWN);
		}

		mEnemy.Animator.SetBool("Sleeping", true);
		mEnemy.NavAgent.speed = 0;
    	mEnemy.SetVisible(true);
    	mEnemy.SetOpaque(); // fade in		
	}

	public override void OnUpdate(float timestep)
	{
		// Each lit candle inside mCandleProximity adds its depth inside that radius times timestep
		// times 0.1. Example: radius 80, a candle at 30 and timestep 0.02 add (80-30)*0.02*0.1 =
		// 0.1.
		float wakeAmount = 0.0f;
		mPlayerDist = Utils.PlayerDistToObject(mEnemy);

		for (int i = 0; i < mCandles.Count; i++)
		{
			float distance = Vector3.Distance(mCandles[i].transform.position, mEnemy.transform.position);
			if (distance < mCandleProximity && mCandles[i].IsLit)
			{
				wakeAmount += (mCandleProximity - distance) * timestep * 0.1f;
			}
		}
		// The tutorial hint fires only on the frame the meter crosses 10 from below.
		if (mWakeupAmount < 10f && (mWakeupAmount + wakeAmount) >= 10f)
		{
			GameManager.Instance.mTutorialText.ShowTutorial(TutorialText.TutorialType.DONT_WAKE_HIM);
		}

		// Any candle pressure resets the despawn meter; without it both meters move by one unit
		// per second.
		if (wakeAmount > 0)
		{
			mWakeupAmount += wakeAmount;
			mDespawnAmount 			= 0.0f;
		}
		else
		{
			mWakeupAmount  	-= timestep;
			mDespawnAmount 	+= timestep;
		}

		mWakeupAmount = Mathf.Max(0.0f, mWakeupAmount);

        // An ACTIVE player within 15 units wakes the enemy regardless of the meters, and the
        // checks below still run in the same frame.
        if (mPlayerDist < WAKEUP_PROXIMITY_DISTANCE && mPlayer.CurrentState == Player.PlayerState.ACTIVE) 
		{
			mEnemy.SetCharacterState(CharacterStates.WAKEUP); 
        }

		// After 25 quiet seconds, prequel mode sleepwalks once the player is beyond 40 units.
		// Other modes disappear beyond 80, the fixed constant rather than mCandleProximity.
		if (mWakeupAmount > WAKEUP_LIMIT) 
		{
			mEnemy.SetCharacterState(CharacterStates.WAKEUP); 
		}
		else if (mPrequelMode)
		{
			if (mDespawnAmount > DESPAWN_LIMIT && mPlayerDist > SLEEPWALK_PROXIMITY)
			{
				mEnemy.SetCharacterState(CharacterStates.SLEEPWALK); 
			}
		}
		else
		{
			if (mDespawnAmount > DESPAWN_LIMIT && mPlayerDist > WAKEUP_CANDLE_PROXIMITY)
			{
				mEnemy.SetCharacterState(CharacterStates.DISAPPEAR); 
			}
		}
	}
	
	public override void OnLeave()
	{
		// Stops the source stored by OnEnter and clears Sleeping on the first Animator found in
		// the enemy's children.
		if (mAudioSource != null)
		{
    	    mAudioSource.Stop();
		}
        Animator animator = mEnemy.GetComponentInChildren<Animator>();
        if (animator != null)
        {
            animator.SetBool("Sleeping", false);
        }
	}
}
