/*
 * Drives the controls page of an options menu: a look-inversion toggle, controller and mouse look
 * sensitivity scrollbars, a set of KeyCodeInput rebinding rows, and animated slides between the
 * main page and a key bindings or gamepad sub-page. Values stay in the UI until SaveSettings
 * writes them to SaveGameController. LoadSettings reads them back and also collects the
 * KeyCodeInput children, so it has to run (Enter does this) before any change check walks
 * m_KeyInputs. Each edit handler calls CheckSettingsWereChanged and shows the Select (save) prompt
 * only while the UI differs from storage. A sub-page switch sets start and goal points, then
 * Update runs UpdateTransition each frame until TransitionFinished commits the new ScreenState.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;

public class ControllerScreen : MenuScreen
{
    #region public members

    /// <summary>
    /// Saved sensitivities are divided by these on load and in CheckSettingsWereChanged before
    /// being mapped onto a scrollbar; LoadSettings traces the full round trip.
    /// </summary>
    public const float m_ControllerLookSensitivityScale = 2.0f;
    public const float m_MouseLookSensitivityScale = 2.0f;

    public OptionsMenu m_OptionsMenuRef;

    /// <summary>
    /// The inversion choice as shown in the UI; it reaches storage only in SaveSettings, as -1 for
    /// inverted and 1 for normal.
    /// </summary>
    [SerializeField]
    private bool m_LookInversionEnabled;
    public ArrowInput m_ArrowInputLookInversion;

    public Scrollbar m_ControllerLookSensitivityScrollbar; // We keep this out of the ScrollbarInput class so gamepad bumpers can be used to adjust it
    public TextMeshPro m_ControllerLookSensitivityAmount;

    public Scrollbar m_MouseLookSensitivityScrollbar;
    public TextMeshPro m_MouseLookSensitivityAmount;

    public CanvasGroup m_MainCanvasGroup;
    /// <summary>
    /// Copy of the inherited default selection, taken in Awake; transitions overwrite
    /// m_DefaultSelectedGameObject with the back button, and Enter and the return to MAIN restore
    /// it from here.
    /// </summary>
    private GameObject m_MainDefaultSelectedObject;

    public GameObject m_KeyBindingsObject;
    private Transform m_KeyBindingsStartPos;
    public SelectionPanel m_KeyBindingsSelectionPanel;
    private Button m_KeyBindingsButton;
    private Image m_KeyBindingsButtonImage;
    private TextMeshProUGUI m_KeyBindingsButtonText;

    public GameObject m_GamepadObject;
    private Transform m_GamepadStartPos;
    public Transform m_GamepadEndPos;
    public SelectionPanel m_GamepadSelectionPanel;
    public Button m_GamepadButton;
    private Image m_GamepadButtonImage;
    private TextMeshProUGUI m_GamepadButtonText;

    /// <summary>
    /// Temporary parent for the main and sub screens while they slide; TransitionFinished and
    /// ResetScreenPositionings move them back under this object.
    /// </summary>
    public GameObject m_MaskableParent;

    public CanvasGroup m_ControlsMainScreen;
    public CanvasGroup m_ControlsKeyBindingsScreen;
    public CanvasGroup m_ControlsGamepadScreen;

    /// <summary>
    /// Anchors for the slide: going in, the main page moves center to top and a sub-page bottom to
    /// center; coming back reverses both.
    /// </summary>
    public Transform m_CenterScreenPoint;
    public Transform m_TopScreenPoint;
    public Transform m_BottomScreenPoint;

    /// <summary>
    /// Duration of one slide in seconds; UpdateTransition divides by it.
    /// </summary>
    public float m_TransitionTime = 1f;
    #endregion

    #region private members
    /// <summary>
    /// Endpoints chosen by the toggle methods and read by UpdateTransition; only the pair for the
    /// sub-page in the current slide is used.
    /// </summary>
    private Transform m_MainMenu_StartPoint = null;
    private Transform m_MainMenu_GoalPoint = null;

    private Transform m_KeysMenu_StartPoint = null;
    private Transform m_KeysMenu_GoalPoint = null;

    private Transform m_GamepadMenu_StartPoint = null;
    private Transform m_GamepadMenu_GoalPoint = null;

    /// <summary>
    /// Seconds elapsed in the current slide, clamped to m_TransitionTime; m_IsTransitioning decides
    /// whether Update calls UpdateTransition.
    /// </summary>
    private float m_TransitionTimer = 0f;
    private bool m_IsTransitioning = false;
    
    /// <summary>
    /// Target of the running slide, or of the last finished one, since TransitionFinished leaves it
    /// set; the toggles compare against it to ignore a repeated request, while m_CurrentScreenState
    /// changes only when a slide finishes.
    /// </summary>
    private ScreenState m_TransitioningScreenState = ScreenState.INVALID;
    private ScreenState m_CurrentScreenState = ScreenState.MAIN;

    /// <summary>
    /// Filled by LoadSettings on first call with every KeyCodeInput under this object; null until
    /// then.
    /// </summary>
    private KeyCodeInput[] m_KeyInputs;
    #endregion

    #region public functions

    /// <summary>
    /// Runs before any Enter or transition, so the cached value is the default as it stands before
    /// the back button can be written into it.
    /// </summary>
    private void Awake()
    {
        m_MainDefaultSelectedObject = m_DefaultSelectedGameObject;
    }

    /// <summary>
    /// Caches the button, image and text under each launcher object so the toggles can hide and
    /// re-show the buttons and UpdateTransition can fade their alpha.
    /// </summary>
    private void Start()
	{
        m_KeyBindingsButton = m_KeyBindingsObject.GetComponentInChildren<Button>();
        m_KeyBindingsStartPos = m_KeyBindingsObject.transform;
        m_KeyBindingsButtonImage = m_KeyBindingsButton.GetComponentInChildren<Image>();
        m_KeyBindingsButtonText = m_KeyBindingsButton.GetComponentInChildren<TextMeshProUGUI>();

        m_GamepadButton = m_GamepadObject.GetComponentInChildren<Button>();
        m_GamepadStartPos = m_GamepadObject.transform;
        m_GamepadButtonImage = m_GamepadButton.GetComponentInChildren<Image>();
        m_GamepadButtonText = m_GamepadButton.GetComponentInChildren<TextMeshProUGUI>();

        m_StartSelection = m_DefaultSelectedGameObject;
    }

    /// <summary>
    /// Each frame, applies pointer and focus rules for the active input mode, then advances any
    /// running slide.
    /// </summary>
    private void Update()
    {
        // With a gamepad, raycasts are off on the main and key bindings canvases, so pointer hits
        // there are ignored, and focus is put back whenever nothing is selected.
        if (KeyCodeInputManager.Instance.GamepadMode)
        {
            m_MainCanvasGroup.blocksRaycasts = false;
            m_ControlsKeyBindingsScreen.blocksRaycasts = false;

            if (EventSystem.current.currentSelectedGameObject == null)
            {
                // The main default is chosen only on MAIN while the options menu isn't
                // mid-transition; on a sub-page or during a slide focus goes to the shared back
                // button.
                if (m_CurrentScreenState == ScreenState.MAIN && m_OptionsMenuRef.m_InTransition == false)
                {
                    EventSystem.current.SetSelectedGameObject(m_DefaultSelectedGameObject);
                }
                else
                {
                    EventSystem.current.SetSelectedGameObject(InterfaceTransitionManager.Instance.m_BackButtonObject);
                }
            }
        }
        else
        {
            // In keyboard and mouse mode the key bindings canvas is switched on only while that
            // page is current; otherwise its flag is left as the toggles set it.
            m_MainCanvasGroup.blocksRaycasts = true;

            if (m_CurrentScreenState == ScreenState.KEY_BINDINGS)
            {
                m_ControlsKeyBindingsScreen.blocksRaycasts = true;
            }
        }
        
        if (m_IsTransitioning)
        {
            UpdateTransition();
        }
    }

    /// <summary>
    /// Takes the int from the inversion ArrowInput and casts it to LookSettings, so 1 (INVERTED)
    /// turns inversion on and any other value, NORMAL included, turns it off; the Select prompt
    /// then shows whether this differs from storage.
    /// </summary>
    public void EnableLookInversion(int value)
    {
        LookSettings setting = (LookSettings)value;

        bool inversionYState = setting == LookSettings.INVERTED ? true : false;
        m_LookInversionEnabled = inversionYState;

        // Back is always shown; Select appears only while some value differs from what is stored.
        if (CheckSettingsWereChanged())
        {
            InterfaceTransitionManager.Instance.ShowDisplay(on: true, showBack: true, showSelect: true, showNavigate: false, showBumpers: false, isKeyboardInput: false);
        }
        else
        {
            InterfaceTransitionManager.Instance.ShowDisplay(on: true, showBack: true, showSelect: false, showNavigate: false, showBumpers: false, isKeyboardInput: false);
        }
    }

    // These are seperated because we don't use the interactive ArrowInput or ScrollbarInput object here
    private int GetControllerLookSensitivity()
    {
        // Maps the scrollbar's 0..1 value onto a 1-based step: with 10 steps stepsOffset is 9, so
        // value 4/9 gives round(4) + 1 = 5, value 0 gives 1 and value 1 gives 10.
        float stepsOffset = m_ControllerLookSensitivityScrollbar.numberOfSteps - 1;
        int steps = Mathf.RoundToInt(m_ControllerLookSensitivityScrollbar.value * stepsOffset) + 1;

        return steps;
    }

    /// <summary>
    /// Updates only the number label; the scrollbar and storage are untouched.
    /// </summary>
    private void SetControllerLookSenstivity(int sensitivity)
    {
        m_ControllerLookSensitivityAmount.text = sensitivity.ToString();
    }

    /// <summary>
    /// Adds amount to the current step, clamps the result, updates the label and moves the
    /// scrollbar to match, then refreshes the Select prompt.
    /// </summary>
    public void AdjustControllerLookSensitivity(int amount)
    {
        int sensitivity = GetControllerLookSensitivity() + amount;
        // Clamped to 1..10: step 10 plus 1 stays 10, and step 1 minus 1 stays 1.
        sensitivity = sensitivity > 10 ? 10 : sensitivity < 1 ? 1 : sensitivity;
        SetControllerLookSenstivity(sensitivity);

        // Update scrollbar
        float stepsOffset = m_ControllerLookSensitivityScrollbar.numberOfSteps - 1.0f;
        // Inverse of GetControllerLookSensitivity, value = (sensitivity - 1) / stepsOffset; with
        // 10 steps, sensitivity 6 gives 6/9 - 1/9 = 5/9 ≈ 0.556, which reads back as round(5) + 1
        // = 6.
        float valueOffset = 1.0f / stepsOffset;

        m_ControllerLookSensitivityScrollbar.value = (sensitivity / stepsOffset) - valueOffset;
        
        if (CheckSettingsWereChanged())
        {
            InterfaceTransitionManager.Instance.ShowDisplay(on: true, showBack: true, showSelect: true, showNavigate: false, showBumpers: false, isKeyboardInput: false);
        }
        else
        {
            InterfaceTransitionManager.Instance.ShowDisplay(on: true, showBack: true, showSelect: false, showNavigate: false, showBumpers: false, isKeyboardInput: false);
        }
    }

    /// <summary>
    /// Scrollbar change handler: reads the step back from the scrollbar's own value and refreshes
    /// the label and Select prompt without moving the scrollbar.
    /// </summary>
    public void ControllerLookSensitivityChanged()
    {
        int sensitivity = GetControllerLookSensitivity();
        SetControllerLookSenstivity(sensitivity);

        if (CheckSettingsWereChanged())
        {
            InterfaceTransitionManager.Instance.ShowDisplay(on: true, showBack: true, showSelect: true, showNavigate: false, showBumpers: false, isKeyboardInput: false);
        }
        else
        {
            InterfaceTransitionManager.Instance.ShowDisplay(on: true, showBack: true, showSelect: false, showNavigate: false, showBumpers: false, isKeyboardInput: false);
        }
    }

    /// <summary>
    /// Same value-to-step mapping as the controller version, applied to the mouse scrollbar.
    /// </summary>
    private int GetMouseLookSensitivity()
    {
        float stepsOffset = m_MouseLookSensitivityScrollbar.numberOfSteps - 1;
        int steps = Mathf.RoundToInt(m_MouseLookSensitivityScrollbar.value * stepsOffset) + 1;

        return steps;
    }

    private void SetMouseLookSenstivity(int sensitivity)
    {
        m_MouseLookSensitivityAmount.text = sensitivity.ToString();
    }

    /// <summary>
    /// Mouse counterpart of AdjustControllerLookSensitivity, with the same 1..10 clamp and the same
    /// step-to-value formula.
    /// </summary>
    public void AdjustMouseLookSensitivity(int amount)
    {
        int sensitivity = GetMouseLookSensitivity() + amount;
        sensitivity = sensitivity > 10 ? 10 : sensitivity < 1 ? 1 : sensitivity;
        SetMouseLookSenstivity(sensitivity);

        // Update scrollbar
        float stepsOffset = m_MouseLookSensitivityScrollbar.numberOfSteps - 1.0f;
        float valueOffset = 1.0f / stepsOffset;

        m_MouseLookSensitivityScrollbar.value = (sensitivity / stepsOffset) - valueOffset;

        if (CheckSettingsWereChanged())
        {
            InterfaceTransitionManager.Instance.ShowDisplay(on: true, showBack: true, showSelect: true, showNavigate: false, showBumpers: false, isKeyboardInput: false);
        }
        else
        {
            InterfaceTransitionManager.Instance.ShowDisplay(on: true, showBack: true, showSelect: false, showNavigate: false, showBumpers: false, isKeyboardInput: false);
        }
    }

    /// <summary>
    /// Mouse counterpart of ControllerLookSensitivityChanged.
    /// </summary>
    public void MouseLookSensitivityChanged()
    {
        int sensitivity = GetMouseLookSensitivity();
        SetMouseLookSenstivity(sensitivity);

        if (CheckSettingsWereChanged())
        {
            InterfaceTransitionManager.Instance.ShowDisplay(on: true, showBack: true, showSelect: true, showNavigate: false, showBumpers: false, isKeyboardInput: false);
        }
        else
        {
            InterfaceTransitionManager.Instance.ShowDisplay(on: true, showBack: true, showSelect: false, showNavigate: false, showBumpers: false, isKeyboardInput: false);
        }
    }

    /// <summary>
    /// Asks for confirmation first; only a yes runs the reset, and null is passed as the callback
    /// for no.
    /// </summary>
    public void ResetToDefaultButtonWasPressed()
    {
        InterfaceTransitionManager ITM = InterfaceTransitionManager.Instance;
        ITM.SetConfirmMessageTerm(InterfaceTransitionManager.ConfirmMessageTerm.RESET_KEYBINDINGS);

        ITM.BeginConfirmationScreen(ResetAllKeybindingsToDefault, null);
    }

    /// <summary>
    /// Puts each binding row back to its default through KeyCodeInput.ResetToDefault; nothing is
    /// stored here, so Select appears if the defaults differ from saved bindings, and SaveSettings
    /// must still run to keep them.
    /// </summary>
    private void ResetAllKeybindingsToDefault()
    {
        foreach (KeyCodeInput keyInput in m_KeyInputs)
        {
            keyInput.ResetToDefault();
        }

        if (CheckSettingsWereChanged())
        {
            InterfaceTransitionManager.Instance.ShowDisplay(on: true, showBack: true, showSelect: true, showNavigate: false, showBumpers: false, isKeyboardInput: false);
        }
        else
        {
            InterfaceTransitionManager.Instance.ShowDisplay(on: true, showBack: true, showSelect: false, showNavigate: false, showBumpers: false, isKeyboardInput: false);
        }
    }

    /// <summary>
    /// Drops unsaved UI edits by reloading the stored values.
    /// </summary>
    public override void Reset()
    {
        LoadSettings();
    }

    /// <summary>
    /// Shows the page in its saved state; the values were just loaded, so Select stays hidden, but
    /// its callback is already set to SaveSettings for later edits.
    /// </summary>
    public override void Enter()
    {
        gameObject.SetActive(true);

        LoadSettings();
        InterfaceTransitionManager.Instance.m_SelectButtonCallback = SaveSettings;
        InterfaceTransitionManager.Instance.SetSelectButtonTerm(InterfaceTransitionManager.SelectTerm.SAVE);
        InterfaceTransitionManager.Instance.ShowDisplay(on: true, showBack: true, showSelect: false, showNavigate: false, showBumpers: false, isKeyboardInput: false);

        // Restores the main-page default, which a sub-page transition may have replaced with the
        // back button, before wiring navigation between the back/select row, the second tab button
        // and that default.
        m_DefaultSelectedGameObject = m_MainDefaultSelectedObject;
        InterfaceTransitionManager.Instance.SetupBackAndSelect_Navigation(m_DefaultBottomSelection, m_OptionsMenuRef.m_TabButtons[1]);
        m_OptionsMenuRef.SetupTabNavigations(InterfaceTransitionManager.Instance.m_BackButtonObject.GetComponent<Selectable>(), m_DefaultSelectedGameObject.GetComponent<Button>());

        if (m_DefaultSelectedGameObject != null)
        {
            m_StartSelection = m_DefaultSelectedGameObject;
        }

        // Marks the default only when nothing holds focus and the options menu isn't
        // mid-transition.
        if (EventSystem.current.currentSelectedGameObject == null && m_OptionsMenuRef.m_InTransition == false)
        {
            SelectionManager.Instance.OnHover(m_DefaultSelectedGameObject);
        }
    }

    /// <summary>
    /// Snaps any sub-page back to MAIN first, then keeps or drops edits by whether Yes was pressed
    /// on the last confirmation, and only then hides the page.
    /// </summary>
    public override void Exit()
    {
        ResetScreenPositionings();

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
    /// Compares every UI value with storage and returns true if any differs, checking all of them
    /// instead of stopping at the first; it walks m_KeyInputs, so LoadSettings must have run.
    /// </summary>
    public override bool CheckSettingsWereChanged()
    {
        bool hadChanges = false;

        SaveGameController SGC = SaveGameController.Instance;

        // If the save game controller has an inverse look state that does not match, save again.
        bool savedInvertYLook = SGC.GetInt("Controller_InvertY", 1) == 1 ? false : true;

        // A stored 1, or a missing entry (default 1), means normal; any other stored value means
        // inverted.
        if (m_LookInversionEnabled != savedInvertYLook)
        {
            hadChanges = true;
        }

        // Stored value to scrollbar position by the same formula as LoadSettings: with 10 steps a
        // stored 1.0 becomes 0.5, then 0.5 / 0.9 - 1/9 = 4/9. Gaps up to 0.001 count as equal to
        // absorb float error.
        float savedControllerSensitivity = SGC.GetFloat("Controller_LookSensitivity", 1f) / m_ControllerLookSensitivityScale;

        float stepsOffset = m_ControllerLookSensitivityScrollbar.numberOfSteps - 1;
        float valueOffset = 1.0f / stepsOffset;
        float savedNormalizedControllerSensitivity = (savedControllerSensitivity / (stepsOffset / 10.0f)) - valueOffset;

        if (Mathf.Abs(savedNormalizedControllerSensitivity - m_ControllerLookSensitivityScrollbar.value) > 0.001)
        {
            hadChanges = true;
        }

        // Mouse sensitivity goes through the same conversion and the same 0.001 tolerance, using
        // the mouse scrollbar's step count.
        float savedMouseSensitivity = SGC.GetFloat("Mouse_Sensitivity", 1f) / m_MouseLookSensitivityScale;

        stepsOffset = m_MouseLookSensitivityScrollbar.numberOfSteps - 1;
        valueOffset = 1.0f / stepsOffset;
        float savedNormalizedMouseSensitivity = (savedMouseSensitivity / (stepsOffset / 10.0f)) - valueOffset;

        if (Mathf.Abs(savedNormalizedMouseSensitivity - m_MouseLookSensitivityScrollbar.value) > 0.001)
        {
            hadChanges = true;
        }

        // A binding counts as changed when its current key differs from the int stored under the
        // control's name, or from the row's default key when nothing is stored.
        foreach (KeyCodeInput keyInput in m_KeyInputs)
        {
            if (keyInput.LastKeyCodePressed != (KeyCode)SGC.GetInt(keyInput.m_GameControl.ToString(), (int)keyInput.m_DefaultKeyCode))
            {
                hadChanges = true;
            }
        }

        return hadChanges;
    }

    /// <summary>
    /// Handed to each KeyCodeInput in LoadSettings; refreshes the Select prompt after a rebind.
    /// </summary>
    public void KeyCodeInputsWereChanged()
    {
        if (CheckSettingsWereChanged())
        {
            InterfaceTransitionManager.Instance.ShowDisplay(on: true, showBack: true, showSelect: true, showNavigate: false, showBumpers: false, isKeyboardInput: false);
        }
        else
        {
            InterfaceTransitionManager.Instance.ShowDisplay(on: true, showBack: true, showSelect: false, showNavigate: false, showBumpers: false, isKeyboardInput: false);
        }
    }

    /// <summary>
    /// Writes all values, then hides Select, since UI and storage now agree.
    /// </summary>
    public override void SaveSettings()
    {
        SaveGameController SGC = SaveGameController.Instance;

        // Inversion is stored as -1 (inverted) or 1 (normal), matching the reads in LoadSettings
        // and CheckSettingsWereChanged.
        SGC.SetInt("Controller_InvertY", m_LookInversionEnabled ? -1 : 1);

        // Stored sensitivity is step / (numberOfSteps / 2): with 10 steps, step 5 saves 1.0, step
        // 10 saves 2.0 and step 1 saves 0.2.
        float controllerLookSensitivity = GetControllerLookSensitivity() / (m_ControllerLookSensitivityScrollbar.numberOfSteps / 2.0f);
        SGC.SetFloat("Controller_LookSensitivity", controllerLookSensitivity);

        float mouseLookSensitivity = GetMouseLookSensitivity() / (m_MouseLookSensitivityScrollbar.numberOfSteps / 2.0f);
        SGC.SetFloat("Mouse_Sensitivity", mouseLookSensitivity);

        // Each row writes its own binding.
        foreach (KeyCodeInput keyInput in m_KeyInputs)
        {
            keyInput.Save();
        }

        InterfaceTransitionManager.Instance.ShowDisplay(on: true, showBack: true, showSelect: false, showNavigate: false, showBumpers: false, isKeyboardInput: false);
    }

    /// <summary>
    /// Rebuilds the UI from storage; m_KeyInputs is first collected here, so every method that
    /// walks it depends on this having run.
    /// </summary>
    public override void LoadSettings()
    {
        SaveGameController SGC = SaveGameController.Instance;
        if (m_KeyInputs == null)
        {
            // Passing true includes inactive children, so rows on the hidden key bindings page are
            // found too.
            m_KeyInputs = GetComponentsInChildren<KeyCodeInput>(true);
        }

        foreach (KeyCodeInput keyInput in m_KeyInputs)
        {
            // Each row gets IsKeyAvailableToUse for its duplicate check and
            // KeyCodeInputsWereChanged to refresh the Select prompt.
            keyInput.Load(IsKeyAvailableToUse, KeyCodeInputsWereChanged);
        }

        // Invert y
        m_LookInversionEnabled = SGC.GetInt("Controller_InvertY", 1) == 1 ? false : true;
        // ArrowInput shows INVERTED (1) or NORMAL (0).
        m_ArrowInputLookInversion.SetCurrentTerm(m_LookInversionEnabled ? ((int)LookSettings.INVERTED) : ((int)LookSettings.NORMAL));

        // Controller look sensitivity
        float controllerLookSensitivity = SGC.GetFloat("Controller_LookSensitivity", 1f) / m_ControllerLookSensitivityScale;
        // Stored value to scrollbar position: divide by the scale, then by stepsOffset / 10, and
        // subtract one step. With 10 steps and a stored 1.0 (also the default), 1.0 / 2 = 0.5, 0.5
        // / 0.9 ≈ 0.556, minus 1/9 gives 4/9, which reads as step 5 and SaveSettings writes back
        // as 1.0.
        float stepsOffset = m_ControllerLookSensitivityScrollbar.numberOfSteps - 1;
        float valueOffset = 1.0f / stepsOffset;
        m_ControllerLookSensitivityScrollbar.value = (controllerLookSensitivity / (stepsOffset / 10.0f)) - valueOffset;

        // Mouse look sensitivity
        float mouseLookSensitivity = SGC.GetFloat("Mouse_Sensitivity", 1f) / m_MouseLookSensitivityScale;
        // Mouse scrollbar uses the same conversion with its own step count.
        stepsOffset = m_MouseLookSensitivityScrollbar.numberOfSteps - 1;
        valueOffset = 1.0f / stepsOffset;
        m_MouseLookSensitivityScrollbar.value = (mouseLookSensitivity / (stepsOffset / 10.0f)) - valueOffset;

        // Values now match storage, so Select is hidden.
        InterfaceTransitionManager.Instance.ShowDisplay(on: true, showBack: true, showSelect: false, showNavigate: false, showBumpers: false, isKeyboardInput: false);
    }
    
    /// <summary>
    /// Back from the key bindings page. With unsaved edits a save prompt runs first, and either
    /// answer leads to the toggle, which then saves or reloads according to YesWasPressed.
    /// </summary>
    public void KeyBindingsBackWasPressed()
    {
        bool changesExist = CheckSettingsWereChanged();
        InterfaceTransitionManager ITM = InterfaceTransitionManager.Instance;

        if (changesExist)
        {
            ITM.SetConfirmMessageTerm(InterfaceTransitionManager.ConfirmMessageTerm.SAVE_SETTINGS);
            ITM.BeginConfirmationScreen(ToggleTransitionBetweenKeyBindings, ToggleTransitionBetweenKeyBindings);
        }
        else
        {
            ToggleTransitionBetweenKeyBindings();
        }
    }

    /// <summary>
    /// Same flow as the back handler, used to enter the page, so edits on the main page are settled
    /// before the slide.
    /// </summary>
    public void KeyBindingsWasPressed()
    {
        bool changesExist = CheckSettingsWereChanged();
        InterfaceTransitionManager ITM = InterfaceTransitionManager.Instance;

        if (changesExist)
        {
            ITM.SetConfirmMessageTerm(InterfaceTransitionManager.ConfirmMessageTerm.SAVE_SETTINGS);
            ITM.BeginConfirmationScreen(ToggleTransitionBetweenKeyBindings, ToggleTransitionBetweenKeyBindings);
        }
        else
        {
            ToggleTransitionBetweenKeyBindings();
        }
    }

    /// <summary>
    /// Entry to the gamepad page, with the same confirm-then-toggle flow.
    /// </summary>
    public void GamepadWasPressed()
    {
        bool changesExist = CheckSettingsWereChanged();
        InterfaceTransitionManager ITM = InterfaceTransitionManager.Instance;

        if (changesExist)
        {
            ITM.SetConfirmMessageTerm(InterfaceTransitionManager.ConfirmMessageTerm.SAVE_SETTINGS);
            ITM.BeginConfirmationScreen(ToggleTransitionBetweenGamepad, ToggleTransitionBetweenGamepad);
        }
        else
        {
            ToggleTransitionBetweenGamepad();
        }
    }

    /// <summary>
    /// Starts a slide between MAIN and the key bindings page in whichever direction the current
    /// state implies; the motion itself runs from Update.
    /// </summary>
    public void ToggleTransitionBetweenKeyBindings()
    {
        ScreenState transitioningTowardsState = ScreenState.INVALID;
        if (m_CurrentScreenState == ScreenState.MAIN)
        {
            transitioningTowardsState = ScreenState.KEY_BINDINGS;
        }
        else
        {
            transitioningTowardsState = ScreenState.MAIN;
        }

        // Attempting to transition towards the same state we're currently transition to? Cancel out!
        if (m_TransitioningScreenState == transitioningTowardsState)
        {
            return;
        }

        // Recording the target here is what the guard above tests: a second press during this
        // slide computes the same target and returns.
        m_TransitioningScreenState = transitioningTowardsState;
        SelectionManager.Instance.ResetSelectionMarker();

        // Arms the slide and flags the options menu as transitioning, which Update and Enter check
        // before moving focus.
        m_TransitionTimer = 0.0f;
        m_IsTransitioning = true;
        m_OptionsMenuRef.m_InTransition = true;

        InterfaceTransitionManager ITM = InterfaceTransitionManager.Instance;
        // Pointer input on the shared back/select bar stays blocked until TransitionFinished turns
        // it back on.
        ITM.m_InterfaceTransitionManager_CanvasGroup.blocksRaycasts = false;
        // Both screens move under the maskable parent for the slide; TransitionFinished puts them
        // back under this object.
        m_ControlsMainScreen.gameObject.transform.parent = m_MaskableParent.transform;
        m_ControlsKeyBindingsScreen.gameObject.transform.parent = m_MaskableParent.transform;

        if (m_CurrentScreenState == ScreenState.MAIN)
        {
            // Going in: the main page moves center to top and the key bindings page bottom to
            // center.
            m_MainMenu_StartPoint = m_CenterScreenPoint;
            m_MainMenu_GoalPoint = m_TopScreenPoint;

            m_KeysMenu_StartPoint = m_BottomScreenPoint;
            m_KeysMenu_GoalPoint = m_CenterScreenPoint;

            // The launcher's selection panel is switched off for the slide; the return to MAIN in
            // TransitionFinished switches it back on.
            m_KeyBindingsSelectionPanel.gameObject.SetActive(false);
            m_KeyBindingsSelectionPanel.m_SelectableCollider.interactable = false;

            m_ControlsMainScreen.blocksRaycasts = false;
            m_ControlsKeyBindingsScreen.blocksRaycasts = true;
            m_ControlsKeyBindingsScreen.gameObject.SetActive(true);
            // Keep gamepad object parented to main screen, so it moves down as well.
            m_GamepadObject.gameObject.transform.parent = m_ControlsMainScreen.gameObject.transform;

            // While on the page, back goes through KeyBindingsBackWasPressed, which asks to save
            // before leaving.
            ITM.m_BackButtonCallback = KeyBindingsBackWasPressed;

            // Focus is cleared so nothing on the outgoing page stays selected; the back button
            // becomes the default target, and both ends of its navigation point at the second tab
            // button.
            SelectionManager.Instance.ClearLastSelection();
            SelectionManager.Instance.ResetSelectionMarker();
            EventSystem.current.SetSelectedGameObject(null);

            m_MainCanvasGroup.blocksRaycasts = false;
            m_DefaultSelectedGameObject = ITM.m_BackButtonObject;
            ITM.SetupBackAndSelect_Navigation(m_OptionsMenuRef.m_TabButtons[1], m_OptionsMenuRef.m_TabButtons[1]);
            m_OptionsMenuRef.SetupTabNavigations(ITM.m_BackButtonObject.GetComponent<Selectable>(), ITM.m_BackButtonObject.GetComponent<Selectable>());
        }
        else
        {
            // Coming back: the main page returns top to center while the key bindings page leaves
            // center to bottom.
            m_MainMenu_StartPoint = m_TopScreenPoint;
            m_MainMenu_GoalPoint = m_CenterScreenPoint;

            m_KeysMenu_StartPoint = m_CenterScreenPoint;
            m_KeysMenu_GoalPoint = m_BottomScreenPoint;

            m_ControlsKeyBindingsScreen.blocksRaycasts = false;
            m_ControlsMainScreen.gameObject.SetActive(true);
            m_KeyBindingsButton.gameObject.SetActive(true);
            m_ControlsMainScreen.blocksRaycasts = true;
            EventSystem.current.SetSelectedGameObject(null);

            // Back does nothing during the return; TransitionFinished installs the options menu's
            // final back callback.
            InterfaceTransitionManager.Instance.m_BackButtonCallback = null;
        }

        // Settles the edits in both directions: after a confirmation, Yes saves them and No
        // reloads storage, dropping them.
        if (InterfaceTransitionManager.Instance.YesWasPressed)
        {
            SaveSettings();
        }
        else
        {
            LoadSettings();
        }
    }

    /// <summary>
    /// Gamepad counterpart of the key bindings toggle; here back calls this method directly, so
    /// leaving the gamepad page asks no question.
    /// </summary>
    public void ToggleTransitionBetweenGamepad()
    {
        ScreenState transitioningTowardsState = ScreenState.INVALID;
        if (m_CurrentScreenState == ScreenState.MAIN)
        {
            transitioningTowardsState = ScreenState.GAMEPAD;
        }
        else
        {
            transitioningTowardsState = ScreenState.MAIN;
        }

        // Attempting to transition towards the same state we're currently transition to? Cancel out!
        if (m_TransitioningScreenState == transitioningTowardsState)
        {
            return;
        }

        m_TransitioningScreenState = transitioningTowardsState;
        SelectionManager.Instance.ResetSelectionMarker();

        m_TransitionTimer = 0.0f;
        m_IsTransitioning = true;
        m_OptionsMenuRef.m_InTransition = true;

        InterfaceTransitionManager ITM = InterfaceTransitionManager.Instance;

        ITM.m_InterfaceTransitionManager_CanvasGroup.blocksRaycasts = false;
        m_ControlsMainScreen.gameObject.transform.parent = m_MaskableParent.transform;
        m_ControlsGamepadScreen.gameObject.transform.parent = m_MaskableParent.transform;

        // Set for both directions, then overwritten below: set again to this method going in, and
        // cleared to null coming back.
        InterfaceTransitionManager.Instance.m_BackButtonCallback = ToggleTransitionBetweenGamepad;

        if (m_CurrentScreenState == ScreenState.MAIN)
        {
            // Going in: the main page moves center to top and the gamepad page bottom to center.
            m_MainMenu_StartPoint = m_CenterScreenPoint;
            m_MainMenu_GoalPoint = m_TopScreenPoint;

            m_GamepadMenu_StartPoint = m_BottomScreenPoint;
            m_GamepadMenu_GoalPoint = m_CenterScreenPoint;

            // The gamepad launcher's selection panel is switched off for the slide and switched
            // back on in TransitionFinished.
            m_GamepadSelectionPanel.gameObject.SetActive(false);
            m_GamepadSelectionPanel.m_SelectableCollider.interactable = false;

            m_ControlsMainScreen.blocksRaycasts = false;
            m_ControlsGamepadScreen.blocksRaycasts = true;
            m_ControlsGamepadScreen.gameObject.SetActive(true);
            // Keep key bindings object parented to main screen, so it moves down as well.
            m_KeyBindingsObject.gameObject.transform.parent = m_ControlsMainScreen.gameObject.transform;

            ITM.m_BackButtonCallback = ToggleTransitionBetweenGamepad;

            SelectionManager.Instance.ClearLastSelection();
            SelectionManager.Instance.ResetSelectionMarker();
            EventSystem.current.SetSelectedGameObject(null);

            m_MainCanvasGroup.blocksRaycasts = false;
            m_DefaultSelectedGameObject = ITM.m_BackButtonObject;
            ITM.SetupBackAndSelect_Navigation(m_OptionsMenuRef.m_TabButtons[1], m_OptionsMenuRef.m_TabButtons[1]);
            m_OptionsMenuRef.SetupTabNavigations(ITM.m_BackButtonObject.GetComponent<Selectable>(), ITM.m_BackButtonObject.GetComponent<Selectable>());
        }
        else
        {
            // Coming back: main returns top to center while the gamepad page leaves center to
            // bottom.
            m_MainMenu_StartPoint = m_TopScreenPoint;
            m_MainMenu_GoalPoint = m_CenterScreenPoint;

            m_GamepadMenu_StartPoint = m_CenterScreenPoint;
            m_GamepadMenu_GoalPoint = m_BottomScreenPoint;

            m_ControlsGamepadScreen.blocksRaycasts = false;
            m_ControlsMainScreen.blocksRaycasts = true;
            m_ControlsMainScreen.gameObject.SetActive(true);
            m_GamepadButton.gameObject.SetActive(true);
            EventSystem.current.SetSelectedGameObject(null);
            InterfaceTransitionManager.Instance.m_BackButtonCallback = null;
        }

        // Same save-or-reload step as the key bindings toggle.
        if (InterfaceTransitionManager.Instance.YesWasPressed)
        {
            SaveSettings();
        }
        else
        {
            LoadSettings();
        }
    }

    /// <summary>
    /// Cancels any slide and puts every piece back in its MAIN layout at once; Exit calls it so the
    /// page reopens on MAIN.
    /// </summary>
    public void ResetScreenPositionings()
    {
        m_IsTransitioning = false;
        m_TransitionTimer = 0.0f;

        // State and target go back to their starting values, so the next toggle starts from MAIN
        // with nothing for the repeat guard to match.
        m_CurrentScreenState = ScreenState.MAIN;
        m_TransitioningScreenState = ScreenState.INVALID;

        // Reset controls screens
        m_ControlsMainScreen.gameObject.SetActive(true);
        m_ControlsMainScreen.blocksRaycasts = true;
        // The launcher objects are parented under the main screen while it is moved to center,
        // then returned to this object.
        m_GamepadObject.gameObject.transform.parent = m_ControlsMainScreen.gameObject.transform;
        m_KeyBindingsObject.gameObject.transform.parent = m_ControlsMainScreen.gameObject.transform;
        m_ControlsMainScreen.transform.position = m_CenterScreenPoint.transform.position;
        m_KeyBindingsObject.transform.position = m_KeyBindingsStartPos.position;
        m_GamepadObject.transform.position = m_GamepadStartPos.position;
        

        m_GamepadObject.gameObject.transform.parent = gameObject.transform;
        m_KeyBindingsObject.gameObject.transform.parent = gameObject.transform;


        // Sub-pages are hidden and their launcher buttons and selection panels made usable again,
        // undoing what the toggles and TransitionFinished switch off.
        m_ControlsKeyBindingsScreen.gameObject.SetActive(false);
        m_KeyBindingsButton.interactable = true;
        m_KeyBindingsButton.gameObject.SetActive(true);
        m_KeyBindingsSelectionPanel.gameObject.SetActive(true);
        m_KeyBindingsSelectionPanel.m_SelectableCollider.interactable = true;

        m_ControlsGamepadScreen.gameObject.SetActive(false);
        m_GamepadButton.interactable = true;
        m_GamepadButton.gameObject.SetActive(true);
        m_GamepadSelectionPanel.gameObject.SetActive(true);
        m_GamepadSelectionPanel.m_SelectableCollider.interactable = true;
        m_ControlsMainScreen.gameObject.transform.parent = gameObject.transform;

        // Alphas faded by UpdateTransition go back to fully visible.
        m_ControlsMainScreen.alpha = 1f;
        m_KeyBindingsButtonImage.color = new Color(m_KeyBindingsButtonImage.color.r, m_KeyBindingsButtonImage.color.g, m_KeyBindingsButtonImage.color.b, 1f);
        m_KeyBindingsButtonText.color = new Color(m_KeyBindingsButtonText.color.r, m_KeyBindingsButtonText.color.g, m_KeyBindingsButtonText.color.b, 1f);

        m_GamepadButtonImage.color = new Color(m_GamepadButtonImage.color.r, m_GamepadButtonImage.color.g, m_GamepadButtonImage.color.b, 1f);
        m_GamepadButtonText.color = new Color(m_GamepadButtonText.color.r, m_GamepadButtonText.color.g, m_GamepadButtonText.color.b, 1f);

        // Back returns to the options menu's own handler.
        InterfaceTransitionManager.Instance.m_BackButtonCallback = m_OptionsMenuRef.GetFinalBackPressCallback();
    }

    /// <summary>
    /// Called by UpdateTransition once eased progress reaches 1; unlocks input, applies the
    /// end-of-slide layout for the target, then commits it as the current state, leaving
    /// m_TransitioningScreenState as is.
    /// </summary>
    public void TransitionFinished()
    {
        m_IsTransitioning = false;
        m_OptionsMenuRef.m_InTransition = false;

        InterfaceTransitionManager ITM = InterfaceTransitionManager.Instance;
        ITM.m_InterfaceTransitionManager_CanvasGroup.blocksRaycasts = true;

        // Arriving at key bindings: the main page and its launcher button are hidden, the sub-page
        // returns under this object, and with a gamepad the back button gets hover.
        if (m_TransitioningScreenState == ScreenState.KEY_BINDINGS)
        {
            m_ControlsMainScreen.gameObject.SetActive(false);
            m_KeyBindingsButton.gameObject.SetActive(false);
            m_ControlsKeyBindingsScreen.gameObject.transform.parent = gameObject.transform;

            m_DefaultSelectedGameObject = ITM.m_BackButtonObject;

            if (KeyCodeInputManager.Instance.GamepadMode)
            {
                SelectionManager.Instance.OnHover(ITM.m_BackButtonObject);
            }
        }
        else if (m_TransitioningScreenState == ScreenState.GAMEPAD)
        {
            // Arriving at the gamepad page follows the same steps with the gamepad page and
            // launcher.
            m_ControlsMainScreen.gameObject.SetActive(false);
            m_GamepadButton.gameObject.SetActive(false);
            m_ControlsGamepadScreen.gameObject.transform.parent = gameObject.transform;

            m_DefaultSelectedGameObject = ITM.m_BackButtonObject;

            if (KeyCodeInputManager.Instance.GamepadMode)
            {
                SelectionManager.Instance.OnHover(ITM.m_BackButtonObject);
            }
        }
        else if (m_TransitioningScreenState == ScreenState.MAIN)
        {
            // Going back to main menu - we need to set a bunch of things inactive that got disabled from before, etc.
            if (m_CurrentScreenState == ScreenState.KEY_BINDINGS)
            {
                // Leaving key bindings: the page is hidden and its launcher made usable again;
                // with a gamepad, focus lands on the key bindings button that opened it.
                m_ControlsKeyBindingsScreen.gameObject.SetActive(false);
                m_KeyBindingsButton.interactable = true;
                m_KeyBindingsSelectionPanel.gameObject.SetActive(true);
                m_KeyBindingsSelectionPanel.m_SelectableCollider.interactable = true;

                if (KeyCodeInputManager.Instance.GamepadMode)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                    SelectionManager.Instance.OnHover(m_KeyBindingsButton.gameObject);
                }
                else
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }

                // The gamepad launcher, parented under the main screen for the slide in, returns
                // to this object.
                m_GamepadObject.gameObject.transform.parent = gameObject.transform;
            }
            else if (m_CurrentScreenState == ScreenState.GAMEPAD)
            {
                // Leaving the gamepad page mirrors the key bindings branch, with focus on the
                // gamepad button and the key bindings launcher returned to this object.
                m_ControlsGamepadScreen.gameObject.SetActive(false);
                m_GamepadButton.interactable = true;
                m_GamepadSelectionPanel.gameObject.SetActive(true);
                m_GamepadSelectionPanel.m_SelectableCollider.interactable = true;

                if (KeyCodeInputManager.Instance.GamepadMode)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                    SelectionManager.Instance.OnHover(m_GamepadButton.gameObject);
                }
                else
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }

                m_KeyBindingsObject.gameObject.transform.parent = gameObject.transform;
            }

            // The main screen leaves the maskable parent, and back, default selection and
            // navigation return to their main-page setup as in Enter.
            m_ControlsMainScreen.gameObject.transform.parent = gameObject.transform;

            InterfaceTransitionManager.Instance.m_BackButtonCallback = m_OptionsMenuRef.GetFinalBackPressCallback();
            m_DefaultSelectedGameObject = m_MainDefaultSelectedObject;
            InterfaceTransitionManager.Instance.SetupBackAndSelect_Navigation(m_DefaultBottomSelection, m_OptionsMenuRef.m_TabButtons[1]);
            m_OptionsMenuRef.SetupTabNavigations(ITM.m_BackButtonObject.GetComponent<Selectable>(), m_DefaultSelectedGameObject.GetComponent<Button>());
        }

        // Done last, because the branches above read the old state to know which page is being
        // left.
        m_CurrentScreenState = m_TransitioningScreenState;
    }

    /// <summary>
    /// Advances one frame of the slide: moves the main screen and the sub-page, fades them in
    /// opposite directions, and calls TransitionFinished at the end.
    /// </summary>
    public void UpdateTransition()
    {
        // Adds this frame's time and clamps: with m_TransitionTime 1 and 0.98 elapsed, a 0.03
        // frame gives 1.01, which is stored as 1.
        m_TransitionTimer = (m_TransitionTimer += Time.deltaTime) >= m_TransitionTime ? m_TransitionTime : m_TransitionTimer;

        // Sine of progress times π/2 starts fast and settles: at half the time the screens have
        // covered sin(π/4) ≈ 0.707 of the distance, and at full time 1.
        float easedProgress = Mathf.Sin(m_TransitionTimer / m_TransitionTime * (Mathf.PI * 0.5f)); // Ease Out

        // Transition the main menu screen
        Vector3 mainMenuWillBeAt = Vector3.Lerp(m_MainMenu_StartPoint.position, m_MainMenu_GoalPoint.position, easedProgress);
        // The main screen's movement this frame, added below to the launcher object that is not
        // parented under it, so that object keeps pace.
        Vector3 positionOffset = mainMenuWillBeAt - m_ControlsMainScreen.transform.position;
        m_ControlsMainScreen.transform.position = mainMenuWillBeAt;

        // Transition towards or away from temp screens
        if (m_TransitioningScreenState == ScreenState.KEY_BINDINGS || (m_TransitioningScreenState == ScreenState.MAIN && m_CurrentScreenState == ScreenState.KEY_BINDINGS))
        {
            // Covers both directions of a key bindings slide: going in, or returning to MAIN while
            // the current state is still KEY_BINDINGS.
            m_KeyBindingsObject.transform.position += positionOffset;
            m_ControlsKeyBindingsScreen.transform.position = Vector3.Lerp(m_KeysMenu_StartPoint.position, m_KeysMenu_GoalPoint.position, easedProgress);
        }
        else if (m_TransitioningScreenState == ScreenState.GAMEPAD || (m_TransitioningScreenState == ScreenState.MAIN && m_CurrentScreenState == ScreenState.GAMEPAD))
        {
            // Gamepad slides move the gamepad launcher by the same offset and lerp the gamepad
            // page between its own points.
            m_GamepadObject.transform.position += positionOffset;
            m_ControlsGamepadScreen.transform.position = Vector3.Lerp(m_GamepadMenu_StartPoint.position, m_GamepadMenu_GoalPoint.position, easedProgress);
        }

        // TransitionFinished runs before the fade block, so on this last frame the fade reads the
        // already committed m_CurrentScreenState.
        if (easedProgress >= 1f)
        {
            TransitionFinished();
        }
        
        // Fade towards or away from temp screens
        if (m_TransitioningScreenState == ScreenState.KEY_BINDINGS)
        {
            // Going in: the main page and the launcher button fade out as the sub-page fades in,
            // all by the same eased progress.
            m_ControlsMainScreen.alpha = 1f - easedProgress;

            float invEasedProgress = 1f - easedProgress;
            m_KeyBindingsButtonImage.color = new Color(m_KeyBindingsButtonImage.color.r, m_KeyBindingsButtonImage.color.g, m_KeyBindingsButtonImage.color.b, invEasedProgress);
            m_KeyBindingsButtonText.color = new Color(m_KeyBindingsButtonText.color.r, m_KeyBindingsButtonText.color.g, m_KeyBindingsButtonText.color.b, invEasedProgress);

            m_ControlsKeyBindingsScreen.alpha = easedProgress;
        }
        else if (m_TransitioningScreenState == ScreenState.GAMEPAD)
        {
            // Same fade for the gamepad page and its launcher.
            m_ControlsMainScreen.alpha = 1f - easedProgress;

            float invEasedProgress = 1f - easedProgress;
            m_GamepadButtonImage.color = new Color(m_GamepadButtonImage.color.r, m_GamepadButtonImage.color.g, m_GamepadButtonImage.color.b, invEasedProgress);
            m_GamepadButtonText.color = new Color(m_GamepadButtonText.color.r, m_GamepadButtonText.color.g, m_GamepadButtonText.color.b, invEasedProgress);

            m_ControlsGamepadScreen.alpha = easedProgress;
        }
        else if (m_TransitioningScreenState == ScreenState.MAIN)
        {
            // Coming back: the main page fades in, and the launcher of the page being left fades
            // in while that page fades out.
            m_ControlsMainScreen.alpha = easedProgress;

            if (m_CurrentScreenState == ScreenState.KEY_BINDINGS)
            {
                m_KeyBindingsButtonImage.color = new Color(m_KeyBindingsButtonImage.color.r, m_KeyBindingsButtonImage.color.g, m_KeyBindingsButtonImage.color.b, easedProgress);
                m_KeyBindingsButtonText.color = new Color(m_KeyBindingsButtonText.color.r, m_KeyBindingsButtonText.color.g, m_KeyBindingsButtonText.color.b, easedProgress);

                m_ControlsKeyBindingsScreen.alpha = 1f - easedProgress;
            }
            else if (m_CurrentScreenState == ScreenState.GAMEPAD)
            {
                m_GamepadButtonImage.color = new Color(m_GamepadButtonImage.color.r, m_GamepadButtonImage.color.g, m_GamepadButtonImage.color.b, easedProgress);
                m_GamepadButtonText.color = new Color(m_GamepadButtonText.color.r, m_GamepadButtonText.color.g, m_GamepadButtonText.color.b, easedProgress);

                m_ControlsGamepadScreen.alpha = 1f - easedProgress;
            }
        }
    }

    /// <summary>
    /// Duplicate check handed to every row: returns false if any row already holds keyCode, the
    /// asking row included, and true otherwise.
    /// </summary>
    public bool IsKeyAvailableToUse(KeyCode keyCode)
    {
        foreach (KeyCodeInput keyInput in m_KeyInputs)
        {
            if (keyInput.LastKeyCodePressed == keyCode)
            {
                return false;
            }
        }

        return true;
    }

    #endregion

    #region enum definitions

    /// <summary>
    /// NORMAL is 0 and INVERTED is 1, the ints exchanged with the inversion ArrowInput.
    /// </summary>
    public enum LookSettings { INVALID = -1, NORMAL, INVERTED, COUNT };
    /// <summary>
    /// INVALID means no target; it is the starting target and the one ResetScreenPositionings
    /// restores.
    /// </summary>
    public enum ScreenState { INVALID = -1, MAIN, KEY_BINDINGS, GAMEPAD, COUNT };

    #endregion
}
