/*
 * Stages a two-enemy chase. OnEnter places Tim 25 units from the player and sets him approaching,
 * or aborts if no valid spot is found. Once the player comes within TIM_DETECT_DISTANCE, Tim
 * taunts and SpawnTom places a second enemy. From then on, facing Tom at close range builds a
 * threat value that triggers his dash. The event completes if the player holds Tim outside the dot
 * threshold after a level-scaled delay while Tim is in RUNTOWARDS.
 */
using System.Linq;
using UnityEngine;

public class Event_TimTomChase : EventBase
{
	private const float TIMEOUT_TIME = 10.0f;
	private const float THOMAS_MAX_THREAT = 1.50f;
	private const float THOMAS_ATTACK_DIST = 20.0f;
	private const float SPAWN_DISTANCE = 25.0f;
	private const float TIM_DETECT_DISTANCE = 19.0f;

	private Enemy mTim;
	private Enemy mTom;
	private bool mEncounterStarted;
	private bool mAttacking;
	private bool mTaunted;
	private float mTomThreat;

	private void SpawnTom()
	{
		mTom = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.THOMAS);
		mTom.HasBeenSpotted = false;
		Vector3 pos = Vector3.zero;

		// Up to 10 attempts. A failure from either FindLocation or the NavMesh warp uses up one
		// attempt, and running out aborts the event.
		int retry = 0;
		bool gotSpot = false;
		while (retry < 10 && !gotSpot)
		{
			if (FindLocation(out pos, GameManager.Instance.Player.transform.parent, mTom, 15.0f, 15.0f, 180.0f, 180.0f)
				&& mTom.NavAgent.Warp(pos))
			{
				gotSpot = true;
			}
			retry++;
		}

		if (gotSpot)
		{
			mTom.Spawn();
			mTom.SetLight(true);
			mTom.SetCharacterState(CharacterStates.THOMAS_FACEAWAY);
			mTomThreat = 0.0f;
		}
		else
		{
			EventManager.Instance.AbortEvent(this);
		}
	}

	public override void OnEnter()
	{
		Vector3 pos;
		bool foundSpot = false;

		mEncounterStarted = false;
		mTaunted = false;
		mAttacking = false;
		base.OnEnter();

		mTim = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.TIMOTHY);
		mTim.HasBeenSpotted = false;
		// SPAWN_DISTANCE is passed twice and the last two arguments are zero. A failed lookup or a
		// failed warp both abort before anything spawns.
		if (FindLocation(out pos, GameManager.Instance.Player.transform.parent, mTim, SPAWN_DISTANCE, SPAWN_DISTANCE, 0, 0))
		{
			if (mTim.NavAgent.Warp(pos))
			{
				foundSpot = true;
			}
		}

		if (!foundSpot)
		{
			EventManager.Instance.AbortEvent(this);
			return;
		}

		mTim.Spawn();
		mTim.Animator.SetTrigger("Spawn");
		mTim.SetLight(true);
		mTim.SetCharacterState(CharacterStates.APPROACH);
		
		// Turns the root toward the player and clears any leftover model rotation, so Tim starts
		// out facing the player.
		mTim.transform.forward = (GameManager.Instance.Player.transform.position - mTim.transform.position).normalized;
		mTim.mModelTransform.localRotation = Quaternion.identity;
	}

	public override void OnUpdate()
	{
		mEventTimer += Time.deltaTime;

		if (!mTaunted)
        {
			// Seeing Tim within 19 units is the only way the encounter starts. It also resets the
			// timer, so later checks count from the taunt.
			if (Utils.PlayerDistToObject(mTim) < TIM_DETECT_DISTANCE)
			{
				mTaunted = true;
				mEncounterStarted = true;
				mTim.SetCharacterState(CharacterStates.TIMOTHY_TAUNT);
				mEventTimer = 0.0f;
				SpawnTom();
			}
			else if (mEventTimer > TIMEOUT_TIME)
			{
				EventManager.Instance.AbortEvent(this);
				return;
            }
        }

        if (mEncounterStarted && !mAttacking)
		{
			// Threat only ever grows. Brief stares add up until their total passes 1.5 s, and then
			// Tom dashes.
			if (Utils.PlayerDotProductTo(mTom) < -0.8f && Utils.PlayerDistToObject(mTom) < THOMAS_ATTACK_DIST)
			{
				mTomThreat += Time.deltaTime;
				if (mTomThreat > THOMAS_MAX_THREAT)
				{
					mTom.SetCharacterState(CharacterStates.DASH);
					mAttacking = true;
					return;
				}
			}
			
			// if player is looking away from tim after so long, then end
			if (mEventTimer > TIMEOUT_TIME + GameManager.Instance.Level / 2 && Utils.PlayerDotProductTo(mTim) > -0.5f && mTim.CurrentState == CharacterStates.RUNTOWARDS)
			{
				// The required time grows with the level. For example, Level 4 gives 10 + 4 / 2 =
				// 12 s.
				EventManager.Instance.FinishEvent(this);
			}

			// is tim attacking?
			if (mTim.CurrentState == CharacterStates.DASH || mTim.CurrentState == CharacterStates.GRAPPLE)
            {
				mAttacking = true;
            }
		}
	}

	public override void OnLeave()
	{
		mTim.SetCharacterState(CharacterStates.DISAPPEAR);

		// mTom is assigned only in SpawnTom, which runs on the same frame that sets
		// mEncounterStarted.
		if (mEncounterStarted)
        {
			mTom.SetCharacterState(CharacterStates.DISAPPEAR);
        }

		mTim.SetLight(false);
	}
}
