/*
 * Walks Timothy at speed 2 and, once per second, repaths toward the player's position dropped onto
 * the ground. GetLocation snaps that point to the terrain and raises it 20 units. A ray cast down
 * from there against the World layer gives the target, and the original point is kept if the ray
 * hits nothing.
 */
using UnityEngine;

public class CharacterState_TimothyWalk : CharacterStateBase
{
	private const float SPAWN_ELEVATION_TEST_HEIGHT = 20;
	private const float WALK_SPEED = 2;

	private void GetLocation(Vector3 location, out Vector3 target)
	{
		target = location;

		location = ForestManager.Instance.FixTerrainPosition(location, 30) + (new Vector3(0f, SPAWN_ELEVATION_TEST_HEIGHT, 0f)); 
		RaycastHit hit;
		// The 40-unit ray from 20 units up reaches 20 units below the snapped terrain point.
		if (Physics.Raycast(location, -Vector3.up, out hit, 40, 1 << LayerMask.NameToLayer("World")))
		{
			target = hit.point;
		}
	}

	public override void OnEnter()
	{
		SaveNavMeshMovement();
		mNavMeshAgent.speed = WALK_SPEED;
		mStateTimer = 0;
	}

	public override void OnUpdate(float timestep)
	{
		mStateTimer += timestep;
		if (mStateTimer > 1f)
		{
			Vector3 randLoc;
			GetLocation(mPlayer.transform.position, out randLoc);
			CalculatePath(randLoc);
			mStateTimer = 0;
		}
	}

    public override void OnLeave()
    {
		RestoreNavMeshMovement();
    }
}
