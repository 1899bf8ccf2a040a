// Stand-in for UnityEngine.Transform (Unity 5.x): the hierarchy with local and world position, rotation and scale, for real.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps each transform's local position, rotation and scale and derives world values through
	/// the parent chain; SetParent keeps the world pose and scale and calls Engine.Activate or
	/// Engine.Deactivate when reparenting changes whether the object is active in the hierarchy.
	/// TransformPoint and InverseTransformPoint are internal in this stub, unlike Unity, where they
	/// are public.
	/// </summary>
	public class Transform : Component
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();
		Vector3 mLocalPosition = Vector3.zero;
		Quaternion mLocalRotation = Quaternion.identity;
		Vector3 mLocalScale = Vector3.one;

		public Vector3 localPosition
		{
			get { return mLocalPosition; }
			set { mLocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return mLocalRotation; }
			set { mLocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return mLocalScale; }
			set { mLocalScale = value; }
		}

		public Transform parent
		{
			get { return mParent; }
			set { SetParent(value); }
		}

		public int childCount
		{
			get { return mChildren.Count; }
		}

		public Transform GetChild(int index)
		{
			return mChildren[index];
		}

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return mParent == null ? mLocalScale : Vector3.ScaleOf(mParent.lossyScale, mLocalScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right
		{
			get { return rotation * new Vector3(1.0f, 0.0f, 0.0f); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				return Matrix4x4.TRS(position, rotation, lossyScale);
			}
		}

		internal Vector3 TransformPoint(Vector3 point)
		{
			return position + rotation * Vector3.ScaleOf(lossyScale, point);
		}

		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			return Vector3.InverseScale(Quaternion.Inverse(rotation) * (point - position), lossyScale);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public void LookAt(Transform target)
		{
			Vector3 direction = target.position - position;
			if (direction != Vector3.zero)
			{
				rotation = Quaternion.LookRotation(direction, Vector3.up);
			}
		}

		public void Rotate(Vector3 axis, float angle)
		{
			mLocalRotation = mLocalRotation * Quaternion.AngleAxis(angle, axis);
		}

		public void SetParent(Transform newParent)
		{
			if (newParent == mParent)
			{
				return;
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = mGameObject.activeInHierarchy;
			if (mParent != null)
			{
				mParent.mChildren.Remove(this);
			}
			mParent = newParent;
			if (newParent != null)
			{
				newParent.mChildren.Add(this);
			}
			position = worldPosition;
			rotation = worldRotation;
			mLocalScale = mParent == null ? worldScale : Vector3.InverseScale(worldScale, mParent.lossyScale);
			bool isActive = mGameObject.activeInHierarchy;
			if (wasActive && !isActive)
			{
				Engine.Deactivate(mGameObject);
			}
			else if (!wasActive && isActive)
			{
				Engine.Activate(mGameObject);
			}
		}
	}
}
