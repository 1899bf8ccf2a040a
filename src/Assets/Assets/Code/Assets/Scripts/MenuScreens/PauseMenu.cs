/*
 * Drives the in-game pause overlay, which opens the mini options screen or a yes/no confirmation
 * prompt for leaving to the main menu or the desktop. Enter shows the menu and pauses the
 * AudioListener. Exit hides the pause group and clears mIsActive, and the next Update then
 * deactivates the whole object. Button clicks arrive as ints through OnButtonClick, which records
 * the action in m_currentAction and the prompt kind in m_CurrentConfirmTerm. Update reads both
 * every frame to keep gamepad focus on a sensible button, and switches the cursor and raycast
 * blocking between gamepad and mouse.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class PauseMenu : MenuScreen 
{
	/// <summary>
	/// OnButtonClick casts its int straight to this enum, so callers must use these positions:
	/// RESUME_GAME 0, MINI_OPTIONS 1, RETURN_TO_MAIN_MENU 2, EXIT_GAME 3, CONFIRM_YES 4, CONFIRM_NO
	/// 5. INVALID (6) means no action is pending, and Update only refocuses buttons in that state.
	/// </summary>
	public enum ButtonActions:int
	{
		RESUME_GAME = 0,
		MINI_OPTIONS,

		RETURN_TO_MAIN_MENU,
		EXIT_GAME,

		CONFIRM_YES,
		CONFIRM_NO,

		INVALID,
		COUNT,
	};

	/// <summary>
	/// The int value of each term indexes m_ConfirmationTerms, so that array needs entries in this
	/// order. INVALID (-1) only marks that no prompt has been shown and must not be passed to
	/// PromptConfirmationScreen.
	/// </summary>
	public enum ConfirmMessageTerm
	{
		INVALID = -1,

		QUIT_TO_MENU = 0,
		QUIT_TO_DESKTOP,
		SAVE_SETTINGS,
	};

	public GameManager.EGameState m_PrevGameState = GameManager.EGameState.IN_GAME;

	/// <summary>
	/// Update toggles only this group's raycast blocking, depending on the input device. Enter,
	/// Exit and the prompts switch m_PauseMenuCanvasGroup instead.
	/// </summary>
	public CanvasGroup m_MainPauseMenuCanvasGroup;

	public MiniOptionsScreen m_MiniOptions;
	public CanvasGroup m_MiniOptionsCanvasGroup;

	public CanvasGroup m_PauseMenuCanvasGroup;
	public CanvasGroup m_ConfirmationMenuCanvasGroup;

	public GameObject m_OptionsButton;
	public GameObject m_ExitButton;
	public GameObject m_ResumeGameButton;
	public GameObject m_MainMenuButton;

	public GameObject m_YesButton;
	public GameObject m_NoButton;


	/// <summary>
	/// Set by PromptConfirmationScreen and read by CONFIRM_YES and CONFIRM_NO to decide what the
	/// answer does. It is not reset afterwards, so it keeps the last prompt shown.
	/// </summary>
	ConfirmMessageTerm m_CurrentConfirmTerm = ConfirmMessageTerm.INVALID;

	public GameObject m_ConfirmMessageObject;
	public TextMeshProUGUI m_ConfirmMessageTextValue;
	public I2.Loc.TermData[] m_ConfirmationTerms;

	/// <summary>
	/// Holds the last clicked action. Update uses it to choose gamepad focus, and INVALID means
	/// idle.
	/// </summary>
	ButtonActions m_currentAction = ButtonActions.INVALID;

	public AudioClip mSelectAudioClip;
	public AudioClip mBackAudioClip;

	public AudioClip mMenuUpAudioClip;
	public AudioClip mMenuDownAudioClip;


	/// <summary>
	/// Reports the GameObject's activeSelf, not mIsActive, so it stays true after Exit until the
	/// next Update deactivates the object.
	/// </summary>
	public bool IsActive
	{
		get
		{
			return this.gameObject.activeSelf;
		}
	}

	/// <summary>
	/// Only the confirmation prompt counts here; the mini options screen does not.
	/// </summary>
	public bool IsInSubMenu()
	{
		return m_ConfirmationMenuCanvasGroup.gameObject.activeSelf;
	}
			

	/// <summary>
	/// mIsInControllerMode records that Update has already placed the initial gamepad focus.
	/// mIsActive is written by Enter and Exit, and when it is false Update switches the object off.
	/// </summary>
	bool mIsInControllerMode;
	bool mIsActive;

	public override void Enter()
	{
		// Set before activation so the first Update does not immediately deactivate the menu
		// again.
		mIsActive = true;
		this.gameObject.SetActive( true );

		m_PauseMenuCanvasGroup.interactable = true;
		m_PauseMenuCanvasGroup.blocksRaycasts = true;

		m_PauseMenuCanvasGroup.gameObject.SetActive( true );

		// Closes any prompt left open from the previous pause.
		CloseConfirmationScreen();

		SceneManager.Instance.mLoadingText_CanvasGroup.gameObject.SetActive( false );

		if( KeyCodeInputManager.Instance.GamepadMode || KeyCodeInputManager.Instance.IsControllerInput() )
		{
			// Clearing the selection with no action pending lets Update focus the Resume Game
			// button on the next frame.
			EventSystem.current.SetSelectedGameObject( null );

			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Locked;
		}

		PlaySelectAudio();

		// Silences the game's audio while paused; Exit sets it back to false.
		AudioListener.pause = true;
	}

	public override void Exit()
	{
		// Only the pause group is hidden here. The menu object itself is switched off by Update
		// once mIsActive is false below.
		m_PauseMenuCanvasGroup.gameObject.SetActive( false );

		m_PauseMenuCanvasGroup.interactable = false;
		m_PauseMenuCanvasGroup.blocksRaycasts = false;

		// Resetting the action and the selection means the next Enter starts from Resume Game
		// focus instead of a stale button.
		m_currentAction = ButtonActions.INVALID;

		EventSystem.current.SetSelectedGameObject( null );

		PlayBackAudio();

		SaveSettings();

		mIsActive = false;

		AudioListener.pause = false;
	}

	public override void LoadSettings()
	{

	}

	public override void SaveSettings()
	{

	}

	public void ClearCurrentAction()
	{
		m_currentAction = ButtonActions.INVALID;
	}

	public void PromptConfirmationScreen( ConfirmMessageTerm term )
	{
		// Swaps the pause group for the confirmation group. The mini options group also loses
		// input, because a SAVE_SETTINGS prompt can appear while it is open.
		m_ConfirmationMenuCanvasGroup.interactable = true;
		m_ConfirmationMenuCanvasGroup.blocksRaycasts = true;

		m_ConfirmationMenuCanvasGroup.gameObject.SetActive( true );

		m_CurrentConfirmTerm = term;

		string tempStr;
		// The localized text comes from the term at index (int)term. If the lookup fails, a
		// warning is logged and the message is left empty rather than showing stale text.
		if( I2.Loc.LocalizationManager.TryGetTermTranslation( m_ConfirmationTerms[(int)m_CurrentConfirmTerm].Term, out tempStr, false ) )
		{
			m_ConfirmMessageTextValue.text = tempStr;
		}
		else
		{
			Debug.LogWarning( "Failed to translate string!" );

			m_ConfirmMessageTextValue.text = string.Empty;
		}

		m_PauseMenuCanvasGroup.gameObject.SetActive( false );

		m_PauseMenuCanvasGroup.interactable = false;
		m_PauseMenuCanvasGroup.blocksRaycasts = false;

		m_MiniOptionsCanvasGroup.interactable = false;
		m_MiniOptionsCanvasGroup.blocksRaycasts = false;

		if( KeyCodeInputManager.Instance.GamepadMode || KeyCodeInputManager.Instance.IsControllerInput() )
		{
			// For gamepad input, focus starts on No, so a stray confirm press declines.
			if( EventSystem.current.currentSelectedGameObject != m_NoButton )
			{
				EventSystem.current.SetSelectedGameObject( m_NoButton );
			}
		}
	}

	public void CloseConfirmationScreen()
	{
		m_ConfirmationMenuCanvasGroup.gameObject.SetActive( false );

		m_ConfirmationMenuCanvasGroup.interactable = false;
		m_ConfirmationMenuCanvasGroup.blocksRaycasts = false;
	}

	/// <summary>
	/// Example: input 3 becomes EXIT_GAME, which opens the QUIT_TO_DESKTOP prompt. Ints outside the
	/// listed cases reach default and do nothing, but they are still stored in m_currentAction.
	/// </summary>
	public void OnButtonClick( int input )
	{
		ButtonActions action = (ButtonActions)input;
		m_currentAction = action;

		switch( action )
		{
			case ButtonActions.RESUME_GAME:
			{
				// Resuming is left to GameManager. m_currentAction stays RESUME_GAME until Exit
				// clears it.
				GameManager.Instance.SetPause();

				break;
			}
			case ButtonActions.MINI_OPTIONS:
			{
				// Mini options replace the pause group. While the action stays MINI_OPTIONS,
				// Update moves gamepad focus to its Back button.
				m_PauseMenuCanvasGroup.gameObject.SetActive( false );

				m_PauseMenuCanvasGroup.interactable = false;
				m_PauseMenuCanvasGroup.blocksRaycasts = false;

				m_MiniOptions.Enter();

				break;
			}
			case ButtonActions.RETURN_TO_MAIN_MENU:
			{
				PromptConfirmationScreen( ConfirmMessageTerm.QUIT_TO_MENU );

				break;
			}
			case ButtonActions.EXIT_GAME:
			{
				PromptConfirmationScreen( ConfirmMessageTerm.QUIT_TO_DESKTOP );

				break;
			}
			case ButtonActions.CONFIRM_YES:
			{
				CloseConfirmationScreen();

				if( m_CurrentConfirmTerm == ConfirmMessageTerm.QUIT_TO_MENU )
				{
					GameManager.Instance.ResumeToMainMenu();
				}
				else
				{
					if( m_CurrentConfirmTerm == ConfirmMessageTerm.QUIT_TO_DESKTOP )
					{
						// Ends the process at once instead of going through Unity's normal quit
						// sequence.
						System.Diagnostics.Process.GetCurrentProcess().Kill();
					}
					else
					{
						if( m_CurrentConfirmTerm == ConfirmMessageTerm.SAVE_SETTINGS )
						{
							// A yes to SAVE_SETTINGS saves the mini options first and then closes
							// them.
							m_MiniOptions.SaveSettings();
							m_MiniOptions.Exit();
						}
					}
				}

				// Back to idle, so Update may refocus a button again.
				m_currentAction = ButtonActions.INVALID;

				break;
			}
			case ButtonActions.CONFIRM_NO:
			{
				CloseConfirmationScreen();

				// A no brings the pause menu back.
				m_PauseMenuCanvasGroup.interactable = true;
				m_PauseMenuCanvasGroup.blocksRaycasts = true;

				m_PauseMenuCanvasGroup.gameObject.SetActive( true );

				if( m_CurrentConfirmTerm == ConfirmMessageTerm.SAVE_SETTINGS )
				{
					// Declining the save still closes mini options, but SaveSettings is not called
					// on this path.
					m_MiniOptions.Exit();
				}

				// Gamepad focus returns to the button that opened the prompt. For example,
				// QUIT_TO_DESKTOP goes back to m_ExitButton.
				if( KeyCodeInputManager.Instance.GamepadMode || KeyCodeInputManager.Instance.IsControllerInput() )
				{
					if( ( m_CurrentConfirmTerm == ConfirmMessageTerm.QUIT_TO_MENU ) && ( EventSystem.current.currentSelectedGameObject != m_MainMenuButton ) )
					{
						EventSystem.current.SetSelectedGameObject( m_MainMenuButton );
					}
					else if( ( m_CurrentConfirmTerm == ConfirmMessageTerm.QUIT_TO_DESKTOP ) && ( EventSystem.current.currentSelectedGameObject != m_ExitButton ) )
					{
						EventSystem.current.SetSelectedGameObject( m_ExitButton );
					}
					else if( ( m_CurrentConfirmTerm == ConfirmMessageTerm.SAVE_SETTINGS ) && ( EventSystem.current.currentSelectedGameObject != m_OptionsButton ) )
					{
						EventSystem.current.SetSelectedGameObject( m_OptionsButton );
					}
				}

				m_currentAction = ButtonActions.INVALID;

				break;
			}

			default:
			{
				break;
			}
		}
	}

	public void PlaySelectAudio()
	{
		SoundManager.Instance.PlayClip( mSelectAudioClip, 0.5f, true );
	}

	public void PlayBackAudio()
	{
		SoundManager.Instance.PlayClip( mBackAudioClip, 0.5f, true );
	}

	public void PlayMenuUpAudio()
	{
		SoundManager.Instance.PlayClip( mMenuUpAudioClip, 0.1f, true );
	}

	public void PlayMenuDownAudio()
	{
		SoundManager.Instance.PlayClip( mMenuDownAudioClip, 0.1f, true );
	}		

	/// <summary>
	/// In keyboard and mouse mode, hovering a button clears the EventSystem selection when it
	/// points at a different object. Gamepad mode keeps the selection.
	/// </summary>
	public void OnButtonHover( GameObject go )
	{
	    // If we are in keyboard mode, deselect any selected button
        if( !KeyCodeInputManager.Instance.GamepadMode )
        {
	        if( ( EventSystem.current.currentSelectedGameObject != null ) && ( EventSystem.current.currentSelectedGameObject != go ) )
	        {
		        EventSystem.current.SetSelectedGameObject( null );
	        }
        }
	}

	void Update()
	{
		// This does not return, so the rest of Update still runs on the frame the menu switches
		// itself off.
		if( !mIsActive )
		{
			gameObject.SetActive( false );
		}

		if( mIsInControllerMode )
		{
			// See if we deactivated controller mode
			if( !KeyCodeInputManager.Instance.GamepadMode )
			{
				// Leaving gamepad mode drops the selection and clears the flag, so the next return
				// to gamepad repeats the initial focus below.
				EventSystem.current.SetSelectedGameObject( null );

				mIsInControllerMode = false;
			}
			else
			{
				// Check if we're in the confirmation screen mode and just keep selecting something
				if( m_ConfirmationMenuCanvasGroup.interactable && ( EventSystem.current.currentSelectedGameObject != m_YesButton ) )
				{
					// While the prompt takes input, any selection other than Yes is forced back to
					// No, which keeps focus inside the dialog.
					EventSystem.current.SetSelectedGameObject( m_NoButton );
				}
				else
				{
					// Check if we've de-selected our button, and reset it
					if( ( EventSystem.current.currentSelectedGameObject == null ) || 
												!EventSystem.current.currentSelectedGameObject.activeInHierarchy )
					{
						// A lost or hidden selection is restored to Resume Game only when no
						// action is in progress.
						if( m_currentAction == ButtonActions.INVALID )
						{
							EventSystem.current.SetSelectedGameObject( m_ResumeGameButton );
						}
					}
				}
			}
		}
		else
		{
			if( KeyCodeInputManager.Instance.GamepadMode )
			{
				// First gamepad frame: with nothing selected and no pending action, focus goes to
				// Resume Game. A pending quit prompt or open mini options instead gets No or the
				// mini options Back button.
				if( ( m_currentAction == ButtonActions.INVALID ) && ( EventSystem.current.currentSelectedGameObject == null ) )
				{
					EventSystem.current.SetSelectedGameObject( m_ResumeGameButton );
				}

				if( ( m_currentAction == ButtonActions.RETURN_TO_MAIN_MENU ) || ( m_currentAction == ButtonActions.EXIT_GAME ) )
				{
					EventSystem.current.SetSelectedGameObject( m_NoButton );
				}
				else if( m_currentAction == ButtonActions.MINI_OPTIONS )
				{
					EventSystem.current.SetSelectedGameObject( m_MiniOptions.m_Back.gameObject );
				}

				mIsInControllerMode = true;
			}
		}

		// Check to see if we are using mouse or touch - if so, turn off controller-mode
		if( KeyCodeInputManager.Instance.GamepadMode || KeyCodeInputManager.Instance.IsControllerInput() )
		{
			// With a gamepad or controller, the cursor is hidden and locked and the main pause
			// group stops blocking raycasts. Mouse input restores both.
			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Locked;
			m_MainPauseMenuCanvasGroup.blocksRaycasts = false;
		}
		else
		{
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
			m_MainPauseMenuCanvasGroup.blocksRaycasts = true;
		}
	}
}
