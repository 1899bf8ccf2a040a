// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider and CapsuleCollider (Unity 5.x): shapes with world bounds from their transform, found by the Physics stand-in's casts and trigger checks.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		static int sNextId;
		internal readonly int mId = ++sNextId;
		internal bool mEnabled = true;
		internal bool isTrigger;

		internal Collider()
		{
			Physics.sColliders.Add(this);
		}

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value)
				{
					return;
				}
				mEnabled = value;
				EnabledChanged();
			}
		}

		internal override bool IsEnabled { get { return mEnabled; } }

		internal bool IsLive
		{
			get { return !mDestroyed && mEnabled && mGameObject != null && mGameObject.activeInHierarchy; }
		}

		// The world bounds; empty when the collider is disabled or its object inactive, as in Unity.
		public Bounds bounds
		{
			get { return IsLive ? WorldBounds() : new Bounds(Vector3.zero, Vector3.zero); }
		}

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}

		internal virtual Bounds WorldBounds()
		{
			return new Bounds(transform.position, Vector3.zero);
		}

		// The world box around a local box given by its center and half sizes.
		internal static Bounds BoxBounds(Transform t, Vector3 center, Vector3 half)
		{
			Quaternion r = t.rotation;
			Vector3 s = t.lossyScale;
			Vector3 ax = Abs(r * new Vector3(half.x * s.x, 0f, 0f));
			Vector3 ay = Abs(r * new Vector3(0f, half.y * s.y, 0f));
			Vector3 az = Abs(r * new Vector3(0f, 0f, half.z * s.z));
			return new Bounds(t.TransformPoint(center), (ax + ay + az) * 2f);
		}

		// The world box around a capsule: a segment from a to b swept by the radius.
		internal static Bounds CapsuleBounds(Vector3 a, Vector3 b, float radius)
		{
			Vector3 r = new Vector3(radius, radius, radius);
			Bounds result = new Bounds(a, Vector3.zero);
			result.Encapsulate(b);
			result.extents += r;
			return result;
		}

		internal static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
		}

		internal static float MaxAbs(float a, float b)
		{
			return Math.Max(Math.Abs(a), Math.Abs(b));
		}
	}

	public class BoxCollider : Collider
	{
		Vector3 mSize = Vector3.one;
		Vector3 mCenter = Vector3.zero;

		public Vector3 size
		{
			get { return mSize; }
			internal set { mSize = value; }
		}

		internal Vector3 center
		{
			get { return mCenter; }
			set { mCenter = value; }
		}

		internal override Bounds WorldBounds()
		{
			return BoxBounds(transform, mCenter, mSize * 0.5f);
		}
	}

	internal class SphereCollider : Collider
	{
		internal float radius = 0.5f;
		internal Vector3 center = Vector3.zero;

		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), MaxAbs(s.y, s.z));
			return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
		}
	}

	public class CapsuleCollider : Collider
	{
		float mRadius = 0.5f;
		float mHeight = 2f;
		Vector3 mCenter = Vector3.zero;
		// The axis of the capsule: 0 = X, 1 = Y, 2 = Z.
		internal int direction = 1;

		public float radius
		{
			get { return mRadius; }
			set { mRadius = value; }
		}

		public float height
		{
			get { return mHeight; }
			set { mHeight = value; }
		}

		internal Vector3 center
		{
			get { return mCenter; }
			set { mCenter = value; }
		}

		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
			float axisScale = direction == 0 ? Math.Abs(s.x) : direction == 2 ? Math.Abs(s.z) : Math.Abs(s.y);
			float r = mRadius * (direction == 0 ? MaxAbs(s.y, s.z) : direction == 2 ? MaxAbs(s.x, s.y) : MaxAbs(s.x, s.z));
			float half = Math.Max(0f, mHeight * axisScale * 0.5f - r);
			Vector3 c = transform.TransformPoint(mCenter);
			Vector3 offset = transform.rotation * axis * half;
			return CapsuleBounds(c + offset, c - offset, r);
		}
	}
}
