// Stand-in for UnityEngine.Rigidbody (Unity 5.x): its settings are kept; it marks its colliders as a body for trigger messages. A body that is
// not kinematic and uses gravity falls each step until it rests on the terrain or on the top of a solid collider below it; no other forces.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		bool mIsKinematic;
		bool mUseGravity = true;
		float mFallSpeed;
		// Where the body came to rest: it stays there, unasked, until something moves it
		Vector3? mRestPosition;

		public bool isKinematic
		{
			get { return mIsKinematic; }
			set { mIsKinematic = value; }
		}

		public bool useGravity
		{
			get { return mUseGravity; }
			set { mUseGravity = value; }
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
		}

		internal override void EngineUpdate()
		{
			if (mIsKinematic || !mUseGravity)
			{
				mFallSpeed = 0f;
				return;
			}
			Vector3 position = transform.position;
			if (mRestPosition == position)
			{
				return;
			}
			float ground = Ground(position);
			mFallSpeed += Physics.gravity.y * Time.deltaTime;
			float y = position.y + mFallSpeed * Time.deltaTime;
			mRestPosition = null;
			if (y <= ground)
			{
				y = ground;
				mFallSpeed = 0f;
				mRestPosition = new Vector3(position.x, y, position.z);
			}
			if (y != position.y)
			{
				transform.position = new Vector3(position.x, y, position.z);
			}
		}

		// The highest ground under the point: the terrain's, or the top of another body's solid collider that is not above the point.
		float Ground(Vector3 position)
		{
			Terrain terrain = Terrain.Under(position, false);
			float ground = terrain != null ? terrain.GroundY(position) : float.NegativeInfinity;
			foreach (Collider c in Physics.LiveColliders())
			{
				Bounds b = c.WorldBounds();
				if (!c.isTrigger && b.max.y > ground && b.max.y <= position.y + 0.01f && position.x >= b.min.x && position.x <= b.max.x
					&& position.z >= b.min.z && position.z <= b.max.z && c.attachedRigidbody != this)
				{
					ground = b.max.y;
				}
			}
			return ground;
		}
	}
}
