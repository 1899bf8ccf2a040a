/*
 * Lets the player pick a gamma value with a slider, applies it live to m_GammaCorrection and
 * stores it as the "Gamma" float in SaveGameController. It runs in two modes chosen by
 * m_IsOptionsScreen. As part of the splash sequence, Start enters it at once, and Exit always
 * saves and then calls GammaScreenComplete. From the options menu, Enter hides other effects and
 * panels, Exit saves only on a confirmed yes, restores those effects and panels, and hands control
 * back to m_GraphicsScreen. SetGamma tracks whether the value differs from the saved one, and
 * BackWasPressed uses that to decide whether to ask for confirmation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class GammaScreen : MenuScreen
{
    public OptionsMenu m_OptionsMenuRef;
    public Camera m_MainSplashCamera;
    public SplashScreen m_SplashScreenRef;
    public Canvas m_Canvas_CamScreenSpace;
    public GameObject m_Canvas_3DUI_Panel;
    public GameObject m_Canvas_3DText_Panel;
    public GraphicsScreen m_GraphicsScreen;
    private float m_Gamma = 1f;
    public float m_MaxGamma = 1.5f;
    public float m_MinGamma = 0.5f;
    public GammaCorrectionEffect m_GammaCorrection;
    // from options
    public ColorCorrectionLookup m_MainCamColorCorrection;
    public BloomOptimized m_MainCamBloom;
    public ScreenOverlay m_Vignette;

    public Slider m_GammaSlider;
    public Image m_GammaPage;
    public GameObject m_SliderTextParent;
    public GameObject m_BG;

    private bool m_GammaWasChanged;
    public bool m_IsOptionsScreen;

    public GameObject m_MainFX;

    private void Start()
    {
        // The slider range must be set before any value is written to it. LoadSettings sets the
        // range again, because Enter can run without Start.
        m_GammaSlider.minValue = m_MinGamma;
        m_GammaSlider.maxValue = m_MaxGamma;
        if (!m_IsOptionsScreen)
        {
            // Only the splash instance resizes itself, using the monitor aspect as the old aspect
            // and the splash camera aspect as the new one.
            AspectWasChanged(SceneManager.Instance.mScreenResolutionManager.MonitorAspectRatio, m_MainSplashCamera.aspect);
            Enter();
        }
    }

    void Update()
    {

    }
    #region public

    public void IncrementSlider()
    {
        // One step is a tenth of the range, so the defaults of 0.5 to 1.5 give steps of 0.1. From
        // 1.45, a step gives 1.55, which is cut back to the 1.5 maximum.
        float stepIncrement = (m_GammaSlider.maxValue - m_GammaSlider.minValue) / 10.0f;
        m_GammaSlider.value = (m_GammaSlider.value += stepIncrement) > m_GammaSlider.maxValue ? m_GammaSlider.maxValue : m_GammaSlider.value;
    }

    public void DecrementSlider()
    {
        float stepIncrement = (m_GammaSlider.maxValue - m_GammaSlider.minValue) / 10.0f;
        m_GammaSlider.value = (m_GammaSlider.value -= stepIncrement) < m_GammaSlider.minValue ? m_GammaSlider.minValue : m_GammaSlider.value;
    }

    public void SetGamma(float f)
    {
        // if changed gamma reset current gamma val, and notify parent screen
        float prefsGammma = SaveGameController.Instance.GetFloat("Gamma", 1f);
        // This is an exact float comparison with the saved value, which defaults to 1. A slider
        // value that rounds to the saved one still counts as changed.
        if (!f.Equals(prefsGammma))
        {
            m_GammaWasChanged = true;
            if (m_IsOptionsScreen)
            {
                InterfaceTransitionManager.Instance.ShowDisplay(true, true, true);
                Selectable newChoice = InterfaceTransitionManager.Instance.m_SelectButtonObject.GetComponent<Selectable>();
                // While a change is pending, up and down from the slider both lead to the select
                // (save) button. Otherwise they lead to the back button.
                SetSliderNavigation(newChoice,newChoice);
            }
        }
        else
        {
            m_GammaWasChanged = false;
            if (m_IsOptionsScreen)
            {
                InterfaceTransitionManager.Instance.ShowDisplay(true, true, false);
                Selectable newChoice = InterfaceTransitionManager.Instance.m_BackButtonObject.GetComponent<Selectable>();
                SetSliderNavigation(newChoice, newChoice);
            }
        }                
        m_Gamma = f;
        // The new value is applied to the effect at once, even though it is not yet saved.
        m_GammaCorrection.gamma = m_Gamma;
    }

    public void SliderWasSelected()
    {
        if(m_IsOptionsScreen)
            SelectionManager.Instance.ResetSelectionMarker();
    }

    public void AspectWasChanged(float prevAspect, float newAspect)
    {
        // This sets the scale rather than multiplying it. For example, an old aspect of 1.6 and a
        // new one of 1.777 give an x scale of about 1.11.
        transform.localScale = new Vector3(newAspect / prevAspect, 1f, 1f);
    }

    private void SetSliderNavigation(Selectable upButton = null, Selectable downButton = null)
    {
        // Navigation is a struct, so the changed copy has to be written back on the last line. A
        // null argument keeps the existing link.
        Navigation nav = m_GammaSlider.GetComponent<Selectable>().navigation;
        if (upButton != null)
            nav.selectOnUp = upButton;
        if (downButton != null)
            nav.selectOnDown = downButton;

        m_GammaSlider.GetComponent<Selectable>().navigation = nav;
    }

    public override void LoadSettings()
    {
        m_Gamma = SaveGameController.Instance.GetFloat("Gamma", 1f);
        m_GammaSlider.minValue = m_MinGamma;
        m_GammaSlider.maxValue = m_MaxGamma;
        // Maps the saved gamma into 0..1 for the slider. With the defaults, a gamma of 1 gives
        // 0.5.
        float normalizedGammaValue = (m_Gamma - m_GammaSlider.minValue) / (m_GammaSlider.maxValue - m_GammaSlider.minValue);
        m_GammaSlider.normalizedValue = normalizedGammaValue;
        m_GammaCorrection.gamma = m_Gamma;
    }

    public override void Enter()
    {
        InterfaceTransitionManager instance = InterfaceTransitionManager.Instance;
        instance.SetConfirmMessageTerm(InterfaceTransitionManager.ConfirmMessageTerm.SAVE_SETTINGS);
        instance.m_BackButtonCallback = BackWasPressed;
        // don't show options splash screen vignette
        if (m_IsOptionsScreen)
        {
            // enable/disable extras
            m_Vignette.enabled = false;
            m_MainCamColorCorrection.enabled = false;
            m_MainCamBloom.enabled = false;

            instance.m_SelectButtonCallback = SaveSettings;
            // The bottom navigation set here is overwritten further down, with null for the second
            // target, once the display is shown.
            instance.SetupBackAndSelect_Navigation(m_GammaSlider, m_GammaSlider);
            m_GammaSlider.Select();
            m_SliderTextParent.SetActive(true);
            m_BG.SetActive(true);
            m_MainFX.gameObject.SetActive(false);
            RenderSettings.fog = false;
        }
        else
        {
            // Outside the options menu, the select button acts as continue, and continuing saves
            // through Exit.
            instance.m_SelectButtonCallback = Exit;
        }

        instance.InitializeSettingsForBlackBG();
        m_Canvas_CamScreenSpace.gameObject.SetActive(true);
        gameObject.SetActive(true);
        if (m_IsOptionsScreen)
        {
            m_Canvas_3DUI_Panel.gameObject.SetActive(false);
            m_Canvas_3DText_Panel.gameObject.SetActive(false);
            instance.SetSelectButtonTerm(InterfaceTransitionManager.SelectTerm.SAVE);
            instance.ShowDisplay(true, true);

            // change nav so we can't go to default because default selected object will be handled by the arrow input back button text
            InterfaceTransitionManager.Instance.SetupBackAndSelect_Navigation(m_GammaSlider, null);
        }
        else
        {
            instance.SetSelectButtonTerm(InterfaceTransitionManager.SelectTerm.CONTINUE);
            instance.ShowDisplay(true, false, true, false, false, true);
        }

        // Settings are loaded last, so the slider and effect show the saved gamma each time the
        // screen is entered, discarding any unsaved slider value left from before.
        LoadSettings();
    }

    public override void Exit()
    {
        InterfaceTransitionManager instance = InterfaceTransitionManager.Instance;
        if (m_IsOptionsScreen)
        {
            // Both outcomes of the confirmation screen come here. YesWasPressed is the only thing
            // that decides whether the value is written.
            if (InterfaceTransitionManager.Instance.YesWasPressed)
            {
                SaveSettings();
            }

            m_Canvas_3DUI_Panel.gameObject.SetActive(true);
            m_Canvas_3DText_Panel.gameObject.SetActive(true);
            m_MainFX.gameObject.SetActive(true);
            RenderSettings.fog = true;

            gameObject.SetActive(false);

            // enable/disable extras
            m_Vignette.enabled = true;
            m_MainCamColorCorrection.enabled = true;
            m_MainCamBloom.enabled = true;

            m_SliderTextParent.SetActive(false);
            m_BG.SetActive(false);

            instance.ShowDisplay(true, true, false, false, false, true);
            m_GraphicsScreen.Enter();
        }
        else
        {
            // In the splash mode the chosen value is always saved, without any confirmation.
            SaveSettings();
            // ensure this isn't null!
            if (m_SplashScreenRef)
                m_SplashScreenRef.GammaScreenComplete();
        }
    }

    public void BackWasPressed()
    {
        if (m_GammaWasChanged && m_IsOptionsScreen)
        {
            // ask to save
            InterfaceTransitionManager instance = InterfaceTransitionManager.Instance;
            instance.SetConfirmMessageTerm(InterfaceTransitionManager.ConfirmMessageTerm.SAVE_SETTINGS);
            // Exit is given as the callback for both answers, and the flag is cleared so that a
            // later back press leaves straight away.
            instance.BeginConfirmationScreen(Exit, Exit);
            m_GammaWasChanged = false;
        }
        else
        {
            Exit();
        }
    }

    public override void SaveSettings()
    {
        SaveGameController.Instance.SetFloat("Gamma", m_Gamma);
        if (m_IsOptionsScreen)
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true);
        }

        // After a save, the value counts as unchanged until SetGamma sees a different value again.
        m_GammaWasChanged = false;
    }

    #endregion
}
