/*
 * Brings a burrowed enemy up and, once the surfacing clip's length has passed, decides its next
 * state. Within 8 units of an ACTIVE player it leaps if it has line of sight, and otherwise
 * burrows again and grants an achievement. Farther away it waits.
 */
using UnityEngine;

public class CharacterState_Surface : CharacterStateBase
{
	private const float LEAP_DISTANCE = 8.0f;

	private float mStateLength;

	public override void OnEnter()
	{
		mStateTimer = 0.0f;
		if (mNavMeshAgent.isOnNavMesh)
		{
			mNavMeshAgent.Stop();
		}
                
        // Clearing a pending Burrow trigger keeps it from firing after Surface.
        mEnemy.Animator.ResetTrigger("Burrow");
		mEnemy.Animator.SetTrigger("Surface");

		mEnemy.SetLight(true);

		mStateLength = mEnemy.GetAnimationLength("caleb_burrow_up_event");
	}

	public override void OnUpdate(float timestep)
	{
		mStateTimer += timestep;
		// Near a player who is not ACTIVE, no branch fires, so this check repeats every frame.
		if (mStateTimer > mStateLength)
		{
			if (Vector3.Distance(mEnemy.transform.position, mPlayer.transform.position) < LEAP_DISTANCE)
			{
				if (mPlayer.CurrentState == Player.PlayerState.ACTIVE && mEnemy.HasLineOfSightToPlayer())
				{
					mEnemy.SetCharacterState(CharacterStates.LEAP);
				}
				else if (mPlayer.CurrentState == Player.PlayerState.ACTIVE)
				{
                    mEnemy.SetCharacterState(CharacterStates.BURROW);
					Achievements.SetAchievement(ACHIEVEMENTS.DIG_THIS);
				}
			}
			else
			{
				mEnemy.SetCharacterState(CharacterStates.WAIT);
			}
		}
	}

	public override void OnLeave()
	{
		mNavMeshAgent.Resume();
	}
}
