// Stand-in for UnityEngine.Canvas and CanvasGroup (Unity 5.x): a canvas is a plain component; a group's alpha, interactable and blocksRaycasts are kept, and interactable gates the Selectables below it.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
	}

	public sealed class CanvasGroup : Component
	{
		float mAlpha = 1.0f;
		bool mInteractable = true;
		bool mBlocksRaycasts = true;
		internal bool ignoreParentGroups;

		public float alpha
		{
			get { return mAlpha; }
			set { mAlpha = value; }
		}

		public bool interactable
		{
			get { return mInteractable; }
			set { mInteractable = value; }
		}

		public bool blocksRaycasts
		{
			get { return mBlocksRaycasts; }
			set { mBlocksRaycasts = value; }
		}
	}
}
