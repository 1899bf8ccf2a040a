/*
 * Removes an enemy from play on entry. A present BENNY goes to SLEEPING and a present CALEB goes
 * to TUNNEL instead. Every other enemy is warped to the forest's despawn point, stopped,
 * despawned, reset in the animator and unlit; a present THOMAS also has its twitching turned off
 * first.
 */
using UnityEngine;

public class CharacterState_Despawn : CharacterStateBase
{

    public override void OnEnter()
    {
        if (mEnemy.IsPresent)
        {
            if(mEnemy.EnemyID == Enemy.EENEMYID.BENNY)
            {
                mEnemy.SetCharacterState(CharacterStates.SLEEPING);
                return;
            }

            if (mEnemy.EnemyID == Enemy.EENEMYID.CALEB)
            {
                mEnemy.SetCharacterState(CharacterStates.TUNNEL);
                return;
            }
            if (mEnemy.EnemyID == Enemy.EENEMYID.THOMAS && mEnemy.AnimationTwitch != null)
            {
                mEnemy.AnimationTwitch.EnableTwitching(false);
            }
            
        }

        mNavMeshAgent.Warp(ForestManager.Instance.mEnemyDespawnPoint.position);
        
        // Stop is called only when the agent is on a navmesh after the warp.
        if (mNavMeshAgent.isOnNavMesh)
        {
            mNavMeshAgent.Stop();
        }

        mEnemy.Despawn();
        mEnemy.Animator.SetTrigger("Reset");
        mEnemy.SetLight(false);
    }
}
