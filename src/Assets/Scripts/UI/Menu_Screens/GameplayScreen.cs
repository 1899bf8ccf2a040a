using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class represents the gameplay options page of the tabbed UI screen, found in options and the pause menu
/// </summary>
public class GameplayScreen : MenuScreen
{
    public ArrowInput m_SubtitlesArrowInput;
    /// <summary>
    /// Field defaults match the defaults passed to GetBool; LoadSettings overwrites them on Enter.
    /// </summary>
    private bool m_SubtitlesEnabled = false;

    public ArrowInput m_TutorialsArrowInput;
    private bool m_TutorialsEnabled = true;

    public ArrowInput m_SteamCloudArrowInput;
    private bool m_SteamCloudEnabled = true;

    public OptionsMenu m_OptionsMenuRef;
    

	void Update () 
	{
	}

    #region public functions
    /// <summary>
    /// Called from ArrowInput changes, handles enablind tutorials
    /// </summary>
    /// <param name="on">desired tutorial state 1 on 0 off</param>
    public void EnableTutorials(int on)
    {
        // Any non-zero value from the ArrowInput counts as on.
        m_TutorialsEnabled = (on != 0) ? true : false;
        // Save is offered only while some setting differs from the stored one; changing back hides
        // it again.
        if (CheckSettingsWereChanged())
        {
            // show save and back button if setting was changed!
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, true);
        }
        else
        {
            //show only backbutton
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, false);
        }
    }

    /// <summary>
    /// Called from ArrowInput changes, handles enablind subtitles
    /// </summary>
    /// <param name="on">desired state 1 on 0 off</param>
    public void EnableSubtitles(int on)
    {
        m_SubtitlesEnabled = (on != 0) ? true : false;
        if(CheckSettingsWereChanged())
        {
            // show save and back button if setting was changed!
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, true);
        }
        else
        {
            //show only backbutton
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, false);
        }
    }

    /// <summary>
    /// Called from ArrowInput changes, handles enablind Steam Cloud permissions
    /// </summary>
    /// <param name="on">desired state 1 on 0 off</param>
    public void EnableSteamCloud(int on)
    {
        m_SteamCloudEnabled = (on != 0) ? true : false;
        if (CheckSettingsWereChanged())
        {
            // show save and back button if setting was changed!
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, true);
        }
        else
        {
            //show only backbutton
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, false);
        }
    }

    /// <summary>
    /// Reloads the saved settings
    /// </summary>
    public override void Reset()
    {
        LoadSettings();
    }

	public override void Enter()
	{
        gameObject.SetActive(true);

        // Loaded before the callback and buttons are set up, so the arrow inputs show the stored
        // values.
        LoadSettings();

        InterfaceTransitionManager instance = InterfaceTransitionManager.Instance;
        instance.m_SelectButtonCallback = SaveSettings;
        instance.SetSelectButtonTerm(InterfaceTransitionManager.SelectTerm.SAVE);
        instance.ShowDisplay(true, true);

        // Needs at least one tab button in m_OptionsMenuRef.
        instance.SetupBackAndSelect_Navigation(m_DefaultBottomSelection, m_OptionsMenuRef.m_TabButtons[0]);

        if(m_DefaultSelectedGameObject!= null)
            m_StartSelection = m_DefaultSelectedGameObject;
	}

    public override void Exit()
    {
        // Without a Yes press, edits are discarded by reloading the stored values.
        if(InterfaceTransitionManager.Instance.YesWasPressed)
            SaveSettings();
        // did not save settings, only load them..
        else
            Reset();
        gameObject.SetActive(false);
        SelectionManager.Instance.ResetSelectionMarker();
    }

    /// <summary>
    /// The GetBool defaults here must match those in LoadSettings, or an untouched setting would
    /// count as changed.
    /// </summary>
    public override bool CheckSettingsWereChanged()
    {
        bool someSettingWasChanged = false;

        // tutorial setting
        bool wasEnabled = SaveGameController.Instance.GetBool("ShowTutorials", true);
        if(wasEnabled!= m_TutorialsEnabled)
        {
            someSettingWasChanged = true;
        }

        // subtitle setting
        wasEnabled = SaveGameController.Instance.GetBool("ShowSubtitles", false);
        if(wasEnabled != m_SubtitlesEnabled)
        {
            someSettingWasChanged = true;
        }

        // steam cloud setting
        if (SteamManager.Initialized)
        {
            // Without Steam the stored cloud state counts as off, as in LoadSettings, so it reads
            // as unchanged unless toggled.
            wasEnabled = Steamworks.SteamRemoteStorage.IsCloudEnabledForApp();
        }
        else
            wasEnabled = false;
        if (wasEnabled != m_SteamCloudEnabled)
        {
            someSettingWasChanged = true;
        }

        return someSettingWasChanged;
    }

    public override void SaveSettings()
    {
        SaveGameController.Instance.SetBool("ShowTutorials", m_TutorialsEnabled);
        SaveGameController.Instance.SetBool("ShowSubtitles", m_SubtitlesEnabled);
        // Without Steam the cloud choice is not stored anywhere.
        if(SteamManager.Initialized)
        {
            Steamworks.SteamRemoteStorage.SetCloudEnabledForApp(m_SteamCloudEnabled);
        }
        InterfaceTransitionManager.Instance.ShowDisplay(true, true);
    }

    public override void LoadSettings()
    {
        m_TutorialsEnabled = SaveGameController.Instance.GetBool("ShowTutorials", true);
        m_TutorialsArrowInput.SetCurrentTerm(m_TutorialsEnabled ? 1 : 0);
        m_SubtitlesEnabled = SaveGameController.Instance.GetBool("ShowSubtitles", false);
        m_SubtitlesArrowInput.SetCurrentTerm(m_SubtitlesEnabled ? 1 : 0);

        if (SteamManager.Initialized)
        {
            m_SteamCloudEnabled = Steamworks.SteamRemoteStorage.IsCloudEnabledForApp();
        }
        else
            m_SteamCloudEnabled = false;
        m_SteamCloudArrowInput.SetCurrentTerm(m_SteamCloudEnabled ? 1 : 0);
    }
    #endregion

    public enum Language
    {
        /// <summary>
        /// L_COUNT equals the number of real languages (2) only while it stays last; L_INVALID sits
        /// outside that range.
        /// </summary>
        L_INVALID = -1,
        L_ENGLISH = 0,
        L_FRENCH,
        L_COUNT
    }
}
