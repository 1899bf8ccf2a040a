/*
 * Runs the game's front-end menu. A small state machine moves a camera between fixed viewpoints,
 * fades menu canvases and lights, and hands off to the options, credits, shack and cabin screens
 * or to a gameplay scene load. Button handlers and SetState only record a requested next state;
 * Update applies it once per frame through UpdateState, which runs that state's entry actions, and
 * then runs the current state's per-frame animation. The level selector maps an arrow-input term
 * to a level series and night that are stored in SceneManager. DisplayCorrectMenuButtons rebuilds
 * the buttons, the previews and the controller navigation from save data, while color correction,
 * building swaps and fades run alongside as timers or coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using I2.Loc;
using UnityStandardAssets.ImageEffects;
using UnityEngine.Analytics;

public class FELoop : MonoBehaviour 
{
	/// <summary>
	/// Values up to CABIN_TO_MAIN are transitions: they either animate in Update or wait for
	/// another SetState call. MAIN_MENU, OPTIONS_MENU and CREDITS_MENU are resting screens.
	/// INACTIVE is the default value of mCurrentState, so whatever state Start requests differs
	/// from it and is applied on the first Update.
	/// </summary>
	public enum FELOOPSTATE 
	{
		INACTIVE,
		WAIT,
		START_TO_MAIN,
		MAIN_TO_PLAY,
		MAIN_TO_OPTIONS,
		MAIN_TO_CREDITS,
		OPTIONS_TO_MAIN,
		CREDITS_TO_MAIN,
        MAIN_TO_SHACK,
        SHACK_TO_MAIN,
        MAIN_TO_CABIN,
        CABIN_TO_MAIN,

        MAIN_MENU,
		OPTIONS_MENU,
		CREDITS_MENU,

		COUNT
	}

	/// <summary>
	/// Receives hover focus when the main menu is entered with nothing selected;
	/// DisplayCorrectMenuButtons overwrites it with the Continue or the New Game button, depending
	/// on save data.
	/// </summary>
	public GameObject mDefaultSelectableGameObject = null;

	public Transform mStartPosition; 
	public Transform mMainPosition; 
	public Transform mOptionsPosition; 
	public Transform mPlayPosition; 
	public Transform mCreditsPosition; 
	public GameObject mFEAssets; 
	public GameObject mFrontEndCamera; 

	/// <summary>
	/// Found among the front-end camera's children in Awake. Its idle shake runs on the main screen
	/// and is stopped when heading to options or starting a new game.
	/// </summary>
	private CameraShaker mFrontEndCameraShaker;
	private GammaCorrectionEffect mFrontEndCameraGammaCorrection;
	public float mFrontEndCameraShaker_DefaultMag = 2f;
	public float mFrontEndCameraShaker_DefaultRoughness = 0.1f;
	public float mFrontEndCameraShaker_FadeInTime = 0.5f;
	public float mFrontEndCameraShaker_FadeOutTime = 1f;

	public BloomOptimized    mFrontEndBloom;
	public ColorCorrectionLookup mFrontEndCC;
	/// <summary>
	/// Direction of the color-correction fade: true ramps the intensity toward 1, false toward 0.
	/// </summary>
	private bool mCCIsOn = true;
	private bool mCCISLerping = false;
	/// <summary>
	/// Runs between 0 and mCCLerpTime and is shared by both directions, so reversing mid-fade
	/// continues from the current intensity instead of jumping.
	/// </summary>
	private float mCCLerpTimer = 0f;
	public float mCCLerpTime = 1f;
	public float mFrontEndBloomMainIntensity;
	public float mFrontEndBloomOptionsIntensity;
	public ScreenOverlay mFrontEndVignette;
	public float mFrontEndVignetteMainIntensity;
	public float mFrontEndVignetteOptionsIntensity;
	public CanvasGroup mBrivirixPresentsCanvasGroup; 
	public TOD_Sky mTOD_Sky; 
	/// <summary>
	/// Lets Update configure the sky's ambient update interval on its first frame only.
	/// </summary>
	private bool mTOD_WasInitialized = false; 

	public GameObject mShack; 
	public GameObject mCabin; 

	/// <summary>
	/// The glitch length here and the swap delay below work together: with the defaults, the shack
	/// and cabin objects toggle 0.25 s into a 1 s glitch.
	/// </summary>
	public float mBuildingGlitchDuration = 1f;
	public float mBuildingSwapStartTime = 0.25f;

	public GameObject mCreditsScreenLightsParent;
	public GameObject mShackScreenLightsParent;

	public GameObject mMainScreenLightsParent;
	public Light mMainScreenShackLight;
	/// <summary>
	/// Captured in Awake before any fade runs, so FadeMainMenuShackLight can scale from this value
	/// and restore it.
	/// </summary>
	private float mMainScreenShackLight_DefaultIntensity;

	public GameObject mMainMenuContainer;
	public OptionsMenu mOptionsMenu; 
	public CreditsMenu mCreditsMenu; 
	public CanvasGroup mMainMenuCanvasGroup; 
	public CanvasGroup mOptionsBGCanvasGroup;
	public CanvasGroup mOptionsTextUICanvasGroup;
	public CollectablesScreen mShackMenu;
    public LostItemsScreen mLostItemsMenu;
    public EpilogueSelection mEpilogueSelection;

    public Button mStartButton; 
	public Button mNewGameButton;
	public Button mOptionsButton;
	public Button mFindingsButton;
	public Button mContinueButton;
	public Button mCreditsButton;
	public Button mExitButton;
	public CanvasGroup mNewContentLockedMessageCanvasGroup; 
	public CanvasGroup mNewContentUnLockedMessageCanvasGroup; 
	/// <summary>
	/// Selectable inside the unlocked-content message, looked up in Awake including inactive
	/// children. While that message is shown, it is the navigation target above Continue and below
	/// Exit.
	/// </summary>
	Selectable mNewContentUnlockedMessageButtonSelectable;

	public Button mLeftLevelSelectArrow; 
	public Button mRightLevelSelectArrow; 

	/// <summary>
	/// Recorded in Start before DisplayCorrectMenuButtons runs. When save data exists, the Continue
	/// group is moved here to take New Game's place.
	/// </summary>
	Vector3 mNewGameButtonPos;
	public GameObject mContinueAndLevelSelectObject; 
	/// <summary>
	/// Original spot of the Continue group; without save data the Findings group is moved up to it.
	/// </summary>
	Vector3 mContinueAndLevelSelectStartPos;

	public Transform mFindingsAndBelow_ContinueTransorm; 
	/// <summary>
	/// Findings-group position used under the Continue group. The epilogue position below is used
	/// instead when night 5 or the prequel is selected.
	/// </summary>
	Vector3 mFindingsAndBelow_ContinuePos;
	public Transform mFindingsAndBelow_EpilogueTransorm; 
	Vector3 mFindingsAndBelow_EpiloguePos;
	public GameObject mFindingsAndBelow_Transform; 

	public Image mFadeScreenImage;

	public Localize m_CurrentLevelTextLocalize; 
	/// <summary>
	/// Arrow selector whose term index encodes the level choice: term 0 is the prequel night, term
	/// 1 is normal night 0, and term n is normal night n-1, as ChangeCurrentLevel decodes it.
	/// </summary>
	public ArrowInput m_CurrentLevelArrowInput; 
	public TermData m_NightTerm; 

	public GameObject m_CollectiblesPreviewContainer;
	public ParentArray m_CollectiblePreviewBackings; 
	public ParentArray m_CollectiblePreviewNotFounds; 
	public ParentArray m_CollectiblePreviewFounds; 

	public GameObject m_LostItemPreviewContainer;
	public GameObject m_LostItemPreviewBacking; 
	public ParentArray m_LostItemPreviewNotFounds; 
	public ParentArray m_LostItemPreviewFounds; 

	public ParentArray m_LostItemMessageBackings; 
	public ParentArray m_LostItemMessageNotFounds; 
	public ParentArray m_LostItemMessageFounds; 

    public GameObject m_WickLogo;
    public GameObject m_WickNWOLogo;

	public AudioClip mSelectAudioClip;
	public AudioClip mBackAudioClip;
	public AudioClip mMenuUpAudioClip;
	public AudioClip mMenuDownAudioClip;
	public AudioClip mMainToOptionsAudioClip;
	public AudioClip mOptionsToMainAudioClip;
    public AudioClip mMidnightToLastYear;
    public AudioClip mLastYearToMidnight;

    /// <summary>
    /// Duration of the current timed transition. It is set on entry to START_TO_MAIN,
    /// MAIN_TO_OPTIONS, OPTIONS_TO_MAIN or MAIN_TO_PLAY and compared with mStateTimer in Update.
    /// </summary>
    private float mTransitionTime = 0f; 
	/// <summary>
	/// Seconds since the current state was entered; UpdateState zeroes it on every change.
	/// </summary>
	private float mStateTimer; 
	/// <summary>
	/// Progress of the options pan, clamped to mTransitionTime and reset on entering
	/// MAIN_TO_OPTIONS or OPTIONS_TO_MAIN.
	/// </summary>
	private float mTransitionTimer; 
	/// <summary>
	/// Set once the gameplay scene load is requested, so the load is issued a single time even
	/// though MAIN_TO_PLAY keeps updating afterwards.
	/// </summary>
	private bool mCutsceneLoaded; 
	private Vector3 mTargetCameraPosition; 
	private Vector3 mStartCameraPosition; 
	private Quaternion mTargetCameraRotation; 
	private Quaternion mStartCameraRotation; 
	private AsyncOperation mAsync; 

	/// <summary>
	/// mCurrentState is the applied state. mNextState is written by SetState and the Transition
	/// methods and consumed by UpdateState, so when several requests arrive in one frame only the
	/// last one takes effect.
	/// </summary>
	private FELOOPSTATE mCurrentState; 
	private FELOOPSTATE mNextState; 
	/// <summary>
	/// Durations in seconds, compared with mStateTimer or used as pan and fade lengths.
	/// </summary>
	public float mStartWaitTime = 2f; 
	public float mStartZoomOutTime = 5f; 
	public float mPanToOptionsTime = 5f; 
	public float mPanToCreditsTime = 5f; 
	public float mPanToMainTime = 5f; 
	public float mZoomOutToPlayTime = 5f; 
	public float mZoomOutFadeOutTime = 1.5f; 
	public float mMainMenuFadeTime = 0.75f;
	public float mMainMenuShackLightFadeTime = 1.1f;


    public FELOOPSTATE CurrentState { get { return mCurrentState; } }


	/// <summary>
	/// Caches the camera effects and starts the idle shake before Start runs. Start, UpdateState
	/// and NewGamePressed all use the cached shaker, so it must be found here. The cursor is
	/// unlocked and shown; Update then switches it every frame according to the input mode.
	/// </summary>
	void Awake()
	{
		mFrontEndCameraShaker = mFrontEndCamera.GetComponentInChildren<CameraShaker>();
		mFrontEndCameraGammaCorrection = mFrontEndCamera.GetComponentInChildren<GammaCorrectionEffect>();

		mFrontEndCameraShaker.StartShake(mFrontEndCameraShaker_DefaultMag,
										 mFrontEndCameraShaker_DefaultRoughness,
										 mFrontEndCameraShaker_FadeInTime);

		mMainScreenShackLight_DefaultIntensity = mMainScreenShackLight.intensity;

		Cursor.lockState = CursorLockMode.None;
		Cursor.visible = true;
		mNewContentUnlockedMessageButtonSelectable = mNewContentUnLockedMessageCanvasGroup.GetComponentInChildren<Selectable>(true);
	}

	/// <summary>
	/// Hides the sub-menus, applies the saved gamma and quality settings, and builds the menu
	/// buttons. It then chooses the entry state: the intro wait on the first visit, the credits
	/// screen when returning there, and otherwise the main menu with the camera snapped to its
	/// viewpoint. Finally it shows either the shack or the cabin, with the matching logo, for the
	/// selected series.
	/// </summary>
	void Start()
	{
		mCreditsMenu.LoadSettings();
		mFEAssets.SetActive(true);
		RenderSettings.fogStartDistance = -100;
		AudioListener.pause = false;
		mFrontEndCamera.transform.position = mStartPosition.position;

		mFrontEndBloom.intensity = mFrontEndBloomMainIntensity; 

		SaveGameController saveController = SaveGameController.Instance;
		// Gamma falls back to 1 when nothing is saved.
		mFrontEndCameraGammaCorrection.gamma = saveController.GetFloat("Gamma", 1f);
		saveController.UpdateQualitySettingsFromSave();


		mMainMenuContainer.SetActive(true);
		mOptionsMenu.gameObject.SetActive(false);
		mOptionsTextUICanvasGroup.gameObject.SetActive(false);
		mCreditsMenu.gameObject.SetActive(false);

		mShackMenu.gameObject.SetActive(false);
		// Each sub-screen's lights are initialized here while its menu is still inactive.
		mShackMenu.InitializeLights();
        mLostItemsMenu.gameObject.SetActive(false);
        mLostItemsMenu.InitializeLights();

        mCreditsScreenLightsParent.SetActive(false);
		mCreditsMenu.InitializeLights();


		// When the prologue warning was already shown but the unlocked message was never
		// dismissed, the message is hidden right away.
		if(!SaveGameController.Instance.GetBool("New_Content_Message_Finished", false) && SaveGameController.Instance.GetPrologueWarningWasShown())
		{
			mNewContentUnLockedMessageCanvasGroup.gameObject.SetActive(false);
			//Recorded as finished too, so DisplayCorrectMenuButtons below keeps it hidden
			SaveGameController.Instance.SetBool("New_Content_Message_Finished", true);
		}

		// Promotes the unlocked level from 4 to 5 once every collectable is found and the last
		// normal level is beaten; ChangeCurrentLevel treats night 5 as the epilogue. The check
		// requires exactly 4, so after saving 5 it no longer fires.
		if(SaveGameController.Instance.GetLevelUnlocked() == 4 &&
			SaveGameController.Instance.DoesThePlayerHaveAllCollectables() &&
			SaveGameController.Instance.GetBeatenLastNormalLevel())
		{
			SaveGameController.Instance.SaveLevelUnlocked(5);
		}

		//Setting Up Normal Menu Buttons
		mNewGameButtonPos = mNewGameButton.transform.position;

		// These positions must be captured before DisplayCorrectMenuButtons, which moves these
		// objects.
		mContinueAndLevelSelectStartPos = mContinueAndLevelSelectObject.transform.position;

		mFindingsAndBelow_ContinuePos = mFindingsAndBelow_ContinueTransorm.position;
		mFindingsAndBelow_EpiloguePos = mFindingsAndBelow_EpilogueTransorm.position;

		DisplayCorrectMenuButtons();

		// The first visit in a session shows the intro overlay at full alpha and waits
		// mStartWaitTime before zooming out. The flag is set further down, so later returns skip
		// the intro.
		if(!SceneManager.Instance.mAlreadyVisitedMainMenu)
		{
			mBrivirixPresentsCanvasGroup.alpha = 1;
			SetState(FELOOPSTATE.WAIT);
		}
		else
		{
			mBrivirixPresentsCanvasGroup.gameObject.SetActive(false);
			// Returning straight to the credits snaps the credits menu in and blocks main-menu
			// raycasts, because no transition state runs for this path.
			if(SceneManager.Instance.ReturnToCredits)
			{
				//We have seen this menu we are just returning to it!
				mOptionsMenu.gameObject.SetActive(false);
				mOptionsTextUICanvasGroup.gameObject.SetActive(false);
				mMainMenuCanvasGroup.blocksRaycasts = false;

				SelectionManager.Instance.ResetSelectionMarker();
				mCreditsMenu.SnapEnter();
				SetState(FELOOPSTATE.CREDITS_MENU);
			}
			else
			{
				mFrontEndCamera.transform.position = mMainPosition.position;
				mFrontEndCamera.transform.rotation = mMainPosition.rotation;
				SetState(FELOOPSTATE.MAIN_MENU);
			}
		}

		SoundManager.Instance.SetMainMenuAudio(true);
		if(mDefaultSelectableGameObject != null)
		{
			SelectionManager.Instance.ResetSelectionMarker();
		}

		SceneManager.Instance.mAlreadyVisitedMainMenu = true;

        // The prequel series shows the cabin and its logo; any other series shows the shack.
        if (SceneManager.Instance.SelectedLevelSeries == SceneManager.LevelSeries.PREQUEL)
        {
            mShackMenu.EnableShack(false);
            mLostItemsMenu.EnableCabin(true);

            m_WickLogo.SetActive(false);
            m_WickNWOLogo.SetActive(true);
        }
        else
        {
            mShackMenu.EnableShack(true);
            mLostItemsMenu.EnableCabin(false);

            m_WickLogo.SetActive(true);
            m_WickNWOLogo.SetActive(false);
        }
	}

	/// <summary>
	/// Only records the request. UpdateState applies it on the next Update, so entry actions never
	/// run inside the caller.
	/// </summary>
	public void SetState(FELOOPSTATE state)
	{
		mNextState = state;
	}

	/// <summary>
	/// Applies a pending change: it remembers the previous state for MAIN_MENU's focus choice,
	/// clears the event-system selection, runs the new state's entry block and zeroes mStateTimer.
	/// Requesting the current state does nothing, so entry actions cannot be re-run that way.
	/// </summary>
	void UpdateState()
	{
		if(mNextState != mCurrentState)
		{
			FELOOPSTATE prevState = mCurrentState;
			mCurrentState = mNextState;
			ClearCurrentSelection();
			switch(mNextState)
			{
				// No start pose is stored, because Update eases from the camera's current pose
				// each frame.
				case FELOOPSTATE.START_TO_MAIN:
					mTargetCameraPosition = mMainPosition.position;
					mTargetCameraRotation = mMainPosition.rotation;
					mTransitionTime = mStartZoomOutTime;
					SoundManager.Instance.SetTitleToMenuAudio(true);
					break;
				// Stores the start and target poses so Update can interpolate along a fixed curve.
				// All options canvases stay non-interactive during the pan; OPTIONS_MENU entry
				// later calls TransitionToOptionsScreenComplete.
				case FELOOPSTATE.MAIN_TO_OPTIONS:
					//Snap the selection marker
					SelectionManager.Instance.ResetSelectionMarker();
					mTargetCameraPosition = mOptionsPosition.position;
					mStartCameraPosition = mFrontEndCamera.transform.position;
					mTargetCameraRotation = mOptionsPosition.rotation;
					mStartCameraRotation = mFrontEndCamera.transform.rotation;
					mTransitionTimer = 0f;
					mTransitionTime = mPanToOptionsTime;
					mOptionsMenu.gameObject.SetActive(true);
					mOptionsTextUICanvasGroup.gameObject.SetActive(true);

					mFrontEndCameraShaker.StopShaking(mFrontEndCameraShaker_FadeOutTime);
					mOptionsMenu.Enter();

					mMainMenuCanvasGroup.blocksRaycasts = false;
					mOptionsBGCanvasGroup.blocksRaycasts = false;
					mOptionsBGCanvasGroup.interactable = false;
					mOptionsTextUICanvasGroup.blocksRaycasts = false;
					mOptionsTextUICanvasGroup.interactable = false;

					SoundManager.Instance.PlayClip(mMainToOptionsAudioClip, 1f, false);

					StartCoroutine(FadeMainMenu(true, mMainMenuFadeTime));

					StartCoroutine(FadeMainMenuShackLight(true, mMainMenuShackLightFadeTime));

					mEpilogueSelection.SetEpilogueState(false);
					break;

				// Shack, cabin and credits have no camera move: the main menu fades out and the
				// sub-menu's Enter is called. Nothing in Update leaves these states, so they last
				// until SetState or a Transition method changes them.
				case FELOOPSTATE.MAIN_TO_SHACK:
                    Analytics.CustomEvent("enterShack", new Dictionary<string, object>
                    {
                    { "potions", 1 },
                    { "coins", 2 },
                    { "activeWeapon", "Blah" }
                });
                    mMainMenuCanvasGroup.blocksRaycasts = false;

				//Snap the selection marker
					SelectionManager.Instance.ResetSelectionMarker();

					StartCoroutine(FadeMainMenu(true, mMainMenuFadeTime));

					mEpilogueSelection.SetEpilogueState(false);
					mShackMenu.Enter();

					break; 

                case FELOOPSTATE.MAIN_TO_CABIN:
                    Analytics.CustomEvent("enterCabin", new Dictionary<string, object>
                    {
                    { "potions", 1 },
                    { "coins", 2 },
                    { "activeWeapon", "Blah" }
                    });
                    mMainMenuCanvasGroup.blocksRaycasts = false;

				    //Snap the selection marker
					SelectionManager.Instance.ResetSelectionMarker();

					StartCoroutine(FadeMainMenu(true, mMainMenuFadeTime));

					mEpilogueSelection.SetEpilogueState(false);
					mLostItemsMenu.Enter();

					break;

				// The camera eases toward mPlayPosition while the screen fades to black over 2.5 s
				// and menu input is disabled. Update loads the gameplay scene once
				// mZoomOutToPlayTime has passed.
				case FELOOPSTATE.MAIN_TO_PLAY:
					mTargetCameraPosition = mPlayPosition.position;
					mTargetCameraRotation = mPlayPosition.rotation;
					mTransitionTime = mZoomOutToPlayTime;
					mMainMenuCanvasGroup.blocksRaycasts = false;
					mMainMenuCanvasGroup.interactable = false;
					SceneManager.Instance.SetFadeToBlack(true, 2.5f);
					SoundManager.Instance.SetMenuStartAudio(true);

					//Snap the selection marker
					SelectionManager.Instance.ResetSelectionMarker();

					StartCoroutine(FadeMainMenu(true, mMainMenuFadeTime));
					break;
				case FELOOPSTATE.MAIN_TO_CREDITS:
					mMainMenuCanvasGroup.blocksRaycasts = false;

					//Snap the selection marker
					SelectionManager.Instance.ResetSelectionMarker();

					StartCoroutine(FadeMainMenu(true, mMainMenuFadeTime));

					mEpilogueSelection.SetEpilogueState(false);

					mCreditsMenu.gameObject.SetActive(true);
					mCreditsMenu.Enter();
					break;
				// Reverse of the options pan: the buttons are rebuilt before the menu fades back
				// in, and the options canvases are made non-interactive again.
				case FELOOPSTATE.OPTIONS_TO_MAIN:
					mTargetCameraPosition = mMainPosition.position;
					mTargetCameraRotation = mMainPosition.rotation;
					mStartCameraPosition = mFrontEndCamera.transform.position;
					mStartCameraRotation = mFrontEndCamera.transform.rotation;
					mTransitionTimer = 0f;
					mTransitionTime = mPanToMainTime;
					DisplayCorrectMenuButtons();

					mMainMenuCanvasGroup.blocksRaycasts = true;
					mOptionsBGCanvasGroup.blocksRaycasts = false;
					mOptionsBGCanvasGroup.interactable = false;
					mOptionsTextUICanvasGroup.blocksRaycasts = false;
					mOptionsTextUICanvasGroup.interactable = false;
					mMainMenuContainer.SetActive(true);
					StartCoroutine(FadeMainMenu(false, mMainMenuFadeTime));

					StartCoroutine(FadeMainMenuShackLight(false, mMainMenuShackLightFadeTime));

					InterfaceTransitionManager.Instance.ShowDisplay(false, true, true, true, true, true);

					//Snap the selection marker
					SelectionManager.Instance.ResetSelectionMarker();
					SoundManager.Instance.PlayClip(mOptionsToMainAudioClip, 1f, false);
					break;

				// These return states restore main-menu raycasts and fade the menu in without
				// moving the camera; nothing in Update advances them, so they remain until another
				// SetState call.
				case FELOOPSTATE.CREDITS_TO_MAIN:
					mMainMenuContainer.SetActive(true);
					mMainMenuCanvasGroup.blocksRaycasts = true;
					StartCoroutine(FadeMainMenu(false, mMainMenuFadeTime));
					InterfaceTransitionManager.Instance.ShowDisplay(false, true, true, true, true, true);

					//Snap the selection marker
					SelectionManager.Instance.ResetSelectionMarker();
					break;

				case FELOOPSTATE.SHACK_TO_MAIN:
					mMainMenuCanvasGroup.blocksRaycasts = true;
					StartCoroutine(FadeMainMenu(false, mMainMenuFadeTime));
					InterfaceTransitionManager.Instance.ShowDisplay(false, true, true, true, true, true);

					//Snap the selection marker
					SelectionManager.Instance.ResetSelectionMarker();
					break; 

                case FELOOPSTATE.CABIN_TO_MAIN:
                    mMainMenuCanvasGroup.blocksRaycasts = true;
                    StartCoroutine(FadeMainMenu(false, mMainMenuFadeTime));
                    InterfaceTransitionManager.Instance.ShowDisplay(false, true, true, true, true, true);

                    //Snap the selection marker
                    SelectionManager.Instance.ResetSelectionMarker();
                    break;

                    // Re-enables the main-screen objects and hides the sub-menus. The idle shake
                    // restarts only if none is running, so repeated entries don't stack shakes.
                    // When nothing is selected, focus goes to the button of the screen just left
                    // (Findings from the shack or cabin, Options from options) or else to the
                    // default button.
                    case FELOOPSTATE.MAIN_MENU:
					mMainMenuContainer.SetActive(true);
					mMainScreenLightsParent.SetActive(true);

					mOptionsMenu.gameObject.SetActive(false);
					mOptionsTextUICanvasGroup.gameObject.SetActive(false);
					mCreditsMenu.gameObject.SetActive(false);

					if(!mFrontEndCameraShaker.AnyActiveInstances())
					{
						mFrontEndCameraShaker.StartShake(mFrontEndCameraShaker_DefaultMag,
														 mFrontEndCameraShaker_DefaultRoughness,
														 mFrontEndCameraShaker_FadeInTime);
					}

					if(EventSystem.current.currentSelectedGameObject == null)
					{
						if(prevState == FELOOPSTATE.SHACK_TO_MAIN)
						{
							SelectionManager.Instance.OnHover(mFindingsButton.gameObject, false);
						}
                        else if (prevState == FELOOPSTATE.CABIN_TO_MAIN)
                        {
                            SelectionManager.Instance.OnHover(mFindingsButton.gameObject, false);
                        }
                        else if(prevState == FELOOPSTATE.OPTIONS_TO_MAIN)
						{
							SelectionManager.Instance.OnHover(mOptionsButton.gameObject, false);
						}
						else
						{
							SelectionManager.Instance.OnHover(mDefaultSelectableGameObject, false);
						}
					}
					break;
				// Runs once the pan has finished; the main menu container is hidden only at this
				// point, after the camera has arrived.
				case FELOOPSTATE.OPTIONS_MENU:
					mOptionsMenu.TransitionToOptionsScreenComplete();
					mMainMenuContainer.SetActive(false);
					mCreditsMenu.gameObject.SetActive(false);
					break;
				case FELOOPSTATE.CREDITS_MENU:
					mMainMenuContainer.SetActive(false);
					mOptionsMenu.gameObject.SetActive(false);
					mOptionsTextUICanvasGroup.gameObject.SetActive(false);
					break;
			}
			mStateTimer = 0f;
		}
	}


	/// <summary>
	/// Ignored while this transition is already running or the game is starting; otherwise the
	/// request is applied on the next frame.
	/// </summary>
	public void TransitionToOptions()
	{
		if(mCurrentState != FELOOPSTATE.MAIN_TO_OPTIONS &&
			mCurrentState != FELOOPSTATE.MAIN_TO_PLAY)
		{
			mNextState = FELOOPSTATE.MAIN_TO_OPTIONS;
		}	
	}


	/// <summary>
	/// Same guard as TransitionToOptions, applied to the credits transition.
	/// </summary>
	public void TransitionToCredits()
	{
		if(mCurrentState != FELOOPSTATE.MAIN_TO_CREDITS &&
			 mCurrentState != FELOOPSTATE.MAIN_TO_PLAY)
		{
			mNextState = FELOOPSTATE.MAIN_TO_CREDITS;
		}
	}

    /// <summary>
    /// Routes to the cabin in the prequel series and to the shack in every other series.
    /// </summary>
    public void FindingsWasClicked()
    {
        if(SceneManager.Instance.SelectedLevelSeries == SceneManager.LevelSeries.PREQUEL)
        {
            TransitionToCabin();
        }
        else
        {
            TransitionToShack();
        }
        
    }


    public void TransitionToShack()
	{
		if(mCurrentState != FELOOPSTATE.MAIN_TO_SHACK &&
			mCurrentState != FELOOPSTATE.MAIN_TO_PLAY)
		{
			mNextState = FELOOPSTATE.MAIN_TO_SHACK;
		}	
	}

    public void TransitionToCabin()
    {
        if (mCurrentState != FELOOPSTATE.MAIN_TO_CABIN &&
            mCurrentState != FELOOPSTATE.MAIN_TO_PLAY)
        {
            mNextState = FELOOPSTATE.MAIN_TO_CABIN;
        }
    }


    /// <summary>
    /// Has an effect only from the resting options or credits screen; in any other state the
    /// request is left as it was. Leaving options also clears InterfaceTransitionManager's back and
    /// select callbacks.
    /// </summary>
    public void TransitionToMain()
	{
		if(mCurrentState == FELOOPSTATE.OPTIONS_MENU)
		{	
			mOptionsBGCanvasGroup.blocksRaycasts = false;
			mOptionsBGCanvasGroup.interactable = false;
			mOptionsTextUICanvasGroup.blocksRaycasts = false;
			mOptionsTextUICanvasGroup.interactable = false;
			SelectionManager.Instance.ResetSelectionMarker();
			InterfaceTransitionManager.Instance.m_BackButtonCallback = null;
			InterfaceTransitionManager.Instance.m_SelectButtonCallback = null;
			mNextState = FELOOPSTATE.OPTIONS_TO_MAIN;
		}
		else if(mCurrentState == FELOOPSTATE.CREDITS_MENU)
		{
			mNextState = FELOOPSTATE.CREDITS_TO_MAIN;
		}
	}
	/// <summary>
	/// Opens a confirmation screen whose accept callback is QuitGame; the second callback is null.
	/// </summary>
	public void QuitPressed()
	{
		InterfaceTransitionManager itmInstance = InterfaceTransitionManager.Instance;
		itmInstance.InitializeSettingsForNormalBG();
		itmInstance.SetConfirmMessageTerm(InterfaceTransitionManager.ConfirmMessageTerm.QUIT_GAME);
		itmInstance.SetSelectButtonTerm(InterfaceTransitionManager.SelectTerm.SELECT);

		itmInstance.BeginConfirmationScreen(new InterfaceTransitionManager.TransitionCallback(QuitGame), null);
	}

	/// <summary>
	/// Terminates the current process through System.Diagnostics.
	/// </summary>
	public void QuitGame()
	{
        System.Diagnostics.Process.GetCurrentProcess().Kill();
	}

	/// <summary>
	/// With existing save data, a delete-profile confirmation is shown and ConfirmNewGame deletes
	/// the data before starting; without save data, play starts at once. The idle shake stops in
	/// both cases.
	/// </summary>
	public void NewGamePressed()
	{
		mFrontEndCameraShaker.StopShaking(mFrontEndCameraShaker_FadeOutTime);
		if(SaveGameController.Instance.IsThereAnyGameSaveData())
		{
			InterfaceTransitionManager itmInstance = InterfaceTransitionManager.Instance;
			itmInstance.InitializeSettingsForNormalBG();
			itmInstance.SetConfirmMessageTerm(InterfaceTransitionManager.ConfirmMessageTerm.DELETE_PROFILE);
			itmInstance.SetSelectButtonTerm(InterfaceTransitionManager.SelectTerm.SELECT);

			itmInstance.BeginConfirmationScreen(new InterfaceTransitionManager.TransitionCallback(ConfirmNewGame), null);
		}
		else
		{
			TransitionToPlay();
		}
	}

	/// <summary>
	/// Deletion happens before the transition request, so the data is already gone when the
	/// gameplay scene is later loaded.
	/// </summary>
	public void ConfirmNewGame()
	{
		SaveGameController.Instance.DeleteGameSaveData();
		TransitionToPlay();
	}

	public void ContinueGamePressed()
	{
		TransitionToPlay();
	}

	/// <summary>
	/// Blocked during the options pan and while a start is already under way.
	/// </summary>
	public void TransitionToPlay()
	{
		if(mCurrentState != FELOOPSTATE.MAIN_TO_OPTIONS &&
			 mCurrentState != FELOOPSTATE.MAIN_TO_PLAY)
		{
			mNextState = FELOOPSTATE.MAIN_TO_PLAY;
		}
	}

	void ClearCurrentSelection()
	{
		EventSystem.current.SetSelectedGameObject(null);
	}

	/// <summary>
	/// Waits 5 seconds of frame time, then sets the sky's ambient update interval to 1. Update sets
	/// the interval to 0 just before starting this coroutine.
	/// </summary>
	IEnumerator InitializeTimeOfDay()
	{
		float timer = 0f;
		while(timer < 5f)
		{
			timer += Time.deltaTime;
			yield return null;
		}

        mTOD_Sky.Ambient.UpdateInterval = 1f;
		yield break;
	}

	/// <summary>
	/// Order matters here: the timers and color correction advance and the cursor follows the input
	/// mode, then UpdateState applies any request before the per-state switch. As a result, a
	/// state's per-frame code first runs on the frame it is entered, with mStateTimer at 0.
	/// </summary>
	void Update()
	{
		// Pins the sky clock to hour 0 on every frame.
		mTOD_Sky.Cycle.Hour = 0;

		mStateTimer += Time.deltaTime;

		if(!mTOD_WasInitialized)
		{
			mTOD_Sky.Ambient.UpdateInterval = 0;
			StartCoroutine(InitializeTimeOfDay());
			mTOD_WasInitialized = true;
		}

		UpdateLerpColorCorrection();

		if(KeyCodeInputManager.Instance.GamepadMode)
		{
			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Locked;
		}
		else
		{
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}

		UpdateState();


		switch(mCurrentState)
        {
			case FELOOPSTATE.WAIT:
				if(mStateTimer > mStartWaitTime)
				{
					mNextState = FELOOPSTATE.START_TO_MAIN;
				}
				break;
			case FELOOPSTATE.START_TO_MAIN:
				// Using Time.deltaTime as the lerp factor moves the camera a fixed fraction of the
				// remaining distance each frame, about 1.7% at 60 fps. It eases in without exactly
				// reaching the target, and the state ends on mTransitionTime regardless.
				mFrontEndCamera.transform.position = Vector3.Lerp(mFrontEndCamera.transform.position, mTargetCameraPosition, Time.deltaTime);
				mFrontEndCamera.transform.rotation = Quaternion.Lerp(mFrontEndCamera.transform.rotation, mTargetCameraRotation, Time.deltaTime);
				
				if(mStateTimer > mTransitionTime){
					mNextState = FELOOPSTATE.MAIN_MENU;
				}
				// The intro overlay fades linearly over the first second of the zoom-out: at an
				// mStateTimer of 0.25 its alpha is 0.75.
				mBrivirixPresentsCanvasGroup.alpha = 1f - mStateTimer;
				break;

			case FELOOPSTATE.MAIN_TO_OPTIONS:
			case FELOOPSTATE.OPTIONS_TO_MAIN:
				// The clamp keeps the ratio at or below 1, so the camera stops exactly on the
				// target. With the default 5 s, the ratio after 1.25 s is 0.25 and SmoothStep
				// turns it into 0.15625.
				mTransitionTimer = Mathf.Min(mTransitionTimer + Time.deltaTime, mTransitionTime);
				float lerp =  Mathf.SmoothStep(0f, 1f, mTransitionTimer / mTransitionTime);
		
				// Vector3.Slerp treats positions as vectors from the world origin, rotating their
				// direction and interpolating their length, so the path arcs around the origin.
				mFrontEndCamera.transform.position = Vector3.Slerp(mStartCameraPosition, mTargetCameraPosition, lerp);
				mFrontEndCamera.transform.rotation = Quaternion.Slerp(mStartCameraRotation, mTargetCameraRotation, lerp);

				if(mCurrentState == FELOOPSTATE.MAIN_TO_OPTIONS)
				{
					// Bloom and vignette use the same eased factor, so they reach their target
					// values together with the camera.
					mFrontEndBloom.intensity = Mathf.SmoothStep(mFrontEndBloomMainIntensity, mFrontEndBloomOptionsIntensity, lerp);
					mFrontEndVignette.intensity = Mathf.SmoothStep(mFrontEndVignetteMainIntensity, mFrontEndVignetteOptionsIntensity, lerp);
				}
				else if(mCurrentState == FELOOPSTATE.OPTIONS_TO_MAIN)
				{
					mFrontEndBloom.intensity = Mathf.SmoothStep(mFrontEndBloomOptionsIntensity, mFrontEndBloomMainIntensity, lerp);
					mFrontEndVignette.intensity = Mathf.SmoothStep(mFrontEndVignetteOptionsIntensity, mFrontEndVignetteMainIntensity, lerp);
				}
				// The exit test uses mStateTimer, which was zeroed together with mTransitionTimer
				// on entry.
				if(mStateTimer > mTransitionTime){

					if(mCurrentState == FELOOPSTATE.OPTIONS_TO_MAIN)
					{
						if(EventSystem.current.currentSelectedGameObject == null)
						{
							SelectionManager.Instance.OnHover(mOptionsButton.gameObject);
						}
						mNextState = FELOOPSTATE.MAIN_MENU; 
					}
					else if(mCurrentState == FELOOPSTATE.MAIN_TO_OPTIONS)
					{
						mNextState = FELOOPSTATE.OPTIONS_MENU; 
					}
				}
				break;


			case FELOOPSTATE.MAIN_TO_PLAY:
				// Uses the same per-frame easing as the opening zoom-out.
				mFrontEndCamera.transform.position = Vector3.Slerp(mFrontEndCamera.transform.position, mTargetCameraPosition, Time.deltaTime);
				mFrontEndCamera.transform.rotation = Quaternion.Slerp(mFrontEndCamera.transform.rotation, mTargetCameraRotation, Time.deltaTime);

				// The music fades begin 1.5 s before the transition ends, at 3.5 s with the
				// default 5 s, and FadeAudio is called on every frame from then on.
				if(mStateTimer > mTransitionTime - 1.5f)
				{
					SoundManager.Instance.FadeAudio(SoundManager.Instance.m_MenuMusicPart1);
					SoundManager.Instance.FadeAudio(SoundManager.Instance.m_MenuMusicPart2Loop);
				}

				// The normal series loads the gameplay scene and the prequel series loads the
				// prequel gameplay scene; mCutsceneLoaded keeps this from repeating on later
				// frames.
				if(mStateTimer > mTransitionTime && !mCutsceneLoaded)
				{
					mCutsceneLoaded = true;
					if(SceneManager.Instance.SelectedLevelSeries == SceneManager.LevelSeries.NORMAL)
					{
						SceneManager.Instance.LoadScene(SceneManager.LoadingScene.GAMEPLAY, -1, true);
					}
					else if(SceneManager.Instance.SelectedLevelSeries == SceneManager.LevelSeries.PREQUEL)
					{
						SceneManager.Instance.LoadScene(SceneManager.LoadingScene.GAMEPLAY_PREQUEL, -1, true);
					}
				}
				break;


			case FELOOPSTATE.MAIN_MENU:
				// The options menu's m_InTransition flag is cleared on every frame while on the
				// main screen.
				mOptionsMenu.m_InTransition = false;
				break;
			default:
				break;

		}
	}

	/// <summary>
	/// Wires controller navigation between the two given buttons and the level arrows. Term 0, the
	/// prequel, is locked in the arrow input until the prequel is unlocked. Above the lowest
	/// available term, the row links through the left arrow; at the lowest term it links through
	/// the right arrow, or directly between Continue and Findings when only level 0 is unlocked.
	/// Both arrows always lead up and down to the given buttons.
	/// </summary>
	void UpdateLevelSelectionArrowNavigation(Selectable upSelection, Selectable downSelection)
	{
		int levelUnlocked = SaveGameController.Instance.GetLevelUnlocked();
		bool unlockedPrequelLevel = SaveGameController.Instance.IsThePrequelLevelUnlocked();
		m_CurrentLevelArrowInput.SetTermLock(0, !unlockedPrequelLevel);

		if(!m_CurrentLevelArrowInput.IsLowestAvailableTerm(m_CurrentLevelArrowInput.m_CurrentTerm))
		{
			Navigation upNav = upSelection.navigation;
			upNav.selectOnDown = mLeftLevelSelectArrow;
			upSelection.navigation = upNav;
			Navigation downNav = downSelection.navigation;
			downNav.selectOnUp = mLeftLevelSelectArrow;
			downSelection.navigation = downNav;
		}
		else
		{
			if(levelUnlocked == 0)
			{
				Navigation upNav = upSelection.navigation;
				Navigation downNav = downSelection.navigation;
				upNav.selectOnDown = mFindingsButton;
				upSelection.navigation = upNav;
				downNav.selectOnUp = mContinueButton;
				downSelection.navigation = downNav;
			}
			else
			{
				Navigation upNav = upSelection.navigation;
				upNav.selectOnDown = mRightLevelSelectArrow;
				upSelection.navigation = upNav;
				Navigation downNav = downSelection.navigation;
				downNav.selectOnUp = mRightLevelSelectArrow;
				downSelection.navigation = downNav;
			}
		}

		//Arrows always go up and down
		Selectable leftArrow = mLeftLevelSelectArrow.GetComponent<Selectable>();
		Navigation leftNav = leftArrow.navigation;
		leftNav.selectOnUp = upSelection;
		leftNav.selectOnDown = downSelection;
		leftArrow.navigation = leftNav;
		Selectable rightArrow = mRightLevelSelectArrow.GetComponent<Selectable>();
		Navigation rightNav = rightArrow.navigation;
		rightNav.selectOnUp = upSelection;
		rightNav.selectOnDown = downSelection;
		rightArrow.navigation = rightNav;
	}

	/// <summary>
	/// Rebuilds the main menu from save data in three passes: the new-content message (locked
	/// checklist, unlocked notice, or nothing); the New Game or Continue layout with its navigation
	/// and default button; and the level selector's range and current term. It ends by calling
	/// ChangeCurrentLevel, which refreshes the series, night, building and previews.
	/// </summary>
	public void DisplayCorrectMenuButtons()
	{
		bool newContentMessageWasDisplayed = false;
		if(!SaveGameController.Instance.IsThePrequelLevelUnlocked())
		{
			mNewContentLockedMessageCanvasGroup.gameObject.SetActive(true);
			mNewContentUnLockedMessageCanvasGroup.gameObject.SetActive(false);


			// While the prequel is locked, each prerequisite lost item shows its found or
			// not-found icon and a backing color. Child index i in each ParentArray must match
			// LOSTITEMTYPE value i.
			for(int i = 0; i < (int)LostItem.LOSTITEMTYPE.PREREQ_LOSTITEMS_COUNT; ++i)
			{
				m_LostItemMessageBackings.m_ChildObjects[i].gameObject.SetActive(true);

				bool lostItemFound = SaveGameController.Instance.GetLostItem((LostItem.LOSTITEMTYPE)i);
				if(lostItemFound)
				{
					m_LostItemMessageNotFounds.m_ChildObjects[i].gameObject.SetActive(false);
					m_LostItemMessageFounds.m_ChildObjects[i].gameObject.SetActive(true);
					m_LostItemMessageBackings.m_ChildObjects[i].GetComponent<Image>().color = LostItemsManager.Instance.m_BackingsUnLockedColor;
				}
				else
				{
					m_LostItemMessageNotFounds.m_ChildObjects[i].gameObject.SetActive(true);
					m_LostItemMessageFounds.m_ChildObjects[i].gameObject.SetActive(false);
					m_LostItemMessageBackings.m_ChildObjects[i].GetComponent<Image>().color = LostItemsManager.Instance.m_BackingsLockedColor;
				}
			}
		}
		else if(!SaveGameController.Instance.GetBool("New_Content_Message_Finished", false))
		{
			mNewContentLockedMessageCanvasGroup.gameObject.SetActive(false);
			mNewContentUnLockedMessageCanvasGroup.gameObject.SetActive(true);
			newContentMessageWasDisplayed = true;
		}
		else
		{
			mNewContentLockedMessageCanvasGroup.gameObject.SetActive(false);
			mNewContentUnLockedMessageCanvasGroup.gameObject.SetActive(false);
		}

		// With save data, New Game is hidden and the Continue group takes its position, followed
		// by the Findings group at its Continue spot.
		if(SaveGameController.Instance.IsThereAnyGameSaveData())
		{
			mNewGameButton.gameObject.SetActive(false);
			mContinueAndLevelSelectObject.transform.position = mNewGameButtonPos;
			mContinueAndLevelSelectObject.SetActive(true);
			DisplayCollectiblesAndLostItemsPreview(true);

			mFindingsAndBelow_Transform.transform.position = mFindingsAndBelow_ContinuePos;

			Navigation newGameNav = mNewGameButton.GetComponent<Selectable>().navigation;

			Navigation continueNav = mContinueButton.GetComponent<Selectable>().navigation;
			if(!newContentMessageWasDisplayed)
			{
				// Continue inherits New Game's upward link, so the path above the first button
				// stays the same when the button is replaced.
				continueNav.selectOnUp = newGameNav.selectOnUp;
			}
			else
			{
				continueNav.selectOnUp = mNewContentUnlockedMessageButtonSelectable;
			}
			mContinueButton.GetComponent<Selectable>().navigation = continueNav;

			UpdateLevelSelectionArrowNavigation(mContinueButton, mFindingsButton);

			Navigation exitNav = mExitButton.GetComponent<Selectable>().navigation;	
			if(!newContentMessageWasDisplayed)
			{
				exitNav.selectOnDown = mContinueButton;
			}
			else
			{
				exitNav.selectOnDown = mNewContentUnlockedMessageButtonSelectable;
			}
			mExitButton.GetComponent<Selectable>().navigation = exitNav;

			// Continue becomes the button MAIN_MENU entry hovers by default; without save data New
			// Game takes that role below.
			mDefaultSelectableGameObject = mContinueButton.gameObject;
		}
		else
		{
			mNewGameButton.gameObject.SetActive(true);
			mContinueAndLevelSelectObject.SetActive(false);
			DisplayCollectiblesAndLostItemsPreview(false);

			mFindingsAndBelow_Transform.transform.position = mContinueAndLevelSelectStartPos;

			Navigation newGameNav = mNewGameButton.GetComponent<Selectable>().navigation;
			newGameNav.selectOnDown = mFindingsButton;
			mNewGameButton.GetComponent<Selectable>().navigation = newGameNav;
			
			Navigation findingsNav = mFindingsButton.GetComponent<Selectable>().navigation;
			findingsNav.selectOnUp = mNewGameButton;
			mFindingsButton.GetComponent<Selectable>().navigation = findingsNav;

			Navigation exitNav = mExitButton.GetComponent<Selectable>().navigation;		
			exitNav.selectOnDown = mStartButton;
			mExitButton.GetComponent<Selectable>().navigation = exitNav;

			mDefaultSelectableGameObject = mNewGameButton.gameObject;
		}

		//Level selection
		int showTerm = SaveGameController.Instance.GetLevelUnlocked();
		int currentTerm = 0;
		// The arrow input offers showTerm + 2 terms: the prequel term plus normal nights 0 through
		// showTerm. With level 2 unlocked, that is 4 terms, numbered 0 to 3.
		m_CurrentLevelArrowInput.SetMaxAvailableTerms(showTerm + 2); 

		SceneManager sceneManager = SceneManager.Instance;
		// A selected level within the unlocked range maps to term level + 1, except night 0, which
		// maps to 1 for the normal series and 0 for the prequel. Any other value, such as -1,
		// picks the highest unlocked night: with showTerm 2 the term is 3, which
		// ChangeCurrentLevel turns back into night 2.
		if(sceneManager.SelectedLevel >= 0 && sceneManager.SelectedLevel <= showTerm)
		{
			currentTerm = sceneManager.SelectedLevel + 1;

			if(sceneManager.SelectedLevel == 0)
			{
				if(sceneManager.SelectedLevelSeries == SceneManager.LevelSeries.NORMAL)
				{
					currentTerm = 1;
				}
				else if(sceneManager.SelectedLevelSeries == SceneManager.LevelSeries.PREQUEL)
				{
					currentTerm = 0;
				}
			}
		}
		else
		{
			currentTerm = showTerm + 1;
		}

		m_CurrentLevelArrowInput.SetCurrentTerm(currentTerm);
		ChangeCurrentLevel(currentTerm);
	}

	/// <summary>
	/// Eases the main-menu canvas alpha over the duration with SmoothStep, then snaps it to exactly
	/// 0 or 1 and deactivates the canvas after a fade-out. A near-zero duration returns at once and
	/// changes nothing. For example, a duration of 0.75 and a timer of 0.375 give an alpha of 0.5
	/// in either direction.
	/// </summary>
	public IEnumerator FadeMainMenu(bool fadeOut, float duration)
	{
		if(Mathf.Abs(duration) < float.Epsilon){
			yield break;
		}

		mMainMenuCanvasGroup.gameObject.SetActive(true);
        float timer = 0f;
        while (timer < duration)
        {
			if(fadeOut)
			{
				mMainMenuCanvasGroup.alpha = 1f - Mathf.SmoothStep(0f, 1f, timer / duration);
			}
			else
			{
				mMainMenuCanvasGroup.alpha = Mathf.SmoothStep(0f, 1f, timer / duration);
			}

            timer += Time.deltaTime;
            yield return null;
        }

		if(fadeOut)
		{
			mMainMenuCanvasGroup.alpha = 0f;
			mMainMenuCanvasGroup.gameObject.SetActive(false);
		}
		else
		{
			mMainMenuCanvasGroup.alpha = 1;
			mMainMenuCanvasGroup.gameObject.SetActive(true);
		}


		yield break;
	}

	/// <summary>
	/// Same curve and end snapping as FadeMainMenu, applied to any canvas group;
	/// NewContentMessageFadeOutCoroutine uses it to dismiss the unlocked message.
	/// </summary>
	public IEnumerator FadeCanvasGroup(bool fadeOut, float duration, CanvasGroup cg)
	{
		if(Mathf.Abs(duration) < float.Epsilon){
			yield break;
		}

		cg.gameObject.SetActive(true);
		float timer = 0f;
		while (timer < duration)
		{
			if(fadeOut)
			{
				cg.alpha = 1f - Mathf.SmoothStep(0f, 1f, timer / duration);
			}
			else
			{
				cg.alpha = Mathf.SmoothStep(0f, 1f, timer / duration);
			}

			timer += Time.deltaTime;
			yield return null;
		}

		if(fadeOut)
		{
			cg.alpha = 0f;
			cg.gameObject.SetActive(false);
		}
		else
		{
			cg.alpha = 1;
			cg.gameObject.SetActive(true);
		}


		yield break;
	}

	/// <summary>
	/// Scales the light from the intensity captured in Awake, so fading back in restores that value
	/// rather than whatever intensity was left by an interrupted fade.
	/// </summary>
	public IEnumerator FadeMainMenuShackLight(bool fadeOut, float duration)
	{
		if(Mathf.Abs(duration) < float.Epsilon){
			yield break;
		}

		mMainScreenShackLight.gameObject.SetActive(true);
		float timer = 0f;
		while(timer < duration)
		{
			if(fadeOut)
			{
				mMainScreenShackLight.intensity = mMainScreenShackLight_DefaultIntensity * (1f - Mathf.SmoothStep(0f, 1f, timer / duration));
			}
			else
			{
				mMainScreenShackLight.intensity = mMainScreenShackLight_DefaultIntensity * Mathf.SmoothStep(0f, 1f, timer / duration);
			}

			timer += Time.deltaTime;
			yield return null;
		}

		if(fadeOut)
		{
			mMainScreenShackLight.intensity = 0f;
			mMainScreenShackLight.gameObject.SetActive(false);
		}
		else
		{
			mMainScreenShackLight.intensity = mMainScreenShackLight_DefaultIntensity;
			mMainScreenShackLight.gameObject.SetActive(true);
		}


		yield break;
	}

	/// <summary>
	/// Returns the first found or not-found preview whose EnumComponent marks it as a collectible
	/// of the given type, or null when none matches. Every child needs an EnumComponent.
	/// </summary>
	public GameObject GetCollectiblePreview(Collectible.COLLECTIBLETYPE type, bool returnUnlocked = true)
	{
		if(returnUnlocked)
		{
			foreach(GameObject collectible in m_CollectiblePreviewFounds.m_ChildObjects)
			{
				EnumComponent enumComp = collectible.GetComponent<EnumComponent>();
				if(enumComp.m_Type == EnumComponent.EnumType.COLLECTIBLE &&
					enumComp.m_CollectibleType == type)
				{
					return collectible;
				}
			}
		}
		else
		{
			foreach(GameObject collectible in m_CollectiblePreviewNotFounds.m_ChildObjects)
			{
				EnumComponent enumComp = collectible.GetComponent<EnumComponent>();
				if(enumComp.m_Type == EnumComponent.EnumType.COLLECTIBLE &&
					enumComp.m_CollectibleType == type)
				{
					return collectible;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Same search as GetCollectiblePreview, over the lost-item preview arrays and matching
	/// LOSTITEM entries.
	/// </summary>
	public GameObject GetLostItemPreview(LostItem.LOSTITEMTYPE type, bool returnUnlocked = true)
	{
		if(returnUnlocked)
		{
			foreach(GameObject collectible in m_LostItemPreviewFounds.m_ChildObjects)
			{
				EnumComponent enumComp = collectible.GetComponent<EnumComponent>();
				if(enumComp.m_Type == EnumComponent.EnumType.LOSTITEM &&
					enumComp.m_LostItemType == type)
				{
					return collectible;
				}
			}
		}
		else
		{
			foreach(GameObject collectible in m_LostItemPreviewNotFounds.m_ChildObjects)
			{
				EnumComponent enumComp = collectible.GetComponent<EnumComponent>();
				if(enumComp.m_Type == EnumComponent.EnumType.LOSTITEM &&
					enumComp.m_LostItemType == type)
				{
					return collectible;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Deactivates every preview icon first. For a normal night from 0 to 4, it then shows one icon
	/// per collectible slot and one for the lost-item slot, choosing the found or not-found version
	/// from save data and tinting the backings. An unselected level (-1) counts as night 0. The
	/// prequel, night 5 and a false bShow all hide both containers.
	/// </summary>
	public void DisplayCollectiblesAndLostItemsPreview(bool bShow)
	{
		int night;
		if(SceneManager.Instance.SelectedLevel != -1)
		{
			night = SceneManager.Instance.SelectedLevel;
		}
		else
		{
			night = 0;
		}

		bool isNormalNight = false;
		if(night >= 0 && night < 5 && SceneManager.Instance.SelectedLevelSeries != SceneManager.LevelSeries.PREQUEL)
		{
			isNormalNight = true;
		}

		//Disable all of them first
		foreach(GameObject col in m_CollectiblePreviewFounds.m_ChildObjects)
		{
			col.SetActive(false);
		}

		foreach(GameObject col in m_CollectiblePreviewNotFounds.m_ChildObjects)
		{
			col.SetActive(false);
		}

		foreach(GameObject li in m_LostItemPreviewFounds.m_ChildObjects)
		{
			li.SetActive(false);
		}

		foreach(GameObject li in m_LostItemPreviewNotFounds.m_ChildObjects)
		{
			li.SetActive(false);
		}

		if(bShow && isNormalNight)
		{
			m_CollectiblesPreviewContainer.SetActive(true);

			//Setting collectibles
			if(CollectiblesManager.Instance.m_LevelData[night].m_Collectibles[0] != Collectible.COLLECTIBLETYPE.INVALID)
			{
				// Each of the three slots is skipped when the level data holds INVALID, which
				// leaves its icons off and its backing color as it was.
				Collectible.COLLECTIBLETYPE collType = CollectiblesManager.Instance.m_LevelData[night].m_Collectibles[0];
				bool gotten = SaveGameController.Instance.GetCollection(collType);
				GameObject collObject = GetCollectiblePreview(collType, gotten);
				collObject.SetActive(true);

				if(gotten)
				{
					m_CollectiblePreviewBackings.m_ChildObjects[0].GetComponent<Image>().color = CollectiblesManager.Instance.m_BackingsUnLockedColor; 
				}
				else
				{
					m_CollectiblePreviewBackings.m_ChildObjects[0].GetComponent<Image>().color = CollectiblesManager.Instance.m_BackingsLockedColor; 
				}
			}

			if(CollectiblesManager.Instance.m_LevelData[night].m_Collectibles[1] != Collectible.COLLECTIBLETYPE.INVALID)
			{
				Collectible.COLLECTIBLETYPE collType = CollectiblesManager.Instance.m_LevelData[night].m_Collectibles[1];
				bool gotten = SaveGameController.Instance.GetCollection(collType);
				GameObject collObject = GetCollectiblePreview(collType, gotten);
				collObject.SetActive(true);

				if(gotten)
				{
					m_CollectiblePreviewBackings.m_ChildObjects[1].GetComponent<Image>().color = CollectiblesManager.Instance.m_BackingsUnLockedColor; 
				}
				else
				{
					m_CollectiblePreviewBackings.m_ChildObjects[1].GetComponent<Image>().color = CollectiblesManager.Instance.m_BackingsLockedColor; 
				}
			}

			if(CollectiblesManager.Instance.m_LevelData[night].m_Collectibles[2] != Collectible.COLLECTIBLETYPE.INVALID)
			{
				Collectible.COLLECTIBLETYPE collType = CollectiblesManager.Instance.m_LevelData[night].m_Collectibles[2];
				bool gotten = SaveGameController.Instance.GetCollection(collType);
				GameObject collObject = GetCollectiblePreview(collType, gotten);
				collObject.SetActive(true);

				if(gotten)
				{
					m_CollectiblePreviewBackings.m_ChildObjects[2].GetComponent<Image>().color = CollectiblesManager.Instance.m_BackingsUnLockedColor; 
				}
				else
				{
					m_CollectiblePreviewBackings.m_ChildObjects[2].GetComponent<Image>().color = CollectiblesManager.Instance.m_BackingsLockedColor; 
				}
			}

			m_LostItemPreviewContainer.SetActive(true);

			//Setting lost items
			if(LostItemsManager.Instance.m_NormalLevelData[night].m_LostItem != LostItem.LOSTITEMTYPE.INVALID)
			{
				// The lost-item backing is shown only when the night has a lost item and is hidden
				// otherwise.
				m_LostItemPreviewBacking.SetActive(true);

				LostItem.LOSTITEMTYPE collType = LostItemsManager.Instance.m_NormalLevelData[night].m_LostItem;
				bool gotten = SaveGameController.Instance.GetLostItem(collType);
				GameObject collObject = GetLostItemPreview(collType, gotten);
				collObject.SetActive(true);

				if(gotten)
				{
					m_LostItemPreviewBacking.GetComponent<Image>().color = LostItemsManager.Instance.m_BackingsUnLockedColor; 
				}
				else
				{
					m_LostItemPreviewBacking.GetComponent<Image>().color = LostItemsManager.Instance.m_BackingsLockedColor; 
				}
			}
			else
			{
				m_LostItemPreviewBacking.SetActive(false);
			}
		}
		else
		{
			m_CollectiblesPreviewContainer.SetActive(false);
			m_LostItemPreviewContainer.SetActive(false);
		}
	}



	/// <summary>
	/// Offers deletion only when save data exists; the accept callback is the save controller's
	/// delete method itself.
	/// </summary>
	public void DeleteProfilePressed()
	{
		if(SaveGameController.Instance.IsThereAnyGameSaveData())
		{
			InterfaceTransitionManager itmInstance = InterfaceTransitionManager.Instance;
			itmInstance.InitializeSettingsForNormalBG();

			itmInstance.SetConfirmMessageTerm(InterfaceTransitionManager.ConfirmMessageTerm.DELETE_PROFILE);

			itmInstance.BeginConfirmationScreen(new InterfaceTransitionManager.TransitionCallback(SaveGameController.Instance.DeleteGameSaveData), null);
		}
	}

	/// <summary>
	/// Converts an arrow-input term into a series and night: term 1 is normal night 0, term 0 is
	/// prequel night 0, and term n is normal night n-1, so term 3 gives night 2. Changing series
	/// swaps the buildings with a glitch after mBuildingSwapStartTime; staying in the same series
	/// swaps instantly with no glitch. It then updates SceneManager, the previews, the Findings
	/// position, controller focus and the epilogue state, and may open the prologue warning.
	/// </summary>
	public void ChangeCurrentLevel(int night)
	{
		if(night == 1)
		{
            if (SceneManager.Instance.SelectedLevelSeries != SceneManager.LevelSeries.NORMAL)
            {
                // The series comparison must happen before SelectedLevelSeries is reassigned
                // below.
                StartCoroutine(SwapBuilding(true, mBuildingSwapStartTime, true));
            }
            else
            {
                StartCoroutine(SwapBuilding(true, 0, false));
            }
            SceneManager.Instance.SelectedLevelSeries = SceneManager.LevelSeries.NORMAL;
			BeginLerpColorCorrection(true);
			night = 0;
		}
        else if(night == 0)
        {
            if (SceneManager.Instance.SelectedLevelSeries != SceneManager.LevelSeries.PREQUEL)
            {
                StartCoroutine(SwapBuilding(false, mBuildingSwapStartTime, true));
            }
            else
            {
                StartCoroutine(SwapBuilding(false, 0, false));
            }
            SceneManager.Instance.SelectedLevelSeries = SceneManager.LevelSeries.PREQUEL;
			BeginLerpColorCorrection(false);
		}
		else
		{
			night--;
		}

		SceneManager.Instance.SelectedLevel = night;
		
		DisplayCollectiblesAndLostItemsPreview(true);


		bool saveDataAvil = SaveGameController.Instance.IsThereAnyGameSaveData();
		// Night 5 and the prequel use the epilogue layout; otherwise the Continue layout applies
		// only with save data, and without it the position is left unchanged.
		if(night == 5 || SceneManager.Instance.SelectedLevelSeries == SceneManager.LevelSeries.PREQUEL)
		{
			mFindingsAndBelow_Transform.transform.position = mFindingsAndBelow_EpiloguePos;
		}
		else
		{
			if(saveDataAvil)
			{
				mFindingsAndBelow_Transform.transform.position = mFindingsAndBelow_ContinuePos;
			}
		}


		//Logic to show the warning selection and to default to level one given that condition
		bool levelIsNowPrequel = (night == 0 &&
								  SceneManager.Instance.SelectedLevelSeries == SceneManager.LevelSeries.PREQUEL &&
								  !SaveGameController.Instance.GetPrologueWarningWasShown());

		//Update the rarely used nav buttons
		if(saveDataAvil)
		{
			UpdateLevelSelectionArrowNavigation(mContinueButton, mFindingsButton);


			// With controller input, focus stays on a usable level arrow: the right arrow if it
			// already has focus, else the left arrow, else the right. It is not moved while the
			// prologue warning is about to open.
			if(KeyCodeInputManager.Instance.IsControllerInput())
			{
					
				bool eventSystemIsActiveAndOnArrowRight = EventSystem.current.currentSelectedGameObject == mRightLevelSelectArrow.gameObject;
				if(eventSystemIsActiveAndOnArrowRight && mRightLevelSelectArrow.IsActive())
				{
					if(EventSystem.current.currentSelectedGameObject != mRightLevelSelectArrow.gameObject && !levelIsNowPrequel)
					{
						EventSystem.current.SetSelectedGameObject(mRightLevelSelectArrow.gameObject);
					}
				}
				else if(mLeftLevelSelectArrow.IsActive())
				{
					if(EventSystem.current.currentSelectedGameObject != mLeftLevelSelectArrow.gameObject && !levelIsNowPrequel)
					{
						EventSystem.current.SetSelectedGameObject(mLeftLevelSelectArrow.gameObject);
					}
				}
				else
				{
					if(EventSystem.current.currentSelectedGameObject != mRightLevelSelectArrow.gameObject && !levelIsNowPrequel)
					{
						EventSystem.current.SetSelectedGameObject(mRightLevelSelectArrow.gameObject);
					}
				}
			}
		}

		bool isEpilogue = (night == 5);
		mEpilogueSelection.SetEpilogueState(isEpilogue);

		// Choosing the prequel before the warning was accepted opens a confirmation. Accepting
		// runs AcceptPrequelWarning; declining runs SelectLevelOne, which returns to normal night
		// 0.
		if(levelIsNowPrequel)
		{
			InterfaceTransitionManager itmInstance = InterfaceTransitionManager.Instance;
			ClearCurrentSelection();
			itmInstance.InitializeSettingsForNormalBG();
			itmInstance.SetConfirmMessageTerm(InterfaceTransitionManager.ConfirmMessageTerm.PROLOGUE_WARNING);
			itmInstance.SetSelectButtonTerm(InterfaceTransitionManager.SelectTerm.SELECT);
			itmInstance.BeginConfirmationScreen(new InterfaceTransitionManager.TransitionCallback(AcceptPrequelWarning), new InterfaceTransitionManager.TransitionCallback(SelectLevelOne));
		}
	}

	/// <summary>
	/// Starting from rest puts the timer at the end matching the current direction (mCCLerpTime if
	/// on, 0 if off), so the fade begins at the present intensity. Starting mid-fade keeps the
	/// timer, so a reversal continues from where it was. For example, with mCCLerpTime 1, turning
	/// off from rest sets the timer to 1 and the intensity eases to 0 over one second.
	/// </summary>
	void BeginLerpColorCorrection(bool on)
	{
		if(!mCCISLerping)
		{
			mCCLerpTimer = mCCIsOn ? mCCLerpTime : 0f; 
		}

		mCCIsOn = on;
		mCCISLerping = true;
	}

	/// <summary>
	/// Moves the timer toward mCCLerpTime or 0 and sets the intensity to SmoothStep of the ratio.
	/// SmoothStep clamps its input, so an overshoot on the last frame still yields exactly 1 or 0.
	/// </summary>
	void UpdateLerpColorCorrection()
	{
		if(mCCISLerping)
		{
			if(mCCIsOn)
			{
				mCCLerpTimer += Time.deltaTime;
				float lerp = Mathf.SmoothStep(0f, 1f, mCCLerpTimer / mCCLerpTime);
				mFrontEndCC.intensity = lerp;
				if(mCCLerpTimer >= mCCLerpTime)
				{
					mCCISLerping = false;
				}
			}
			else
			{
				mCCLerpTimer -= Time.deltaTime;
				float lerp = Mathf.SmoothStep(0f, 1f, mCCLerpTimer / mCCLerpTime);
				mFrontEndCC.intensity = lerp;
				if(mCCLerpTimer <= 0)
				{
					mCCISLerping = false;
				}
			}
		}
	}

	/// <summary>
	/// Optionally plays the matching swap sound and glitch, waits the given time, then shows either
	/// the shack and its logo or the cabin and the other logo. With a time of 0 the loop never
	/// yields, so the swap completes inside the StartCoroutine call itself.
	/// </summary>
	IEnumerator SwapBuilding(bool toShack, float time, bool withGlitchEffect = true)
	{
		if(withGlitchEffect)
		{
			SoundManager.Instance.PlayClip(toShack ? mLastYearToMidnight : mMidnightToLastYear, 1f, false);
			ScreenEffects.Instance.ActivateGlitch(mBuildingGlitchDuration);
		}

		float timer = 0f;
		while(timer < time)
		{
			timer += Time.deltaTime;
			yield return null;
		}

		if(toShack)
		{
    	    mShackMenu.EnableShack(true);
            mLostItemsMenu.EnableCabin(false);
            m_WickLogo.SetActive(true);
			m_WickNWOLogo.SetActive(false);
        }
		else
		{
			mShackMenu.EnableShack(false);
            mLostItemsMenu.EnableCabin(true);
            m_WickLogo.SetActive(false);
			m_WickNWOLogo.SetActive(true);
        }
		yield break;
	}

	/// <summary>
	/// Starts the one-second fade of the unlocked message and immediately selects term 0, so
	/// ChangeCurrentLevel may raise the prologue warning while the fade is still running.
	/// </summary>
	public void NewContentMessageClicked()
	{
		SelectionManager.Instance.ResetSelectionMarker();

		StartCoroutine(NewContentMessageFadeOutCoroutine());

		m_CurrentLevelArrowInput.SetCurrentTerm(0);
		ChangeCurrentLevel(0);
	}

	IEnumerator NewContentMessageFadeOutCoroutine()
	{
		// Waits for the fade to finish before disabling the message's input and saving the
		// finished flag.
		yield return StartCoroutine(FadeCanvasGroup(true, 1f, mNewContentUnLockedMessageCanvasGroup));
		mNewContentUnLockedMessageCanvasGroup.interactable = false;
		mNewContentUnLockedMessageCanvasGroup.blocksRaycasts = false;
		mNewContentUnLockedMessageCanvasGroup.gameObject.SetActive(false);
		SelectionManager.Instance.ResetSelectionMarker();
		SaveGameController.Instance.SetBool("New_Content_Message_Finished", true);
	}

	/// <summary>
	/// Decline path of the prologue warning. Setting the series to NORMAL before
	/// DisplayCorrectMenuButtons makes it compute term 1, so ChangeCurrentLevel(1) swaps back to
	/// the shack instantly, with no glitch.
	/// </summary>
	void SelectLevelOne()
	{
		
		BeginLerpColorCorrection(true);
		SceneManager.Instance.SelectedLevelSeries = SceneManager.LevelSeries.NORMAL;
		SceneManager.Instance.SelectedLevel = 0;
		DisplayCorrectMenuButtons();
	}

	/// <summary>
	/// Records the warning as shown before calling ChangeCurrentLevel(0) again, so that call keeps
	/// the prequel selection without reopening the dialog.
	/// </summary>
	void AcceptPrequelWarning()
	{
		SaveGameController.Instance.SavePrologueWarningWasShown(true);
		StartCoroutine(NewContentMessageFadeOutCoroutine());

		m_CurrentLevelArrowInput.SetCurrentTerm(0);
		ChangeCurrentLevel(0);
	}

	/// <summary>
	/// Select and back clips play at volume 0.5, while menu up and down play at 0.1.
	/// </summary>
	public void PlaySelectAudio()
	{
		SoundManager.Instance.PlayClip(mSelectAudioClip, 0.5f, false);
	}
	public void PlayBackAudio()
	{
		SoundManager.Instance.PlayClip(mBackAudioClip, 0.5f, false);
	}
	public void PlayMenuUpAudio()
	{
		SoundManager.Instance.PlayClip(mMenuUpAudioClip, 0.1f, false);
	}
	public void PlayMenuDownAudio()
	{
		SoundManager.Instance.PlayClip(mMenuDownAudioClip, 0.1f, false);
	}

	/// <summary>
	/// Calls ShowDisplay with the same arguments used when returning to the main menu, hides the
	/// credits menu's m_WickButton and loads the WICKBUTT scene through SceneManager.
	/// </summary>
	public void WickBUTTonPressed()
	{
		InterfaceTransitionManager itmInstance = InterfaceTransitionManager.Instance;
		itmInstance.ShowDisplay(false, true, true, true, true, true);

		mCreditsMenu.m_WickButton.gameObject.SetActive(false);

		SceneManager.Instance.LoadScene(SceneManager.LoadingScene.WICKBUTT, -1, true);
	}

}
