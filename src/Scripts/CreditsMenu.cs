/*
 * Runs the credits screen. The camera travels along a path from the main menu to the credits view
 * while spotlights cross-fade and particles fade in. The TextMeshPro body and its shadow copy then
 * scroll upward until one full text height has passed or the player backs out, and the reverse
 * path runs back to the menu. Enter and SetNextState start a path with BeginCamPath, then run
 * FinishingPath, which waits while m_CameraMover is active and then sets the final UI and lights.
 * Update does nothing during travel. SnapEnter places the camera at the path end with no travel,
 * and the next Update installs the back handling.
 */
using UnityEngine;
using TMPro;
using Holoville.HOTween;
using System.Collections;
using UnityEngine.UI; // Needs to be included for Unity 4.6 canvas UI

public class CreditsMenu : MenuScreen
{
    public CanvasGroup m_MainMenuCanvasGroup;
    public FELoop m_FELoop;

    public TextMeshProUGUI m_TMProScrollingTextBody;
    public TextMeshProUGUI m_TMProScrollingShadowBody;

    /// <summary>
    /// Base scroll rate. Each frame Update advances by a quarter of m_ScrollSpeed * deltaTime,
    /// multiplied by the current speed modifier.
    /// </summary>
    public float m_ScrollSpeed = 1.0f;

    public AudioClip mMainToCreditsAudioClip;
    public AudioClip mCreditsToMainAudioClip;

    /// <summary>
    /// Moves between the default and the target value while any controller input or mouse button is
    /// held, and clamps at each end.
    /// </summary>
    private float m_ScrollSpeedModifierCurrent = 1.0f;
    public float m_ScrollSpeedModifierDefault = 1.0f;
    public float m_ScrollSpeedModifierTarget = 1.0f;

    public GameObject m_MainMenuFX;

    public ParticleSystem[] m_CreditsParticles;
    /// <summary>
    /// Alpha of each particle material's "_TintColor" that FadeParticles reaches when entering the
    /// credits.
    /// </summary>
    public float m_CreditsParticleIntensity;

    public EpilogueSelection m_EpilogueSelection;
    /// <summary>
    /// Set by SnapEnter and cleared by the first Update that finds it set, so that frame installs
    /// the back callback and navigation once.
    /// </summary>
    private bool m_EnteredCreditsQuickly = false;

    public GameObject m_MainScreenLightsParent;
    public GameObject m_CreditsScreenLightsParent;

    public Light m_Main_Spotlight;
    public Light m_Credits_Spotlight;

    /// <summary>
    /// Recorded by InitializeLights and used as full brightness in every fade. If InitializeLights
    /// never runs, both values stay 0 and the spotlights fade to dark.
    /// </summary>
    private float m_Main_Spotlight_StartIntensity;
    private float m_Credits_Spotlight_StartIntensity;

    /// <summary>
    /// Delays measured from the start of a path before the spotlight cross-fade begins (enter and
    /// exit), followed by the fade length.
    /// </summary>
    public float m_CreditsLight_EnterFadeTime;
    public float m_CreditsLight_ExitFadeTime;
    public float m_CreditsLight_FadeDuration;

    /// <summary>
    /// SetNextState ignores a request for the state already held, so repeated Exit calls don't
    /// restart the return path.
    /// </summary>
    private TravelState m_CurrentState = TravelState.INVALID;

    /// <summary>
    /// The state values are also indices into m_CamPaths and m_FocusPaths, and COUNT sizes those
    /// arrays.
    /// </summary>
    public enum TravelState
    {
        INVALID = -1,

        MAIN_TO_CREDITS = 0,
        CREDITS_TO_MAIN = 1,

        COUNT = 2
    }

    /// <summary>
    /// One path together with the speed and ease type handed to CameraMover.StartMove.
    /// </summary>
    [System.Serializable]
    public class CamPath
    {
        public PathManager m_Path;
        public float m_Speed;
        public EaseType m_LerpType;
    }

    /// <summary>
    /// Index 0 is main-to-credits and index 1 is credits-to-main. The focus paths move
    /// m_FocusObject, which the camera is turned to face during travel.
    /// </summary>
    public CamPath[] m_CamPaths = new CamPath[(int)TravelState.COUNT];
    public CamPath[] m_FocusPaths = new CamPath[(int)TravelState.COUNT];

    private RectTransform m_textRectTransform;
    private RectTransform m_shadowRectTransform;

    /// <summary>
    /// Scroll distance of one pass: the text's preferred height plus 30 units of padding.
    /// </summary>
    private float m_Height;

    /// <summary>
    /// Captured in Start. Update places the text and shadow at these positions plus the scroll
    /// offset.
    /// </summary>
    private Vector3 m_vTextStartPosition;
    private Vector3 m_vShadowStartPosition;

    private float m_ScrollPosition;

    public Button m_WickButton;

    public Camera m_MainCamera;
    public CameraMover m_CameraMover;
    public GameObject m_FocusObject;
    /// <summary>
    /// Assigned only when m_FocusObject is set, and BeginCamPath only uses it in that case.
    /// </summary>
    private CameraMover m_FocusMover;
    public CameraShaker m_CameraShaker;

    void Awake()
    {
        // Get init datas
        m_textRectTransform = m_TMProScrollingTextBody.GetComponent<RectTransform>();
        m_shadowRectTransform = m_TMProScrollingShadowBody.GetComponent<RectTransform>();

        if (m_FocusObject != null) {
            m_FocusMover = m_FocusObject.GetComponent<CameraMover>();
        }

        // The button stays hidden until a finished entry shows it.
        m_WickButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Records the spotlights' scene intensities as full brightness, then darkens the credits
    /// spotlight so the first main-to-credits fade raises it from 0.
    /// </summary>
    public void InitializeLights()
    {
        m_CreditsScreenLightsParent.gameObject.SetActive(false);
        m_Main_Spotlight_StartIntensity = m_Main_Spotlight.intensity;
        m_Credits_Spotlight_StartIntensity = m_Credits_Spotlight.intensity;
        m_Credits_Spotlight.intensity = 0.0f;
    }

    void Start()
    {
        m_vTextStartPosition = m_textRectTransform.position;
        m_vShadowStartPosition = m_shadowRectTransform.position;
        m_ScrollPosition = 0.0f;
        m_Height = m_TMProScrollingTextBody.preferredHeight + 30.0f;
    }

    void Update()
    {
        // Scrolling, input handling and the automatic exit all wait until the camera path has
        // finished.
        if(m_CameraMover.IsActive()) {
            // Don't do any input handling while path is being followed!
            return;
        }

        // Sets the same back handling that FinishingPath sets at the end of MAIN_TO_CREDITS. It
        // runs only when SceneManager.Instance.ReturnToCredits is false.
        if (m_EnteredCreditsQuickly && !SceneManager.Instance.ReturnToCredits)
        {
            InterfaceTransitionManager itm = InterfaceTransitionManager.Instance;
            itm.m_BackButtonCallback = Exit;
            itm.m_SelectButtonCallback = null;
            itm.ShowDisplay(true, true, false, false, false, false);
            m_EnteredCreditsQuickly = false;
            // The button is shown when GetReduceTextureQuality is true, which
            // DeveloperModeScreen.UnlockWickBUTTon sets. Navigation then points at it; otherwise
            // navigation points at m_DefaultBottomSelection.
            if (SaveGameController.Instance.GetReduceTextureQuality())
            {
                m_WickButton.gameObject.SetActive (true);
                Selectable bwickControl = m_WickButton.GetComponent<Selectable>();
                itm.SetupBackAndSelect_Navigation (bwickControl, bwickControl);
            } else {
                m_WickButton.gameObject.SetActive (false);
                itm.SetupBackAndSelect_Navigation (m_DefaultBottomSelection, m_DefaultBottomSelection);
            }

        }

        // FadeText(false) leaves both text objects inactive after an earlier visit, so they are
        // switched back on here.
        if (!m_TMProScrollingTextBody.gameObject.activeInHierarchy) {
            m_TMProScrollingTextBody.gameObject.SetActive (true);
            m_TMProScrollingShadowBody.gameObject.SetActive (true);
        }

        // Restores full alpha when a previous fade-out left the text transparent.
        if (m_TMProScrollingTextBody.color.a <= Mathf.Epsilon)
        {
            m_TMProScrollingTextBody.color = new Color (m_TMProScrollingTextBody.color.r, m_TMProScrollingTextBody.color.g, m_TMProScrollingTextBody.color.b, 1.0f);
            m_TMProScrollingShadowBody.color = new Color (m_TMProScrollingShadowBody.color.r, m_TMProScrollingShadowBody.color.g, m_TMProScrollingShadowBody.color.b, 1.0f);
        }

        // New content changes the loop length, so the height is recomputed.
        if (m_TMProScrollingTextBody.hasChanged) {
            m_Height = m_TMProScrollingTextBody.preferredHeight + 30.0f;
        }

        // The modulo keeps the offset within one text height. For example, height 500 and position
        // 520 give an offset of 20.
        m_textRectTransform.position = new Vector3 (m_vTextStartPosition.x, m_vTextStartPosition.y + m_ScrollPosition % m_Height, m_vTextStartPosition.z);
        m_shadowRectTransform.position = new Vector3 (m_vShadowStartPosition.x, m_vShadowStartPosition.y + m_ScrollPosition % m_Height, m_vShadowStartPosition.z);

        KeyCodeInputManager kcim = KeyCodeInputManager.Instance;
        bool skipping_credits = kcim.IsControllerInput() || kcim.IsMouseAnyButton();
        if (skipping_credits)
        {
            // Both directions change at a rate of (target - default) per second, so a full swing
            // takes one second. With default 1 and target 4, holding input raises the modifier by
            // 3 per second until it reaches 4; releasing lowers it back to 1 at the same rate.
            m_ScrollSpeedModifierCurrent += (m_ScrollSpeedModifierTarget - m_ScrollSpeedModifierDefault) * Time.deltaTime;
            m_ScrollSpeedModifierCurrent = Mathf.Min(m_ScrollSpeedModifierCurrent, m_ScrollSpeedModifierTarget);
        }
        else
        {
            m_ScrollSpeedModifierCurrent += (m_ScrollSpeedModifierDefault - m_ScrollSpeedModifierTarget) * Time.deltaTime;
            m_ScrollSpeedModifierCurrent = Mathf.Max(m_ScrollSpeedModifierCurrent, m_ScrollSpeedModifierDefault);
        }

        // Lerp from 0 with t = 0.25 is a quarter of the value. With speed 100 and deltaTime 0.02
        // this gives 0.5 per frame, or 2 when the modifier is 4.
        float actual_speed = Mathf.Lerp(0.0f, m_ScrollSpeed * Time.deltaTime, 0.25f);
        m_ScrollPosition += actual_speed * m_ScrollSpeedModifierCurrent;

        // With mouse or keyboard, a selection is cleared once the pointer is off every UI object.
        // In gamepad mode, the back button is hovered whenever nothing is selected, so a control
        // always has focus.
        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && !KeyCodeInputManager.Instance.GamepadMode && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null) {
            SelectionManager.Instance.ResetSelectionMarker ();
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject (null);
        }

        if (KeyCodeInputManager.Instance.GamepadMode && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null) {
            SelectionManager.Instance.OnHover (InterfaceTransitionManager.Instance.m_BackButtonObject);
        }

        // After one full pass the screen returns to the main menu by itself.
        if (m_ScrollPosition >= m_Height) {
            Exit();
        }
    }

    /// <summary>
    /// Takes an int and casts it to TravelState. BeginCamPath must run first, because FinishingPath
    /// reads the camera tween's duration and loops while the mover is active.
    /// </summary>
    public void SetNextState(int stateInt)
    {
        TravelState state = (TravelState)stateInt;

        if (state == m_CurrentState) {
            return;
        }

        m_CurrentState = state;

        BeginCamPath(stateInt);

        SelectionManager.Instance.ResetSelectionMarker();

        StartCoroutine(FinishingPath(m_CurrentState));
    }

    /// <summary>
    /// pathIndex is a TravelState value and picks the matching camera and focus paths.
    /// </summary>
    public void BeginCamPath(int pathIndex)
    {
        CamPath camPath = m_CamPaths[pathIndex];
        m_CameraMover.StartMove(camPath.m_Path.NodeList, camPath.m_Speed, camPath.m_LerpType);
        if (m_FocusObject != null) {
            CamPath focusPath = m_FocusPaths[pathIndex];
            BeginFocusPath(focusPath);
        }
    }

    public void BeginFocusPath(CamPath focusPath)
    {
        m_FocusMover.StartMove(focusPath.m_Path.NodeList, focusPath.m_Speed, focusPath.m_LerpType);
        StartCoroutine(UpdateFocusRotation());
    }

    /// <summary>
    /// Each frame while the camera's translate tween exists, the camera is turned toward the moving
    /// focus object. One last turn after the tween ends matches the final positions.
    /// </summary>
    public IEnumerator UpdateFocusRotation()
    {
        while (m_CameraMover.mTranslateTween != null)
        {
            SnapCamForwardToFocus();
            yield return null;
        }
        // Last check
        SnapCamForwardToFocus();
    }

    private void SnapCamForwardToFocus()
    {
        // The dot product of two unit vectors is 1 when they point the same way, so the camera is
        // rotated only when it is off that direction. LookRotation uses world up.
        Vector3 vWantedForward = (m_FocusObject.transform.position - m_CameraMover.transform.position).normalized;
        Vector3 vCamForward = m_CameraMover.transform.forward;
        if (Mathf.Abs(Vector3.Dot(vWantedForward, vCamForward) - 1.0f) > Mathf.Epsilon) {
            Quaternion qLookRot = Quaternion.LookRotation(vWantedForward);
            m_CameraMover.transform.rotation = qLookRot;
        } else {
            return;
        }
    }

    public IEnumerator FinishingPath(TravelState state)
    {
        InterfaceTransitionManager itm = InterfaceTransitionManager.Instance;

        // The display is changed and both callbacks are cleared, so back or select input during
        // travel does nothing.
        itm.ShowDisplay(false, true, true, true, true, true);
        itm.m_BackButtonCallback = null;
        itm.m_SelectButtonCallback = null;

        switch (state)
        {
            case TravelState.MAIN_TO_CREDITS:
                m_WickButton.gameObject.SetActive(false);
                m_MainMenuCanvasGroup.interactable = false;
                m_MainMenuCanvasGroup.blocksRaycasts = false;
                m_CreditsScreenLightsParent.gameObject.SetActive(true);
                m_TMProScrollingTextBody.gameObject.SetActive(true);
                m_TMProScrollingShadowBody.gameObject.SetActive(true);
                // The particle fade uses the camera tween's full duration, so particles and camera
                // finish together.
                StartCoroutine(FadeParticles(true, m_CreditsParticleIntensity, m_CameraMover.mTranslateTween.fullDuration));
                SoundManager.Instance.PlayClip(mMainToCreditsAudioClip, 1.0f, false);
                break;

            case TravelState.CREDITS_TO_MAIN:
                m_MainScreenLightsParent.gameObject.SetActive(true);
                // The text fades out over 0.5 s and is then deactivated. The particles fade to
                // alpha 0 and are deactivated at the end.
                StartCoroutine(FadeText(false, 0.5f));
                StartCoroutine(FadeParticles(false, 0.0f, m_CameraMover.mTranslateTween.fullDuration));
                itm.SetupBackAndSelect_Navigation(m_DefaultBottomSelection, m_DefaultBottomSelection);
                m_FELoop.SetState(FELoop.FELOOPSTATE.CREDITS_TO_MAIN);
                m_WickButton.gameObject.SetActive (false);
                SoundManager.Instance.PlayClip(mCreditsToMainAudioClip, 1.0f, false);
                break;

            default:
                break;
        }

        bool lightFadeStartedTransition = false;
        bool lightFadeFinishedTransition = false;

        float lightFadeStartTimer = 0.0f;
        float lightFadeDurationTimer = 0.0f;
        // The loop ends when the camera mover stops. The light fade advances only inside the loop,
        // so if the path ends first the intensities stay where they reached.
        while (m_CameraMover.IsActive())
        {
            if (state == TravelState.MAIN_TO_CREDITS || state == TravelState.CREDITS_TO_MAIN)
            {
                if (!lightFadeStartedTransition)
                {
                    lightFadeStartTimer += Time.deltaTime;
                    if ((state == TravelState.MAIN_TO_CREDITS && lightFadeStartTimer >= m_CreditsLight_EnterFadeTime) ||
                        (state == TravelState.CREDITS_TO_MAIN && lightFadeStartTimer >= m_CreditsLight_ExitFadeTime))
                    {
                        lightFadeStartedTransition = true;
                    }
                }
                else if (!lightFadeFinishedTransition)
                {
                    lightFadeDurationTimer += Time.deltaTime;
                    if (lightFadeDurationTimer >= m_CreditsLight_FadeDuration)
                    {
                        lightFadeDurationTimer = m_CreditsLight_FadeDuration;
                        lightFadeStartedTransition = true;
                    }

                    // The fade timer is clamped at the duration, so lerp tops out at 1. With a 2 s
                    // fade and 0.5 s elapsed, lerp is 0.25: in MAIN_TO_CREDITS the main spotlight
                    // is at 75% of its start intensity and the credits spotlight at 25%.
                    float lerp = (lightFadeDurationTimer / m_CreditsLight_FadeDuration);
                    float inverseLerp = 1.0f - lerp;
                    if (state == TravelState.CREDITS_TO_MAIN)
                    {
                        m_Main_Spotlight.intensity = m_Main_Spotlight_StartIntensity * lerp;
                        m_Credits_Spotlight.intensity = m_Credits_Spotlight_StartIntensity * inverseLerp;
                    }
                    else if (state == TravelState.MAIN_TO_CREDITS)
                    {
                        m_Main_Spotlight.intensity = m_Main_Spotlight_StartIntensity * inverseLerp;
                        m_Credits_Spotlight.intensity = m_Credits_Spotlight_StartIntensity * lerp;
                    }
                }
            }
            yield return null;
        }

        switch (state)
        {
            // On arrival the main-menu lights and FX are hidden, and Back is wired to Exit.
            case TravelState.MAIN_TO_CREDITS:
                m_MainScreenLightsParent.gameObject.SetActive(false);
                m_MainMenuFX.gameObject.SetActive(false);
                itm.ShowDisplay(true, true, false, false, false, false);
                itm.m_BackButtonCallback = Exit;
                if (SaveGameController.Instance.GetReduceTextureQuality())
                {
                    m_WickButton.gameObject.SetActive (true);
                    Selectable bwickControl = m_WickButton.GetComponent<Selectable>();
                    itm.SetupBackAndSelect_Navigation (bwickControl, bwickControl);
                } else {
                    m_WickButton.gameObject.SetActive (false);
                    itm.SetupBackAndSelect_Navigation (m_DefaultBottomSelection, m_DefaultBottomSelection);
                }
                break;

            // On return the main-menu canvas takes input again and this object deactivates, which
            // stops Update.
            case TravelState.CREDITS_TO_MAIN:
                m_CreditsScreenLightsParent.gameObject.SetActive(false);
                m_FELoop.SetState(FELoop.FELOOPSTATE.MAIN_MENU);
                itm.m_BackButtonCallback = null;
                m_MainMenuCanvasGroup.interactable = true;
                m_MainMenuCanvasGroup.blocksRaycasts = true;
                gameObject.SetActive(false);
                m_CreditsScreenLightsParent.SetActive(false);

                // Focus returns to the credits button only if nothing is selected and the pointer
                // is not over any UI.
                if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null &&
                    !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                {
                    SelectionManager.Instance.OnHover(m_FELoop.mCreditsButton.gameObject);
                }
                break;
        }
    }

    public override void Enter()
    {
        gameObject.SetActive(true);
        LoadSettings();
        // The state is set directly rather than through SetNextState, so entering always starts
        // the path even if the state already matched.
        const int pathIndex = 0;
        m_CurrentState = TravelState.MAIN_TO_CREDITS;
        var camPath = m_CamPaths[pathIndex];
        // Moves the path's first node to the camera's current pose, so travel starts from wherever
        // the camera is.
        camPath.m_Path.NodeList[0].transform.position = m_CameraMover.transform.position;
        camPath.m_Path.NodeList[0].transform.rotation = m_CameraMover.transform.rotation;
        m_CameraShaker.StopShaking(1.0f);
        var focusPath = m_FocusPaths[pathIndex];
        // The focus path starts at the same node, pushed 5 units along the main camera's forward,
        // so the first snap keeps the camera facing ahead.
        focusPath.m_Path.NodeList[0].transform.position = camPath.m_Path.NodeList[0].transform.position;
        focusPath.m_Path.NodeList[0].transform.rotation = camPath.m_Path.NodeList[0].transform.rotation;
        focusPath.m_Path.NodeList[0].transform.localPosition += m_MainCamera.transform.forward * 5.0f;
        BeginCamPath(pathIndex);
        StartCoroutine(FinishingPath(TravelState.MAIN_TO_CREDITS));
    }

    /// <summary>
    /// Enters the credits with no travel. Lights, FX and menu input are set to their end-of-path
    /// values, and the camera and focus object are placed at the last node of path 0 before the
    /// camera is turned to face the focus object.
    /// </summary>
    public void SnapEnter()
    {
        var itm = InterfaceTransitionManager.Instance;
        gameObject.SetActive(true);
        LoadSettings();
        m_CameraShaker.StopShaking(1.0f);
        m_EpilogueSelection.SetEpilogueState(false);
        m_MainMenuCanvasGroup.interactable = false;
        m_MainMenuCanvasGroup.blocksRaycasts = false;
        m_EnteredCreditsQuickly = true;
        m_Main_Spotlight.intensity = 0.0f;
        m_Credits_Spotlight.intensity = m_Credits_Spotlight_StartIntensity;
        m_MainMenuFX.gameObject.SetActive(false);
        m_MainScreenLightsParent.gameObject.SetActive(false);
        m_CreditsScreenLightsParent.gameObject.SetActive(true);
        const int pathIndex = 0;
        var camPathEndNode = m_CamPaths[pathIndex].m_Path.NodeList[m_CamPaths[pathIndex].m_Path.NodeList.Count - 1];
        m_CameraMover.transform.localPosition = camPathEndNode.transform.localPosition;
        var focusPathEndNode = m_FocusPaths[pathIndex].m_Path.NodeList[m_FocusPaths[pathIndex].m_Path.NodeList.Count - 1];
        m_FocusObject.transform.localPosition = focusPathEndNode.transform.localPosition;
        SnapCamForwardToFocus();
    }

    /// <summary>
    /// Called by the back callback and by Update after a full pass. Scroll is reset so the next
    /// visit starts at the top.
    /// </summary>
    public override void Exit()
    {
        m_MainMenuFX.gameObject.SetActive(true);
        // Passes whether SceneManager.Instance.SelectedLevel equals 5 to the epilogue selection.
        m_FELoop.mEpilogueSelection.SetEpilogueState(SceneManager.Instance.SelectedLevel == 5);
        SetNextState((int)TravelState.CREDITS_TO_MAIN);
        m_ScrollPosition = 0;
    }

    /// <summary>
    /// Fades alpha linearly between 0 and 1 over duration. At 0.25 s of a 0.5 s fade, alpha is 0.5
    /// in either direction. A duration below epsilon returns without touching the text.
    /// </summary>
    IEnumerator FadeText(bool on, float duration)
    {
        if (duration < Mathf.Epsilon) {
            yield break;
        }

        float timer = 0.0f;
        m_TMProScrollingTextBody.gameObject.SetActive(true);
        m_TMProScrollingShadowBody.gameObject.SetActive (true);
        while (timer < duration)
        {
            float lerp = (on ? (timer / duration) : 1.0f - (timer / duration));
            m_TMProScrollingTextBody.color = new Color (m_TMProScrollingTextBody.color.r, m_TMProScrollingTextBody.color.g, m_TMProScrollingTextBody.color.b, lerp);
            m_TMProScrollingShadowBody.color = new Color (m_TMProScrollingShadowBody.color.r, m_TMProScrollingShadowBody.color.g, m_TMProScrollingShadowBody.color.b, lerp);
            timer += Time.deltaTime;
            yield return null;
        }

        // Sets the exact end alpha, since the loop stops short of it. Fading out also deactivates
        // both text objects.
        if (on)
        {
            m_TMProScrollingTextBody.color = new Color (m_TMProScrollingTextBody.color.r, m_TMProScrollingTextBody.color.g, m_TMProScrollingTextBody.color.b, 1.0f);
            m_TMProScrollingShadowBody.color = new Color (m_TMProScrollingShadowBody.color.r, m_TMProScrollingShadowBody.color.g, m_TMProScrollingShadowBody.color.b, 1.0f);
        }
        else
        {
            m_TMProScrollingTextBody.color = new Color (m_TMProScrollingTextBody.color.r, m_TMProScrollingTextBody.color.g, m_TMProScrollingTextBody.color.b, 0.0f);
            m_TMProScrollingTextBody.gameObject.SetActive(false);
            m_TMProScrollingShadowBody.color = new Color (m_TMProScrollingShadowBody.color.r, m_TMProScrollingShadowBody.color.g, m_TMProScrollingShadowBody.color.b, 0.0f);
            m_TMProScrollingShadowBody.gameObject.SetActive (false);
        }
    }

    /// <summary>
    /// Blends each particle material's "_TintColor" alpha from its current value toward intensity.
    /// A start of 0.2, a target of 0.6 and a lerp of 0.5 give 0.4. Renderer.material gives each
    /// renderer its own instance, so the shared asset is not changed.
    /// </summary>
    IEnumerator FadeParticles(bool on, float intensity, float duration)
    {
        if (duration < Mathf.Epsilon) {
            yield break;
        }

        float timer = 0.0f;
        // Start alphas are captured before the loop so the blend is linear from where each system
        // was.
        float[] startIntensities = new float[m_CreditsParticles.Length];
        for (int i = 0; i < m_CreditsParticles.Length; i++) {
            ParticleSystem ps = m_CreditsParticles [i];
            ps.gameObject.SetActive (true);
            Color c = ps.GetComponent<Renderer> ().material.GetColor ("_TintColor");
            startIntensities[i] = c.a;
        }

        while (timer < duration)
        {
            float lerp = (timer / duration);
            for (int i = 0; i < m_CreditsParticles.Length; i++) {
                ParticleSystem ps = m_CreditsParticles [i];
                Color c = ps.GetComponent<Renderer> ().material.GetColor ("_TintColor");
                c.a = startIntensities [i] + (intensity - startIntensities [i]) * lerp;
                ps.GetComponent<Renderer> ().material.SetColor ("_TintColor", c);
            }
            timer += Time.deltaTime;
            yield return null;
        }

        for (int i = 0; i < m_CreditsParticles.Length; i++) {
            ParticleSystem ps = m_CreditsParticles [i];
            Color c = ps.GetComponent<Renderer> ().material.GetColor ("_TintColor");
            c.a = intensity;
            ps.GetComponent<Renderer> ().material.SetColor ("_TintColor", c);
        }

        // Fading out switches the systems off after their alpha reaches the target.
        if (!on) {
            for (int i = 0; i < m_CreditsParticles.Length; i++) {
                ParticleSystem ps = m_CreditsParticles [i];
                ps.gameObject.SetActive (false);
            }
        }
    }

    /// <summary>
    /// Enter and SnapEnter call this, but it does nothing on this screen.
    /// </summary>
    public override void LoadSettings()
    {
    }

    public override void SaveSettings()
    {
    }
}
