// Stand-in for I2 Localization's SetLanguage component (I2.Loc): ApplyLanguage makes _Language the current language and relocalizes the enabled Localize components.
using UnityEngine;

namespace I2.Loc
{
	public class SetLanguage : MonoBehaviour
	{
		public string _Language;

		public void ApplyLanguage()
		{
			if (string.IsNullOrEmpty(_Language))
			{
				return;
			}
			LocalizationManager.CurrentLanguage = _Language;
			foreach (Localize localize in FindObjectsOfType<Localize>())
			{
				if (localize.enabled)
				{
					localize.OnLocalize();
				}
			}
		}
	}
}
