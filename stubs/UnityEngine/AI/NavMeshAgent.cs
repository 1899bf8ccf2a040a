// Stand-in for UnityEngine.NavMeshAgent (Unity 5.3/5.4): each frame it walks straight toward its destination at its speed, on the terrain, turning to face its motion. No acceleration (but from a velocity the game sets), no avoidance.
using System;

namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
		const string NOT_ON_NAVMESH = " needs the agent active and standing on a NavMesh.";

		float mSpeed = 3.5f;
		float mAngularSpeed = 120f;
		float mAcceleration = 8f;
		float mStoppingDistance;
		Vector3 mDestination;
		Vector3 mVelocity;
		bool mHasPath;
		bool mStopped;
		bool mVelocitySet;
		int mPathFrame;
		int mLastUpdateFrame = -1;

		public float speed
		{
			get { return mSpeed; }
			set { mSpeed = value; }
		}

		public float angularSpeed
		{
			get { return mAngularSpeed; }
			set { mAngularSpeed = value; }
		}

		public float acceleration
		{
			get { return mAcceleration; }
			set { mAcceleration = value; }
		}

		public float stoppingDistance
		{
			get { return mStoppingDistance; }
			set { mStoppingDistance = value; }
		}

		public Vector3 velocity
		{
			get { return mVelocity; }
			set
			{
				mVelocity = value;
				mVelocitySet = true;
			}
		}

		public Vector3 destination
		{
			get { return mHasPath ? mDestination : transform.position; }
			set { SetDestination(value); }
		}

		public bool isOnNavMesh
		{
			get { return mEnabled && !mDestroyed && mGameObject != null && mGameObject.activeInHierarchy; }
		}

		// The straight distance left on the XZ plane; 0 without a path.
		public float remainingDistance
		{
			get
			{
				if (!mHasPath)
				{
					return 0f;
				}
				Vector3 d = mDestination - transform.position;
				return (float)Math.Sqrt(d.x * d.x + d.z * d.z);
			}
		}

		public bool SetDestination(Vector3 target)
		{
			if (!Check("SetDestination"))
			{
				return false;
			}
			Vector3 ground;
			mDestination = NavMesh.Ground(target, out ground) ? ground : target;
			mHasPath = true;
			mPathFrame = Time.frameCount;
			return true;
		}

		// The straight path from the agent to the target on the ground; false when the target is off the walkable area.
		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			if (!Check("CalculatePath"))
			{
				return false;
			}
			Vector3 ground;
			if (!NavMesh.Ground(targetPosition, out ground))
			{
				path.Set(NavMeshPathStatus.PathInvalid);
				return false;
			}
			path.Set(NavMeshPathStatus.PathComplete, transform.position, ground);
			return true;
		}

		// Places the agent on the ground at the point, dropping its path; false off the walkable area.
		public bool Warp(Vector3 newPosition)
		{
			Vector3 ground;
			if (!NavMesh.Ground(newPosition, out ground))
			{
				return false;
			}
			transform.position = ground;
			mHasPath = false;
			mVelocity = Vector3.zero;
			return true;
		}

		public void Stop()
		{
			if (Check("Stop"))
			{
				mStopped = true;
				mVelocity = Vector3.zero;
			}
		}

		public void Resume()
		{
			if (Check("Resume"))
			{
				mStopped = false;
			}
		}

		bool Check(string method)
		{
			if (!isOnNavMesh)
			{
				Debug.LogError("\"" + method + "\"" + NOT_ON_NAVMESH);
				return false;
			}
			return true;
		}

		internal override void EngineUpdate()
		{
			// A path set before the agent was disabled or its object deactivated is gone, as in Unity.
			if (mLastUpdateFrame >= 0 && mLastUpdateFrame < Time.frameCount - 1 && mPathFrame <= mLastUpdateFrame)
			{
				mHasPath = false;
			}
			mLastUpdateFrame = Time.frameCount;
			float dt = Time.deltaTime;
			if (dt <= 0f)
			{
				return;
			}
			Transform t = transform;
			Vector3 position = t.position;
			Vector3 toTarget = mDestination - position;
			toTarget.y = 0f;
			float distance = toTarget.magnitude;
			// A velocity set since the last move is the one the agent speeds up from by its acceleration, as in Unity: zeroed every frame, the agent barely creeps.
			float speed = mVelocitySet ? Math.Min(mSpeed, mVelocity.magnitude + mAcceleration * dt) : mSpeed;
			mVelocitySet = false;
			float step = Math.Min(speed * dt, distance - mStoppingDistance);
			if (!mHasPath || mStopped || step <= 0f)
			{
				mVelocity = Vector3.zero;
				return;
			}
			Vector3 direction = toTarget / distance;
			Vector3 next = position + direction * step;
			Terrain terrain = Terrain.Under(next, true);
			if (terrain != null)
			{
				next.y = terrain.GroundY(next);
			}
			else
			{
				next.y = Mathf.Lerp(position.y, mDestination.y, step / distance);
			}
			t.position = next;
			t.rotation = Quaternion.RotateTowards(t.rotation, Quaternion.LookRotation(direction), mAngularSpeed * dt);
			mVelocity = (next - position) / dt;
		}
	}
}
