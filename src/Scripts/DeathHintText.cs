/*
 * Shows one localized hint on a TextMeshPro label. It picks among the hints whose flags overlap
 * the request, favouring the ones shown fewest times. PresentHint sets the text but does not
 * enable the label; ShowHint enables it and HideHint clears and disables it.
 */
using UnityEngine;
using TMPro;

public class DeathHintText : MonoBehaviour
{
    /// <summary>
    /// Bit values that can be combined. RANDOM is 0, so in the &amp; test it matches nothing.
    /// </summary>
    [System.Flags]
    public enum HINTFLAGS
    {
        RANDOM = 0,

        STAMINA = 1,
        MATCH = 2,

        // Characters
        TIM = 4,
        TOM = 8,
        LILLIAN = 16,
        BENNY = 32,
        CALEB = 64,

        CANDLE = 128,

        INSIDEAREA = 256,
        HIDENSEEK = 512
    }

    [System.Serializable]
    public struct Hint
    {
        public HINTFLAGS flagType;
        public string term;
        public int occurence;
    }

    /// <summary>
    /// Each hint's occurence counts how often it has been chosen, and PresentHint raises it by one
    /// each time.
    /// </summary>
    public Hint[] mHints;

    private TextMeshProUGUI mHintText;
    void Awake()
    {
        mHintText = GetComponent<TextMeshProUGUI>();
        HideHint();
    }

    public void HideHint()
    {
        mHintText.text = string.Empty;
        mHintText.enabled = false;
    }
    public void ShowHint()
    {
        mHintText.enabled = true;
    }

    /// <summary>
    /// If no hint shares a flag with the request (including a request of RANDOM alone), the method
    /// returns without changing the text.
    /// </summary>
    public void PresentHint(HINTFLAGS flags)
    {
        System.Collections.Generic.List<int> hints = new System.Collections.Generic.List<int>();

        int minValue = int.MaxValue;
        for (int i = 0; i < mHints.Length; i++) {
            if ((mHints [i].flagType & flags) != HINTFLAGS.RANDOM) {
                if (mHints [i].occurence < minValue) {
                    minValue = mHints [i].occurence;
                }
            }
        }
        if (minValue == int.MaxValue)
            return;

        // minValue is the lowest count among matching hints, so the first pass normally finds
        // candidates. For example, with counts 2, 0 and 0 it picks one of the two zeros at random.
        while (hints.Count == 0) {
            for (int i = 0; i < mHints.Length; i++) {
                if ((mHints [i].flagType & flags) != HINTFLAGS.RANDOM) {
                    if (mHints [i].occurence == minValue) {
                        if (mHints [i].flagType == HINTFLAGS.RANDOM && Utils.Rand100 > 1)
                            continue;
                        hints.Add (i);
                    }
                }
            }
            minValue++;
        }

        int hintIndex = hints[Random.Range(0, hints.Count)];
        // Indexing the array changes the stored struct in place; the copy is taken afterward.
        mHints[hintIndex].occurence++;
        Hint hint = mHints[hintIndex];

		string localisedTerm;
		// If the term has no translation, an error is logged and the previous text stays.
		if(I2.Loc.LocalizationManager.TryGetTermTranslation(hint.term, out localisedTerm, false))
		{
			mHintText.text = localisedTerm;
		}
		else
		{
			Debug.LogError("Could not localize string!");
		}
	}
}
