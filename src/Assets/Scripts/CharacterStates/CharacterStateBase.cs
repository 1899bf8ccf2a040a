using System;
using UnityEngine;

// One state of an Enemy's state machine. Enemy.RegisterStates news one of each, sets their attributes and calls Init;
// entering a state calls OnAwake then OnEnter, each frame OnUpdate, UpdateNavigation and UpdateFacingDirection, leaving it OnLeave.
public class CharacterStateBase
{
	[Flags]
	public enum StateAttributes
	{
		NONE = 0,
		FACEPLAYER = 1 << 0,	// the model turns to face the player
		NOTURNING = 1 << 1,		// the model keeps the facing it has
		FACEAWAY = 1 << 2,		// the model turns its back on the player
		ISINVISIBLE = 1 << 3	// the enemy stays unseen
	}

	private const float MODEL_TURN_SPEED = 360.0f;		// degrees per second
	private const float PATH_CORNER_TOLERANCE = 0.1f;

	protected Enemy mEnemy;
	protected Player mPlayer;
	protected NavMeshAgent mNavMeshAgent;
	protected float mStateTimer;

	private StateAttributes mAttributes;

	// NavMeshAgent movement kept by SaveNavMeshMovement
	private float mSavedSpeed;
	private float mSavedAngularSpeed;

	// The path of the last CalculatePath, followed corner by corner by UpdateNavigation
	private Vector3[] mPathCorners;
	private int mPathCorner;

	protected float DistToPlayer
	{
		get { return Vector3.Distance(mEnemy.transform.position, mPlayer.transform.position); }
	}

	public virtual void Init(Enemy enemy)
	{
		mEnemy = enemy;
		mNavMeshAgent = enemy.NavAgent;
		mPlayer = GameManager.Instance.Player;
	}

	public virtual void OnAwake()
	{
		mStateTimer = 0.0f;
	}

	public virtual void OnEnter()
	{
	}

	public virtual void OnUpdate(float timestep)
	{
		mStateTimer += timestep;
	}

	public virtual void OnLeave()
	{
	}

	public void SetAttribute(StateAttributes attribute)
	{
		mAttributes |= attribute;
	}

	public void SaveNavMeshMovement()
	{
		mSavedSpeed = mNavMeshAgent.speed;
		mSavedAngularSpeed = mNavMeshAgent.angularSpeed;
	}

	public void RestoreNavMeshMovement()
	{
		mNavMeshAgent.speed = mSavedSpeed;
		mNavMeshAgent.angularSpeed = mSavedAngularSpeed;
	}

	// Paths the agent to the target and sets it going; false (and the agent keeps its old path) when the target can't be reached.
	protected bool CalculatePath(Vector3 target)
	{
		if (!mNavMeshAgent.isOnNavMesh)
		{
			return false;
		}

		NavMeshPath path = new NavMeshPath();
		if (!mNavMeshAgent.CalculatePath(target, path) || path.status != NavMeshPathStatus.PathComplete)
		{
			return false;
		}

		Vector3[] corners = path.corners;
		if (corners.Length == 0)
		{
			return false;
		}

		mPathCorners = corners;
		mPathCorner = corners.Length > 1 ? 1 : 0;
		mNavMeshAgent.SetDestination(mPathCorners[mPathCorner]);
		mNavMeshAgent.Resume();
		mEnemy.SetTargetLocation(target);

		return true;
	}

	// Picks a point between minDist and maxDist ahead of origin (ahead of where the player walks when origin is the player),
	// turned by an angle between minAngle and maxAngle, on the terrain, and warps the enemy there.
	protected bool FindLocation(out Vector3 location, Transform origin, float minDist, float maxDist, float minAngle, float maxAngle)
	{
		location = Vector3.zero;

		Vector3 targetLocation;
		PlayerController playerController = origin.GetComponent<PlayerController>();
		if (playerController != null)
		{
			Vector3 moveDirection = playerController.MoveDirection;
			moveDirection.y = 0;
			Vector3 targetForward = origin.forward * 1.1f + moveDirection.normalized;
			targetForward.Normalize();

			targetLocation = origin.position + targetForward * UnityEngine.Random.Range(minDist, maxDist);
		}
		else
		{
			targetLocation = origin.position + origin.forward * UnityEngine.Random.Range(minDist, maxDist);
		}

		Vector3 rotateAngle = new Vector3(0, UnityEngine.Random.Range(minAngle, maxAngle), 0);
		targetLocation = Quaternion.Euler(rotateAngle) * (targetLocation - origin.position) + origin.position;
		targetLocation = ForestManager.Instance.FixTerrainPosition(targetLocation, 30.0f);

		if (mNavMeshAgent.Warp(targetLocation))
		{
			location = targetLocation;
			return true;
		}

		return false;
	}

	// Hands the path of the last CalculatePath to the agent corner by corner; drops it once the agent has been sent elsewhere or warped.
	public void UpdateNavigation()
	{
		if (mPathCorners == null || !mNavMeshAgent.isOnNavMesh)
		{
			return;
		}

		if (FlatDistance(mNavMeshAgent.destination, mPathCorners[mPathCorner]) > PATH_CORNER_TOLERANCE)
		{
			mPathCorners = null;
			return;
		}

		if (mNavMeshAgent.remainingDistance > mNavMeshAgent.stoppingDistance + PATH_CORNER_TOLERANCE)
		{
			return;
		}

		mPathCorner++;
		if (mPathCorner >= mPathCorners.Length)
		{
			mPathCorners = null;
			return;
		}

		mNavMeshAgent.SetDestination(mPathCorners[mPathCorner]);
	}

	// Turns the model by the state's attributes: to the player, away from him, not at all, or back to where the enemy walks.
	public void UpdateFacingDirection()
	{
		if ((mAttributes & StateAttributes.ISINVISIBLE) != 0)
		{
			mEnemy.SetVisible(false);
		}

		if ((mAttributes & StateAttributes.NOTURNING) != 0)
		{
			return;
		}

		Transform model = mEnemy.mModelTransform;
		float maxTurn = MODEL_TURN_SPEED * Time.deltaTime;

		if ((mAttributes & (StateAttributes.FACEPLAYER | StateAttributes.FACEAWAY)) != 0)
		{
			Vector3 toPlayer = mPlayer.transform.position - mEnemy.transform.position;
			toPlayer.y = 0.0f;
			if (toPlayer.magnitude < 0.01f)
			{
				return;
			}

			if ((mAttributes & StateAttributes.FACEAWAY) != 0)
			{
				toPlayer = -toPlayer;
			}

			model.rotation = Quaternion.RotateTowards(model.rotation, Quaternion.LookRotation(toPlayer.normalized), maxTurn);
		}
		else
		{
			model.localRotation = Quaternion.RotateTowards(model.localRotation, Quaternion.identity, maxTurn);
		}
	}

	protected static UnityEngine.Object Instantiate(UnityEngine.Object original)
	{
		return UnityEngine.Object.Instantiate(original);
	}

	private static float FlatDistance(Vector3 a, Vector3 b)
	{
		a.y = 0.0f;
		b.y = 0.0f;
		return Vector3.Distance(a, b);
	}
}
