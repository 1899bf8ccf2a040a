/*
 * Shows two volume sliders, each fixed to a 0 to 1 range, and keeps whatever values SetMaxVolume
 * and SetMinVolume receive. On Start it enters itself, which points the shared transition
 * manager's select button at Exit. Exit then hands control back to the splash screen when one is
 * assigned.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AudioLevelsScreen : MenuScreen
{
    public OptionsMenu m_OptionsMenuRef;
    public SplashScreen m_SplashScreenRef;
    public Slider m_MaxVolumeSlider;
    public Slider m_MinVolumeSlider;
    public float m_MaxVolume = 1f;
    public float m_MinVolume = 0f;
    public AudioSource m_MinVolumeAudioSource;
    public AudioSource m_MaxVolumeAudioSource;

    private void Start()
    {
        m_MaxVolumeSlider.minValue = 0f;
        m_MaxVolumeSlider.maxValue = 1f;
        m_MinVolumeSlider.minValue = 0f;
        m_MinVolumeSlider.maxValue = 1f;

        // Enter runs only after both slider ranges are set, so the screen first appears with its
        // sliders already bounded.
        Enter();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetMaxVolume(float f)
    {
        m_MaxVolume = f;
    }

    public void SetMinVolume(float f)
    {
        m_MinVolume = f;
    }

    public void PlayAudioSample()
    {

    }

    public override void LoadSettings()
    {
    }

    public override void Enter()
    {
        InterfaceTransitionManager dispMan = InterfaceTransitionManager.Instance;
        dispMan.SetConfirmMessageTerm(InterfaceTransitionManager.ConfirmMessageTerm.SAVE_SETTINGS);
        // The select button now calls Exit, which runs SaveSettings and then AudioScreenComplete
        // on the splash screen.
        dispMan.m_SelectButtonCallback = Exit;
        dispMan.InitializeSettingsForBlackBG();
        gameObject.SetActive(true);
        dispMan.SetSelectButtonTerm(InterfaceTransitionManager.SelectTerm.CONTINUE);
        dispMan.ShowDisplay(true, false, true, false, false, true);
        LoadSettings();
    }


    public override void Exit()
    {
        SaveSettings();
        if (m_SplashScreenRef)
            m_SplashScreenRef.AudioScreenComplete();
    }

    public override void SaveSettings()
    {
    }
}
