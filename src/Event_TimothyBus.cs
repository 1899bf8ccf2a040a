/*
 * Puts one enemy in a bus scene. OnEnter aborts right away if INSIDEBUS is already occupied.
 * Otherwise it waits up to TIMEOUT_TIMER seconds for any location trigger, which then spawns Tim
 * and restarts the timer. After that he lunges once if the player is close and in sight. When the
 * timer runs out again, he disappears, the event finishes and an achievement is granted.
 */
using UnityEngine;

public class Event_TimothyBus : EventBase
{
	private const float TIMEOUT_TIMER = 7.5f;
	private const float ATTACK_DIST = 5.0f;

	public Transform mTimPos1;
	public Transform mTimPos2;
	private Enemy mTim;
	private bool mEncounterStarted;
	private bool mEnemyAttacked;

	private void SpawnTim()
    {
		float dist1 = Utils.PlayerDistToObject(mTimPos1.position);
		float dist2 = Utils.PlayerDistToObject(mTimPos2.position);
		// Picks whichever point is farther from the player. For example, distances of 4 and 9
		// choose the second point. Its rotation is copied as well as its position.
		if (dist1 < dist2)
        {
			mTim.GetComponent<NavMeshAgent>().Warp(mTimPos2.position);
			mTim.transform.rotation = mTimPos2.rotation;
        }
		else
        {
			mTim.GetComponent<NavMeshAgent>().Warp(mTimPos1.position);
			mTim.transform.rotation = mTimPos1.rotation;
		}

		mTim.Spawn();
		mTim.SetCharacterState(CharacterStates.TIMOTHY_TAUNT);
		mEnemyAttacked = false;
		mEncounterStarted = true;
		mEventTimer = 0.0f;
    }

	public override void OnEnter()
	{
		base.OnEnter();

		mTim = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.TIMOTHY);
		mEncounterStarted = false;

		if (EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDEBUS))
		{
			EventManager.Instance.AbortEvent(this);
		}
	}

	public override void OnUpdate()
	{
		mEventTimer += Time.deltaTime;

		// if tim hasn't showed up and it timed out
		if (!mEncounterStarted && mEventTimer > TIMEOUT_TIMER)
			EventManager.Instance.AbortEvent(this);
		
		if (mEncounterStarted)
        {
			// if player is close enough, and able to see, then attack
			if (Utils.PlayerDistToObject(mTim) < ATTACK_DIST &&
				mTim.HasLineOfSightToPlayer() &&
				!mEnemyAttacked)
            {
				// Set before the state change so the lunge fires only once, even if the conditions
				// stay true.
				mEnemyAttacked = true;
				mTim.SetCharacterState(CharacterStates.DASH);
            }

			// if timeout, disappear
			if (mEventTimer > TIMEOUT_TIMER)
            {
				// This path gives the achievement whether or not the lunge happened.
				mTim.SetCharacterState(CharacterStates.DISAPPEAR);
				EventManager.Instance.FinishEvent(this);

				Achievements.SetAchievement(ACHIEVEMENTS.SCHOOLED);
			}
        }
    }

	/// <summary>
	/// Reacts to any location type. The mEncounterStarted check ensures only the first trigger
	/// spawns Tim.
	/// </summary>
	public override void OnEnterLocationTrigger(EventLocationType locationType)
	{
		// spawn upon entry to bus
		if (!mEncounterStarted)
			SpawnTim();
	}
}
