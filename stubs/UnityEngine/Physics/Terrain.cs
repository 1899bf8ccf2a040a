// Stand-in for UnityEngine.Terrain (Unity 5.x): the active terrains and their heights sampled from the terrain data.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Terrain : Behaviour
	{
		TerrainData mTerrainData;
		bool mDrawTreesAndFoliage = true;

		public static Terrain activeTerrain
		{
			get
			{
				Terrain[] terrains = activeTerrains;
				return terrains.Length > 0 ? terrains[0] : null;
			}
		}

		public static Terrain[] activeTerrains
		{
			get
			{
				List<Terrain> terrains = new List<Terrain>();
				foreach (Object o in Engine.FindObjects(typeof(Terrain)))
				{
					Terrain terrain = (Terrain)o;
					if (terrain.mEnabled)
					{
						terrains.Add(terrain);
					}
				}
				return terrains.ToArray();
			}
		}

		public TerrainData terrainData
		{
			get { return mTerrainData; }
			internal set { mTerrainData = value; }
		}

		public bool drawTreesAndFoliage
		{
			get { return mDrawTreesAndFoliage; }
			set { mDrawTreesAndFoliage = value; }
		}

		// The height at the point's x and z, relative to the terrain's position; points off the terrain take its nearest edge.
		public float SampleHeight(Vector3 worldPosition)
		{
			if (mTerrainData == null)
			{
				return 0f;
			}
			Vector3 origin = transform.position;
			Vector3 size = mTerrainData.size;
			return mTerrainData.HeightAt(Mathf.Clamp(worldPosition.x - origin.x, 0f, size.x), Mathf.Clamp(worldPosition.z - origin.z, 0f, size.z));
		}

		internal float GroundY(Vector3 worldPosition)
		{
			return transform.position.y + SampleHeight(worldPosition);
		}

		internal bool ContainsXZ(Vector3 worldPosition)
		{
			if (mTerrainData == null)
			{
				return false;
			}
			Vector3 origin = transform.position;
			Vector3 size = mTerrainData.size;
			return worldPosition.x >= origin.x && worldPosition.x <= origin.x + size.x && worldPosition.z >= origin.z && worldPosition.z <= origin.z + size.z;
		}

		// The terrains on active objects, drawn or not: their ground (Unity's TerrainCollider) stays when the game turns their drawing off (enabled).
		internal static Terrain[] grounds
		{
			get
			{
				List<Terrain> terrains = new List<Terrain>();
				foreach (Object o in Engine.FindObjects(typeof(Terrain)))
				{
					terrains.Add((Terrain)o);
				}
				return terrains.ToArray();
			}
		}

		// The ground of a terrain under the point; when strict is false and none is, the first terrain's (its nearest edge).
		internal static Terrain Under(Vector3 worldPosition, bool strict)
		{
			Terrain[] terrains = grounds;
			foreach (Terrain terrain in terrains)
			{
				if (terrain.ContainsXZ(worldPosition))
				{
					return terrain;
				}
			}
			return strict || terrains.Length == 0 ? null : terrains[0];
		}
	}
}
