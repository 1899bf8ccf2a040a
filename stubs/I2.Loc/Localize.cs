// Stand-in for I2 Localization's Localize component (I2.Loc): shows its term's translation (or the term itself when it has none) in the object's TMP or UI text, when enabled, when its term is set and when the language changes.
using UnityEngine;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		internal string mTerm = "";

		public string Term
		{
			get { return mTerm; }
			set { SetTerm(value); }
		}

		public void SetTerm(string primary)
		{
			SetTerm(primary, null);
		}

		// secondary: the term of the font to use, which the stand-in has no use for.
		public void SetTerm(string primary, string secondary)
		{
			if (!string.IsNullOrEmpty(primary))
			{
				mTerm = primary;
			}
			OnLocalize();
		}

		void OnEnable()
		{
			OnLocalize();
		}

		internal void OnLocalize()
		{
			if (string.IsNullOrEmpty(mTerm))
			{
				return;
			}
			string translation;
			if (!LocalizationManager.TryGetTermTranslation(mTerm, out translation))
			{
				translation = mTerm;
			}
			TMPro.TMP_Text tmp = GetComponent<TMPro.TMP_Text>();
			if (tmp != null)
			{
				tmp.text = translation;
			}
			UnityEngine.UI.Text text = GetComponent<UnityEngine.UI.Text>();
			if (text != null)
			{
				text.text = translation;
			}
		}
	}
}
