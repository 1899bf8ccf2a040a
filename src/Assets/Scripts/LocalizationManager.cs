/*
 * Chooses the game's language at startup and serves language-dependent resources from it. Start
 * takes the Steam client language when Steam is initialized, pushes it into the I2 SetLanguage
 * component fetched in Awake, and records it in the save data. GetLanguageSpecificTextAsset maps
 * the current or a given language, plus a style and a type, to one of the inspector-assigned
 * TextAssetSettings. LoadSubtitle reads a per-language XML subtitle from Resources into a
 * Subtitle. Callers reach the scene's instance through Instance, which finds it by GameObject name
 * on first use and caches it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

using TMPro;

[System.Serializable]
public class TextAssetSettings
{
    /// <summary>
    /// INVALID and COUNT only bracket the range; GetLanguageSpecificTextAsset treats any value
    /// other than TYPEWRITER, including these two, like DEFAULT_UI.
    /// </summary>
    public enum Type
    {
        INVALID = -1,
        DEFAULT_UI,
        TYPEWRITER,
        COUNT
    }

    /// <summary>
    /// A value other than NORMAL or IGNORE_Z_WRITING matches no switch case in
    /// GetLanguageSpecificTextAsset, which then returns m_TextAsset_DefaultNormal.
    /// </summary>
    public enum Style
    {
        INVALID = -1,
        NORMAL,
        IGNORE_Z_WRITING,
        COUNT
    }

    public TextMeshProFont m_TextAsset = null;
    /// <summary>
    /// Assigned to the text's characterSpacing by LocalizeTextData.
    /// </summary>
    public int m_SpacingOptions = 1;
    public bool m_AutoSize = true;
    public int m_AutoSizeMin = 18;
    public int m_AutoSizeMax = 36;
}

public class LocalizationManager : MonoBehaviour 
{
    /// <summary>
    /// One slot per language, style and type combination that GetLanguageSpecificTextAsset tells
    /// apart; only English normal text has separate typewriter settings.
    /// </summary>
    public TextAssetSettings m_TextAsset_English_Normal_DefaultUI = null;
    public TextAssetSettings m_TextAsset_English_IgnoreZWrite_DefaultUI = null;

    public TextAssetSettings m_TextAsset_English_Normal_Typewriter = null;

    /// <summary>
    /// Used for any language without its own branch, and as the final fallback return.
    /// </summary>
    public TextAssetSettings m_TextAsset_DefaultNormal = null;
    public TextAssetSettings m_TextAsset_DefaultIgnoreZWrite = null;

    public TextAssetSettings m_TextAsset_ChineseNormal = null;
    public TextAssetSettings m_TextAsset_ChineseIgnoreZWrite = null;

    public TextAssetSettings m_TextAsset_JapaneseNormal = null;
    public TextAssetSettings m_TextAsset_JapaneseIgnoreZWrite = null;

    public TextAssetSettings m_TextAsset_KoreanNormal = null;
    public TextAssetSettings m_TextAsset_KoreanIgnoreZWrite = null;

    private static LocalizationManager sInstance = null;

    private I2.Loc.SetLanguage m_SetLanguage = null;
    /// <summary>
    /// Lowercase language key that other code compares by exact string match; stays english unless
    /// Steam reports a non-empty language.
    /// </summary>
    private string m_CurrentLanguage = "english";

    public static LocalizationManager Instance
    {
        get
        {
            // The lookup runs once and later calls return the cached component, so the object must
            // be named LocalizationManager in the scene.
            if(sInstance == null)
            {
                GameObject localizationManager = GameObject.Find("LocalizationManager");
                if(localizationManager == null)
                {
                    Debug.LogError("Can not find LocalizationManager!");            
                }      
                sInstance = localizationManager.GetComponent<LocalizationManager>();
                if(sInstance == null)
                {
                    Debug.LogError("Can not find LocalizationManager!");
                }
            }
            return sInstance;
        }
    }

    public string CurrentLanguage
    {
        get { return m_CurrentLanguage; }
    }

	// Use this for early initialization
	void Awake () 
    {
        // Fetched here so Start can drive it; the component must sit on the same GameObject.
        m_SetLanguage = GetComponent<I2.Loc.SetLanguage>();
	}

    void Start()
    {
        // Steam's language replaces the default only when the Steam API is up and returns a
        // non-empty name.
        if(SteamManager.Initialized)
        {
            // Override the language based on the steam language
            String language = Steamworks.SteamApps.GetCurrentGameLanguage();
            if(!String.IsNullOrEmpty(language))
            {
                m_CurrentLanguage = language;
            }
        }

        // The chosen language is handed to I2 before the save data is updated, so localized terms
        // follow the Steam setting.
        m_SetLanguage._Language = m_CurrentLanguage;
        m_SetLanguage.ApplyLanguage();

        // Update previous language
        string previousLanguage = SaveGameController.Instance.GetString("Previous_Language", "english");
        // Subtitles are forced on only when the language changed since the last run and the new
        // one is not English; e.g. previous english and now german turns them on, while a second
        // run in german leaves the player's own choice alone.
        if(previousLanguage != m_CurrentLanguage && m_CurrentLanguage.ToLower() != "english")
        {
            // Ensure subtitles are ON if they are using a non-english language
            SaveGameController.Instance.SetBool("ShowSubtitles", true);
        }
        // Stored on every run so the next run compares against this session's language.
        SaveGameController.Instance.SetString("Previous_Language", m_CurrentLanguage);
    }

    /// <summary>
    /// Resolves in two steps: the language picks a pair of Normal and IgnoreZWrite slots, then
    /// style picks within the pair, and type matters only for English normal text. Example:
    /// (NORMAL, TYPEWRITER, null) with current language english gives
    /// m_TextAsset_English_Normal_Typewriter, while the same call in japanese gives
    /// m_TextAsset_JapaneseNormal.
    /// </summary>
    public TextAssetSettings GetLanguageSpecificTextAsset(TextAssetSettings.Style style, TextAssetSettings.Type type, string language = null)
    {        
        // Determine language
        if (language == null)
        {
            language = m_CurrentLanguage;
        }
        
        // Matching is exact and case-sensitive, so a name such as English falls to the default
        // branch.
        if (language == "english")
        {
            switch(style)
            {
                case TextAssetSettings.Style.NORMAL:
                    if(type == TextAssetSettings.Type.TYPEWRITER)
                    {
                        return m_TextAsset_English_Normal_Typewriter;
                    }
                    else
                    {
                        return m_TextAsset_English_Normal_DefaultUI;
                    }

                case TextAssetSettings.Style.IGNORE_Z_WRITING:
                    if (type == TextAssetSettings.Type.TYPEWRITER)
                    {
                        // English IGNORE_Z_WRITING has a single slot, so both type branches return
                        // it.
                        return m_TextAsset_English_IgnoreZWrite_DefaultUI;
                    }
                    else
                    {
                        return m_TextAsset_English_IgnoreZWrite_DefaultUI;
                    }                    
            }
        }
        else if (language == "chinese")
        {
            switch (style)
            {
                case TextAssetSettings.Style.NORMAL:
                    if (type == TextAssetSettings.Type.TYPEWRITER)
                    {
                        return m_TextAsset_ChineseNormal;
                    }
                    else
                    {
                        return m_TextAsset_ChineseNormal;
                    }

                case TextAssetSettings.Style.IGNORE_Z_WRITING:
                    if (type == TextAssetSettings.Type.TYPEWRITER)
                    {
                        return m_TextAsset_ChineseIgnoreZWrite;
                    }
                    else
                    {
                        return m_TextAsset_ChineseIgnoreZWrite;
                    }
            }
        }
        else if (language == "japanese")
        {
            switch (style)
            {
                case TextAssetSettings.Style.NORMAL:
                    if (type == TextAssetSettings.Type.TYPEWRITER)
                    {
                        return m_TextAsset_JapaneseNormal;
                    }
                    else
                    {
                        return m_TextAsset_JapaneseNormal;
                    }

                case TextAssetSettings.Style.IGNORE_Z_WRITING:
                    if (type == TextAssetSettings.Type.TYPEWRITER)
                    {
                        return m_TextAsset_JapaneseIgnoreZWrite; 
                    }
                    else
                    {
                        return m_TextAsset_JapaneseIgnoreZWrite;
                    }
            }
        }
        else if (language == "korean")
        {
            switch (style)
            {
                case TextAssetSettings.Style.NORMAL:
                    if (type == TextAssetSettings.Type.TYPEWRITER)
                    {
                        return m_TextAsset_KoreanNormal;
                    }
                    else
                    {
                        return m_TextAsset_KoreanNormal;
                    }

                case TextAssetSettings.Style.IGNORE_Z_WRITING:
                    if (type == TextAssetSettings.Type.TYPEWRITER)
                    {
                        return m_TextAsset_KoreanIgnoreZWrite;
                    }
                    else
                    {
                        return m_TextAsset_KoreanIgnoreZWrite;
                    }
            }
        }
        else
        {
            // Every other language, including unknown Steam names, shares the default pair.
            switch (style)
            {
                case TextAssetSettings.Style.NORMAL:
                    if (type == TextAssetSettings.Type.TYPEWRITER)
                    {
                        return m_TextAsset_DefaultNormal;
                    }
                    else
                    {
                        return m_TextAsset_DefaultNormal;
                    }

                case TextAssetSettings.Style.IGNORE_Z_WRITING:
                    if (type == TextAssetSettings.Type.TYPEWRITER)
                    {
                        return m_TextAsset_DefaultIgnoreZWrite;
                    }
                    else
                    {
                        return m_TextAsset_DefaultIgnoreZWrite;
                    }
            }
        }

        // Reached only when style is not NORMAL or IGNORE_Z_WRITING, because every matched case
        // returns.
        return m_TextAsset_DefaultNormal;
    }

    /// <summary>
    /// Returns null when neither the current-language resource nor the English one exists;
    /// otherwise it returns a fully converted Subtitle.
    /// </summary>
    public Subtitle LoadSubtitle(string audioName)
    {
        // Find subtitle based on localization manager current language)
        string path = m_CurrentLanguage + "/" + audioName;
        // Resources are organized as one folder per language: for current language german and
        // audioName intro, the first try is german/intro and the second is english/intro.
        TextAsset data = Resources.Load(path) as TextAsset;

        // Couldnt find the subtitle, then load the english version instead.
        if (data == null)
        {
            path = "english/" + audioName;
            data = Resources.Load(path) as TextAsset;
        }

        // Found subtitle
        if (data != null)
        {
            StringReader read = new StringReader(data.text);
            // The XML root element must be named root, with a reel child holding title elements,
            // as mapped by XMLSubtitleData.
            XmlSerializer serializer = new XmlSerializer(typeof(XMLSubtitleReader.XMLSubtitleData));
            XMLSubtitleReader.XMLSubtitleData subtitleData = serializer.Deserialize(read) as XMLSubtitleReader.XMLSubtitleData;

            // Convert subtitle
            Subtitle subtitle = new Subtitle();
            subtitle.font = subtitleData.font;
            subtitle.fps = subtitleData.fps;
            subtitle.language = subtitleData.language;
            subtitle.movie = subtitleData.movie;
            subtitle.size = subtitleData.size;
            subtitle.style = subtitleData.style;

            // The reel's start, first and last attributes are copied as raw strings; only title
            // times are converted to seconds.
            subtitle.reel.start = subtitleData.reel.start;
            subtitle.reel.first = subtitleData.reel.first;
            subtitle.reel.last = subtitleData.reel.last;

            // Capacity is preset to the title count, and each Title is added before its fields are
            // set, which works because the list holds a reference to the same object.
            subtitle.reel.titles = new List<Subtitle.Reel.Title>(subtitleData.reel.titles.Count);
            for (int i = 0; i < subtitleData.reel.titles.Count; ++i)
            {
                Subtitle.Reel.Title title = new Subtitle.Reel.Title();
                subtitle.reel.titles.Add(title);

                // ParseTime turns an hours:minutes:seconds:milliseconds string into seconds, e.g.
                // 00:00:05:250 becomes 5.25.
                title.start = XMLSubtitleReader.ParseTime(subtitleData.reel.titles[i].start);
                title.end = XMLSubtitleReader.ParseTime(subtitleData.reel.titles[i].end);
                title.value = subtitleData.reel.titles[i].value;
            }

            return subtitle;
        }
        
        return null;
    }
	// Update is called once per frame
	void Update () {	
	}
}
