/*
 * Hides an enemy behind a rock. Tim spawns once the player is within 7 units of the rock and the
 * dot toward it is below -0.8. He runs toward the player, taunts when he gets line of sight, and
 * then turns his head. The event finishes 5 s after the spawn unless he dashes. A 10 s timeout,
 * restarted at spawn, applies in every stage.
 */
using System;
using UnityEngine;

public class Event_TimothyLargeRock : EventBase
{
	private const float TIMEOUT_TIMER = 10.0f;
	private const float ROCK_ENCOUNTER_PROXIMITY = 7.0f;
	private const float ROCK_DOT = -0.8f;
	private const float TIMOTHY_SPAWN_DISTANCE = 3.0f;

	private Enemy mTim;
	public Transform mRock;

	private bool mEncountered;
	private bool mTaunted;
	private bool mAttacked;

	private void SpawnTimothy()
	{
		// we've encountered event
		mEncountered = true;

		// prepare position
		mTim.Spawn();
		mTim.HasBeenSpotted = false;

		// Spawns Tim 3 units past the rock, on the line from the player through it. For example,
		// with the player at (0,0,0) and the rock at (4,0,0), he spawns at (7,0,0) before terrain
		// correction.
		Vector3 pos = mRock.position - GameManager.Instance.Player.transform.position;
		pos.Normalize();
		pos *= TIMOTHY_SPAWN_DISTANCE;

		Vector3 spawnLoc = ForestManager.Instance.FixTerrainPosition(mRock.position + pos, 30.0f);

		if (mTim.GetComponent<NavMeshAgent>().Warp(spawnLoc))
		{
			mTim.SetCharacterState(CharacterStates.RUNTOWARDS);
		}
		else
		{
			EventManager.Instance.AbortEvent(this);
			mTim.SetCharacterState(CharacterStates.DESPAWN);
			return;
		}

		mTim.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.TAUNT, false);
		mEventTimer = 0.0f;
	}

	public override void OnEnter()
	{
		base.OnEnter();

		mTim = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.TIMOTHY);
		mEncountered = false;
		mAttacked = false;
		mTaunted = false;
	}

	public override void OnUpdate()
	{
		mEventTimer += Time.deltaTime;

		// This check runs before the stage checks. Once Tim attacks, the 10 s limit still makes
		// him disappear and aborts the event.
		if (mEventTimer > TIMEOUT_TIMER)
        {
			mTim.SetCharacterState(CharacterStates.DISAPPEAR);
			EventManager.Instance.AbortEvent(this);
			return;
        }

		// wait until player is looking at rock and is close enough
		if (!mEncountered)
		{
			if (Utils.PlayerDistToObject(mRock.position) < ROCK_ENCOUNTER_PROXIMITY &&
				Utils.PlayerDotProductTo(mRock.position) < ROCK_DOT)
			{
				SpawnTimothy();
			}
		}
		// if encountering, set taunt if seen
		else if (!mTaunted)
        {
			if (mTim.HasLineOfSightToPlayer())
            {
				mTaunted = true;
				mTim.SetCharacterState(CharacterStates.TIMOTHY_TAUNT);
			}
        }
		// watch player for 5 seconds and then move on
		else if (!mAttacked)
        {
			// Turns the head toward a fixed local rotation at up to 50 degrees per second.
			mTim.mHeadTransform.localRotation = Quaternion.RotateTowards(mTim.mHeadTransform.localRotation, Quaternion.Euler(36.0f, 84.0f, 221.0f), 50.0f * Time.deltaTime);

			// watch player
			if (mEventTimer > 5.0f)
            {
				// The timer is not reset at the taunt, so the 5 s is counted from the spawn.
				EventManager.Instance.FinishEvent(this);
            }
			// is tim attacking?
			else if (mTim.CurrentState == CharacterStates.DASH)
            {
				// Once set, no further stage checks run. Only the timeout can end the event after
				// that.
				mAttacked = true;
            }
        }
	}

	public override void OnLeave()
	{
		mTim.SetCharacterState(CharacterStates.DISAPPEAR);
	}
}
