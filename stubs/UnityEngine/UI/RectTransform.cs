// Stand-in for UnityEngine.RectTransform (Unity 5.x): anchors and size kept; anchoredPosition is the local position's x and y.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		Vector2 mAnchorMin = new Vector2(0.5f, 0.5f);
		Vector2 mAnchorMax = new Vector2(0.5f, 0.5f);
		Vector2 mSizeDelta = new Vector2(100.0f, 100.0f);

		public Vector2 anchorMin
		{
			get { return mAnchorMin; }
			set { mAnchorMin = value; }
		}

		public Vector2 anchorMax
		{
			get { return mAnchorMax; }
			set { mAnchorMax = value; }
		}

		public Vector2 sizeDelta
		{
			get { return mSizeDelta; }
			set { mSizeDelta = value; }
		}

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		// The object's Transform becomes a RectTransform (as a UI object's is in Unity), keeping its place, parent and children; returns it.
		internal static RectTransform Make(GameObject go)
		{
			RectTransform rect = go.transform as RectTransform;
			if (rect != null)
			{
				return rect;
			}
			Transform old = go.transform;
			rect = new RectTransform();
			Engine.Attach(go, rect);
			go.mComponents.Remove(rect);
			go.mComponents[0] = rect;
			rect.localPosition = old.localPosition;
			rect.localRotation = old.localRotation;
			rect.localScale = old.localScale;
			rect.mAwoken = old.mAwoken;
			rect.mEnableCalled = old.mEnableCalled;
			rect.mParent = old.mParent;
			if (old.mParent != null)
			{
				int index = old.mParent.mChildren.IndexOf(old);
				old.mParent.mChildren[index] = rect;
			}
			foreach (Transform child in old.mChildren)
			{
				child.mParent = rect;
				rect.mChildren.Add(child);
			}
			old.mChildren.Clear();
			old.mParent = null;
			old.mDestroyed = true;
			return rect;
		}
	}
}
