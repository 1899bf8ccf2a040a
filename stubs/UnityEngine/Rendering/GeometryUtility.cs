// Stand-in for UnityEngine.GeometryUtility (Unity 5.x): a camera's frustum planes and the box-against-planes test, for real.
using System;

namespace UnityEngine
{
	public static class GeometryUtility
	{
		// Six planes with normals pointing into the frustum, in Unity's order: left, right, bottom, top, near, far.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			Quaternion rotation = t.rotation;
			Vector3 position = t.position;
			Vector3 forward = rotation * Vector3.forward;
			float tanV = (float)Math.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
			float tanH = tanV * camera.aspect;
			return new Plane[]
			{
				new Plane(rotation * new Vector3(1.0f, 0.0f, tanH), position),
				new Plane(rotation * new Vector3(-1.0f, 0.0f, tanH), position),
				new Plane(rotation * new Vector3(0.0f, 1.0f, tanV), position),
				new Plane(rotation * new Vector3(0.0f, -1.0f, tanV), position),
				new Plane(forward, position + forward * camera.nearClipPlane),
				new Plane(-forward, position + forward * camera.farClipPlane)
			};
		}

		// False when the box lies wholly behind any of the planes.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 center = bounds.center;
			Vector3 extents = bounds.extents;
			foreach (Plane plane in planes)
			{
				Vector3 n = plane.normal;
				float radius = extents.x * Math.Abs(n.x) + extents.y * Math.Abs(n.y) + extents.z * Math.Abs(n.z);
				if (plane.GetDistanceToPoint(center) + radius < 0.0f)
				{
					return false;
				}
			}
			return true;
		}
	}
}
