using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// The pause menu's options: the gameplay settings that can be changed during a night (tutorials and subtitles).
/// Back returns to the pause menu, asking first whether to save the changes (the pause menu's SAVE_SETTINGS confirmation).
/// </summary>
public class MiniOptionsScreen : MenuScreen
{
	//! The pause menu this screen is opened from and returns to.
	public PauseMenu m_PauseMenu;
	//! The back button, wired to BackWasPressed.
	public Button m_Back;

	//! Toggle for the tutorial hints, wired to EnableTutorials.
	public Toggle m_TutorialsToggle;
	private bool m_TutorialsEnabled = true;

	//! Toggle for the subtitles, wired to EnableSubtitles.
	public Toggle m_SubtitlesToggle;
	private bool m_SubtitlesEnabled = false;

	//! Called by the tutorials toggle.
	public void EnableTutorials(bool on)
	{
		m_TutorialsEnabled = on;
	}

	//! Called by the subtitles toggle.
	public void EnableSubtitles(bool on)
	{
		m_SubtitlesEnabled = on;
	}

	//! Called by the back button: asks whether to save the changes, else goes straight back to the pause menu.
	public void BackWasPressed()
	{
		if (CheckSettingsWereChanged())
		{
			m_PauseMenu.PromptConfirmationScreen(PauseMenu.ConfirmMessageTerm.SAVE_SETTINGS);
		}
		else
		{
			Exit();
		}
	}

	public override void Enter()
	{
		gameObject.SetActive(true);

		m_PauseMenu.m_MiniOptionsCanvasGroup.interactable = true;
		m_PauseMenu.m_MiniOptionsCanvasGroup.blocksRaycasts = true;

		LoadSettings();

		if (KeyCodeInputManager.Instance.GamepadMode || KeyCodeInputManager.Instance.IsControllerInput())
		{
			EventSystem.current.SetSelectedGameObject((m_DefaultSelectedGameObject != null) ? m_DefaultSelectedGameObject : m_Back.gameObject);
		}
	}

	//! Back to the pause menu; changes that were not saved are discarded.
	public override void Exit()
	{
		Reset();

		gameObject.SetActive(false);

		m_PauseMenu.m_PauseMenuCanvasGroup.gameObject.SetActive(true);
		m_PauseMenu.m_PauseMenuCanvasGroup.interactable = true;
		m_PauseMenu.m_PauseMenuCanvasGroup.blocksRaycasts = true;
		m_PauseMenu.ClearCurrentAction();

		EventSystem.current.SetSelectedGameObject(null);
		if (KeyCodeInputManager.Instance.GamepadMode || KeyCodeInputManager.Instance.IsControllerInput())
		{
			EventSystem.current.SetSelectedGameObject(m_PauseMenu.m_OptionsButton);
		}
	}

	public override bool CheckSettingsWereChanged()
	{
		bool someSettingWasChanged = false;

		if (SaveGameController.Instance.GetBool(SaveGameController.mStr_ShowTutorials, true) != m_TutorialsEnabled)
		{
			someSettingWasChanged = true;
		}

		if (SaveGameController.Instance.GetBool(SaveGameController.mStr_ShowSubtitles, false) != m_SubtitlesEnabled)
		{
			someSettingWasChanged = true;
		}

		return someSettingWasChanged;
	}

	public override void SaveSettings()
	{
		SaveGameController.Instance.SetBool(SaveGameController.mStr_ShowTutorials, m_TutorialsEnabled);
		SaveGameController.Instance.SetBool(SaveGameController.mStr_ShowSubtitles, m_SubtitlesEnabled);
	}

	public override void LoadSettings()
	{
		m_TutorialsEnabled = SaveGameController.Instance.GetBool(SaveGameController.mStr_ShowTutorials, true);
		m_TutorialsToggle.isOn = m_TutorialsEnabled;

		m_SubtitlesEnabled = SaveGameController.Instance.GetBool(SaveGameController.mStr_ShowSubtitles, false);
		m_SubtitlesToggle.isOn = m_SubtitlesEnabled;
	}
}
