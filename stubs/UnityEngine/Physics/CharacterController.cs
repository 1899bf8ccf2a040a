// Stand-in for UnityEngine.CharacterController and CollisionFlags (Unity 5.x): an upright capsule whose Move shifts its transform and keeps it on or above the terrain.
using System;

namespace UnityEngine
{
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4,
	}

	public class CharacterController : Collider
	{
		float mHeight = 2f;
		float mRadius = 0.5f;
		bool mIsGrounded;

		public float height
		{
			get { return mHeight; }
			set { mHeight = value; }
		}

		public float radius
		{
			get { return mRadius; }
			set { mRadius = value; }
		}

		public bool isGrounded
		{
			get { return mIsGrounded; }
		}

		// Moves by the motion; the capsule's bottom does not sink below the terrain, and it is grounded when it ends there moving down. Other colliders do not block it.
		public CollisionFlags Move(Vector3 motion)
		{
			if (!IsLive)
			{
				Debug.LogError("CharacterController.Move called on inactive controller");
				return CollisionFlags.None;
			}
			Transform t = transform;
			Vector3 end = t.position + motion;
			CollisionFlags flags = CollisionFlags.None;
			Terrain terrain = Terrain.Under(end, false);
			if (terrain != null)
			{
				Vector3 s = t.lossyScale;
				float bottom = -Math.Max(mHeight * Math.Abs(s.y) * 0.5f, mRadius * MaxAbs(s.x, s.z));
				float ground = terrain.GroundY(end);
				if (end.y + bottom < ground)
				{
					end.y = ground - bottom;
					flags |= CollisionFlags.Below;
				}
				else if (motion.y <= 0f && end.y + bottom <= ground + 1e-4f)
				{
					flags |= CollisionFlags.Below;
				}
			}
			t.position = end;
			mIsGrounded = (flags & CollisionFlags.Below) != 0 && motion.y <= 0f;
			return flags;
		}

		internal override Bounds WorldBounds()
		{
			Transform t = transform;
			Vector3 s = t.lossyScale;
			float r = mRadius * MaxAbs(s.x, s.z);
			float half = Math.Max(0f, mHeight * Math.Abs(s.y) * 0.5f - r);
			Vector3 c = t.position;
			return CapsuleBounds(c + new Vector3(0f, half, 0f), c - new Vector3(0f, half, 0f), r);
		}
	}
}
