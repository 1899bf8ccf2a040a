/*
 * Lights the enemy while in this state and, for THOMAS only, calls ActivateGlitch(0.5f) on each
 * frame the player's dot product toward it is below -0.8.
 */
using UnityEngine;

public class CharacterState_TimTom_Facing : CharacterStateBase
{
    public override void OnEnter()
    {
		mEnemy.SetLight(true);
    }
    
    public override void OnUpdate(float timestep)
    {
		if (mEnemy.EnemyID == Enemy.EENEMYID.THOMAS)
		{
			float dotProductPlayer = Utils.PlayerDotProductTo(mEnemy);
			if (dotProductPlayer < -0.8f)
			{
				ScreenEffects.Instance.ActivateGlitch(0.5f);
			}
		}
    }
    
    public override void OnLeave()
    {
		mEnemy.SetLight(false);
    }
}
