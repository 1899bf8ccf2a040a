/*
 * Halts the enemy on entry, stopping the agent only when it is on a navmesh, and resets the state
 * timer; it adds no update or leave behaviour.
 */
using UnityEngine;

public class CharacterState_Idle : CharacterStateBase
{

    public override void OnEnter()
    {
        if (mNavMeshAgent.isOnNavMesh)
        {
            mNavMeshAgent.Stop();
        }
        mStateTimer = 0.0f;
    }

    public override void OnLeave()
    {
    }
}
