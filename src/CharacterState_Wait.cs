/*
 * Holds the enemy in place for a timed pause. LILLIAN sits for a random 5 to 10 seconds, then
 * returns to her previous state. CALEB plays a threaten or track animation whose clip length sets
 * the wait, then burrows and sets the DIG_THIS achievement, unless an active player first comes
 * within LEAP_DISTANCE in his line of sight, which triggers LEAP.
 */
using UnityEngine;

public class CharacterState_Wait:CharacterStateBase {
	private const float LEAP_DISTANCE = 8.0f;
	private const float MIN_WAIT_TIME = 5.0f;
	private const float MAX_WAIT_TIME = 10.0f;

	private float mWaitTime;

	public override void OnEnter()
	{
		mStateTimer = 0;
		// Warping onto its own position and pathing to that same point leaves the agent nowhere to
		// walk during the wait.
		mNavMeshAgent.Warp( mEnemy.transform.position );
		CalculatePath( mEnemy.transform.position );
		
		if(mEnemy.EnemyID == Enemy.EENEMYID.LILLIAN)
		{
			mEnemy.Animator.SetInteger("AnimVariant", Utils.Random(2));
			mEnemy.Animator.SetBool("IsSitting", true);
			mWaitTime = Random.Range(MIN_WAIT_TIME, MAX_WAIT_TIME);
		}
		else if(mEnemy.EnemyID == Enemy.EENEMYID.CALEB)
		{
			if (Utils.RandBool)
			{
				mEnemy.Animator.SetTrigger("Threaten");
				// The wait ends when the chosen clip would finish.
				mWaitTime = mEnemy.GetAnimationLength("caleb_threaten_event");
			}
			else
			{
				mEnemy.Animator.SetTrigger("Track");
				mWaitTime = mEnemy.GetAnimationLength("caleb_track_event");
			}
		}
	}
	
	public override void OnUpdate( float timestep )
	{
		mStateTimer += timestep;
		if(mStateTimer > mWaitTime) {
			if(mEnemy.EnemyID == Enemy.EENEMYID.LILLIAN)
			{
				mEnemy.SetCharacterState(mEnemy.PreviousState);
			}
			else if (mEnemy.EnemyID == Enemy.EENEMYID.CALEB)
			{
				mEnemy.SetCharacterState(CharacterStates.BURROW);

				Achievements.SetAchievement(ACHIEVEMENTS.DIG_THIS);
			}
		}
		else if(mEnemy.EnemyID == Enemy.EENEMYID.CALEB &&
			Vector3.Distance( mEnemy.transform.position, mPlayer.transform.position ) < LEAP_DISTANCE &&
			mPlayer.CurrentState == Player.PlayerState.ACTIVE && 
			mEnemy.HasLineOfSightToPlayer())
		{
			mEnemy.SetCharacterState(CharacterStates.LEAP);
		}
	}
	
	public override void  OnLeave()
	{
		if(mEnemy.EnemyID == Enemy.EENEMYID.LILLIAN)
		{
			// Clears the sitting flag set in OnEnter.
			mEnemy.Animator.SetBool("IsSitting", false);
		}
	}
}
