/*
 * Edits master, music and SFX volume as whole steps from 0 to 10, stored in three scrollbars and
 * shown in three labels. Master acts as a ceiling: music and SFX are clamped to it whenever either
 * they or master are set. Music and SFX levels go to SoundManager, and all three are compared
 * with, saved to and loaded from SaveGameController as step/10 floats. After each edit the third
 * ShowDisplay flag is set true only while the shown values differ from the saved ones. On Exit a
 * yes answer saves them, and anything else restores the saved values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;

using TMPro;
using I2.Loc;

public class AudioScreen : MenuScreen
{
    public Scrollbar m_MasterVolumeScrollbar;           //reference to the scrollbar used to set the master volume
    public TextMeshPro m_MasterVolumeAmount;            //reference to the text component displaying the amount of master volume

    public Scrollbar m_MusicVolumeScrollbar;            //reference to the scrollbar used to set the music volume
    public TextMeshPro m_MusicVolumeAmount;             //reference to the text component displaying the amount of music volume

    public Scrollbar m_SFXVolumeScrollbar;              //reference to the scrollbar used to set the sfx volume
    public TextMeshPro m_SFXVolumeAmount;               //reference to the text component displaying the amount of sfx volume

    public OptionsMenu m_OptionsMenuRef;

    private void Awake()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Turns the scrollbar fraction into a step, truncating and capping at 10. With numberOfSteps
    /// 11, a value of 0.55 gives 6.05, so 6, and a value of 1 gives 11, capped to 10. A
    /// numberOfSteps of 0 always yields 0.
    /// </summary>
    private int GetMasterVolume()
    {
        int volume = (int)(m_MasterVolumeScrollbar.value * m_MasterVolumeScrollbar.numberOfSteps);
        return (volume > 10) ? 10 : volume;
    }

    /// <summary>
    /// The master scrollbar is written first because SetMusicVolume and SetSFXVolume read the
    /// master back from it to clamp against.
    /// </summary>
    private void SetMasterVolume(int masterVolume)
    {
        m_MasterVolumeAmount.text = masterVolume.ToString();
        m_MasterVolumeScrollbar.value = masterVolume / 10.0f;

        // Lowering master pulls the others down: moving master from 7 to 4 with music at 6 sets
        // music to 4. Raising master leaves music and SFX where they were.
        int currentMusicVolume = GetMusicVolume();
        SetMusicVolume((masterVolume < currentMusicVolume) ? masterVolume : currentMusicVolume);

        int currentSFXVolume = GetSFXVolume();
        SetSFXVolume((masterVolume < currentSFXVolume) ? masterVolume : currentSFXVolume);
    }

    /// <summary>
    /// The sum is clamped to 0..10 before it is applied, so with master at 10 an amount of +1 stays
    /// at 10.
    /// </summary>
    public void AdjustMasterVolume(int amount)
    {
        int newMasterVolume = GetMasterVolume() + amount;

        newMasterVolume = (newMasterVolume > 10) ? 10 : ((newMasterVolume < 0) ? 0 : newMasterVolume);

        SetMasterVolume(newMasterVolume);

        if (CheckSettingsWereChanged())
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, true, false, false, false);
        }
        else
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, false, false, false, false);
        }
    }

    /// <summary>
    /// Handles a scrollbar drag by re-snapping the master to its whole step, then reapplying the
    /// music and SFX caps.
    /// </summary>
    public void MasterVolumeChanged()
    {
        int newMasterVolume = GetMasterVolume();

        SetMasterVolume(newMasterVolume);

        if (CheckSettingsWereChanged())
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, true, false, false, false);
        }
        else
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, false, false, false, false);
        }
    }

    private int GetMusicVolume()
    {
        int volume = (int)(m_MusicVolumeScrollbar.value * m_MusicVolumeScrollbar.numberOfSteps);
        return (volume > 10) ? 10 : volume;
    }

    /// <summary>
    /// Whatever level the caller passes, the result never exceeds the current master step.
    /// </summary>
    private void SetMusicVolume(int musicVolume)
    {
        int masterVolume = GetMasterVolume();
        if (musicVolume > masterVolume)
        {
            musicVolume = masterVolume;
        }

        m_MusicVolumeScrollbar.value = musicVolume / 10.0f;
        m_MusicVolumeAmount.text = musicVolume.ToString();

        // SoundManager receives the 0 to 1 scrollbar fraction, not the step, so step 4 is sent as
        // 0.4.
        SoundManager.Instance.SetMusicVolume(m_MusicVolumeScrollbar.value);
    }

    public void AdjustMusicVolume(int amount)
    {
        int newMusicVolume = GetMusicVolume() + amount;
        int masterVolume = GetMasterVolume();

        // Clamps to 0..master rather than 0..10. With master 5 and music 5, an amount of +1 gives
        // 6, which is cut back to 5.
        newMusicVolume = (newMusicVolume > masterVolume) ? masterVolume : ((newMusicVolume < 0) ? 0 : newMusicVolume);

        SetMusicVolume(newMusicVolume);

        if (CheckSettingsWereChanged())
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, true, false, false, false);
        }
        else
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, false, false, false, false);
        }
    }

    /// <summary>
    /// Handles a scrollbar drag by snapping the music volume to a whole step under the master cap.
    /// </summary>
    public void MusicVolumeChanged()
    {
        int newMusicVolume = GetMusicVolume();

        SetMusicVolume(newMusicVolume);

        if (CheckSettingsWereChanged())
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, true, false, false, false);
        }
        else
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, false, false, false, false);
        }
    }

    private int GetSFXVolume()
    {
        int volume = (int)(m_SFXVolumeScrollbar.value * m_SFXVolumeScrollbar.numberOfSteps);
        return (volume > 10) ? 10 : volume;
    }

    /// <summary>
    /// Same master cap and SoundManager hand-off as SetMusicVolume, applied to the SFX scrollbar
    /// and label.
    /// </summary>
    private void SetSFXVolume(int sfxVolume)
    {
        int masterVolume = GetMasterVolume();
        if (sfxVolume > masterVolume)
        {
            sfxVolume = masterVolume;
        }

        m_SFXVolumeScrollbar.value = sfxVolume / 10.0f;
        m_SFXVolumeAmount.text = sfxVolume.ToString();

        SoundManager.Instance.SetSFXVolume(m_SFXVolumeScrollbar.value);
    }

    public void AdjustSFXVolume(int amount)
    {
        int newSFXVolume = GetSFXVolume() + amount;
        int masterVolume = GetMasterVolume();

        newSFXVolume = (newSFXVolume > masterVolume) ? masterVolume : ((newSFXVolume < 0) ? 0 : newSFXVolume);

        SetSFXVolume(newSFXVolume);

        if (CheckSettingsWereChanged())
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, true, false, false, false);
        }
        else
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, false, false, false, false);
        }
    }

    public void SFXVolumeChanged()
    {
        int newSFXVolume = GetSFXVolume();

        SetSFXVolume(newSFXVolume);

        if (CheckSettingsWereChanged())
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, true, false, false, false);
        }
        else
        {
            InterfaceTransitionManager.Instance.ShowDisplay(true, true, false, false, false, false);
        }
    }

    /// <summary>
    /// LoadSettings restores the saved steps, and both levels are then pushed to SoundManager from
    /// the restored scrollbars.
    /// </summary>
    public override void Reset()
    {
        LoadSettings();
        SoundManager.Instance.SetMusicVolume(m_MusicVolumeScrollbar.value);
        SoundManager.Instance.SetSFXVolume(m_SFXVolumeScrollbar.value);
    }

    public override void Enter()
    {
        gameObject.SetActive(true);

        LoadSettings();

        InterfaceTransitionManager dispMan = InterfaceTransitionManager.Instance;

        dispMan.m_SelectButtonCallback = SaveSettings;
        dispMan.SetSelectButtonTerm(InterfaceTransitionManager.SelectTerm.SAVE);
        dispMan.ShowDisplay(true, true, false, false, false, false);

        // Needs at least three entries in m_TabButtons, since index 2 is used as a navigation
        // target.
        dispMan.SetupBackAndSelect_Navigation(m_DefaultBottomSelection,
                                              m_OptionsMenuRef.m_TabButtons[2]);

        if (m_DefaultSelectedGameObject != null)
        {
            m_StartSelection = m_DefaultSelectedGameObject;
        }
    }

    /// <summary>
    /// YesWasPressed decides whether the edited values are kept. Otherwise Reset reloads the saved
    /// ones before the screen is hidden.
    /// </summary>
    public override void Exit()
    {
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

    /// <summary>
    /// Each level is compared as step/10 with its saved float, which defaults to 1.0 when nothing
    /// was stored. A difference above 0.001 counts as a change, so unsaved defaults differ from any
    /// level below 10.
    /// </summary>
    public override bool CheckSettingsWereChanged()
    {
        bool settingsWereChanged = false;

        SaveGameController savedSettingsCache = SaveGameController.Instance;

        float masterVolume = GetMasterVolume() / 10.0f;
        if (Mathf.Abs(masterVolume - savedSettingsCache.GetFloat("MasterVolume", 1.0f)) > 0.001f)
        {
            settingsWereChanged = true;
        }

        float sfxVolume = GetSFXVolume() / 10.0f;
        if (Mathf.Abs(sfxVolume - savedSettingsCache.GetFloat("SFXVolume", 1.0f)) > 0.001f)
        {
            settingsWereChanged = true;
        }

        float musicVolume = GetMusicVolume() / 10.0f;
        if (Mathf.Abs(musicVolume - savedSettingsCache.GetFloat("MusicVolume", 1.0f)) > 0.001f)
        {
            settingsWereChanged = true;
        }

        return settingsWereChanged;
    }

    /// <summary>
    /// Stores each step as a fraction, so step 6 is saved as 0.6. The display is then refreshed
    /// with the third flag false, since saved and shown values now match.
    /// </summary>
    public override void SaveSettings()
    {
        SaveGameController.Instance.SetFloat("MasterVolume", GetMasterVolume() / 10.0f);
        SaveGameController.Instance.SetFloat("MusicVolume", GetMusicVolume() / 10.0f);
        SaveGameController.Instance.SetFloat("SFXVolume", GetSFXVolume() / 10.0f);

        InterfaceTransitionManager.Instance.ShowDisplay(true, true, false, false, false, false);
    }

    /// <summary>
    /// Master is loaded first so that the music and SFX loads below are clamped against the
    /// restored master, not the previous one.
    /// </summary>
    public override void LoadSettings()
    {
        SaveGameController savedSettingsCache = SaveGameController.Instance;

        float masterVolume = savedSettingsCache.GetFloat("MasterVolume", 1.0f);
        // The saved fraction is scaled by numberOfSteps and truncated. With 11 steps a saved 0.7
        // gives 7.7, so step 7, and the default 1.0 gives 11, capped to 10.
        int numStepsMasterVolume = (int)(masterVolume * m_MasterVolumeScrollbar.numberOfSteps);
        SetMasterVolume(numStepsMasterVolume > 10 ? 10 : numStepsMasterVolume);

        float musicVolume = savedSettingsCache.GetFloat("MusicVolume", 1.0f);
        int numStepsMusicVolume = (int)(musicVolume * m_MusicVolumeScrollbar.numberOfSteps);
        SetMusicVolume(numStepsMusicVolume > 10 ? 10 : numStepsMusicVolume);

        float sfxVolume = savedSettingsCache.GetFloat("SFXVolume", 1.0f);
        int numStepsSFXVolume = (int)(sfxVolume * m_SFXVolumeScrollbar.numberOfSteps);
        SetSFXVolume(numStepsSFXVolume > 10 ? 10 : numStepsSFXVolume);
    }
}
