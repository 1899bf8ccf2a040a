/*
 * Walks a sleeping enemy to a spot near a random candle and returns it to SLEEPING when it arrives
 * or gets stuck. Until a target is found, each OnUpdate makes one search and returns. Once it has
 * a target, the agent moves at speed 2 while the same candle-driven wakeup meter as in the
 * sleeping state runs. An ACTIVE player nearby or a full meter wakes it with a scare clip and a
 * taunt.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterState_Sleepwalking : CharacterStateBase
{
	private const float WAKEUP_PROXIMITY_DISTANCE = 15f;
	/// <summary>
	/// Fixed 40-unit candle radius for the wakeup meter, so only closer lit candles count here.
	/// </summary>
	private const float WAKEUP_CANDLE_PROXIMITY = 40.0f;

	private const float WAKEUP_LIMIT = 30.0f;
	private const float DESPAWN_LIMIT = 25.0f;
	/// <summary>
	/// Every 3 seconds the position is sampled; moving less than 0.25 units since the previous
	/// sample counts as stuck.
	/// </summary>
	private const float NAVAGENT_RECALCULATE_TIME = 3.0f;

	private float mWakeupAmount;
	private float mDespawnAmount;
	private float mPlayerDist;
	private float mCandleProximity; 

	private List<Candle> mCandles;
	private bool mHasTargetLocation;
	private Vector3 mTargetLocation;
	private AudioSource mAudioSource;

	/// <summary>
	/// Not reset in OnEnter, so the first stuck check compares against whatever value it already
	/// holds.
	/// </summary>
	private Vector3 mLastPosition;

	public override void Init(Enemy enemy)
	{
		base.Init(enemy);
		mCandles = ForestManager.Instance.mCandles; 
	}

	/// <summary>
	/// Picks a random candle from ForestManager's list; integer Random.Range excludes the upper
	/// bound, so every index is valid for a non-empty list. It rejects shack, bus, bridge,
	/// gravestone and ruined-house spots. Only a found location with a calculated path stores the
	/// target, sets speed 2 and clears Sleeping. Any failure leaves mHasTargetLocation false, so
	/// OnUpdate retries next frame.
	/// </summary>
	private void SearchForLocation()
	{
		Vector3 targetLocation = Vector3.zero;
		Vector3 position = mEnemy.transform.position;
		bool result = false;

		List<Candle> candles = ForestManager.Instance.mCandles; 
		result = FindLocation(out targetLocation, candles[Random.Range(0, candles.Count)].transform, 10f, 10f, 1f, 359f);

		if (EventManager.Instance.PointInsideLocation(targetLocation, EventLocationType.INSIDESHACK) ||
			EventManager.Instance.PointInsideLocation(targetLocation, EventLocationType.INSIDEBUS) || 
			EventManager.Instance.PointInsideLocation(targetLocation, EventLocationType.ONBRIDGE) ||
			EventManager.Instance.PointInsideLocation(targetLocation, EventLocationType.GRAVESTONES) ||
			EventManager.Instance.PointInsideLocation(targetLocation, EventLocationType.RUINEDHOUSE))
		{
			result = false;
		}

        // The agent is warped onto its current position on every attempt, including failed ones,
        // before any path is calculated.
        mEnemy.NavAgent.Warp(position);

        if (!result)
		{
            return;
		}

        if (!CalculatePath(targetLocation))
        {
            return;
        }

        mTargetLocation = targetLocation;
        mEnemy.NavAgent.speed = 2.0f;
		mHasTargetLocation = true;
        mEnemy.Animator.SetBool("Sleeping", false);
 	}

	public override void OnEnter()
	{
		mEnemy.HasBeenSpotted = true;
		mEnemy.Animator.SetTrigger("Sleepwalk");
		SoundManager.Instance.SetChaseMusic(mEnemy.EnemyID, false, 0.1f);
		mHasTargetLocation 	= false;

		mCandleProximity = WAKEUP_CANDLE_PROXIMITY;
		mWakeupAmount 		= 0.0f;
		mDespawnAmount 		= 0.0f;

		mEnemy.mFadeEffect.SetActive(false);

		mAudioSource = mEnemy.GetComponent<AudioSource>();
		if (mAudioSource != null)
		{
			mAudioSource.volume = 1.0f;
			SoundManager.Instance.PlaySFXAudioSource(mAudioSource);
		}
	
		mEnemy.SetVisible(true);
		mEnemy.SetOpaque();
	}

	public override void OnUpdate(float timestep)
	{
		float wakeAmount = 0.0f;

		// Search for location
		if (!mHasTargetLocation)
		{
			SearchForLocation();
			return;
		}

		// Succesfully resting
		if (Vector3.Distance(mEnemy.transform.position, mTargetLocation) < 10.0f) 
		{
			mEnemy.SetCharacterState(CharacterStates.SLEEPING);
			return;
		}

        // NaveAgent stuck backup
        mStateTimer += timestep;
        if (mStateTimer > NAVAGENT_RECALCULATE_TIME)
        {
            if (Vector3.Distance(mLastPosition, mEnemy.transform.position) < 0.25f)
            {
                mEnemy.SetCharacterState(CharacterStates.SLEEPING);
                return;
            }

            mStateTimer = 0.0f;
            mLastPosition = mEnemy.transform.position;
        }
        
		mPlayerDist = Utils.PlayerDistToObject(mEnemy);

		// Same meter as the sleeping state: a lit candle 20 units away at timestep 0.02 adds
		// (40-20)*0.02*0.1 = 0.04.
		for (int i = 0; i < mCandles.Count; i++)
		{
			float distance = Vector3.Distance(mCandles[i].transform.position, mEnemy.transform.position);
			if (distance < mCandleProximity && mCandles[i].IsLit)
			{
				wakeAmount += (mCandleProximity - distance) * timestep * 0.1f;
			}
		}
		if (mWakeupAmount < 10 && (mWakeupAmount + wakeAmount) >= 10)
		{
			GameManager.Instance.mTutorialText.ShowTutorial(TutorialText.TutorialType.DONT_WAKE_HIM);
		}

		if (wakeAmount > 0.0f)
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
		
		// Both wake checks can fire in the same frame, each playing a scare clip and a taunt
		// before requesting WAKEUP.
		if (mPlayerDist < WAKEUP_PROXIMITY_DISTANCE && mPlayer.CurrentState == Player.PlayerState.ACTIVE)
		{
			SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mScares);
			mEnemy.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.TAUNT);
			mEnemy.SetCharacterState(CharacterStates.WAKEUP); 
		}

		if (mWakeupAmount > WAKEUP_LIMIT) 
		{
			SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mScares);
 			mEnemy.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.TAUNT);
			mEnemy.SetCharacterState(CharacterStates.WAKEUP); 
		}
	}
	
	public override void OnLeave()
	{
		// Stops the snoring source stored in OnEnter and clears Sleeping on the first Animator
		// found in the enemy's children.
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
