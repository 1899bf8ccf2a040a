// Stand-in for TextMeshPro's TMPro.TMP_Text, TextMeshPro and TextMeshProUGUI: text, font and sizes kept; hasChanged until the frame ends; preferredHeight is the line count times the font size.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : Graphic
	{
		string mText = "";
		TextMeshProFont mFont;
		float mFontSize = 36.0f;
		float mFontSizeMin = 18.0f;
		float mFontSizeMax = 72.0f;
		bool mEnableAutoSizing;
		float mCharacterSpacing;
		int mChangedFrame = -1;

		public string text
		{
			get { return mText; }
			set
			{
				value = value ?? "";
				if (mText != value)
				{
					mText = value;
					hasChanged = true;
				}
			}
		}

		public TextMeshProFont font
		{
			get { return mFont; }
			set { mFont = value; hasChanged = true; }
		}

		public float fontSize
		{
			get { return mFontSize; }
			set { mFontSize = value; hasChanged = true; }
		}

		public float fontSizeMin
		{
			get { return mFontSizeMin; }
			set { mFontSizeMin = value; hasChanged = true; }
		}

		public float fontSizeMax
		{
			get { return mFontSizeMax; }
			set { mFontSizeMax = value; hasChanged = true; }
		}

		public bool enableAutoSizing
		{
			get { return mEnableAutoSizing; }
			set { mEnableAutoSizing = value; hasChanged = true; }
		}

		public float characterSpacing
		{
			get { return mCharacterSpacing; }
			set { mCharacterSpacing = value; hasChanged = true; }
		}

		// A change is pending until the text is rebuilt at the end of the frame.
		public bool hasChanged
		{
			get { return mChangedFrame == Time.frameCount; }
			set { mChangedFrame = value ? Time.frameCount : -1; }
		}

		public float preferredHeight
		{
			get
			{
				if (mText.Length == 0)
				{
					return 0.0f;
				}
				return (mText.Split('\n').Length) * mFontSize;
			}
		}
	}

	public class TextMeshPro : TMP_Text
	{
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}
