/*
 * Waits until the player comes within 6 units of the rock, then spawns Lillian crying 3 units
 * beyond it on the side away from the player. If the player then faces her within 15 units with
 * line of sight, she gets up and the timeout stops. Otherwise, 10 seconds after the spawn she
 * disappears; the event finishes with the achievement if she was met, and aborts if she never
 * appeared.
 */
using UnityEngine;

public class Event_LillianLargeRock : EventBase
{
	const float TIMEOUT_TIMER = 10.0f;
	const float DETECTION_DISTANCE = 15.0f;
	const float ROCK_ENCOUNTER_PROXIMITY = 6.0f;
	const float LILLIAN_SPAWN_DISTANCE = 3.0f;

	Enemy mLillian;

	public Transform mRock;
	
	bool mEncountered;
	bool mAttacked;
	
	//-----------------------------

	void SpawnLillian()
	{
		mEncountered = true;

		mLillian.Spawn();

		// For example, with the rock 10 units due north of the player, the offset normalizes to
		// north and scales to 3, so she appears 3 units north of the rock.
		Vector3 Offset = mRock.position - GameManager.Instance.Player.transform.position;
		Offset.Normalize();
		Offset *= LILLIAN_SPAWN_DISTANCE;

		Vector3 Pos = ForestManager.Instance.FixTerrainPosition(mRock.position + Offset, 30.0f);
		// If the warp onto the navmesh fails, the event is aborted and she is despawned instead of
		// being left in the crying state.
		if(mLillian.GetComponent<UnityEngine.NavMeshAgent>().Warp(Pos))
		{
			mLillian.SetCharacterState(CharacterStates.LILLIAN_CRYING);
		}
		else
		{
			EventManager.Instance.AbortEvent(this);
			mLillian.SetCharacterState(CharacterStates.DESPAWN);
		}
        SoundManager.Instance.SetChaseMusic(mLillian.EnemyID, true);

		// Clearing the timer makes the 10-second timeout count from the spawn, not from OnEnter.
		mEventTimer = 0.0f;
	}

	public override void OnEnter()
	{
		base.OnEnter();

		mLillian = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.LILLIAN);

		mEncountered = false;
		mAttacked = false;
	}

	public override void OnUpdate()
	{
		mEventTimer += Time.deltaTime;
		// Once she has attacked, the timeout no longer applies and she is left in her attack
		// states.
		if(!mAttacked && mEventTimer > TIMEOUT_TIMER)
		{
			mLillian.SetCharacterState(CharacterStates.DISAPPEAR);
			if(mEncountered)
			{
				EventManager.Instance.FinishEvent(this);
				Achievements.SetAchievement(ACHIEVEMENTS.ROCK_OF_NOPE);
			}
			else
			{
				EventManager.Instance.AbortEvent(this);
			}
		}

		if(!mEncountered)
		{
			if(Utils.PlayerDistToObject(mRock.position) < ROCK_ENCOUNTER_PROXIMITY)
			{
				SpawnLillian();
			}
		}
		else
		{
			if(!mAttacked && mLillian.HasLineOfSightToPlayer() && Utils.PlayerDistToObject(mLillian) < DETECTION_DISTANCE && Utils.PlayerDotProductTo(mLillian) < -0.7f)
			{
				mAttacked = true;
				mLillian.SetCharacterState(CharacterStates.LILLIAN_GETUP);
			}
		}
	}

	public override void OnLeave()
	{
        SoundManager.Instance.SetChaseMusic(mLillian.EnemyID, false);
	}
}
