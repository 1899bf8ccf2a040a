using UnityEngine;

using TMPro;

/// <summary>
/// Applies the language-specific font settings to a sibling TextMeshProUGUI once, at Start.
/// </summary>
public class LocalizeTextData : MonoBehaviour 
{
    public TextAssetSettings.Style m_TextAssetStyle = TextAssetSettings.Style.NORMAL;
    public TextAssetSettings.Type m_TextAssetType = TextAssetSettings.Type.DEFAULT_UI;

    public bool m_IgnoreThisComponentIfEnglish = false;

    // Used to set axis offset for text elements Y-Axis alignment per specific languages.
    // Currently used for specifically Yes and No terminators to be inline with the circles.
    public bool m_OverrideFontSettings = false;
    public float m_LocalYOffset = 0;
    public float m_AutoSizeMin = 12.0f;
    public float m_AutoSizeMax = 36.0f;
    public float m_FontSize = 12.0f;
    public bool m_AutoSize = false;

    private TMPro.TextMeshProUGUI m_Text = null;
    
    // Use this for initialization
	void Start ()
    {
        // With this flag set, English text keeps the font settings authored on the prefab.
        if (m_IgnoreThisComponentIfEnglish && LocalizationManager.Instance.CurrentLanguage == "english")
        {
            return;
        }

        m_Text = GetComponent<TMPro.TextMeshProUGUI>();

        TextAssetSettings textAsset = LocalizationManager.Instance.GetLanguageSpecificTextAsset(m_TextAssetStyle, m_TextAssetType);
        m_Text.characterSpacing = textAsset.m_SpacingOptions;
        m_Text.enableAutoSizing = textAsset.m_AutoSize;
        m_Text.fontSizeMin = textAsset.m_AutoSizeMin;
        m_Text.fontSizeMax = textAsset.m_AutoSizeMax;
        m_Text.font = textAsset.m_TextAsset;

        // Runs after the language asset is applied, so these per-element values win. fontSize is
        // only set here.
        if(m_OverrideFontSettings)
        {
            m_Text.enableAutoSizing = m_AutoSize;
            m_Text.fontSize = m_FontSize;
            m_Text.fontSizeMin = m_AutoSizeMin;
            m_Text.fontSizeMax = m_AutoSizeMax;

            Vector3 localPosition = transform.localPosition;
            // Added once to the authored position, for example 0.5 on y 10 gives 10.5.
            localPosition.y += m_LocalYOffset;
            transform.localPosition = localPosition;
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
}
