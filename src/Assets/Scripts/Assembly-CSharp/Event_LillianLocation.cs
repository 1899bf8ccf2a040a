/*
 * Spawns Lillian facing away at mSpawnLocation, floating with a light on; the event aborts if the
 * player is already within 10 units of that spot. Once she has been spotted, chase music starts
 * and crying speech repeats every 2 seconds. If the player comes within 6 units, she leaps. After
 * 5 seconds she either starts floating towards a player within 20 units, which restarts the timer,
 * or the event finishes. While she is following, the event finishes after another 10 seconds.
 */
using UnityEngine;

public class Event_LillianLocation : EventBase
{
	const float AGGRO_DISTANCE = 6.0f;
	const float MINIMUM_DISTANCE = 10.0f;
	const float ENGAGE_DISTANCE = 20.0f;
	const float STARTCHASE_TIMER = 5.0f;
	const float TIMEOUT_TIMER = 10.0f;

	public Transform mSpawnLocation;

	Enemy mLillian;

	bool mFollowing;
	bool mAttacking;

	bool mTauntSound;
	float mSpeechTimer;

	//----------------------------------

	public override void OnEnter()
	{
		base.OnEnter();

		mLillian = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.LILLIAN);

		if (Utils.PlayerDistToObject(mSpawnLocation.position) < MINIMUM_DISTANCE)
		{
			EventManager.Instance.AbortEvent(this);
			return;
		}
		
		mLillian.Spawn();
		
		mLillian.SetLight(true);
		mLillian.NavAgent.Warp(mSpawnLocation.position);
		mLillian.SetCharacterState(CharacterStates.LILLIAN_FACEAWAY);

		mLillian.Animator.SetBool("IsFloating", true);
		mLillian.Animator.SetTrigger("Spawn");

		mFollowing = false;
		mAttacking = false;

		mTauntSound = false;
	}

	public override void OnUpdate()
	{
		mEventTimer += Time.deltaTime;

		if(!mTauntSound && mLillian.HasBeenSpotted)
		{
			// The first cry plays only when the dot product is above -0.8, but the music and the
			// repeat timer start either way.
			if(Utils.PlayerDotProductTo(mLillian) > -0.8f)
			{
				mLillian.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.CRYING);
			}

			mTauntSound = true;
			mSpeechTimer = 0.0f;
			SoundManager.Instance.SetChaseMusic(mLillian.EnemyID, true);
		}
		//at any time, if the player gets close to lillian rotate in and attack
		if (!mAttacking && Utils.PlayerDistToObject(mLillian) < AGGRO_DISTANCE)
		{
			// The early return skips the speech and chase checks on the leap frame. Setting
			// mAttacking also blocks both timed finishes.
			mLillian.SetCharacterState(CharacterStates.LEAP);
			mAttacking = true;
			return;
		}

		mSpeechTimer += Time.deltaTime;
		if(mSpeechTimer > 2.0f && mTauntSound)
		{
			mSpeechTimer = 0.0f;
			mLillian.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.CRYING);
		}

		if (!mFollowing && !mAttacking && mEventTimer > STARTCHASE_TIMER)
		{
			if (Utils.PlayerDistToObject(mLillian) < ENGAGE_DISTANCE)
			{
				mFollowing = true;
				
				mLillian.SetCharacterState(CharacterStates.LILLIAN_FLOATTOWARDS);
				mEventTimer = 0.0f;
			}
			else
			{
				EventManager.Instance.FinishEvent(this);
				return;
			}
		}
		else if (mFollowing && !mAttacking && mEventTimer > TIMEOUT_TIMER)
		{
			if (Utils.PlayerDistToObject(mLillian) > 0.0f)
			{
				EventManager.Instance.FinishEvent(this);
			}
		}
	}
	
	public override void OnLeave()
	{
		if (mLillian != null)
		{
			mLillian.SetCharacterState(CharacterStates.DISAPPEAR);
		}

        SoundManager.Instance.SetChaseMusic(mLillian.EnemyID, false);
	}
}
