using UnityEngine;

// Caleb digs back into the ground where he stands, then tunnels after the player again.
public class CharacterState_Burrow : CharacterStateBase
{
	private float mStateLength;

	public override void OnEnter()
	{
		mStateTimer = 0.0f;
		if (mNavMeshAgent.isOnNavMesh)
		{
			mNavMeshAgent.Stop();
		}

		mEnemy.Animator.ResetTrigger("Surface");
		mEnemy.Animator.SetTrigger("Burrow");

		mEnemy.SetLight(false);

		mStateLength = mEnemy.GetAnimationLength("caleb_burrow_down_event");
	}

	public override void OnUpdate(float timestep)
	{
		mStateTimer += timestep;
		if (mStateTimer > mStateLength)
		{
			mEnemy.SetCharacterState(CharacterStates.TUNNEL);
		}
	}

	public override void OnLeave()
	{
		if (mNavMeshAgent.isOnNavMesh)
		{
			mNavMeshAgent.Resume();
		}
	}
}
