// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer and SpriteRenderer (Unity 5.x): materials as in Unity (shared, or the renderer's own copy), world bounds from the transform.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool mEnabled = true;
		Material[] mSharedMaterials;
		ShadowCastingMode mShadowCastingMode = ShadowCastingMode.On;
		// The local box the renderer draws in (a unit cube by default); a MeshRenderer uses its MeshFilter's mesh when it has one.
		internal Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);

		internal Renderer()
		{
		}

		public bool enabled
		{
			get { return mEnabled; }
			set { mEnabled = value; }
		}

		internal override bool IsEnabled
		{
			get { return mEnabled; }
		}

		public ShadowCastingMode shadowCastingMode
		{
			get { return mShadowCastingMode; }
			set { mShadowCastingMode = value; }
		}

		// One default material unless the host gives the renderer its own.
		Material[] Slots
		{
			get
			{
				if (mSharedMaterials == null)
				{
					mSharedMaterials = new Material[] { new Material("Default-Material") };
				}
				return mSharedMaterials;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])Slots.Clone(); }
			set { mSharedMaterials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		// Reading material(s) gives this renderer its own copies of its shared materials, made once, as in Unity.
		public Material material
		{
			get
			{
				Material[] slots = Slots;
				if (slots.Length == 0 || slots[0] == null)
				{
					return null;
				}
				return OwnInstance(0);
			}
			set
			{
				if (Slots.Length == 0)
				{
					mSharedMaterials = new Material[1];
				}
				mSharedMaterials[0] = value;
			}
		}

		public Material[] materials
		{
			get
			{
				Material[] slots = Slots;
				for (int i = 0; i < slots.Length; i++)
				{
					if (slots[i] != null)
					{
						OwnInstance(i);
					}
				}
				return (Material[])slots.Clone();
			}
			set { sharedMaterials = value; }
		}

		Material OwnInstance(int index)
		{
			Material shared = mSharedMaterials[index];
			if (ReferenceEquals(shared.mOwner, this))
			{
				return shared;
			}
			Material own = new Material(shared);
			own.name = shared.name + " (Instance)";
			own.mOwner = this;
			mSharedMaterials[index] = own;
			return own;
		}

		internal virtual Bounds LocalBounds()
		{
			return localBounds;
		}

		// The world-space box around the local bounds placed by the transform (position, rotation, lossy scale).
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds();
				Transform t = transform;
				Vector3 center = t.TransformPoint(local.center);
				Bounds world = new Bounds(center, Vector3.zero);
				Vector3 e = local.extents;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
					world.Encapsulate(t.TransformPoint(corner));
				}
				return world;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
		internal MeshRenderer()
		{
		}

		internal override Bounds LocalBounds()
		{
			MeshFilter filter = mGameObject != null ? mGameObject.GetComponent<MeshFilter>() : null;
			if (filter != null && filter.sharedMesh != null)
			{
				return filter.sharedMesh.bounds;
			}
			return localBounds;
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		readonly Dictionary<int, float> mBlendShapeWeights = new Dictionary<int, float>();

		internal SkinnedMeshRenderer()
		{
		}

		public void SetBlendShapeWeight(int index, float value)
		{
			mBlendShapeWeights[index] = value;
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		Color mColor = Color.white;
		Sprite mSprite;

		SpriteRenderer()
		{
		}

		public Color color
		{
			get { return mColor; }
			set { mColor = value; }
		}

		public Sprite sprite
		{
			get { return mSprite; }
			set { mSprite = value; }
		}
	}
}
