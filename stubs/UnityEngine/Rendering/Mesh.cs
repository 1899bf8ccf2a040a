// Stand-in for UnityEngine.Mesh and MeshFilter (Unity 5.x): a mesh reduced to its local bounds; MeshFilter.mesh gives the filter its own copy, as in Unity.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		// A unit cube around the origin unless the host says otherwise.
		Bounds mBounds = new Bounds(Vector3.zero, Vector3.one);
		// The filter whose own instance this is; null for a shared mesh asset.
		internal MeshFilter mOwner;

		internal Mesh(string name)
		{
			this.name = name;
		}

		public Bounds bounds
		{
			get { return mBounds; }
			set { mBounds = value; }
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh mSharedMesh;

		MeshFilter()
		{
		}

		internal Mesh sharedMesh
		{
			get { return mSharedMesh; }
			set { mSharedMesh = value; }
		}

		// The first read copies the shared mesh into this filter's own instance (or makes an empty one).
		public Mesh mesh
		{
			get
			{
				if (mSharedMesh == null)
				{
					mSharedMesh = new Mesh("");
					mSharedMesh.mOwner = this;
				}
				else if (!ReferenceEquals(mSharedMesh.mOwner, this))
				{
					Mesh copy = new Mesh(mSharedMesh.name + " Instance");
					copy.bounds = mSharedMesh.bounds;
					copy.mOwner = this;
					mSharedMesh = copy;
				}
				return mSharedMesh;
			}
			set { mSharedMesh = value; }
		}
	}
}
