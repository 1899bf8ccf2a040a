using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

using TMPro;
using I2.Loc;

/*
 *  This class is responsible for handling the back / select buttons and also various screens that this object
 *  will initialize before transitioning to the next scene
 */
public class InterfaceTransitionManager : MonoBehaviour
{
    //! Holds a reference to the 3D UI's GraphicRaycaster
    public GraphicRaycaster m_3DUICanvas_Raycaster = null;
    //! A private reference to the 3DUI's GraphicRayCaster's CanvasGroup
    private CanvasGroup m_3DUICanvasGroup = null;
    //! Holds a reference to the CamSS UI's GraphicRaycaster
    public GraphicRaycaster m_CamSSCanvas_Raycaster = null;
    //! A private reference to the CamSS's GraphicRayCaster's CanvasGroup
    private CanvasGroup m_CamSSCanvasGroup = null;

    //! Holds a reference to the base level Canvas Group component placed on the InterfaceTransitionManager gameobject.
    public CanvasGroup m_InterfaceTransitionManager_CanvasGroup = null;

    //! Holds a reference to the Save Confirmtion screen's Canvas Group component. This screen is a child of the Interface Transition Manager.
    public CanvasGroup m_SaveConfirmation_CanvasGroup = null;

    //! Color blocks for when the buttons will be placed on a black background.
    public ColorBlock m_BlackBGColorBlocks;
    //! Private class member that maintains the normal color blocks for safe keeping later.
    private ColorBlock m_NormalBGColorBlocks;

    //! Delegate function to use as callbacks.
    //! Delegate callback function for all buttons in this UI class.
    public delegate void TransitionCallback();
    //! Holds a function pointer that handles interface hookups.
    [HideInInspector]
    public TransitionCallback m_BackButtonCallback = null;
    //! Reference to the object holding the back button.
    public GameObject m_BackButtonObject;

    public AudioClip mBackAudioClip;
    //! Back button component reference once it's cached.
    private Button m_BackButton = null;
    //! Holds the start transform position of the back button, used when initially dispaying the buttons to the screen.
    private Transform m_BackButtonStartTransform = null;


    //! Holds a function pointer that handles save profile data management.
    [HideInInspector]
    public TransitionCallback m_SelectButtonCallback = null;
    //! Reference to the object holding the select button.
    public GameObject m_SelectButtonObject = null;
    //! Select button component reference once it's cached.
    private Button m_SelectButton = null;
    //! Select button's text component (shows the current state of the button, select / cancel)
    private TMPro.TextMeshProUGUI m_SelectTextValue = null;
    //! Select button's localization component
    private Localize m_SelectTextLocalize = null;
    //! Holds the start position of the select button (in its parent), used when initially dispaying the buttons to the screen.
    private Vector3 m_SelectButtonStartPosition;
    //! Different button terms that the select button will have depending on the state of the UI.
    public TermData[] m_SelectButtonTerms;
    //! Beginning state of all select buttons.
    public enum SelectTerm
    {
        /// <summary>
        /// Values index m_SelectButtonTerms, so that array must follow this order; INVALID and
        /// COUNT are not valid indices.
        /// </summary>
        INVALID = -1,
        SELECT,
        CONTINUE,
        SAVE,


        COUNT
    }
    //! Preset reference to the select button's select term, used at Awake()
    public SelectTerm m_BeginningSelectTerm;
    //! Current state of the select button for this screen.
    private SelectTerm m_CurrentSelectTerm;



    //! If a screen becomes active, this references it so the system knows what screen becomes the root to shut off when the other is shown.
    public GameObject m_ConfirmationScreen = null;
    //! Reference to the no button to press on the Save Confirmation Screen.
    public Button m_NoButton = null;
    //! Reference to the yes button to press on the Save Confirmation Screen.
    public Button m_YesButton = null;

    //! Reference to the object holding the text that will display on the Confirmation Screen.
    public GameObject m_ConfirmMessageObject = null;
    //! Different messages that the Confirmation Screen can display.
    public enum ConfirmMessageTerm
    {
        /// <summary>
        /// Values index m_ConfirmationTerms in the same way; INVALID and COUNT are not valid
        /// indices.
        /// </summary>
        INVALID = -1,
        SAVE_SETTINGS,
        QUIT_GAME,
        DELETE_PROFILE,
        RESET_KEYBINDINGS,
        PROLOGUE_WARNING,
        COUNT
    }
    //! Different terms that the text will be set to on the confirmation screen
    public TermData[] m_ConfirmationTerms = null;
    //! Initializes the text so that we can switch the states at runtime.
    public ConfirmMessageTerm m_BeginningConfirmMessageTerm;
    //! Records the current text that is being shown on the screen
    private ConfirmMessageTerm m_CurrentConfirmMessage;
    //! Confirmation Message Text reference
    private TMPro.TextMeshProUGUI m_ConfirmMessageTextValue = null;
    //! Confirmation Message Text Localize references
    private Localize m_ConfirmMessageTextLocalize = null;

    //! Yes was pressed on confirmation screen
    private bool m_YesWasPressed = false;
    //! public read only var on the yes state
    public bool YesWasPressed
    {
        get { return m_YesWasPressed; }
        // The setter is empty, so the value only changes inside this class.
        private set {}
    }
    //! Holds a function pointer that handles interface hookups.
    private TransitionCallback m_YesWasPressedCallback = null;
    //! Holds a function pointer that handles interface hookups.
    private TransitionCallback m_NoWasPressedCallback = null;

    //! Flag that checks to see if the confirmation screen is finished so we can leave it and progress towards the next appearing screen.
    private bool m_ConfirmationScreenFinished = true;
    //! Public read only access
    public bool ConfirmationScreenFinished
    {
        get { return m_ConfirmationScreenFinished; }
    }

    //! Singleton class so global code can reference it as needed
    private static InterfaceTransitionManager s_Instance = null;
    public static InterfaceTransitionManager Instance
    {
        get 
		{
			// This logs but still returns null when no instance has run Awake, and callers
			// dereference the result directly.
			if(s_Instance == null)
				Debug.LogError("Interface Transition Manager is being accessed and does not exist in the scene!");
			
			return s_Instance;
		}
    }

    //! Awake is called before the Start function
    void Awake()
    {
        // The last instance to run Awake becomes the singleton; there is no duplicate check.
        s_Instance = this;
        m_BackButton = m_BackButtonObject.GetComponent<Button>();
        // This stores the Transform itself, not a copy of its position, so ShowDisplay reads the
        // back button's current position.
        m_BackButtonStartTransform = m_BackButton.transform;

        m_SelectButton = m_SelectButtonObject.GetComponent<Button>();

        if(m_3DUICanvas_Raycaster != null)
        {
            m_3DUICanvasGroup = m_3DUICanvas_Raycaster.GetComponent<CanvasGroup>();
        }
        if (m_CamSSCanvas_Raycaster != null)
        {
            m_CamSSCanvasGroup = m_CamSSCanvas_Raycaster.GetComponent<CanvasGroup>();
        }

        TMPro.TextMeshProUGUI[] selectText = m_SelectButton.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true);
        // Takes the first match, including inactive children, and Awake throws if there is none.
        // The same holds for the Localize and confirmation text lookups below.
        m_SelectTextValue = selectText[0];
        
        Localize[] selectLocalize = m_SelectButton.GetComponentsInChildren<Localize>(true);
        m_SelectTextLocalize = selectLocalize[0];
        m_SelectTextValue.text = m_SelectButtonTerms[(int)m_BeginningSelectTerm].Term;

        m_SelectButtonStartPosition = m_SelectButton.transform.localPosition;

        Localize[] childText = m_ConfirmMessageObject.GetComponentsInChildren<Localize>(true);
        m_ConfirmMessageTextLocalize = childText[0];
        TMPro.TextMeshProUGUI[] confimrText = m_ConfirmMessageObject.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true);
        m_ConfirmMessageTextValue = confimrText[0];

        // Captured before any color swap, so InitializeSettingsForNormalBG can give both buttons
        // the back button's starting colors again.
        m_NormalBGColorBlocks = m_BackButton.colors;

        InitializeSettingsForNormalBG();
        // Both buttons stay hidden until a screen calls ShowDisplay.
        ShowDisplay(false);
    }

    //! Start's initialzation takes place here
    void Start()
    {
        // Start runs after every Awake, so the confirmation text reference cached in Awake is
        // already set.
        m_ConfirmMessageTextValue.text = m_ConfirmationTerms[(int)m_BeginningConfirmMessageTerm].Term;
        m_ConfirmationScreen.SetActive(false);
        
    }

    /*!
     * @param on Decides if the UI is on or off, by default this is true.
     *
     * @param showBack Decides if the back button is on or off, by default this is true.
     *
     * @param showSelect Decides if the select button is on or off, by default this is true.
     *
     * @param showNavigate Unused.
     * @param showBumpers Unused.
     * @param isKeyboardInput Unused.
     */
    public void ShowDisplay(bool on = true, bool showBack = true, bool showSelect = true, bool showNavigate = true, bool showBumpers = true, bool isKeyboardInput = true)
    {
        // When on is false both buttons are hidden regardless of the other flags. showNavigate,
        // showBumpers and isKeyboardInput have no effect.
        if (on)
        {
            m_BackButton.gameObject.SetActive(showBack);
            m_SelectButton.gameObject.SetActive(showSelect);

            if(showSelect)
            {
                // With the back button hidden, the select button takes its world position;
                // otherwise it returns to its own starting local position.
                if (!showBack)
                {
                    m_SelectButton.transform.position = m_BackButtonStartTransform.position;
                }
                else
                {
                    m_SelectButton.transform.localPosition = m_SelectButtonStartPosition;
                }
            }
        }
        else
        {
            m_BackButton.gameObject.SetActive(false);
            m_SelectButton.gameObject.SetActive(false);
        }
    }

    //! Public function for when the confirmation screen's "Yes" button is pressed.
    public void Confirmation_YesPressed()
    {
        m_YesWasPressed = true;
        m_ConfirmationScreenFinished = true;
    }

    //! Public function for when the confirmation screen's "No" button is pressed.
    public void Confirmation_NoPressed()
    {
        // m_YesWasPressed is left as it is here and is only cleared when the coroutine ends.
        m_ConfirmationScreenFinished = true;
    }

    //! Initializes the sequence of steps to begin transitioning to the confirmation screen.
    /*!
     * @param yesWasPressedCallback A function pointer to where the game needs to go if the "Yes" button is selected.
     *
     * @param noWasPressedCallback A function pointer to where the game needs to go if the "No" button is selected.
     */
    public void BeginConfirmationScreen(TransitionCallback yesWasPressedCallback, TransitionCallback noWasPressedCallback)
    {
        //Set the callbacks to what should happen given whatever is selected
        m_YesWasPressedCallback = yesWasPressedCallback;
        // Only one pair of callbacks is held, so starting another confirmation before this one
        // ends replaces them for both.
        m_NoWasPressedCallback = noWasPressedCallback;
        StartCoroutine(PresentConfirmationScreen());
    }

    //! Coroutine that sets and controls the confirmation screen and its interface components that need to be shut off / turned on.
    public IEnumerator PresentConfirmationScreen()
    {
        m_ConfirmationScreen.SetActive(true);
        // Hides and disables this manager's own back and select buttons for the duration. Update
        // also ignores the back key until the screen is finished.
        m_InterfaceTransitionManager_CanvasGroup.blocksRaycasts = false;
        m_InterfaceTransitionManager_CanvasGroup.interactable = false;

		m_InterfaceTransitionManager_CanvasGroup.alpha = 0;
        m_ConfirmationScreenFinished = false;
        // Records which canvases were active, so only those are re-enabled afterwards.
        bool canvas3DWasOn = m_3DUICanvasGroup != null && m_3DUICanvasGroup.gameObject.activeSelf;
        bool canvasCamSSWasOn = m_CamSSCanvasGroup != null && m_CamSSCanvasGroup.gameObject.activeSelf;


        if (canvas3DWasOn)
        {
            m_3DUICanvas_Raycaster.enabled = false;
            m_3DUICanvasGroup.interactable = false;
        }
        if(canvasCamSSWasOn)
        {
            m_CamSSCanvas_Raycaster.enabled = false;
            m_CamSSCanvasGroup.interactable = false;
        }

        SelectionManager SelectMngr = SelectionManager.Instance;
        GameObject previousSelectedObject = SelectMngr.CurrentSelectedObject;
        // The No button gets the hover first, and the previous selection is restored once the
        // screen closes.
        SelectMngr.OnHover(m_NoButton.gameObject);
        // Polls once per frame until the Yes or No handler ends the wait.
        while (!ConfirmationScreenFinished)
        {
            yield return null;
        }
        m_ConfirmationScreen.SetActive(false);
        m_InterfaceTransitionManager_CanvasGroup.blocksRaycasts = true;
        m_InterfaceTransitionManager_CanvasGroup.interactable = true;
        m_InterfaceTransitionManager_CanvasGroup.alpha = 1;
        if (canvas3DWasOn)
        {
            m_3DUICanvas_Raycaster.enabled = true;
            m_3DUICanvasGroup.interactable = true;
        }
        if (canvasCamSSWasOn)
        {
            m_CamSSCanvas_Raycaster.enabled = true;
            m_CamSSCanvasGroup.interactable = true;
        }
        SelectMngr.OnHover(previousSelectedObject);

        // Callbacks run after the UI is restored and while YesWasPressed still holds the answer,
        // so they can read it. It is cleared only afterwards.
        if (m_YesWasPressed)
        {
            if(m_YesWasPressedCallback != null)
            {
                m_YesWasPressedCallback();
            }
        }
        else if(m_NoWasPressedCallback != null)
        {
            m_NoWasPressedCallback();
        }

        m_YesWasPressed = false;
        yield break;
    }

    //! Initializes the settings for changing the default back and select button colors for black backgrounds
    public void InitializeSettingsForBlackBG()
    {
        m_BackButton.colors = m_BlackBGColorBlocks;
        m_SelectButton.colors = m_BlackBGColorBlocks;
    }

    //! Initlizes the settings for changing the back and select button cotlors to their normal states.
    public void InitializeSettingsForNormalBG()
    {
        m_BackButton.colors = m_NormalBGColorBlocks;
        m_SelectButton.colors = m_NormalBGColorBlocks;
    }

    //! Handles the functionality for when the select button is pressed.
    public void SelectButtonPressed()
    {
        if(m_SelectButtonCallback != null)
        {
            m_SelectButtonCallback();
        }

        // After the select callback, the hover always moves to the back button.
        SelectionManager.Instance.OnHover(m_BackButton.gameObject);
    }
    //! Handles what happens when the back button is pressed, plays a sound.
    public void BackButtonPressed()
    {
        if(m_BackButtonCallback!= null)
        {
            m_BackButtonCallback();
            // The sound only plays when a callback ran, and it plays after that callback.
            if(SoundManager.Instance != null && mBackAudioClip != null)
                SoundManager.Instance.PlayClip(mBackAudioClip, 0.5f, false);
        }
    }

    //! Public method that takes an enum that tells the buttoni what to display as a text term.
    public void SetSelectButtonTerm(SelectTerm term)
    {
        m_CurrentSelectTerm = term;
        // The enum value is used as an array index, so INVALID throws.
        m_SelectTextLocalize.SetTerm(m_SelectButtonTerms[(int)m_CurrentSelectTerm].Term, null);
    }
    //! Public method that takes an enum that tells the confirmation screen what state to display as a text term.
    public void SetConfirmMessageTerm(ConfirmMessageTerm term)
    {
        m_CurrentConfirmMessage = term;
        m_ConfirmMessageTextLocalize.SetTerm(m_ConfirmationTerms[(int)m_CurrentConfirmMessage].Term, null);
    }

    //! Helper function to set up the navigation of the back and select buttons to achieve vertical navigation
    /*!
     * @param upButton A reference to the UI button that this object will select when navigation the up dpad operation is used
     *
     * @param downButton A reference to the UI button that this object will select when navigation the down dpad operation is used
     *
     * @param leftButton A reference to the UI button that this object will select when navigation the left dpad operation is used
     *
     * @param rightButton A reference to the UI button that this object will select when navigation the right dpad operation is used
     */
    public void SetupBackAndSelect_Navigation(Selectable upButton,Selectable downButton, Selectable leftButton, Selectable rightButton)
    {
        // Navigation is a struct, so it is read, changed and assigned back; changing the copy
        // alone has no effect.
        Navigation newNavigation = m_BackButton.GetComponent<Selectable>().navigation;
        newNavigation.selectOnUp = upButton;
        newNavigation.selectOnDown = downButton;
        newNavigation.selectOnLeft = leftButton;
        newNavigation.selectOnRight = rightButton;
        m_BackButton.GetComponent<Selectable>().navigation = newNavigation;

        Navigation newNavigation2 = m_SelectButton.GetComponent<Selectable>().navigation;
        newNavigation2.selectOnUp = upButton;
        newNavigation2.selectOnDown = downButton;
        newNavigation2.selectOnLeft = leftButton;
        newNavigation2.selectOnRight = rightButton;
        m_SelectButton.GetComponent<Selectable>().navigation = newNavigation2;      
    }

    //! Helper function to set up the navigation of the back and select buttons to achieve vertical navigation
    /*!
     * @param upButton A reference to the UI button that this object will select when navigation the up dpad operation is used
     *
     * @param downButton A reference to the UI button that this object will select when navigation the down dpad operation is used
     *
     */
    public void SetupBackAndSelect_Navigation(Selectable upButton = null, Selectable downButton = null)
    {
        // Null arguments keep the existing targets, so this overload cannot clear a link. Left and
        // right are never touched.
        Navigation newNavigation = m_BackButton.GetComponent<Selectable>().navigation;
        if(upButton != null)
        {
            newNavigation.selectOnUp = upButton;
        }
        if(downButton != null)
        {
            newNavigation.selectOnDown = downButton;
        }

        m_BackButton.GetComponent<Selectable>().navigation = newNavigation;

        Navigation newNavigation2 = m_SelectButton.GetComponent<Selectable>().navigation;
        if (upButton != null)
        {
            newNavigation2.selectOnUp = upButton;
        }
        if (downButton != null)
        {
            newNavigation2.selectOnDown = downButton;
        }
        m_SelectButton.GetComponent<Selectable>().navigation = newNavigation2; 
    }

    public void ContinueToMainMenu()
    {
        SceneManager.Instance.LoadScene(SceneManager.LoadingScene.MENU, -1, true);
    }

    void Update()
    {
        // The back key is ignored while a confirmation screen is open.
        if (KeyCodeInputManager.Instance.GetControlDown(KeyCodeInputManager.GAME_CONTROLS.GC_BACK) && ConfirmationScreenFinished)
        {
            BackButtonPressed();
        }
    }

    void OnApplicationFocus(bool focusStatus) 
	{
        SceneManager SceneMngr = SceneManager.Instance;
        ScreenResolutionManager ScreenRes = SceneMngr.mScreenResolutionManager;
		// Nothing is applied until the monitor settings have loaded. After that, each regain of
		// focus re-applies the current resolution, and losing focus changes nothing.
		if(!ScreenRes.MonitorSettingsLoaded)
			return;
		
		if(focusStatus){
			ScreenRes.SetResolution(ScreenRes.CurrentRes);
		}
    }
}
