/*
 * Stops the agent and marks the enemy as spotted while the animator plays Spawn with IsSilent set;
 * leaving resumes the agent and clears IsSilent.
 */
using UnityEngine;

public class CharacterState_ThomasSilent : CharacterStateBase
{
    public override void OnEnter()
    {
        if (mNavMeshAgent.isOnNavMesh)
        {
    	    mNavMeshAgent.Stop();
        }
        mEnemy.HasBeenSpotted = true;
        mEnemy.Animator.SetTrigger("Spawn");
        mEnemy.Animator.SetBool("IsSilent", true);
    }

    public override void OnLeave()
    {
        mNavMeshAgent.Resume();
        mEnemy.Animator.SetBool("IsSilent", false);
    }
}
