/*
 * Plays the Pound animation with the agent held still and moves to the spotted state after 1.33
 * seconds. On leaving, it removes every lit candle within 2 units of the enemy.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterState_PoundCandle : CharacterStateBase {
    const float SLAM_TIME = 1.33f;

    public override void OnEnter()
    {
        base.OnEnter();
        mEnemy.Animator.SetTrigger("Pound");
        mStateTimer = 0.0f;
        mNavMeshAgent.speed = 0.0f;
    }

    public override void OnUpdate(float timestep)
    {
        mStateTimer += timestep;

        if(mStateTimer > SLAM_TIME)
        {
            mEnemy.SetCharacterState(CharacterStates.SPOTTED);
        }
    }

    public override void OnLeave()
    {
        // Candles are removed on leaving by any route, not only after the slam timer runs out.
        List<Candle> candles = ForestManager.Instance.mCandles;
        for (int i = 0; i < candles.Count; i++)
        {
            if(Vector3.Distance(candles[i].transform.position, mEnemy.transform.position) < 2.0f
                && candles[i].IsLit)
            {
                candles[i].SetCandleState(Candle.CandleState.REMOVED);
            }
        }
    }
}
