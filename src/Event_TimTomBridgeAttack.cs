/*
 * Runs a two-enemy ambush tied to location triggers, using an ordered array of spawn points.
 * Nothing happens until OnEnterLocationTrigger sees mEncounterLocation. If that does not happen
 * within EVENT_TIMEOUT seconds, the event aborts. After that, OnUpdate first calls
 * UpdateTimAndTomPreparation each frame until both enemies have spawned. From then on it calls
 * UpdateTimAndTomPincerAttack and CheckAttackRange. Tim starts at the first location and only
 * moves forward through the array, while Tom starts at the last and only moves back, so the two
 * close in from opposite ends. Leaving mAbandonLocation ends the event, with an achievement if the
 * encounter had begun.
 */
using UnityEngine;

public class Event_TimTomBridgeAttack : EventBase
{
    /// <summary>
    /// Ordered path of spawn points. Tim walks it from index 0 upward and Tom from the last index
    /// downward, so at least one element is required.
    /// </summary>
    public Transform[] mLocations;

	private const float SPAWN_MAX_DISTANCE = 25.0f;
	private const float SPAWN_MIN_DISTANCE = 10.0f;
	private const float ATTACK_RANGE = 7.0f;
	private const float EVENT_TIMEOUT = 10.0f;
	private const float ENEMY_IDLE_MOVE_TIMER = 5.0f;

	/// <summary>
	/// Dot values from Utils.PlayerDotProductTo. A value below -0.8 is recorded as the player
	/// having looked at an enemy. Only a value above -0.2 lets that enemy be moved.
	/// </summary>
	private const float ENEMY_DETECTION_RANGE = -0.8f;
	private const float ENEMY_OUT_OF_LOS_RANGE = -0.2f;

	private Enemy mTim;
	private Enemy mTom;
	private int mTimPosition;
	private int mTomPosition;

	private bool mEncounterStarted;
	private bool mTimAndTomReady;
	private bool mYouLookedAtTim;
	private bool mYouLookedAtTom;
	private float mCreepAmount;
	private bool mAttacking;

	/// <summary>
	/// Called once per frame until both enemies have left IDLE. Each enemy spawns independently, on
	/// the first frame its current location is 10 to 25 units from the player.
	/// </summary>
	private void UpdateTimAndTomPreparation()
	{
		if (mTim.CurrentState == CharacterStates.IDLE)
		{
			float timDistance = Utils.PlayerDistToObject(mLocations[mTimPosition].position);
			if (timDistance >= SPAWN_MIN_DISTANCE && timDistance <= SPAWN_MAX_DISTANCE)
			{
				mTim.Spawn();
				mTim.SetOpaque();
				mTim.Animator.SetTrigger("Spawn");
				mTim.SetLight(true);
				mTim.NavAgent.Warp(mLocations[mTimPosition].position);
				mTim.SetCharacterState(CharacterStates.TIM_TOM_FACING);
			}
		}
		
		if (mTom.CurrentState == CharacterStates.IDLE)
		{
			float tomDistance = Utils.PlayerDistToObject(mLocations[mTomPosition].position);
			// Unlike Tim's check, both bounds are exclusive here, so a distance of exactly 10 or
			// 25 waits for a later frame.
			if (tomDistance > SPAWN_MIN_DISTANCE && tomDistance < SPAWN_MAX_DISTANCE)
			{
				mTom.Spawn();
				mTom.SetLight(true);
				mTom.StartFadeIn();
				mTom.Animator.SetTrigger("Spawn");
				mTom.GetComponent<NavMeshAgent>().Warp(mLocations[mTomPosition].position);
				mTom.SetCharacterState(CharacterStates.TIM_TOM_FACING);
			}
		}

		// Both enemies are now in TIM_TOM_FACING, so OnUpdate switches to the pincer logic. The
		// creep counter starts from zero at this point.
		if (mTim.CurrentState != CharacterStates.IDLE && mTom.CurrentState != CharacterStates.IDLE)
		{
			mTimAndTomReady = true;
			SoundManager.Instance.SetChaseMusic(mTom.EnemyID, true, 0.1f);
			mCreepAmount = 0.0f;
		}
	}

	private void UpdateTimAndTomPincerAttack()
    {
		// is player looking in either directions?
		if (Utils.PlayerDotProductTo(mTim) < ENEMY_DETECTION_RANGE)
		{
			mYouLookedAtTim = true;
		}
		if (Utils.PlayerDotProductTo(mTom) < ENEMY_DETECTION_RANGE)
		{
			mYouLookedAtTom = true;
		}
		
		// move enemies around
		if (Utils.PlayerDotProductTo(mTim) > ENEMY_OUT_OF_LOS_RANGE)
		{
			// mEventTimer is shared by both enemies, and whichever one moves resets it. For
			// example, if Tim moves at 5.1 s, Tom needs another 5 s idle, or a look, before he can
			// move.
			if (mYouLookedAtTim || mEventTimer > ENEMY_IDLE_MOVE_TIMER)
			{
				mYouLookedAtTim = false;
				// Clamped at the last index. With 6 locations, Tim at index 5 stays at 5 and is
				// warped onto the same spot again.
				mTimPosition = Mathf.Min(mTimPosition + 1, mLocations.Length - 1);
				mTim.GetComponent<NavMeshAgent>().Warp(mLocations[mTimPosition].position);
				mTim.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.TAUNT, false);
				mEventTimer = 0.0f;
			}
		}
		
		if (Utils.PlayerDotProductTo(mTom) > ENEMY_OUT_OF_LOS_RANGE)
		{
			if (mYouLookedAtTom || mEventTimer > ENEMY_IDLE_MOVE_TIMER)
			{
				// Moving Tom cancels any creep time built up while staring at him.
				mCreepAmount = 0.0f;
				mYouLookedAtTom = false;
				mTomPosition = Mathf.Max(mTomPosition - 1, 0);
				mTom.GetComponent<NavMeshAgent>().Warp(mLocations[mTomPosition].position);
				mTom.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.TAUNT, false);
				mEventTimer = 0.0f;
			}
		}
        
    }

	/// <summary>
	/// Starts at most one lunge per event, because mAttacking blocks later calls. When both enemies
	/// are within 7 units, Tim is chosen.
	/// </summary>
	private void CheckAttackRange()
	{
		if (mAttacking)
        {
			return;
        }

		if (Utils.PlayerDistToObject(mTim) < ATTACK_RANGE)
		{
			mTim.SetCharacterState(CharacterStates.DASH);
			mAttacking = true;
		}
		else if (Utils.PlayerDistToObject(mTom) < ATTACK_RANGE)
		{
			mTom.SetCharacterState(CharacterStates.DASH);
			mAttacking = true;
		}

		// must stop and look/walk torwards player for 1.5 seconds to creep him out
		if (Utils.PlayerDotProductTo(mTom) < -0.7f && Utils.PlayerDistToObject(mTom) < 12.0f)
		{
			// Creep time is the total of frames spent facing Tom within 12 units, and it is not
			// cleared when the player looks away. For example, three separate 0.6 s stares add up
			// to 1.8 s, which passes 1.5 and makes Tom dash.
			mCreepAmount += Time.deltaTime;

			if (mCreepAmount > 1.5f)
			{
				mTom.SetCharacterState(CharacterStates.DASH);
				mAttacking = true;
			}
		}
	}

	public override void OnEnter()
	{
		base.OnEnter();

		mTimAndTomReady = false;
		mEncounterStarted = false;
		mAttacking = false;

		mTimPosition = 0;
		// Gives the enemies opposite ends of mLocations. With 5 locations, Tim is at 0 and Tom at
		// 4.
		mTomPosition = mLocations.Length - 1;
		mTim = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.TIMOTHY);
		mTom = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.THOMAS);

		mTim.SetLight(false);
		mTom.SetLight(false);
		mTim.SetCharacterState(CharacterStates.IDLE);
		mTom.SetCharacterState(CharacterStates.IDLE);
	}

	public override void OnUpdate()
	{
		// The timer measures the wait for the trigger before the encounter. After that it measures
		// the idle time between moves.
		mEventTimer+= Time.deltaTime;

		if (!mEncounterStarted)
        {
			if (mEventTimer > EVENT_TIMEOUT)
			{
				EventManager.Instance.AbortEvent(this);
			}

			return;
        }

		// Preparation has to finish before the pincer and attack checks run, because those use the
		// enemies' spawned positions.
		if (!mTimAndTomReady)
            UpdateTimAndTomPreparation();
        else
        {
			UpdateTimAndTomPincerAttack();
			CheckAttackRange();
        }
	}

	public override void OnLeave()
	{
		base.OnLeave();

		mTim.SetCharacterState(CharacterStates.DESPAWN);
		mTom.SetCharacterState(CharacterStates.DESPAWN);

		// Stops the chase music that was started once both enemies were ready.
		SoundManager.Instance.SetChaseMusic(mTom.EnemyID, false, 0.1f);
	}

	public override void OnEnterLocationTrigger(EventLocationType locationType)
	{
		// Restarts the timer, so the idle-move interval counts from the start of the encounter.
		if (locationType == mEncounterLocation)
		{
			mEncounterStarted = true;
			mEventTimer = 0.0f;

			Debug.Log("Encounter started!!!");
		}
	}

	public override void OnExitLocationTrigger(EventLocationType locationType)
	{
		if (locationType == mAbandonLocation)
		{
			// Leaving before the encounter started counts as an abort, not a completion.
			if (mEncounterStarted)
			{
				EventManager.Instance.FinishEvent(this);
				Achievements.SetAchievement(ACHIEVEMENTS.BRIDGE_BOYS);
			}
			else
			{
				EventManager.Instance.AbortEvent(this);
			}
		}
	}
}
