using UnityEngine;

/*! \file GraphicsScreen.cs
 *  \brief A C# Class that represents the controls on the Graphics Screen of the in-game Options Menu.
 */

/*! \class GraphicsScreen
 *  \brief A C# Class that represents the controls on the Graphics Screen of the in-game Options Menu.
 * 
 * Controls such as what resolution level to use, which level of quality to use, the display mode (fullscreen, windowed), and if the framrate is capped.
 * They also include the gamma setting screen button.
 */
public class GraphicsScreen : MenuScreen
{
    //! Defines what setting is considered a Good quality level
    private const int GOOD_QUALITY_LEVEL = 3;
    //! Reference to the main camera, used to dynamically check what the current resolution level is.
    public Camera m_MainCamera;
    //! Reference to the main Options Menu class, used to access shared properties.
    public OptionsMenu m_OptionsMenuRef;
    //! Reference to the Gamma Setting Screen.
    public GammaScreen m_GammaScreen;
    //! Visual for the in-game screen resolution setting switch.
    public ArrowInput m_ArrowInputScreenRes;
    //! Visual for the in-game screen resolution aspect ratio setting switch.
    public ArrowInput m_ArrowInputAspect;

    //! The modes that the game window can be set to.
    public enum DisplayMode
    {
        /// <summary>
        /// These values are saved under "DisplayMode" and used as term indices of
        /// m_ArrowInputDisplayMode, so FULLSCREEN and WINDOWED must keep 0 and 1.
        /// </summary>
        INACTIVE = -1,
        FULLSCREEN = 0,
        WINDOWED = 1,
        COUNT = 2
    };

    //! Current display mode of the game.
    private DisplayMode m_DisplayMode = DisplayMode.FULLSCREEN;
    //! Visual for the in-game screen display mode setting switch.
    public ArrowInput m_ArrowInputDisplayMode;

    //! Determines if the framerate is locked at the desired framerate. If not, the game will try to go as fast as the system allows.
    private bool m_FramerateLocked;
    //! Visual for the in-game framerate setting switch.
    public ArrowInput m_ArrowInputFramerateLocked;

    //! The quality levels that the game can be set to.
    public enum QualitySetting
    {
        /// <summary>
        /// Values go straight to QualitySettings.SetQualityLevel and serve as switch term indices,
        /// so the order must match the project's quality levels; GOOD_QUALITY_LEVEL of 3 casts to
        /// ULTRA_HIGH.
        /// </summary>
        LOW,
        MEDIUM,
        HIGH,
        ULTRA_HIGH,

        COUNT
    };

    //! Current quality level of the game.
    private QualitySetting m_CurrentQualitySetting;
    //! Visual for the in-game quality level setting switch.
    public ArrowInput m_ArrowInputQuality;

    //! The current screen resolution of the game.
    private ScreenResolutionManager.ScreenResolution m_ScreenResolution = null;
    //! Gets the current screen resolution of the game
    public ScreenResolutionManager.ScreenResolution ScreenResolution
    {
        get { return m_ScreenResolution; }
        // The setter is empty, so the property is read-only in effect and assignments through it
        // are discarded.
        private set { }
    }
    //! The current aspect ratio of the monitor screen resolution.
    private ScreenResolutionManager.Aspect m_Aspect = ScreenResolutionManager.Aspect.INVALID;

    //! Handles changing the aspect ratio of the monitor
    public void ChangeAspect(int aspect)
    {
        SceneManager sceneMngr = SceneManager.Instance;
        ScreenResolutionManager resMngr = sceneMngr.mScreenResolutionManager;


        // Picks the supported resolution closest to the monitor's own size for the requested
        // aspect. m_Aspect then comes from the result rather than the argument, so the switch
        // shows what was actually applied.
        ScreenResolutionManager.ScreenResolution closestOption = resMngr.GetClosestScreenResolution( (int) resMngr.MonitorRes.x,
                                                                                                    (int) resMngr.MonitorRes.y,
                                                                                                    (ScreenResolutionManager.Aspect) aspect);

        //Default the aspect to the physical aspect of the monitor
        m_ScreenResolution = closestOption;
        m_Aspect = m_ScreenResolution.m_Aspect;

        resMngr.SetResolution(m_ScreenResolution);

        m_GammaScreen.AspectWasChanged(resMngr.MonitorAspectRatio, m_MainCamera.aspect);

        // Both switches are refreshed because changing either one can change the other.
        m_ArrowInputScreenRes.SetCurrentTerm((int) m_ScreenResolution.m_Type);
        m_ArrowInputAspect.SetCurrentTerm((int)m_Aspect);

        // The third ShowDisplay flag shows the Select (save) button only while settings differ
        // from the saved profile.
        if (CheckSettingsWereChanged())
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, true, false, false, false);
        }
        else
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, false, false, false, false);
        }
    }

    //! Handles changing the resolution of the monitor.
    public void ChangeResolution(int resolution)
    {
        SceneManager sceneMngr = SceneManager.Instance;
        ScreenResolutionManager resMngr = sceneMngr.mScreenResolutionManager;

        //The monitor's own resolution when this monitor does not support the one asked for (as LoadSettings does)
        ScreenResolutionManager.ScreenResolution desiredScreenRes = resMngr.MonitorScreenResolution;
        // This is a linear search by type. If no supported entry matches, the monitor resolution
        // chosen above is applied.
        foreach(ScreenResolutionManager.ScreenResolution res in resMngr.m_SupportedScreenResolutions)
        {
            if((int) res.m_Type == resolution)
            {
                desiredScreenRes = res;
                break;
            }
        }

        //Default the aspect to the physical aspect of the monitor
        m_ScreenResolution = desiredScreenRes;
        // The aspect always follows the chosen resolution, so the aspect switch can change as a
        // side effect.
        m_Aspect = m_ScreenResolution.m_Aspect;

        resMngr.SetResolution(m_ScreenResolution);

        m_GammaScreen.AspectWasChanged(resMngr.MonitorAspectRatio, m_MainCamera.aspect);

        m_ArrowInputScreenRes.SetCurrentTerm((int) m_ScreenResolution.m_Type);
        m_ArrowInputAspect.SetCurrentTerm((int)m_Aspect);


        if (CheckSettingsWereChanged())
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, true, false, false, false);
        }
        else
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, false, false, false, false);
        }
    }

    //! Handles chaning the display mode of the game.
    public void ChangeDisplayMode(int mode)
    {      
        // The cast is unchecked. Out-of-range values such as INACTIVE or COUNT are still stored
        // and logged below, and they leave Screen.fullScreen as it was.
        m_DisplayMode = (DisplayMode)mode;
        switch (m_DisplayMode)
        {
            case DisplayMode.FULLSCREEN:
                Screen.fullScreen = true;
                
                break;
            case DisplayMode.WINDOWED:
                Screen.fullScreen = false;

                break;
            default:
                Debug.LogError("Uninitialized display mode passed of value : " + mode);
                break;
        }
        if (CheckSettingsWereChanged())
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, true, false, false, false);
        }
        else
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, false, false, false, false);
        }
    }

    //! Handles changing the current visual quality level of the game.
    public void ChangeQuality(int quality)
    {
        m_CurrentQualitySetting = (QualitySetting)quality;

        QualitySettings.SetQualityLevel(quality,true);
        // Quality levels carry their own vSync count, so the framerate lock is applied again after
        // switching level, or it would be lost.
        if (!m_FramerateLocked)
        {
            QualitySettings.vSyncCount = 0;
        }
        else
        {
            QualitySettings.vSyncCount = 1;
        }

        if (CheckSettingsWereChanged())
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, true, false, false, false);
        }
        else
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, false, false, false, false);
        }
    }

    //! Handles locking or unlocking the framerate of the game.
    public void LimitFramerate(int off)
    {
        // Any nonzero value locks. A vSyncCount of 1 ties frames to the display refresh, and 0
        // lets the game run unthrottled.
        m_FramerateLocked = ((off == 0) ? false : true);

        if (m_FramerateLocked)
        {
            QualitySettings.vSyncCount = 1;
        }
        else
        {
            QualitySettings.vSyncCount = 0;
        }

        if (CheckSettingsWereChanged())
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, true, false, false, false);
        }
        else
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, false, false, false, false);
        }
    }

    //! Handles the interaction of entering into the Gamma Screen.
    public UnityEngine.UI.Button m_GammaButton;
    //! Boolean that handles re-selecting the proper UI components when exiting the gamma screen.
    private bool m_GammaButtonWasPressed = false;
    public void GammaButtonWasPressed()
    {
        // With unsaved changes the player is asked first. Both answers lead to EnterGammaScreen,
        // which saves or discards depending on YesWasPressed.
        bool changesWereMade = CheckSettingsWereChanged();

        InterfaceTransitionManager ITMngr = InterfaceTransitionManager.Instance;
        if (changesWereMade)
        {
            ITMngr.SetConfirmMessageTerm(InterfaceTransitionManager.ConfirmMessageTerm.SAVE_SETTINGS);
            ITMngr.BeginConfirmationScreen(EnterGammaScreen, EnterGammaScreen);
        }
        else
        {
            EnterGammaScreen();
        }

        // Enter reads this when the screen is shown again, so the gamma button gets the hover
        // instead of the default selection.
        m_GammaButtonWasPressed = true;
    }

    //! Callback function that handled entering into the gamma screen.
    private void EnterGammaScreen()
    {
        // YesWasPressed is true from a Yes press until the confirmation coroutine finishes its
        // callbacks. Without a confirmation this resets to the saved values, which already match
        // the current ones. Exit repeats the same branch.
        if (InterfaceTransitionManager.Instance.YesWasPressed)
        {
            SaveSettings();
        }
        else
        {
            Reset();
        }

        m_GammaScreen.Enter();
        Exit();
    }

    //! Resets all editable settings on this menu to what was last saved.
    public override void Reset()
    {
        // Defaults here must match those in LoadSettings and CheckSettingsWereChanged, or a
        // profile with no saved values would count as changed. The aspect is not restored
        // separately; it follows the resolution.
        SaveGameController SGCreF = SaveGameController.Instance;
        ChangeResolution(SGCreF.GetInt("ScreenResolution", (int)SceneManager.Instance.mScreenResolutionManager.MonitorScreenResolution.m_Type));
        ChangeDisplayMode(SGCreF.GetInt("DisplayMode", (int)DisplayMode.FULLSCREEN));
        LimitFramerate(SGCreF.GetBool("LockFramerate", false) ? 1 : 0);
        ChangeQuality(SGCreF.GetInt("QualityLevel", GOOD_QUALITY_LEVEL));
    }

    //! Overridden function that enters into the screen.
    public override void Enter()
    {
        gameObject.SetActive(true);

        LoadSettings();

        InterfaceTransitionManager ITMngr = InterfaceTransitionManager.Instance;
        ITMngr.m_SelectButtonCallback = this.SaveSettings;
        ITMngr.SetSelectButtonTerm(InterfaceTransitionManager.SelectTerm.SAVE);

        //Reset the back button for this screen
        ITMngr.m_BackButtonCallback = m_OptionsMenuRef.GetFinalBackPressCallback();

        ITMngr.InitializeSettingsForNormalBG();


        //Set up the navigation of the back and select buttons for this screen
        ITMngr.SetupBackAndSelect_Navigation(m_DefaultBottomSelection, m_OptionsMenuRef.m_TabButtons[3]);
        ITMngr.ShowDisplay(true, true, false, false, false, false);


        // GammaButtonWasPressed sets this flag and it is cleared here, so the gamma button only
        // gets the hover on the first return.
        if(m_GammaButtonWasPressed)
        {
            SelectionManager.Instance.OnHover(m_GammaButton.gameObject);
            m_GammaButtonWasPressed = false;
        }
        else if (m_DefaultSelectedGameObject != null)
        {
            m_StartSelection = m_DefaultSelectedGameObject;
        }        
    }

    //! Overridden function that exits out of the screen.
    public override void Exit()
    {
        // Leaving without a Yes answer discards every unsaved change by re-applying the saved
        // profile.
        if (InterfaceTransitionManager.Instance.YesWasPressed)
        {
            SaveSettings();
        }
        else
        {
            Reset();
        }

        gameObject.SetActive(false);
        SelectionManager.Instance.ResetSelectionMarker();
    }

    //! Overriden function that checks to see if the current settings of the game are different than what was last saved.
    public override bool CheckSettingsWereChanged()
    {
        // Every field is compared, using defaults that must match LoadSettings and Reset.
        // m_ScreenResolution must already be set by LoadSettings or a Change method, since it is
        // dereferenced below.
        bool anySettingChanged = false;

        SaveGameController SGCreF = SaveGameController.Instance;
        int intVal;

        intVal = SGCreF.GetInt("DisplayMode", (int)DisplayMode.FULLSCREEN);
        if ((int)m_DisplayMode != (intVal))
        {
            anySettingChanged = true;
        }

        intVal = SGCreF.GetInt("ScreenResolution", (int)SceneManager.Instance.mScreenResolutionManager.MonitorScreenResolution.m_Type);
        if(((int)m_ScreenResolution.m_Type) != (intVal))
        {
            anySettingChanged = true;
        }

        // With no saved value, this defaults to the monitor's own aspect.
        intVal = SGCreF.GetInt("AspectRatio", (int)SceneManager.Instance.mScreenResolutionManager.MonitorScreenResolution.m_Aspect);
        if (((int)m_Aspect) != (intVal))
        {
            anySettingChanged = true;
        }

        if (m_FramerateLocked != SGCreF.GetBool("LockFramerate", false))
        {
            anySettingChanged = true;
        }

        intVal = SGCreF.GetInt("QualityLevel", GOOD_QUALITY_LEVEL);
        if ((int)m_CurrentQualitySetting != (intVal))
        {
            anySettingChanged = true;
        }

        return anySettingChanged;
    }

    //! Saves the current settings of the game into the save profile.
    public override void SaveSettings()
    {
        SaveGameController SGCreF = SaveGameController.Instance;
        SGCreF.SetInt("DisplayMode", (int)m_DisplayMode);
        SGCreF.SetInt("ScreenResolution", (int)m_ScreenResolution.m_Type);
        SGCreF.SetInt("AspectRatio", (int)m_Aspect);
        SGCreF.SetBool("LockFramerate", m_FramerateLocked);
        SGCreF.SetInt("QualityLevel", (int)m_CurrentQualitySetting);

        // The fields now equal the profile, so the Select button is hidden.
        InterfaceTransitionManager.Instance.ShowDisplay(true, true, false, false, false, false);
    }

    //! Loads in the settings from the save profile and applies them to the current game.
    public override void LoadSettings()
    {
        //Load settings into the necessary sub menus first
        m_GammaScreen.LoadSettings();
        // The gamma screen reads its own settings here and stays hidden until it is entered.
        m_GammaScreen.gameObject.SetActive(false);

        SaveGameController SGCreF = SaveGameController.Instance;

        m_DisplayMode = (DisplayMode) SGCreF.GetInt("DisplayMode", (int)DisplayMode.FULLSCREEN);
        m_ArrowInputDisplayMode.SetCurrentTerm((int)m_DisplayMode);

        m_FramerateLocked = SGCreF.GetBool("LockFramerate",false);
        m_ArrowInputFramerateLocked.SetCurrentTerm((m_FramerateLocked ? 1 : 0));
         

        m_CurrentQualitySetting = (QualitySetting) SGCreF.GetInt("QualityLevel", GOOD_QUALITY_LEVEL);
        m_ArrowInputQuality.SetCurrentTerm((int)m_CurrentQualitySetting);


        SceneManager sceneMngr = SceneManager.Instance;
        ScreenResolutionManager resMngr = sceneMngr.mScreenResolutionManager;

        // Index i is also the switch term index, so m_AllScreenResolutions must list resolutions
        // in the same order as the switch terms. Locks are only set here, never cleared.
        for(int i = 0; i < resMngr.m_AllScreenResolutions.Length; i++)
        {
            ScreenResolutionManager.ScreenResolution option = resMngr.m_AllScreenResolutions[i];
            bool found = false;
            foreach(ScreenResolutionManager.ScreenResolution res in resMngr.m_SupportedScreenResolutions)
            {
                if(res.m_Type == option.m_Type)
                {
                    found = true;
                    break;
                }
            }

            if(!found)
            {
                m_ArrowInputScreenRes.SetTermLock(i, true);
            }

        }

        // Aspect switch terms are indexed by Aspect value, and those the monitor does not support
        // are locked.
        for (int i = 0; i < (int)ScreenResolutionManager.Aspect.COUNT; i++)
        {

            if (!resMngr.m_SupportedScreenAspects.Contains((ScreenResolutionManager.Aspect)i))
            {
                m_ArrowInputAspect.SetTermLock(i, true);
            }
        }

        // With no saved value this is -1. Unless a supported Type equals -1, the monitor
        // resolution set next is kept.
        ScreenResolutionManager.ScreenResolution.Type profileResolutionSetting = (ScreenResolutionManager.ScreenResolution.Type)SaveGameController.Instance.GetInt("ScreenResolution", -1);

        m_ScreenResolution = resMngr.MonitorScreenResolution;

        foreach(ScreenResolutionManager.ScreenResolution res in resMngr.m_SupportedScreenResolutions)
        {
            if(profileResolutionSetting == res.m_Type)
            {
                m_ScreenResolution = res;
                break;
            }
        }

        //Set the aspect to be what it should be vs what it is on this monitor. 
        m_Aspect = m_ScreenResolution.m_Aspect;


        // Only fields and switches are updated here; no resolution, display mode or quality is
        // applied.
        m_ArrowInputScreenRes.SetCurrentTerm((int) m_ScreenResolution.m_Type);
        m_ArrowInputAspect.SetCurrentTerm((int)m_ScreenResolution.m_Aspect);
    }
}
