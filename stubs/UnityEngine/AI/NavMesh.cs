// Stand-in for UnityEngine.NavMesh, NavMeshHit, NavMeshPath and NavMeshPathStatus (Unity 5.3/5.4): the walkable area is the active terrains' ground (everywhere when the scene has no terrain).
using System;

namespace UnityEngine
{
	public static class NavMesh
	{
		public const int AllAreas = -1;

		// The terrain point under p and true; true with p itself when the scene has no terrain; false off every terrain.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			Vector3 ground;
			// areaMask is ignored and only ground straight below or above counts, unlike Unity,
			// which finds the nearest NavMesh point in any direction within maxDistance.
			if (Ground(sourcePosition, out ground))
			{
				float distance = Vector3.Distance(sourcePosition, ground);
				if (distance <= maxDistance)
				{
					hit = new NavMeshHit(ground, distance);
					return true;
				}
			}
			hit = NavMeshHit.None;
			return false;
		}

		// The nearest point of the border of the terrain under p; false (hit at p) where there is no terrain.
		public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
		{
			Terrain terrain = Terrain.Under(sourcePosition, true);
			if (terrain == null)
			{
				hit = new NavMeshHit(sourcePosition, 0f);
				return false;
			}
			Vector3 origin = terrain.transform.position;
			Vector3 size = terrain.terrainData.size;
			float toMinX = sourcePosition.x - origin.x, toMaxX = origin.x + size.x - sourcePosition.x;
			float toMinZ = sourcePosition.z - origin.z, toMaxZ = origin.z + size.z - sourcePosition.z;
			float distance = Math.Min(Math.Min(toMinX, toMaxX), Math.Min(toMinZ, toMaxZ));
			Vector3 edge = sourcePosition;
			if (distance == toMinX) { edge.x = origin.x; }
			else if (distance == toMaxX) { edge.x = origin.x + size.x; }
			else if (distance == toMinZ) { edge.z = origin.z; }
			else { edge.z = origin.z + size.z; }
			edge.y = terrain.GroundY(edge);
			hit = new NavMeshHit(edge, distance);
			return true;
		}

		// The walkable point under p: on the terrain under it, or p itself when the scene has no terrain.
		internal static bool Ground(Vector3 p, out Vector3 ground)
		{
			ground = p;
			Terrain terrain = Terrain.Under(p, true);
			if (terrain != null)
			{
				ground.y = terrain.GroundY(p);
				return true;
			}
			return Terrain.grounds.Length == 0;
		}
	}

	public struct NavMeshHit
	{
		Vector3 m_Position;
		float m_Distance;

		internal static NavMeshHit None
		{
			get { return new NavMeshHit(new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity), float.PositiveInfinity); }
		}

		internal NavMeshHit(Vector3 position, float distance)
		{
			m_Position = position;
			m_Distance = distance;
		}

		public Vector3 position
		{
			get { return m_Position; }
			internal set { m_Position = value; }
		}

		public float distance
		{
			get { return m_Distance; }
			internal set { m_Distance = value; }
		}
	}

	public enum NavMeshPathStatus
	{
		PathComplete = 0,
		PathPartial = 1,
		PathInvalid = 2,
	}

	public sealed class NavMeshPath
	{
		Vector3[] mCorners = new Vector3[0];
		NavMeshPathStatus mStatus = NavMeshPathStatus.PathInvalid;

		public NavMeshPath()
		{
		}

		public Vector3[] corners
		{
			get { return (Vector3[])mCorners.Clone(); }
		}

		public NavMeshPathStatus status
		{
			get { return mStatus; }
		}

		internal void Set(NavMeshPathStatus status, params Vector3[] corners)
		{
			mStatus = status;
			mCorners = corners;
		}
	}
}
