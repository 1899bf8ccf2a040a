/*
 * Hides the enemy, burrowed and marked not present, at a random entry of mCalebSpawnPositions. It
 * waits until the player comes within 12 units, then switches to SURFACE; leaving marks the enemy
 * present again.
 */
using UnityEngine;

public class CharacterState_CalebLandmine : CharacterStateBase
{
    const float AGGRO_RANGE = 12.0f;

    public override void OnEnter()
    {
        base.OnEnter();

        // Integer Random.Range excludes its upper bound, so any index of the array can be picked.
        int randomIndex = Random.Range(0, ForestManager.Instance.mCalebSpawnPositions.Length);
        GameObject spawnPoint = ForestManager.Instance.mCalebSpawnPositions[randomIndex];

        mEnemy.NavAgent.Warp(spawnPoint.transform.position);
        mEnemy.Animator.SetTrigger("Burrow");
        mEnemy.IsPresent = false;
    }
    
    public override void OnUpdate(float timestep)
    {
        float playerDistToObject = Utils.PlayerDistToObject(mEnemy);

        if (playerDistToObject < AGGRO_RANGE)
        {
            mEnemy.SetCharacterState(CharacterStates.SURFACE);
        }
    }

    public override void OnLeave()
    {
        mEnemy.IsPresent = true;
    }
}
