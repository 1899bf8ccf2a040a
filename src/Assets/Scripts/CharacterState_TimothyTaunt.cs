/*
 * Freezes Timothy for a taunt animation and then switches to RUNTOWARDS. OnEnter saves navmesh
 * movement, sets speed to zero, picks an attack variant and pins both destination and position to
 * the current spot; OnLeave restores movement.
 */
using UnityEngine;

public class CharacterState_TimothyTaunt : CharacterStateBase
{
	private const float PADDING_TIME = 0.2f;

	private float mStateLength = 0;
	public override void OnEnter()
	{
		SaveNavMeshMovement();
		mNavMeshAgent.speed = 0;
		mEnemy.Animator.SetInteger("AttackVariant", Utils.Random(2));
		mEnemy.Animator.SetTrigger("Taunt");
		mStateTimer = 0;
		mNavMeshAgent.SetDestination(mEnemy.transform.position);
		mNavMeshAgent.Warp(mEnemy.transform.position);
        SoundManager.Instance.SetChaseMusic(mEnemy.EnemyID, true, 0.1f);
		
		GameManager.Instance.mTutorialText.ShowTutorial(TutorialText.TutorialType.RUN);
	}

	public override void OnUpdate(float timestep)
	{
		// The length is reread every frame from the current clip, and the state ends 0.2 seconds
		// before it: a 2-second clip ends the taunt after 1.8 seconds.
		mStateLength = mEnemy.GetCurrentAnimationLength();
		
		mStateTimer += timestep;
		if (mStateTimer > mStateLength - PADDING_TIME)
		{
			mEnemy.SetCharacterState(CharacterStates.RUNTOWARDS);
		}
	}

    public override void OnLeave()
    {
		RestoreNavMeshMovement();
    }
}
