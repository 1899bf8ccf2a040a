// Stand-in for UnityEngine.UI.Graphic, Image and Text (Unity 5.x): colour, sprite and text kept; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Color mColor = Color.white;

		public Color color
		{
			get { return mColor; }
			set { mColor = value; }
		}

		public RectTransform rectTransform
		{
			get { return RectTransform.Make(gameObject); }
		}
	}

	public class Image : Graphic
	{
		Sprite mSprite;

		public Sprite sprite
		{
			get { return mSprite; }
			set { mSprite = value; }
		}
	}

	public class Text : Graphic
	{
		string mText = "";

		public string text
		{
			get { return mText; }
			set { mText = value ?? ""; }
		}
	}
}
