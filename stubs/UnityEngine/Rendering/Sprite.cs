// Stand-in for UnityEngine.Sprite (Unity 5.x): its rectangle on the texture and its pixels per unit are kept.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		Rect mRect;
		float mPixelsPerUnit;

		internal Sprite(string name, Rect rect, float pixelsPerUnit = 100.0f)
		{
			this.name = name;
			mRect = rect;
			mPixelsPerUnit = pixelsPerUnit;
		}

		public Rect rect
		{
			get { return mRect; }
		}

		public float pixelsPerUnit
		{
			get { return mPixelsPerUnit; }
		}
	}
}
