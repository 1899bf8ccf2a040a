// Stand-in for UnityEngine.TerrainData, TreeInstance and TreePrototype (Unity 5.x): size, trees and splat maps as the host sets them; heights from the host's height function or grid (flat otherwise).
using System;

namespace UnityEngine
{
	public class TerrainData : Object
	{
		Vector3 mSize = new Vector3(2000f, 600f, 2000f);
		TreeInstance[] mTreeInstances = new TreeInstance[0];
		TreePrototype[] mTreePrototypes = new TreePrototype[0];
		// Heights in world units at a local (x, z) on the terrain; wins over the grid.
		internal Func<float, float, float> heightFunction;
		// Normalised heights (0..1 of size.y) indexed [z, x], spread evenly over the terrain, as Unity's SetHeights takes them.
		internal float[,] heights;
		// Splat weights indexed [z, x, layer]; one full layer when the host sets none.
		internal float[,,] alphamaps;

		internal TerrainData()
		{
		}

		public Vector3 size
		{
			get { return mSize; }
			internal set { mSize = value; }
		}

		public TreeInstance[] treeInstances
		{
			get { return mTreeInstances; }
			internal set { mTreeInstances = value ?? new TreeInstance[0]; }
		}

		public int treeInstanceCount
		{
			get { return mTreeInstances.Length; }
		}

		public TreePrototype[] treePrototypes
		{
			get { return mTreePrototypes; }
			internal set { mTreePrototypes = value ?? new TreePrototype[0]; }
		}

		public int alphamapWidth
		{
			get { return alphamaps != null ? alphamaps.GetLength(1) : 512; }
		}

		public int alphamapHeight
		{
			get { return alphamaps != null ? alphamaps.GetLength(0) : 512; }
		}

		public float[,,] GetAlphamaps(int x, int y, int width, int height)
		{
			if (x < 0 || y < 0 || width < 0 || height < 0 || x + width > alphamapWidth || y + height > alphamapHeight)
			{
				throw new ArgumentException("Trying to access out-of-bounds terrain alphamap information.");
			}
			int layers = alphamaps != null ? alphamaps.GetLength(2) : 1;
			float[,,] block = new float[height, width, layers];
			for (int row = 0; row < height; row++)
			{
				for (int col = 0; col < width; col++)
				{
					for (int layer = 0; layer < layers; layer++)
					{
						block[row, col, layer] = alphamaps != null ? alphamaps[y + row, x + col, layer] : 1f;
					}
				}
			}
			return block;
		}

		// The height in world units above the terrain's position at a local (x, z).
		internal float HeightAt(float x, float z)
		{
			if (heightFunction != null)
			{
				return heightFunction(x, z);
			}
			if (heights == null || heights.Length == 0)
			{
				return 0f;
			}
			int rows = heights.GetLength(0), cols = heights.GetLength(1);
			float fx = cols > 1 && mSize.x > 0f ? Mathf.Clamp01(x / mSize.x) * (cols - 1) : 0f;
			float fz = rows > 1 && mSize.z > 0f ? Mathf.Clamp01(z / mSize.z) * (rows - 1) : 0f;
			int x0 = Math.Min((int)fx, cols - 1), z0 = Math.Min((int)fz, rows - 1);
			int x1 = Math.Min(x0 + 1, cols - 1), z1 = Math.Min(z0 + 1, rows - 1);
			float tx = fx - x0, tz = fz - z0;
			float near = Mathf.Lerp(heights[z0, x0], heights[z0, x1], tx);
			float far = Mathf.Lerp(heights[z1, x0], heights[z1, x1], tx);
			return Mathf.Lerp(near, far, tz) * mSize.y;
		}
	}

	public struct TreeInstance
	{
		// Normalised position on the terrain (0..1 of its size).
		public Vector3 position;
		public int prototypeIndex;
	}

	public class TreePrototype
	{
		GameObject mPrefab;

		internal TreePrototype()
		{
		}

		public GameObject prefab
		{
			get { return mPrefab; }
			internal set { mPrefab = value; }
		}
	}
}
