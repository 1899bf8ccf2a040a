/*
 * Spawns Timothy facing the player and plays a tree jump to the left or right, with a path 5 units
 * to that side. The side comes from the signed angle, on the ground plane, between the
 * player-to-Timothy direction and the player's forward. OnLeave restores movement, copies the
 * model's forward onto this state's enemy and resets the model to world forward.
 */
using UnityEngine;

public class CharacterState_TimothyTreeJump : CharacterStateBase
{
	private Enemy mTim;

    public override void OnEnter()
    {
		SaveNavMeshMovement();
		mTim = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.TIMOTHY);
		Player player = GameManager.Instance.Player;

		// 5 = default Run speed of Tim
		mTim.NavAgent.speed = 5;

		mTim.transform.forward = (player.transform.position - mTim.transform.position).normalized;
		mTim.Spawn();
		mTim.SetOpaque();

		float baseX     = mTim.transform.position.x - player.transform.position.x;
		float baseZ 	= mTim.transform.position.z - player.transform.position.z;
		// Adding and then subtracting the player position leaves only the player's forward vector.
		float remoteX   = (player.transform.position + player.transform.forward - player.transform.position).x;
		float remoteZ   = (player.transform.position + player.transform.forward - player.transform.position).z;

		// Example: Timothy due east of the player gives Atan2(1, 0) = pi/2, and a player facing
		// north gives Atan2(0, 1) = 0, so the angle is +pi/2 and TreeJumpRight plays.
		float newAngle = Mathf.Atan2(baseX, baseZ) - Mathf.Atan2(remoteX, remoteZ);

		// keep it in the range [-PI, PI]
		if (newAngle > Mathf.PI)
		{
			newAngle -= 2 * Mathf.PI;
		}
		else if (newAngle < -Mathf.PI)
		{
			newAngle += 2 * Mathf.PI;
		}
		
		Debug.Log("ANGLE-DANGLE : " + newAngle);
		
		if (newAngle < 0)
		{
			mTim.Animator.SetTrigger("TreeJumpLeft");
			CalculatePath(mTim.transform.position - mTim.transform.right * 5);
		}
		else
		{
			mTim.Animator.SetTrigger("TreeJumpRight");
			CalculatePath(mTim.transform.position + mTim.transform.right * 5);
		}
    }

    public override void OnLeave()
    {
		RestoreNavMeshMovement();
		
		Vector3 fwd = mTim.mModelTransform.forward;
		mEnemy.transform.forward = fwd;
		mTim.mModelTransform.forward = Vector3.forward;
    }
}
