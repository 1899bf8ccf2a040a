// Stand-in for I2 Localization's LocalizationManager (I2.Loc): terms are translated for real from Resources/I2Languages/<language> ("Term=Text" a line, '#' comments, "\n" for a line break), with English as the fallback.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		internal const string FALLBACK_LANGUAGE = "English";
		internal static string CurrentLanguage = FALLBACK_LANGUAGE;
		static readonly Dictionary<string, Dictionary<string, string>> sTerms = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

		public static bool TryGetTermTranslation(string term, out string translation)
		{
			return TryGetTermTranslation(term, out translation, true);
		}

		// fixForRTL: right-to-left fixing, which no language the game ships needs.
		public static bool TryGetTermTranslation(string term, out string translation, bool fixForRTL)
		{
			translation = null;
			if (string.IsNullOrEmpty(term))
			{
				return false;
			}
			return Terms(CurrentLanguage).TryGetValue(term, out translation) || Terms(FALLBACK_LANGUAGE).TryGetValue(term, out translation);
		}

		// I2 matches language names whatever their case; the files are named like "English".
		static Dictionary<string, string> Terms(string language)
		{
			Dictionary<string, string> terms;
			if (sTerms.TryGetValue(language, out terms))
			{
				return terms;
			}
			terms = new Dictionary<string, string>();
			TextAsset file = Resources.Load("I2Languages/" + language) as TextAsset;
			if (file == null && language.Length > 0)
			{
				file = Resources.Load("I2Languages/" + char.ToUpperInvariant(language[0]) + language.Substring(1).ToLowerInvariant()) as TextAsset;
			}
			if (file != null)
			{
				foreach (string line in file.text.Split('\n'))
				{
					string entry = line.Trim();
					int split = entry.IndexOf('=');
					if (entry.Length > 0 && entry[0] != '#' && split > 0)
					{
						terms[entry.Substring(0, split).Trim()] = entry.Substring(split + 1).Trim().Replace("\\n", "\n");
					}
				}
			}
			sTerms[language] = terms;
			return terms;
		}
	}
}
