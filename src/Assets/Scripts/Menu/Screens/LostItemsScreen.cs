/*
 * Drives the menu screen that flies the camera from the main menu to a cabin of collected lost
 * items and back. Enter and Exit pick a TravelState, BeginCamPath starts the camera and focus
 * movers along the matching paths, and the FinishingPath coroutine blends lights, fog, vignette,
 * bloom, shake, particles and music each frame until the camera stops, then settles final values,
 * navigation and the selection to start from. Inside the cabin, hover and click handlers light the
 * hovered item, show a display copy of the clicked one, play its clip once and set its transcript.
 * SaveGameController decides which wall items show and which buttons join navigation, which skips
 * uncollected items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;	// for list
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using UnityStandardAssets.ImageEffects;
using UnityStandardAssets.Characters.FirstPerson;
using Holoville.HOTween;

public class LostItemsScreen : MenuScreen
{
    /// <summary>
    /// Fade tween for the cabin text canvas group; kept so a new fade can kill the previous one
    /// first.
    /// </summary>
    Tweener mTween;

    /// <summary>
    /// Values double as indexes into m_CamPaths and m_FocusPaths: MAIN_TO_CABIN is 0, CABIN_TO_MAIN
    /// is 1. INVALID marks that no trip has started yet.
    /// </summary>
    public enum TravelState { INVALID = -1, MAIN_TO_CABIN, CABIN_TO_MAIN, COUNT };

    public CanvasGroup m_MainMenuCanvasGroup;

    public FELoop m_FELoopRef;
    public CameraMover m_CameraMover;			// camera/body transform
	public Camera m_MainCamera;
	public Camera m_NoGammaCamera;              // make sure this is a child of m_MainCamera
	public GameObject m_FocusObject;			// where the camera looks at along the path
    private CameraMover m_FocusMover;           // transform that aligns the aim with the focus position

    /// <summary>
    /// One path option per TravelState; the node list, speed and ease are handed as they are to
    /// CameraMover.StartMove.
    /// </summary>
    [System.Serializable]
	public class CamPath
	{
		public PathManager  m_Path;				// path to traverse
		public float		m_Speed;			// speed through the path
		public EaseType		m_LerpType;			// lerp type start/end
	}
	/// <summary>
	/// Indexed by TravelState value; Enter rewrites node 0 of entry 0 at runtime so the trip starts
	/// from the camera's current pose.
	/// </summary>
	public CamPath[] m_CamPaths = new CamPath[2];
	public CamPath[] m_FocusPaths = new CamPath[2];

	public CameraShaker m_CameraShaker;
	public GameObject m_CabinBuilding;

	/// <summary>
	/// Awake replaces these arrays with whatever LostItem children the two parents hold, so the
	/// real counts come from the scene.
	/// </summary>
	private LostItem[] m_LostItemsOnWall = new LostItem[13];
	/// <summary>
	/// Copies shown large when an item is clicked; found by type through GetDisplayLostItem, and
	/// Start removes their rigidbodies.
	/// </summary>
	private LostItem[] m_LostItemsOnDisplay = new LostItem[13];

	// fog
	private float m_MainFogStartDist;
    /// <summary>
    /// Fog start distance used once the camera is at the cabin; FinishingPath lerps between it and
    /// the main distance stashed in InitializeLights.
    /// </summary>
    public float m_CabinFogStartDist;

    // particles
    private float m_ParticleStartIntensity;
	public float m_ParticleFadeStartTime = 2.0f;    // from the main screen, how long to wait before make particles intensidy go to 0
    public float m_ParticleFadeExitTime = 2.0f;     // from the cabin to main, how long to wait before making particles intensity go to 1.0f
    /// <summary>
    /// Seconds the particle blend takes after its wait; the same 0 to 1 factor also drives
    /// vignette, bloom and shake.
    /// </summary>
    public float m_ParticleFadeDuration = 1.0f;

	// main screen lights and fade values
	public GameObject m_MainScreenLightsParent;
	public Light m_MainShack_Spotlight;
	public Light m_MainCabin_Spotlight;
	/// <summary>
	/// Stashed in InitializeLights; the fade multiplies these by a 0 to 1 factor, so they must be
	/// captured before any fade runs.
	/// </summary>
	private float m_MainShack_Spotlight_StartIntensity;
	private float m_MainCabin_Spotlight_StartIntensity;

	// cabin screen lights and fade values
	public GameObject m_CabinScreenLightsParent;
	public Light m_Cabin_Spotlight1;
	public Light m_Cabin_Spotlight2;
	public Light m_Cabin_PointLight;
	/// <summary>
	/// Stashed in InitializeLights before the cabin lights are zeroed, so they hold the full
	/// intensities the fade in climbs to.
	/// </summary>
	private float m_Cabin_Spotlight1_StartIntensity;
	private float m_Cabin_Spotlight2_StartIntensity;
	private float m_Cabin_PointLight_StartIntensity;
	/// <summary>
	/// Seconds after a trip starts before the light and fog blend begins; the enter value is used
	/// toward the cabin, the exit value toward the main screen.
	/// </summary>
	public float m_CabinLight_EnterFadeTime;
	public float m_CabinLight_ExitFadeTime;
	public float m_CabinLight_FadeDuration;

	// lost items context screen (selected lost item light and background textures of item)
	public Light m_Cabin_ObjectPointLight;
	public GameObject m_Cabin_ObjectBackTexture;
	public ParentArray m_Cabin_LostItemPointLightPositionsParent;
	/// <summary>
	/// Indexed by the LOSTITEMTYPE integer value, as are the children of the two position parents,
	/// so their order must match the enum.
	/// </summary>
	public float[] m_Cabin_LostItemPointLightRanges;
	public ParentArray m_Cabin_LostItemBackLightPositionsParent;
	/// <summary>
	/// Used both to fade the transcript background and as the delay before a clicked item's display
	/// copy reappears.
	/// </summary>
	public float m_TranscriptBGFadeTime;

    public Selectable m_DefaultBackLeftSelection;
    public Selectable m_DefaultBackRightSelection;

    // cabin lost items canvasgroup
    public CanvasGroup m_LostItemsObjectsCanvasGroup;
	public CanvasGroup m_LostItems3DUITextCanvasGroup;
	public CanvasGroup m_LostItems3DUITitleCanvasGroup;
	public CanvasGroup m_LostItems3DUIBGCanvasGroup;
	public GameObject[] m_LostItemButtonsParents;
    /// <summary>
    /// First button under the first and third button parents, found in Awake; they seed the back
    /// button's up and down links in the cabin.
    /// </summary>
    private UnityEngine.UI.Button m_LostItemTopLeft = null;
    private UnityEngine.UI.Button m_LostItemBotRight = null;

    /// <summary>
    /// Seconds after a trip starts before the text canvas group tween begins, enter toward the
    /// cabin and exit toward main; m_LostItemsUIFadeTime is the tween length.
    /// </summary>
    public float m_LostItemsUIEnterFadeTime;
	public float m_LostItemsUIExitFadeTime;
	public float m_LostItemsUIFadeTime;

	public GameObject m_LostItemsOnWallParent;
	public GameObject m_LostItemsOnDisplayParent;

	/// <summary>
	/// INVALID while nothing is shown; LeaveLostItemsView resets it to that.
	/// </summary>
	private LostItem.LOSTITEMTYPE m_CurrentSelectedLostItem = LostItem.LOSTITEMTYPE.INVALID;
	public TMPro.TextMeshProUGUI m_LostItemDisplayTitle;
	private I2.Loc.Localize m_LostItemDisplayTitleLocalize;
	public TMPro.TextMeshProUGUI m_LostItemDisplayTranscript;
	private I2.Loc.Localize m_LostItemDisplayTranscriptLocalize;
	/// <summary>
	/// Source returned by SoundManager for the last clip started from a click, kept so
	/// ResetLostItem can stop it.
	/// </summary>
	private AudioSource m_CurrentSelectedLostItemAS;

	public AudioClip m_MainToCabinAudioClip;
	public AudioClip m_CabinToMainAudioClip;
	public float m_CabinMusicLevel;
	public float m_CabinMusicFadeTime;
	/// <summary>
	/// Music volume scale read at the start of a trip toward the cabin; both music fades scale by
	/// it, so leaving heads back toward this level.
	/// </summary>
	private float m_PreviousMusicLevel = 1.0f;

	public ParticleSystem[] m_ParticlesNearCabin;

	public ScreenOverlay m_Vignette;
	/// <summary>
	/// Read in Awake from the assigned effect, then used as the non-cabin end of each blend.
	/// </summary>
	private float m_VignetteDefualtIntensity;
	public float m_VignetteCabinIntensity;

	public BloomOptimized m_Bloom;
	private float m_BloomDefaultIntensity;

	/// <summary>
	/// Only the x of the first shake instance's position influence is read; the blend applies it to
	/// all three axes.
	/// </summary>
	private float m_CamShakeDefaultIntensity;
	public float m_CamShakeCabinIntensity = 0.015f;

	/// <summary>
	/// Current trip direction; SetNextState ignores a request for this same value.
	/// </summary>
	private TravelState m_CurrentState = TravelState.INVALID;

    private void Awake()
    {
        if (m_FocusObject != null)
        {
            m_FocusMover = m_FocusObject.GetComponent<CameraMover>();
        }

        // Passing true includes inactive children, so items hidden in the scene are still
        // collected.
        m_LostItemsOnWall = m_LostItemsOnWallParent.GetComponentsInChildren<LostItem>(true);
        m_LostItemsOnDisplay = m_LostItemsOnDisplayParent.GetComponentsInChildren<LostItem>(true);

        // Takes the first Button under parents 0 and 2 of m_LostItemButtonsParents.
        m_LostItemTopLeft = m_LostItemButtonsParents[0].GetComponentsInChildren<UnityEngine.UI.Button>(true)[0];
        m_LostItemBotRight = m_LostItemButtonsParents[2].GetComponentsInChildren<UnityEngine.UI.Button>(true)[0];

        m_LostItemDisplayTitleLocalize = m_LostItemDisplayTitle.GetComponent<I2.Loc.Localize>();
		m_LostItemDisplayTranscriptLocalize = m_LostItemDisplayTranscript.GetComponent<I2.Loc.Localize>();

		// The four cabin canvas groups start inactive, transparent and without input, so nothing
		// of the cabin shows or catches clicks before a trip; FinishingPath turns them on.
		m_LostItemsObjectsCanvasGroup.gameObject.SetActive(false);
		m_LostItemsObjectsCanvasGroup.alpha = 0;
		m_LostItemsObjectsCanvasGroup.interactable = false;
		m_LostItemsObjectsCanvasGroup.blocksRaycasts = false;
        
		m_LostItems3DUITextCanvasGroup.gameObject.SetActive(false);
		m_LostItems3DUITextCanvasGroup.alpha = 0;
		m_LostItems3DUITextCanvasGroup.interactable = false;
		m_LostItems3DUITextCanvasGroup.blocksRaycasts = false;

		m_LostItems3DUITitleCanvasGroup.gameObject.SetActive(false);
		m_LostItems3DUITitleCanvasGroup.alpha = 0;
		m_LostItems3DUITitleCanvasGroup.interactable = false;
		m_LostItems3DUITitleCanvasGroup.blocksRaycasts = false;

		m_LostItems3DUIBGCanvasGroup.gameObject.SetActive(false);
		m_LostItems3DUIBGCanvasGroup.alpha = 0;
		m_LostItems3DUIBGCanvasGroup.interactable = false;
		m_LostItems3DUIBGCanvasGroup.blocksRaycasts= false;

		// Defaults captured once here are the values FinishingPath restores when returning to the
		// main screen.
		m_VignetteDefualtIntensity = m_Vignette.intensity;
		m_BloomDefaultIntensity = m_Bloom.intensity;
		m_CamShakeDefaultIntensity = m_CameraShaker.ShakeInstances[0].PositionInfluence.x;
	}

	/// <summary>
	/// Must run before a trip: it records the main fog distance and every light's intensity, then
	/// zeroes the cabin lights and deactivates their parent so the cabin starts dark. Calling it
	/// again after a fade would record the faded values as the new full ones.
	/// </summary>
	public void InitializeLights()
	{
		// fog
		m_MainFogStartDist = RenderSettings.fogStartDistance;

		// main lights
		m_MainShack_Spotlight_StartIntensity = m_MainShack_Spotlight.intensity;
		m_MainCabin_Spotlight_StartIntensity = m_MainCabin_Spotlight.intensity;

		// cabin lights replace main screen lights

		// stash the cabin screen light intensities
		m_Cabin_Spotlight1_StartIntensity = m_Cabin_Spotlight1.intensity;
		m_Cabin_Spotlight2_StartIntensity = m_Cabin_Spotlight2.intensity;
		m_Cabin_PointLight_StartIntensity = m_Cabin_PointLight.intensity;

		m_Cabin_Spotlight1.intensity = 0;
		m_Cabin_Spotlight2.intensity = 0;
		m_Cabin_PointLight.intensity = 0;

		m_CabinScreenLightsParent.SetActive(false);
	}

	/// <summary>
	/// Shows or hides the cabin building together with m_MainCabin_Spotlight's object.
	/// </summary>
	public void EnableCabin(bool enable = true)
	{
		if (enable == true)
		{
			m_CabinBuilding.SetActive(true);
			m_MainCabin_Spotlight.gameObject.SetActive(true);
		}
		else
		{
			m_CabinBuilding.SetActive(false);
			m_MainCabin_Spotlight.gameObject.SetActive(false);

		}
	}
	/// <summary>
	/// Display copies lose their Rigidbody. SetupLostItemNavigations reads save state only here, so
	/// navigation reflects which items were collected at startup.
	/// </summary>
	private void Start()
    {
		foreach (LostItem li in m_LostItemsOnDisplay)
		{
			Destroy(li.gameObject.GetComponent<Rigidbody>());
		}

        SetupLostItemNavigations();
    }
    

    // Update is called once per frame
    private void Update()
    {
		// Applies a start selection queued at the end of FinishingPath on the next frame: it
		// hovers it through SelectionManager and clears the field, so each queued selection is
		// applied once.
		if (m_StartSelection != null)
		{
			SelectionManager.Instance.OnHover(m_StartSelection);

			m_StartSelection = null;
		}
    }

    /// <summary>
    /// Always starts a trip toward the cabin from wherever the camera is now, after refreshing
    /// which wall items show.
    /// </summary>
    public override void Enter()
    {
        gameObject.SetActive(true);
        m_MainScreenLightsParent.SetActive(true);

        LoadSettings();

		// 0 is MAIN_TO_CABIN's index into both path arrays.
		int stateInt = 0;
		m_CurrentState = TravelState.MAIN_TO_CABIN;

		CamPath camPath = m_CamPaths[stateInt];
		// Node 0 of the entry path is moved onto the camera's current pose so the move begins
		// without a jump.
		camPath.m_Path.NodeList[0].transform.position = this.m_CameraMover.transform.position;
		camPath.m_Path.NodeList[0].transform.rotation = this.m_CameraMover.transform.rotation;
		CamPath focusPath = m_FocusPaths[stateInt];
		// The focus path starts at the same pose, pushed 5 units along the main camera's forward,
		// so the first look target lies ahead of the camera rather than on it, where
		// SnapCamForwardToFocus would get a zero direction.
		focusPath.m_Path.NodeList[0].transform.position = camPath.m_Path.NodeList[0].transform.position;
		focusPath.m_Path.NodeList[0].transform.rotation = camPath.m_Path.NodeList[0].transform.rotation;
		focusPath.m_Path.NodeList[0].transform.localPosition = focusPath.m_Path.NodeList[0].transform.localPosition + m_MainCamera.transform.forward * 5.0f;

		// Only the first particle system's tint alpha is stored, and all of them are later faded
		// relative to it; an empty array leaves the stored value unchanged.
		foreach (ParticleSystem ps in m_ParticlesNearCabin)
		{
			UnityEngine.Color c = ps.GetComponent<Renderer>().material.GetColor("_TintColor");
			m_ParticleStartIntensity = c.a;
			break;
		}

		// Movers start before the coroutine because FinishingPath loops only while
		// m_CameraMover.IsActive().
		this.BeginCamPath(stateInt);
		this.StartCoroutine(this.FinishingPath(m_CurrentState));
    }

    /// <summary>
    /// Clears the shown item and force-stops its audio first, then starts the trip back; a second
    /// Exit while already returning only repeats the clearing.
    /// </summary>
    public override void Exit()
    {
        LeaveLostItemsView();

        this.SetNextState((int)TravelState.CABIN_TO_MAIN);
    }
        
    public override void SaveSettings()
    {
    }

    /// <summary>
    /// Wall items show only for types SaveGameController reports as collected; called on every
    /// Enter, so newly collected items appear.
    /// </summary>
    public override void LoadSettings()
    {
        SaveGameController sgc = SaveGameController.Instance;

        // disable all of the lost items on the cabin from the wall

        foreach (LostItem li in m_LostItemsOnWall)
        {
            if (sgc.GetLostItem(li.mLostItemType) == true)
            {
                li.gameObject.SetActive(true);
            }
            else
            {
                li.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// stateInt is cast straight to TravelState and also indexes the path arrays, so it must be 0
    /// or 1. The early return keeps a repeated request from restarting the paths and stacking a
    /// second FinishingPath.
    /// </summary>
    public void SetNextState(int stateInt)
    {
		TravelState nextState = (TravelState)stateInt;

		if (nextState == m_CurrentState)
        {
            return;
        }

        m_CurrentState = nextState;

        BeginCamPath(stateInt);

        SelectionManager.Instance.ResetSelectionMarker();

        this.StartCoroutine(this.FinishingPath(m_CurrentState));
    }

    /// <summary>
    /// pathIndex selects the same entry in both path arrays.
    /// </summary>
    public void BeginCamPath(int pathIndex)
    {
        CamPath otherCache = m_CamPaths[pathIndex];
        m_CameraMover.StartMove(otherCache.m_Path.NodeList, otherCache.m_Speed, otherCache.m_LerpType);

        if (m_FocusObject != null)
		{
			CamPath otherFocusCache = m_FocusPaths[pathIndex];
			BeginFocusPath(otherFocusCache);
		}
    }

	/// <summary>
	/// Needs m_FocusMover from Awake. The focus object travels its own path while
	/// UpdateFocusRotation keeps the camera turned toward it.
	/// </summary>
	public void BeginFocusPath(CamPath focusPath)
	{
		m_FocusMover.StartMove(focusPath.m_Path.NodeList, focusPath.m_Speed, focusPath.m_LerpType);

		StartCoroutine(UpdateFocusRotation());
	}

    /// <summary>
    /// Re-aims the camera every frame while the camera's translate tween exists, then once more
    /// after it ends so the final pose faces the focus.
    /// </summary>
    public IEnumerator UpdateFocusRotation()
	{
		while(m_CameraMover.mTranslateTween != null)
        {
            SnapCamForwardToFocus();

			yield return null;
		}

		SnapCamForwardToFocus();
	}

    /// <summary>
    /// Rotates the camera mover to look straight at the focus object. The dot of two unit vectors
    /// is 1 only when they point the same way, so the rotation is rewritten only when the aim is
    /// off; a dot of 0.98, say, rewrites it.
    /// </summary>
    private void SnapCamForwardToFocus()
    {
        Vector3 v1 = (m_FocusObject.transform.position - m_CameraMover.transform.position).normalized;
        Vector3 v2 = m_CameraMover.transform.forward;

        if (Mathf.Abs(Vector3.Dot(v1, v2) - 1f) > float.Epsilon)
        {
            Quaternion rot2 = Quaternion.LookRotation(v1);
            m_CameraMover.transform.rotation = rot2;
        }
        else
        {

        }
    }

    /// <summary>
    /// Runs one trip: sets up state-specific UI and audio, blends visuals each frame while the
    /// camera mover is active, then settles final values, navigation and the start selection. Back
    /// and select callbacks are cleared first so input does nothing mid-trip.
    /// </summary>
    public IEnumerator FinishingPath(TravelState state)
    {
		InterfaceTransitionManager itm = InterfaceTransitionManager.Instance;

		itm.ShowDisplay(false, true, true, true, true, true);

		itm.m_BackButtonCallback = null;
		itm.m_SelectButtonCallback = null;

		switch (state)
		{
		case TravelState.MAIN_TO_CABIN:

            // Main menu input stays off for the whole stay in the cabin; only the CABIN_TO_MAIN
            // ending turns it back on.
            m_MainMenuCanvasGroup.interactable = false;
            m_MainMenuCanvasGroup.blocksRaycasts = false;

            // Cabin lights come on at the zero intensity InitializeLights left and are faded up in
            // the loop below.
            m_CabinScreenLightsParent.gameObject.SetActive(true);
			m_LostItemsObjectsCanvasGroup.gameObject.SetActive(true);
			m_LostItemsObjectsCanvasGroup.alpha = 1.0f;
			m_LostItems3DUITextCanvasGroup.gameObject.SetActive(true);
			m_LostItems3DUITitleCanvasGroup.gameObject.SetActive(true);

            itm.SetupBackAndSelect_Navigation(
                            m_DefaultBottomSelection,
                            m_DefaultSelectedGameObject.GetComponent<Selectable>(),
                            m_DefaultBackLeftSelection,
                            m_DefaultBackRightSelection);

            // Stored before the music fade lowers the volume, so the return trip can scale back
            // toward it.
            m_PreviousMusicLevel = SoundManager.Instance.MusicVolumeScale;
			SoundManager.Instance.PlayClip(m_MainToCabinAudioClip);

			SelectionManager.Instance.ResetSelectionMarker();
			break;

		case TravelState.CABIN_TO_MAIN:

			m_MainScreenLightsParent.gameObject.SetActive(true);
            m_FELoopRef.SetState(FELoop.FELOOPSTATE.CABIN_TO_MAIN);
            // The no-gamma camera rides under the shaker on the way back; the cabin ending moves
            // it to the shaker's parent.
            m_NoGammaCamera.transform.parent = m_CameraShaker.transform;
            // Epilogue state is on only when the selected level equals 5.
            m_FELoopRef.mEpilogueSelection.SetEpilogueState(SceneManager.Instance.SelectedLevel == 5);

            SoundManager.Instance.PlayClip(m_CabinToMainAudioClip);
            m_LostItemsObjectsCanvasGroup.interactable = false;
            m_LostItemsObjectsCanvasGroup.blocksRaycasts = false;
			m_Cabin_ObjectPointLight.gameObject.SetActive(false);
			m_Cabin_ObjectBackTexture.gameObject.SetActive(false);
			m_LostItems3DUITextCanvasGroup.interactable = false;
			m_LostItems3DUITextCanvasGroup.blocksRaycasts = false;

			// Hides the shown display copy; with no force flag and the current type passed, this
			// call does not stop a playing clip.
			ResetLostItem(m_CurrentSelectedLostItem);

            itm.SetupBackAndSelect_Navigation(m_DefaultBottomSelection, m_DefaultBottomSelection, null, null);
            break;
        }

		SelectionManager.Instance.ResetSelectionMarker();

		// Clears the UI selection so nothing can be activated during the trip.
		EventSystem.current.SetSelectedGameObject(null);

		// Each effect has its own wait-then-fade timer, all advanced by Time.deltaTime on each
		// frame of the loop.
		bool cabinUIFinishedTransition = false;
		bool lightFadeStartedTransition = false;
		bool lightFadeFinishedTransition = false;
		bool lostItemsUIFinishedTransition = false;

		float lightFadeStartTimer = 0f;
		float lightFadeDurationTimer = 0f;
		float cabinUIFadeTimer = 0f;
		float lostItemsUIFadeTimer = 0f;
		float musicFadeTimer = 0f;
		float particleFadeTimer = 0f;
		// The wait before particle, vignette, bloom and shake blending, chosen by direction.
		float particleFadeTime = (state == TravelState.MAIN_TO_CABIN ? m_ParticleFadeStartTime : m_ParticleFadeExitTime);

		// Blending lasts only while the camera moves; a fade whose wait plus duration exceeds the
		// path time is cut off, and only the values set in the ending switch below are snapped to
		// their targets.
		while (m_CameraMover.IsActive())
		{
			if (state == TravelState.MAIN_TO_CABIN || state == TravelState.CABIN_TO_MAIN)
			{
				// Phase one waits until the direction's start time passes.
				if (!lightFadeStartedTransition)
				{
					lightFadeStartTimer += Time.deltaTime;

					if (state == TravelState.MAIN_TO_CABIN && lightFadeStartTimer >= m_CabinLight_EnterFadeTime ||
						state == TravelState.CABIN_TO_MAIN && lightFadeStartTimer >= m_CabinLight_ExitFadeTime)
					{
						lightFadeStartedTransition = true;
					}
				}
				else if (!lightFadeFinishedTransition)
				{
					// Phase two: lerp runs 0 to 1 over m_CabinLight_FadeDuration and is clamped
					// there. With a 2 second duration at 0.5 seconds, lerp is 0.25, so entering
					// the cabin a shack spotlight stashed at 4 is set to 3 and a cabin light
					// stashed at 4 to 1.
					lightFadeDurationTimer += Time.deltaTime;

					// if timer is done, end the fade transition
					if (lightFadeDurationTimer >= m_CabinLight_FadeDuration)
					{
						lightFadeDurationTimer = m_CabinLight_FadeDuration;
						lightFadeStartedTransition = true;
					}

					float lerp = lightFadeDurationTimer / m_CabinLight_FadeDuration;
					float inverseLerp = 1.0f - lerp;

					if (state == TravelState.CABIN_TO_MAIN)
					{
						// On the way back, main lights rise with lerp and cabin lights fall with
						// its inverse, while fog start moves from the cabin distance to the main
						// one.
						RenderSettings.fogStartDistance = Mathf.Lerp(m_CabinFogStartDist, m_MainFogStartDist, lerp);

						// cabin to main goes from cabin lights to main lights
						m_MainShack_Spotlight.intensity = m_MainShack_Spotlight_StartIntensity * lerp;
						m_MainCabin_Spotlight.intensity = m_MainCabin_Spotlight_StartIntensity * lerp;

						m_Cabin_Spotlight1.intensity = m_Cabin_Spotlight1_StartIntensity * inverseLerp;
						m_Cabin_Spotlight2.intensity = m_Cabin_Spotlight2_StartIntensity * inverseLerp;
						m_Cabin_PointLight.intensity = m_Cabin_PointLight_StartIntensity * inverseLerp;

					}
					else if (state == TravelState.MAIN_TO_CABIN)
					{
						RenderSettings.fogStartDistance = Mathf.Lerp(m_MainFogStartDist, m_CabinFogStartDist, lerp);

						// fade the cabin lights up main lights down
						m_MainShack_Spotlight.intensity = m_MainShack_Spotlight_StartIntensity * inverseLerp;
						m_MainCabin_Spotlight.intensity = m_MainCabin_Spotlight_StartIntensity * inverseLerp;

						m_Cabin_Spotlight1.intensity = m_Cabin_Spotlight1_StartIntensity * lerp;
						m_Cabin_Spotlight2.intensity = m_Cabin_Spotlight2_StartIntensity * lerp;
						m_Cabin_PointLight.intensity = m_Cabin_PointLight_StartIntensity * lerp;
					}
				}

				if (!cabinUIFinishedTransition)
				{
					cabinUIFadeTimer += Time.deltaTime;

					// The text tween is fired once, on the first frame its wait passes; HOTween
					// then animates the canvas group's alpha property on its own.
					float fadeTimeStart = state == TravelState.MAIN_TO_CABIN ? m_LostItemsUIEnterFadeTime : m_LostItemsUIExitFadeTime;

					if (cabinUIFadeTimer >= fadeTimeStart)
					{
						TweenParms parms = new TweenParms();
						if (state == TravelState.MAIN_TO_CABIN)
						{
							parms.Prop("alpha", 1f);
						}
						else
						{
							parms.Prop("alpha", 0f);
						}
						// AutoKill off keeps the finished tween alive in mTween; any earlier tween
						// is killed first so a tween toward 1 and one toward 0 never fight over
						// the alpha.
						parms.AutoKill(false);
						parms.Loops(1);
						if (mTween != null)
						{
							mTween.Kill();
						}
						mTween = HOTween.To(m_LostItems3DUITextCanvasGroup, m_LostItemsUIFadeTime, parms);
						mTween.Play();
						mTween.easeType = Holoville.HOTween.EaseType.EaseOutQuad;
						cabinUIFinishedTransition = true;
					}
				}

				// intensity is a 0 to 1 blend: 0 until the particle wait passes, then linear over
				// m_ParticleFadeDuration, clamped at 1. With a wait of 2 and duration 1, a timer
				// of 2.5 gives 0.5; a timer of 3.4 clamps to 3 and gives 1.
				float intensity = 0.0f;

				particleFadeTimer += Time.deltaTime;
				if (particleFadeTimer >= particleFadeTime)
				{
					if (particleFadeTimer >= particleFadeTime + m_ParticleFadeDuration)
					{
						particleFadeTimer = particleFadeTime + m_ParticleFadeDuration;
					}
					intensity = (particleFadeTimer - particleFadeTime) / m_ParticleFadeDuration;
				}

				// in case it's cabin to main (we want to fade OUT on cabin to main)
				if (m_CurrentState == TravelState.CABIN_TO_MAIN)
				{
					// Reversing makes 1 mean the cabin look in both directions; 0.25 into the
					// return blend gives 0.75.
					intensity = 1.0f - intensity;
				}

				// The title group has no tween of its own and mirrors the text group's alpha each
				// frame.
				m_LostItems3DUITitleCanvasGroup.alpha = m_LostItems3DUITextCanvasGroup.alpha;

				// Vignette moves toward the cabin value, bloom scales down from its default (0.5
				// gives half), shake influence lerps toward the cabin value on all axes, and
				// particle alpha becomes inverseIntensity times the stored start alpha.
				float inverseIntensity = 1.0f - intensity;

				// vignetting
				m_Vignette.intensity = Mathf.Lerp(m_VignetteDefualtIntensity, m_VignetteCabinIntensity, intensity);

				// bloom
				m_Bloom.intensity = m_BloomDefaultIntensity * inverseIntensity;

				// screen shake
				m_CameraShaker.SetPositionInfluences(Vector3.Lerp(
					new Vector3(m_CamShakeDefaultIntensity, m_CamShakeDefaultIntensity, m_CamShakeDefaultIntensity),
					new Vector3(m_CamShakeCabinIntensity, m_CamShakeCabinIntensity, m_CamShakeCabinIntensity),
					intensity));


				// fade out particles near the cabin
				foreach (ParticleSystem ps in m_ParticlesNearCabin)
				{
					// Only the tint alpha is replaced; the color keeps its current rgb.
					UnityEngine.Color c = ps.GetComponent<Renderer>().material.GetColor("_TintColor");
					ps.GetComponent<Renderer>().material.SetColor("_TintColor",
						new UnityEngine.Color(c.r, c.g, c.b, inverseIntensity * m_ParticleStartIntensity));
				}

				// fade in to lower music in the cabin
				musicFadeTimer = (musicFadeTimer += Time.deltaTime) < m_CabinMusicFadeTime ? musicFadeTimer : m_CabinMusicFadeTime;
				// Toward the cabin the volume goes from m_PreviousMusicLevel down to
				// m_PreviousMusicLevel times m_CabinMusicLevel over m_CabinMusicFadeTime. With
				// level 1, cabin level 0.3 and a 2 second fade, 1 second in gives 0.3 + 0.7 × 0.5
				// = 0.65.
				if (state == TravelState.MAIN_TO_CABIN)
				{
					SoundManager.Instance.SetMusicVolume(m_PreviousMusicLevel * (m_CabinMusicLevel + (1.0f - m_CabinMusicLevel) * (1.0f - musicFadeTimer / m_CabinMusicFadeTime)));
				}
				else
				{
					musicFadeTimer = (musicFadeTimer += Time.deltaTime) < m_CabinMusicFadeTime ? musicFadeTimer : m_CabinMusicFadeTime;
					// Returning uses the mirrored factor, rising from the cabin level toward
					// m_PreviousMusicLevel.
					SoundManager.Instance.SetMusicVolume(m_PreviousMusicLevel * (m_CabinMusicLevel + (1.0f - m_CabinMusicLevel) * (musicFadeTimer / m_CabinMusicFadeTime)));
				}
			}

			yield return null;
		}

		// Fallbacks used unless a state case below picks other targets.
		UnityEngine.GameObject startSelection = itm.m_BackButtonObject;
		UnityEngine.GameObject backUpSelection = itm.m_BackButtonObject;
		UnityEngine.GameObject backDownSelection = itm.m_BackButtonObject;

        switch (state)
		{
		case TravelState.MAIN_TO_CABIN:

			// main to cabin back will be sent back to the entry screen
			itm.ShowDisplay(true, true, false, false, false, false);
			// Back now runs Exit, which starts the return trip.
			itm.m_BackButtonCallback = Exit;

			m_LostItems3DUITextCanvasGroup.interactable = true;
			m_LostItems3DUITextCanvasGroup.blocksRaycasts = true;

			startSelection = m_DefaultSelectedGameObject;
			backUpSelection = m_DefaultBottomSelection.gameObject;
            backDownSelection = startSelection;

			m_LostItems3DUITextCanvasGroup.interactable = true;
			m_LostItems3DUITextCanvasGroup.blocksRaycasts = true;
			m_LostItemsObjectsCanvasGroup.interactable = true;
			m_LostItemsObjectsCanvasGroup.blocksRaycasts = true;
            
			// Effect values are snapped to their cabin targets in case the blend was cut off when
			// the camera stopped.
			m_Vignette.intensity = m_VignetteCabinIntensity;
			m_Bloom.intensity = 0;
			m_CameraShaker.SetPositionInfluences(new Vector3(m_CamShakeCabinIntensity, m_CamShakeCabinIntensity, m_CamShakeCabinIntensity));
			m_NoGammaCamera.transform.parent = m_CameraShaker.transform.parent;
			m_MainScreenLightsParent.gameObject.SetActive(false);

                // The back button's links are first set to fixed targets because the Get*LostItem
                // walks below start from backSel.navigation; the walks then replace each link with
                // the nearest collected item along it, or with backSel when none is found.
                Selectable backSel = itm.m_BackButtonObject.GetComponent<Selectable>();
                Navigation backNav = backSel.navigation;

		backNav.selectOnUp = m_LostItemBotRight;
                backNav.selectOnDown = m_LostItemTopLeft;
                backNav.selectOnLeft = m_DefaultBackLeftSelection;
                backNav.selectOnRight = m_DefaultBackRightSelection;
                backSel.navigation = backNav;

                // Grid bounds for the walks: up to 4 rows for up and down, up to 3 cells across.
                int rows = 4;
                int cols = 3;
                backNav.selectOnUp = GetUpLostItem(
                                        backSel,
                                        rows, cols);
                backNav.selectOnDown = GetDownLostItem(
                                            backSel,
                                            rows, cols);
                backNav.selectOnLeft = GetLeftLostItem(
                                            backSel,
                                            rows, cols);
                backNav.selectOnRight = GetRightLostItem(
                                            backSel,
                                            rows, cols);

                backSel.navigation = backNav;

                backDownSelection = startSelection;

                break;

		case TravelState.CABIN_TO_MAIN:
			
			// Back on the main screen, menu input returns, the loop state is set to the main menu,
			// and the findings button becomes the start selection and both back link targets.
			m_MainMenuCanvasGroup.interactable = true;
            m_MainMenuCanvasGroup.blocksRaycasts = true;
            
            m_FELoopRef.SetState(FELoop.FELOOPSTATE.MAIN_MENU);
            startSelection = m_FELoopRef.mFindingsButton.gameObject;

            backUpSelection = startSelection;
            backDownSelection = startSelection;

            itm.m_BackButtonCallback = null;

			// Vignette and bloom return to the defaults captured in Awake.
			m_Vignette.intensity = m_VignetteDefualtIntensity;
			m_Bloom.intensity = m_BloomDefaultIntensity;

			m_LostItemsObjectsCanvasGroup.gameObject.SetActive(false);
            
			m_CabinScreenLightsParent.gameObject.SetActive(false);

			itm.SetupBackAndSelect_Navigation(
								backUpSelection.GetComponent<Selectable>(),
								backDownSelection.GetComponent<Selectable>(),
								null,
								null);
			break;
        }

        // Falls back to the back button if the chosen target was null.
        if (startSelection == null)
        {
            startSelection = itm.m_BackButtonObject;
        }

        // A selection is queued only when nothing is selected and the pointer is not over UI, so a
        // pointer resting on a UI element keeps control; Update applies it next frame.
        if ((EventSystem.current.currentSelectedGameObject == null) &&
        !EventSystem.current.IsPointerOverGameObject())
        {
            m_StartSelection = startSelection;
        }

    }

    /// <summary>
    /// Fades the transcript background out, force-stops the current item's clip and subtitle, and
    /// sets the selection to INVALID so the next click starts fresh.
    /// </summary>
    public void LeaveLostItemsView()
    {
        StartCoroutine(FadeCanvasGroup(m_LostItems3DUIBGCanvasGroup, 0.0f, m_TranscriptBGFadeTime));

        ResetLostItem(m_CurrentSelectedLostItem, true);
        m_CurrentSelectedLostItem = LostItem.LOSTITEMTYPE.INVALID;
    }

	/// <summary>
	/// Linear search by type; returns the first match or null.
	/// </summary>
	private LostItem GetWallLostItem(LostItem.LOSTITEMTYPE type)
	{
		foreach (LostItem li in m_LostItemsOnWall)
		{
			if (li.mLostItemType == type)
			{
				return li;
			}
		}
		return null;
	}

	/// <summary>
	/// Linear search of the display copies; returns null when no copy has the type.
	/// </summary>
	private LostItem GetDisplayLostItem(LostItem.LOSTITEMTYPE type)
	{
		foreach (LostItem li in m_LostItemsOnDisplay)
		{
			if (li.mLostItemType == type)
			{
				return li;
			}
		}
		return null;
	}

	/// <summary>
	/// Hides the display copy of type and clears the transcript text; INVALID does nothing. The
	/// clip is stopped, the subtitle aborted and the item's played flag cleared only when
	/// forceAudioOff is true or type differs from the current selection, so passing the current
	/// item without the flag leaves its clip playing.
	/// </summary>
	private void ResetLostItem(LostItem.LOSTITEMTYPE type, bool forceAudioOff = false)
	{
		if (type != LostItem.LOSTITEMTYPE.INVALID)
		{
			LostItem li = GetDisplayLostItem(type);
			li.gameObject.SetActive(false);

			if (m_CurrentSelectedLostItemAS != null)
			{
				if (m_CurrentSelectedLostItem != type || forceAudioOff)
				{
					m_CurrentSelectedLostItemAS.Stop();
					SubtitleManager.Instance.AbortSubtitle(0f);
					li.mAudioRecentlyPlayed = false;
				}
			}

			m_LostItemDisplayTranscript.text = null;
		}
	}

	/// <summary>
	/// Collected items only. Point light range and position and the back texture's position, scale
	/// and rotation come from entries indexed by the item's enum value, so hovering type 3 uses
	/// entry 3 of each.
	/// </summary>
	public void LostItemHoverEnter(LostItem li)
	{
		SaveGameController sgc = SaveGameController.Instance;
		if (sgc.GetLostItem(li.mLostItemType) == false)
		{
			return;
		}

		m_Cabin_ObjectPointLight.gameObject.SetActive(true);

		m_Cabin_ObjectPointLight.range = m_Cabin_LostItemPointLightRanges[(int)li.mLostItemType];

		m_Cabin_ObjectPointLight.transform.position = m_Cabin_LostItemPointLightPositionsParent.m_ChildObjects[(int)li.mLostItemType].transform.position;

		m_Cabin_ObjectBackTexture.gameObject.SetActive(true);
		m_Cabin_ObjectBackTexture.transform.position = m_Cabin_LostItemBackLightPositionsParent.m_ChildObjects[(int)li.mLostItemType].transform.position;
		m_Cabin_ObjectBackTexture.transform.localScale = m_Cabin_LostItemBackLightPositionsParent.m_ChildObjects[(int)li.mLostItemType].transform.localScale;
		m_Cabin_ObjectBackTexture.transform.eulerAngles = m_Cabin_LostItemBackLightPositionsParent.m_ChildObjects[(int)li.mLostItemType].transform.eulerAngles;

		li.OnSelectionHover_Enter();
	}

	/// <summary>
	/// Collected items only; turns off the shared point light and back texture, so only one
	/// highlight exists at a time.
	/// </summary>
	public void LostItemHoverExit(LostItem li)
	{
		SaveGameController sgc = SaveGameController.Instance;
		if (sgc.GetLostItem(li.mLostItemType) == false)
		{
			return;
		}

		li.OnSelectionHover_Exit();

		m_Cabin_ObjectPointLight.gameObject.SetActive(false);
		m_Cabin_ObjectBackTexture.gameObject.SetActive(false);
	}

    /// <summary>
    /// Collected items only.
    /// </summary>
    public void LostItemClicked(LostItem li)
    {
        SaveGameController sgc = SaveGameController.Instance;
        if (sgc.GetLostItem(li.mLostItemType) == false)
        {
            return;
        }

        m_FELoopRef.PlaySelectAudio();

        // hide previous object we saw
        LostItem curDisplayLostItem = GetDisplayLostItem(m_CurrentSelectedLostItem);

		// A current display copy that is inactive is either still waiting out
		// EnableObjectWithDelay or was hidden by ResetLostItem; clicks are ignored then.
		if (curDisplayLostItem != null && curDisplayLostItem.gameObject.activeSelf == false)
		{
			return;
		}

		// Switching to another item clears the old one's played flag, so its clip plays again the
		// next time it is clicked.
		if (curDisplayLostItem != null && li.mLostItemType != m_CurrentSelectedLostItem)
		{
			curDisplayLostItem.mAudioRecentlyPlayed = false;
		}

		// The force flag is true only when switching items, so re-clicking the shown item keeps
		// its clip running.
		ResetLostItem(m_CurrentSelectedLostItem, m_CurrentSelectedLostItem != li.mLostItemType);
		
		m_CurrentSelectedLostItem = li.mLostItemType;

		LostItem newDisplayLostItem = GetDisplayLostItem(m_CurrentSelectedLostItem);
		newDisplayLostItem.gameObject.SetActive(true);

		// Each clip plays once per selection: the flag set below blocks replays until
		// ResetLostItem or a switch clears it.
		if (newDisplayLostItem.mAudioRecentlyPlayed == false)
		{
			AudioClip clip = newDisplayLostItem.GetAudioClip();

			if (clip != null)
			{
				// keep the audiosource so we can stop it if we choose to leave immediately
				m_CurrentSelectedLostItemAS = SoundManager.Instance.PlayClip_ReturnSource(clip);

				// play the subtitle
				SubtitleManager.Instance.BeginSubtitle(clip.name);

				// only play it once
				newDisplayLostItem.mAudioRecentlyPlayed = true;
			} 
		}


		// Items flagged as having no description skip the transcript; otherwise the term is set
		// only if the localization manager has a translation, else an error is logged and the text
		// stays as ResetLostItem left it.
		if (!li.mDoesNotHaveDescription)
		{
			string transcriptTranslation = null;
			if (I2.Loc.LocalizationManager.TryGetTermTranslation(li.mTranscriptTerm, out transcriptTranslation))
			{
				m_LostItemDisplayTranscriptLocalize.SetTerm(li.mTranscriptTerm);
			}
			else
			{
				Debug.LogError(li.gameObject.name + " is missing valid term for transcript localization!");
			}
		}

		// start appropriate canvas group stuff
		if (!m_LostItems3DUIBGCanvasGroup.gameObject.activeSelf)
		{
			// Only when the background is inactive, as on the first click after it faded out: the
			// background fades in while the new copy is hidden for the same time, then shown if
			// the cabin objects are still interactable.
			StartCoroutine(FadeCanvasGroup(m_LostItems3DUIBGCanvasGroup, 1.0f, m_TranscriptBGFadeTime));
			StartCoroutine(EnableObjectWithDelay(newDisplayLostItem.gameObject, true, m_TranscriptBGFadeTime));
		}

	}

	/// <summary>
	/// Moves alpha linearly to the target over duration, activating the object first so it shows
	/// while fading; 0 to 1 over 0.5 seconds gives 0.5 at 0.25. The last step sets the exact target
	/// and leaves the object active only if the target is above zero. A duration under
	/// float.Epsilon returns at once, changing nothing.
	/// </summary>
	private IEnumerator FadeCanvasGroup(CanvasGroup cg, float alpha, float duration)
	{
		if (duration < float.Epsilon)
		{
			yield break;
		}

		float timer = 0;

		float startAlpha = cg.alpha;
		float diffAlpha = alpha - startAlpha;

		cg.gameObject.SetActive(true);

		while (timer < duration)
		{
			cg.alpha = startAlpha + diffAlpha * (timer / duration);

			timer += Time.deltaTime;

			yield return null;
		}

		cg.alpha = alpha;
		cg.gameObject.SetActive(alpha >= float.Epsilon);
	}

	/// <summary>
	/// Same pattern for a light's intensity; the absolute-value test also makes negative durations
	/// return without change. The light is deactivated if it ends at or near zero.
	/// </summary>
	public IEnumerator FadeLight(Light light, float intensity, float duration)
	{
		if (Mathf.Abs(duration) < float.Epsilon)
		{
			yield break;
		}

		float startIntensity = light.intensity;
		float diffIntensity = intensity - startIntensity;

		light.gameObject.SetActive(true);

		float timer = 0;
		while (timer < duration)
		{
			light.intensity = startIntensity + diffIntensity * (timer / duration);

			timer += Time.deltaTime;

			yield return null;
		}

		light.intensity = intensity;
		if (intensity <= float.Epsilon)
		{
			light.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fades only the alpha of the mesh material's color, from startAlpha rather than the current
	/// alpha to endAlpha, keeping the rgb read at the start.
	/// </summary>
	private IEnumerator FadeMesh(MeshRenderer mesh, float startAlpha, float endAlpha, float duration)
	{
		if (duration < float.Epsilon)
		{
			yield break;
		}

		float timer = 0;

		mesh.gameObject.SetActive(true);
		UnityEngine.Material mat = mesh.material;
		Color color = mat.color;

		float diffAlpha = endAlpha - startAlpha;

		while (timer < duration)
		{
			mat.color = new Color(color.r,
									color.g,
									color.b,
									startAlpha + diffAlpha * (timer / duration));

			timer += Time.deltaTime;

			yield return null;
		}

		mat.color = new Color(color.r,
								color.g,
								color.b,
								endAlpha);
	}

	/// <summary>
	/// Sets go to the opposite of on right away, waits duration, then sets on only if the cabin
	/// objects canvas group is still interactable; leaving the cabin clears that flag, so a copy is
	/// not revealed after exit. Under float.Epsilon nothing is toggled.
	/// </summary>
	private IEnumerator EnableObjectWithDelay(GameObject go, bool on, float duration)
	{
		if (duration < float.Epsilon)
		{
			yield break;
		}

		float timer = 0;

		go.SetActive(!on);
		while (timer < duration)
		{
			timer += Time.deltaTime;
			yield return null;
		}

		if (m_LostItemsObjectsCanvasGroup.interactable)
		{
			go.gameObject.SetActive(on);
		}
	}

    /// <summary>
    /// Rewrites each collected button's four links to the nearest collected neighbor, walking the
    /// scene's existing links. Uncollected buttons get their parent's canvas group made
    /// non-interactable and keep their links. Buttons are handled in array order, so walks from
    /// later buttons can pass through links already rewritten for earlier ones.
    /// </summary>
    private void SetupLostItemNavigations()
    {
        SaveGameController sgc = SaveGameController.Instance;

        int rows = 4;
        int cols = 3;

        for (int i = 0; i < m_LostItemButtonsParents.Length; i++)
        {
            Selectable sel = m_LostItemButtonsParents[i].GetComponentInChildren<Selectable>();
            EnumComponent ec = sel.GetComponent<EnumComponent>();

            LostItem.LOSTITEMTYPE type = ec.m_LostItemType;

            if (sgc.GetLostItem(type) == false)
            {
                CanvasGroup cg = sel.transform.parent.gameObject.GetComponent<CanvasGroup>();
                    cg.interactable = false;
                    cg.blocksRaycasts = false;
                continue;
            }

            Navigation nav = sel.navigation;

            nav.selectOnRight = GetRightLostItem(
                                        sel,
                                        rows, cols);
            nav.selectOnLeft = GetLeftLostItem(
                                        sel,
                                        rows, cols);
            nav.selectOnDown = GetDownLostItem(
                                        sel,
                                        rows, cols);
            nav.selectOnUp = GetUpLostItem(
                                        sel,
                                        rows, cols);

            sel.navigation = nav;
        }
    }

    /// <summary>
    /// Walks right from startSel 1 to cols-1 steps; step 0 is startSel itself and is skipped. The
    /// first target with an EnumComponent whose type is collected is returned, and a target without
    /// one is treated as the back button, which is returned. With cols 3, if one step right is
    /// uncollected and two steps right is collected, the second is returned; if none qualifies,
    /// startSel is returned.
    /// </summary>
    private Selectable GetRightLostItem(
                                            Selectable startSel,                                            
                                            int rows,
                                            int cols)
    {
        // get the right most lost item object that is enabled
        SaveGameController sgc = SaveGameController.Instance;

        // check up to cols times to move rows amount of times
        for (int i = 0; i < cols; i++)
        {
            Selectable newCacheSel = startSel;

            for (int r = 0; r < i; r++)
            {
                newCacheSel = newCacheSel.navigation.selectOnRight;
            }

            // make sure it didnt wrap around to the same item
            if (newCacheSel == startSel)
                continue;
                
            EnumComponent ec = newCacheSel.gameObject.GetComponent<EnumComponent>();

            if (ec != null)
            {
                LostItem.LOSTITEMTYPE type = ec.m_LostItemType;

                bool result = false;

                // if we got it, we can check it as a returnable lost item
                result = sgc.GetLostItem(type);

                if (result == true)
                {
                    return newCacheSel;
                }
            }
            else
            {
                // back button
                return InterfaceTransitionManager.Instance.m_BackButtonObject.GetComponent<Selectable>();
            }
        }

        return startSel;
    }

    /// <summary>
    /// Mirror of GetRightLostItem along selectOnLeft links, with the same back button and fallback
    /// rules.
    /// </summary>
    private Selectable GetLeftLostItem(
                                Selectable startSel,
                                int rows,
                                int cols)
    {
        SaveGameController sgc = SaveGameController.Instance;

        // check up to cols times to move rows amount of times
        for (int i = 0; i < cols; i++)
        {
            Selectable newCacheSel = startSel;

            for (int c = 0; c < i; c++)
            {
                newCacheSel = newCacheSel.navigation.selectOnLeft;
            }
                

            // make sure it didnt wrap around to the same item
            if (newCacheSel == startSel)
                continue;

            EnumComponent ec = newCacheSel.gameObject.GetComponent<EnumComponent>();

            if (ec != null)
            {
                LostItem.LOSTITEMTYPE type = ec.m_LostItemType;

                bool result = false;

                // if we got it, we can check it as a returnable lost item
                result = sgc.GetLostItem(type);

                if (result == true)
                {
                    return newCacheSel;
                }
            }
            else
            {
                // back button
                return InterfaceTransitionManager.Instance.m_BackButtonObject.GetComponent<Selectable>();
            }
        }
        return startSel;
    }

    /// <summary>
    /// Moves down r+1 rows for r from 0 to rows-1, and in each row tries that cell and up to cols-1
    /// cells to its right; the first collected item, or the back button for a non-item, wins. With
    /// rows 4 and cols 3: the cell below, its two right neighbors, then the cell two below, and so
    /// on. Reaching startSel again by going down stops the search and returns startSel.
    /// </summary>
    private Selectable GetDownLostItem(
                            Selectable startSel,
                            int rows,
                            int cols)
    {
        SaveGameController sgc = SaveGameController.Instance;

        // check up to cols times to move rows amount of times
        for (int r = 0; r < rows; r++)
        {
            // Each row restarts the walk from startSel rather than continuing from the previous
            // row.
            Selectable cacheStartSel = startSel.navigation.selectOnDown;

            for (int rr = 0; rr < r; rr++)
            {
                cacheStartSel = cacheStartSel.navigation.selectOnDown;
            }
            // if the down reached start again, we are done with the loop because it shouldnt be possible
            // for any of the other cached to be valid.
            if (cacheStartSel == startSel)
                break;

            Selectable newCacheSel = cacheStartSel;

            for (int c = 0; c < cols; c++)
            {
                newCacheSel = cacheStartSel;

                for (int cc = 0; cc < c; cc++)
                {
                    newCacheSel = newCacheSel.navigation.selectOnRight;
                }

                // make sure it didnt wrap around to the same item
                if (newCacheSel == startSel)
                    continue;
    
                EnumComponent ec = newCacheSel.gameObject.GetComponent<EnumComponent>();

                if (ec != null)
                {
                    LostItem.LOSTITEMTYPE type = ec.m_LostItemType;

                    bool result = false;

                    // if we got it, we can check it as a returnable lost item
                    result = sgc.GetLostItem(type);

                    if (result == true)
                    {
                        return newCacheSel;
                    }
                }
                else
                {
                    // back button
                    return InterfaceTransitionManager.Instance.m_BackButtonObject.GetComponent<Selectable>();
                }
            }
        }

        return startSel;
    }

    /// <summary>
    /// Mirror of GetDownLostItem that moves up by selectOnUp and scans each row leftward, so from
    /// the back button it starts at its seeded up link.
    /// </summary>
    private Selectable GetUpLostItem(
                            Selectable startSel,
                            int rows,
                            int cols)
    {
        SaveGameController sgc = SaveGameController.Instance;

        // check up to cols times to move rows amount of times
        for (int r = 0; r < rows; r++)
        {
            Selectable cacheStartSel = startSel.navigation.selectOnUp;

            for (int rr = 0; rr < r; rr++)
            {
                cacheStartSel = cacheStartSel.navigation.selectOnUp;
            }

            // if the up reached start again, we are done with the loop because it shouldnt be possible
            // for any of the other cached to be valid.
            if (cacheStartSel == startSel)
                break;

            Selectable newCacheSel = cacheStartSel;

            for (int c = 0; c < cols; c++)
            {
                newCacheSel = cacheStartSel;

                for (int cc = 0; cc < c; cc++)
                {
                    newCacheSel = newCacheSel.navigation.selectOnLeft;
                }

                // make sure it didnt wrap around to the same item
                if (newCacheSel == startSel)
                    continue;

                EnumComponent ec = newCacheSel.gameObject.GetComponent<EnumComponent>();

                if (ec != null)
                {
                    LostItem.LOSTITEMTYPE type = ec.m_LostItemType;

                    bool result = false;

                    // if we got it, we can check it as a returnable lost item
                    result = sgc.GetLostItem(type);

                    if (result == true)
                    {
                        return newCacheSel;
                    }
                }
                else
                {
                    // back button
                    return InterfaceTransitionManager.Instance.m_BackButtonObject.GetComponent<Selectable>();
                }
            }
        }

        return startSel;
    }
}
