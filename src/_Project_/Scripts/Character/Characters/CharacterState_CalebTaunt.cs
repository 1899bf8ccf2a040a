/*
 * Holds the enemy still while it plays Threaten and turns the chase music on. It then leaps at an
 * ACTIVE player in line of sight within 8 units, or goes to CALEB_DOG once the current animation
 * is almost over. Navmesh movement is saved on entry and restored on leave.
 */
using UnityEngine;

public class CharacterState_CalebTaunt : CharacterStateBase
{
    const float LEAP_DISTANCE = 8.0f;
    const float PADDING_TIME = 0.2f;

    float mStateLength = 0.0f;

    public override void OnEnter()
    {
        SaveNavMeshMovement();

        mNavMeshAgent.speed = 0.0f;
        mEnemy.Animator.SetTrigger("Threaten");
        mStateTimer = 0.0f;

        // Setting the destination to the current position and then warping there drops any path in
        // progress, so the agent stays put.
        mNavMeshAgent.SetDestination(mEnemy.transform.position);
        mNavMeshAgent.Warp(mEnemy.transform.position);

        SoundManager.Instance.SetChaseMusic(mEnemy.EnemyID, true, 0.1f);
        GameManager.Instance.mTutorialText.ShowTutorial(TutorialText.TutorialType.RUN, false);
    }

    public override void OnUpdate(float timestep)
    {
        // Re-read on every update, so the exit time follows whichever clip is playing; with a 2 s
        // clip the state ends once the timer passes 1.8 s.
        mStateLength = mEnemy.GetCurrentAnimationLength();

        if(Vector3.Distance(mEnemy.transform.position, mPlayer.transform.position) < LEAP_DISTANCE &&
            mPlayer.CurrentState == Player.PlayerState.ACTIVE && mEnemy.HasLineOfSightToPlayer())
        {
            mEnemy.SetCharacterState(CharacterStates.LEAP);
            return;
        }

        mStateTimer += timestep;
        if (mStateTimer > mStateLength - PADDING_TIME)
        {
            mEnemy.SetCharacterState(CharacterStates.CALEB_DOG);
        }
    }

    public override void OnLeave()
    {
        RestoreNavMeshMovement();
    }
}
