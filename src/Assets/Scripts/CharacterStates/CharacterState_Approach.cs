using UnityEngine;

// Timothy walks at the player, facing him (FACEPLAYER), until his event sees him close enough and sets TIMOTHY_TAUNT.
public class CharacterState_Approach : CharacterStateBase
{
	private const float WALK_SPEED = 2.0f;
	private const float NAVAGENT_RECALCULATE_TIME = 0.5f;

	public override void OnEnter()
	{
		mNavMeshAgent.speed = WALK_SPEED;
		CalculatePath(ForestManager.Instance.FixTerrainPosition(mPlayer.transform.position, 30.0f));
		mStateTimer = 0.0f;
	}

	public override void OnUpdate(float timestep)
	{
		mStateTimer += timestep;
		if (mStateTimer > NAVAGENT_RECALCULATE_TIME)
		{
			CalculatePath(ForestManager.Instance.FixTerrainPosition(mPlayer.GetLastSafePosition, 30.0f));
			mStateTimer = 0.0f;
		}
	}
}
