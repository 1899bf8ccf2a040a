/*
 * Drives the findings screen, where the camera flies from the main menu into a shack and then
 * between three sub-views: a shelf of collectibles, an evidence wall and a drawings wall. Enter
 * and SetNextState pick a TravelState, start the camera and the optional focus object on that
 * state's CamPath, and start FinishingPath. While the camera mover is active, FinishingPath fades
 * lights, fog, post effects, music and canvas groups each frame. When the camera stops, it enables
 * input and wires gamepad navigation for the view reached. Hover and click handlers light and show
 * a display copy of an item only when the save data marks it found, and play its audio and
 * subtitle. The Get*Finding helpers walk the Selectable graph so navigation skips items not yet
 * found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using I2.Loc;
using TMPro;
using UnityStandardAssets.ImageEffects;


public class CollectablesScreen : MenuScreen
{
    /// <summary>
    /// Tween on the text canvas group of whichever view is fading in or out. It is killed before
    /// each replacement, so a stale fade cannot keep driving a different group.
    /// </summary>
    Tweener mTween;
    /// <summary>
    /// Tween that fades the shack tab text opposite to a sub-view's text, so the tabs hide while a
    /// sub-view shows and reappear when returning.
    /// </summary>
    Tweener mShackTabsAlphaTween;

    public CanvasGroup m_MainMenuCanvasGroup;
    public FELoop m_FELoopRef;
    public CameraMover m_CameraMover;
    public Camera m_MainCamera;
    public Camera m_NoGammaCamera;
    public GameObject m_FocusObject;
    /// <summary>
    /// Fetched from m_FocusObject in Awake and left null when there is no focus object.
    /// BeginCamPath only uses it after checking m_FocusObject.
    /// </summary>
    CameraMover m_FocusMover;
    public CameraShaker m_CameraShaker;

    public GameObject m_ShackBuilding;
    public GameObject m_ShackShelf;
    public ShackDoor m_ShackDoor;
    public float m_ShackDoor_OpenDoorTimer;
    public float m_ShackDoor_CloseDoorTimer;
    /// <summary>
    /// Delay before the door opens or closes, picked per transition from the two public timers.
    /// m_ShackDoorTimer counts up toward it in FinishingPath.
    /// </summary>
    float m_ShackDoorTime;
    float m_ShackDoorTimer;
    /// <summary>
    /// Captured in InitializeLights. During the main/shack crossfade, fog start distance lerps
    /// between this and m_ShackFogStartDist.
    /// </summary>
    float m_MainFogStartDist;
    public float m_ShackFogStartDist;

    public GameObject m_MainScreenLightsParent;
    public GameObject m_ShackScreenLightsParent;
    public Light m_Main_Spotlight;
    public Light m_Shack_Spotlight1;
    public Light m_Shack_Spotlight2;
    public Light m_Shack_PointLight;
    public Light m_Shack_ObjectPointLight;
    public GameObject m_Shack_ObjectBackTexture;
    /// <summary>
    /// Full intensities captured in InitializeLights. The main/shack crossfade scales each light
    /// between 0 and its value here, and FadeLight uses the point light's value as the target when
    /// returning to the shack.
    /// </summary>
    float m_Main_Spotlight_StartIntensity;
    float m_Shack_Spotlight1_StartIntensity;
    float m_Shack_Spotlight2_StartIntensity;
    float m_Shack_PointLight_StartIntensity;
    /// <summary>
    /// Point light intensity while a shelf, evidence or drawings view is open. The light fades back
    /// to its start intensity on return.
    /// </summary>
    public float m_Shack_PointLight_CollectibleIntensity;
    /// <summary>
    /// Delay from the start of the travel into the shack before the light and fog crossfade begins.
    /// m_ShackLight_ExitFadeTime is the same delay for the way out, and m_ShackLight_FadeDuration
    /// is how long the crossfade lasts.
    /// </summary>
    public float m_ShackLight_EnterFadeTime;
    public float m_ShackLight_ExitFadeTime;
    public float m_ShackLight_FadeDuration;
    
    /// <summary>
    /// Each ParentArray is indexed by the item's enum value, so child i gives the position (and,
    /// for the back-light arrays, the scale and rotation) used when item i is hovered. Child order
    /// must match the enum order.
    /// </summary>
    public ParentArray m_Shack_CollectiblePointLightPositionsParent;
    public ParentArray m_Shack_CollectibleBackLightPositionsParent;
    public ParentArray m_Shack_EvidencePointLightPositionsParent;
    public ParentArray m_Shack_EvidenceBackLightPositionsParent;
    public ParentArray m_Shack_DrawingPointLightPositionsParent;
    public ParentArray m_Shack_DrawingBackLightPositionsParent;
    public CanvasGroup m_Shack3DUITextCanvasGroup;
    /// <summary>
    /// Enter and exit times are delays counted from the start of a transition before the shack tab
    /// text tween starts. m_ShackUIFadeTime is that tween's length.
    /// </summary>
    public float m_ShackUIEnterFadeTime;
    public float m_ShackUIExitFadeTime;
    public float m_ShackUIFadeTime;
    /// <summary>
    /// Duration of the transcript background fade in all three sub-views. It is also the delay
    /// EnableObjectWithDelay uses before showing a collectible's display copy.
    /// </summary>
    public float m_TranscriptBGFadeTime;

    public CanvasGroup m_ShelfObjectsCanvasGroup;
    public CanvasGroup m_Shelf3DUITextCanvasGroup;
    public CanvasGroup m_Shelf3DUITitleCanvasGroup;
    public CanvasGroup m_Shelf3DUIBGCanvasGroup;
    public float m_ShelfUIEnterFadeTime;
    public float m_ShelfUIExitFadeTime;
    public float m_ShelfUIFadeTime;

    public CanvasGroup m_EvidenceObjectsCanvasGroup;
    public CanvasGroup m_Evidence3DUITextCanvasGroup;
    public CanvasGroup m_Evidence3DUITitleCanvasGroup;
    public CanvasGroup m_Evidence3DUIBGCanvasGroup;
    /// <summary>
    /// Indexed by Evidence.EVIDENCETYPE. Awake takes the first Button under the EVIDENCE_1 and
    /// EVIDENCE_9 entries as the grid's corner buttons for back-button navigation.
    /// </summary>
    public GameObject[] m_EvidenceButtonsParents;
    Button m_EvidenceTopLeft;
    Button m_EvidenceBotRight;
    public float m_EvidenceUIEnterFadeTime;
    public float m_EvidenceUIExitFadeTime;
    public float m_EvidenceUIFadeTime;

    public CanvasGroup m_DrawingsObjectsCanvasGroup;
    public CanvasGroup m_Drawings3DUITextCanvasGroup;
    public CanvasGroup m_Drawings3DUITitleCanvasGroup;
    public CanvasGroup m_Drawings3DUIBGCanvasGroup;
    public GameObject[] m_DrawingButtonsParents;
    Button m_DrawingTopLeft;
    Button m_DrawingBotRight;
    public float m_DrawingsUIEnterFadeTime;
    public float m_DrawingsUIExitFadeTime;
    public float m_DrawingsUIFadeTime;

    /// <summary>
    /// Each value is also an index into m_CamPaths and m_FocusPaths, so the order of the values
    /// must match the order of the serialized paths.
    /// </summary>
    public enum TravelState
    {
        INVALID = -1,
        MAIN_TO_SHACK,
        SHACK_TO_MAIN,
        SHACK_TO_SHELF,
        SHELF_TO_SHACK,
        SHACK_TO_EVIDENCE,
        EVIDENCE_TO_SHACK,
        SHACK_TO_DRAWINGS,
        DRAWINGS_TO_SHACK,
        /// <summary>
        /// Not a state. It sizes the path arrays at eight entries.
        /// </summary>
        COUNT
    }
    /// <summary>
    /// Starts as INVALID. Enter sets MAIN_TO_SHACK directly, and SetNextState uses this value to
    /// ignore a request for the state already running.
    /// </summary>
    TravelState m_CurrentState = TravelState.INVALID;
     
    /// <summary>
    /// Tells the Get*Finding helpers which save-game query decides whether a grid cell counts as
    /// found.
    /// </summary>
    public enum FindingsType
    {
        INVALID = -1,
        COLLECTIBLE,
        EVIDENCE,
        DRAWING,
        COUNT
    }

    /// <summary>
    /// One camera or focus route: its node list, speed and ease are handed unchanged to
    /// CameraMover.StartMove.
    /// </summary>
    [Serializable]
    public class CamPath
    {
        public PathManager m_Path;
        public float m_Speed;
        public EaseType m_LerpType;
    }
    /// <summary>
    /// Indexed by TravelState. Enter and BeginCamPath read entry 0 for MAIN_TO_SHACK, and
    /// SetNextState reads the entry matching the new state.
    /// </summary>
    public CamPath[] m_CamPaths = new CamPath[(int)TravelState.COUNT];
    /// <summary>
    /// Parallel to m_CamPaths, with the same indexing. It is only read when m_FocusObject is set.
    /// </summary>
    public CamPath[] m_FocusPaths = new CamPath[(int)TravelState.COUNT];

    public GameObject m_CollectiblesOnShelfParent;
    public GameObject m_CollectiblesOnDisplayParent;
    public GameObject[] m_CollectibleButtonsParents;
    Button m_CollectibleTopLeft;
    Button m_CollectibleBotRight;
    /// <summary>
    /// Replaced in Awake by the components found in the hierarchy, whose order follows the scene
    /// rather than the enum. Lookups therefore search by type through GetShelfCollectible and
    /// GetDisplayCollectible instead of indexing.
    /// </summary>
    Collectible[] m_CollectiblesOnShelf = new Collectible[(int)Collectible.COLLECTIBLETYPE.COUNT];
    Collectible[] m_CollectiblesOnDisplay = new Collectible[(int)Collectible.COLLECTIBLETYPE.COUNT];
    /// <summary>
    /// INVALID means no display copy is shown. ResetCollectible ignores INVALID, and LeaveShelfView
    /// sets it back to INVALID.
    /// </summary>
    Collectible.COLLECTIBLETYPE m_CurrentSelectedCollectable = Collectible.COLLECTIBLETYPE.INVALID;
    /// <summary>
    /// Source returned when the current collectible's clip was played. ResetCollectible stops it
    /// when switching to another item or when forced.
    /// </summary>
    AudioSource m_CurrentSelectedCollectableAS;
    public TextMeshProUGUI m_CollectibleDisplayTitle;
    Localize m_CollectibleDisplayTitleLocalize;
    public TextMeshProUGUI m_CollectibleDisplayTranscript;
    Localize m_CollectibleDisplayTranscriptLocalize;

    public GameObject m_EvidenceOnWallParent;
    public GameObject m_EvidenceOnDisplayParent;
    Evidence[] m_EvidenceOnWall = new Evidence[(int)Evidence.EVIDENCETYPE.COUNT];
    Evidence[] m_EvidenceOnDisplay = new Evidence[(int)Evidence.EVIDENCETYPE.COUNT];
    Evidence.EVIDENCETYPE m_CurrentSelectedEvidence = Evidence.EVIDENCETYPE.INVALID;
    AudioSource m_CurrentSelectedEvidenceAS;
    public TextMeshProUGUI m_EvidenceDisplayTitle;
    public TextMeshProUGUI m_EvidenceDisplayTranscript;

    /// <summary>
    /// Smoothness of the wall drawings at rest. Entering the evidence view fades it to 0 and alpha
    /// to m_DrawingsInactiveFade; returning fades both back.
    /// </summary>
    public float m_DrawingsStartSmoothness = 0.5f;
    public float m_DrawingsInactiveFade = 0.5f;
    public GameObject m_DrawingsOnWallParent;
    public GameObject m_DrawingsOnDisplayParent;
    Drawing[] m_DrawingsOnWall = new Drawing[(int)Drawing.DRAWINGTYPE.COUNT];
    Drawing[] m_DrawingsOnDisplay = new Drawing[(int)Drawing.DRAWINGTYPE.COUNT];
    Drawing.DRAWINGTYPE m_CurrentSelectedDrawing = Drawing.DRAWINGTYPE.INVALID;
    public float m_DrawingsFadeTime;
    
    public AudioClip m_MainToShackAudioClip;
    public AudioClip m_ShackToMainAudioClip;
    public float m_ShackMusicLevel;
    public float m_ShackMusicFadeTime;
    /// <summary>
    /// Music volume scale recorded when travelling into the shack. Both music ramps multiply by it,
    /// so the shack level is relative to what the player had.
    /// </summary>
    float m_PreviousMusicLevel = 1f;

    public ParticleSystem[] m_ParticlesNearShack;

    public ScreenOverlay m_Vignette;
    /// <summary>
    /// Vignette, bloom and camera shake defaults are read in Awake. The shack values are reached by
    /// lerping on the shack text alpha and restored on the return to main.
    /// </summary>
    float m_VignetteDefualtIntensity;
    public float m_VignetteShackIntensity;
    public BloomOptimized m_Bloom;
    float m_BloomDefaultIntensity;
    float m_CamShakeDefaultIntensity;
    public float m_CamShakeShackIntensity = 0.015f;


    /// <summary>
    /// Hides every sub-view canvas group (inactive, alpha 0, no input), then caches the item
    /// arrays, corner buttons and effect defaults. Start depends on the arrays filled here.
    /// </summary>
    void Awake()
    {
        if(m_FocusObject != null)
        {
            m_FocusMover = m_FocusObject.GetComponent<CameraMover>();
        }

        // The shack tabs start transparent. FinishingPath tweens them in, and the post-effect
        // lerps read this alpha as their progress.
        m_Shack3DUITextCanvasGroup.alpha = 0f;

        m_Shelf3DUITextCanvasGroup.gameObject.SetActive(false);
        m_Shelf3DUITextCanvasGroup.alpha = 0f;
        m_Shelf3DUITextCanvasGroup.interactable = false;
        m_Shelf3DUITextCanvasGroup.blocksRaycasts = false;

        m_Shelf3DUITitleCanvasGroup.gameObject.SetActive(false);
        m_Shelf3DUITitleCanvasGroup.alpha = 0f;

        m_Shelf3DUIBGCanvasGroup.gameObject.SetActive(false);
        m_Shelf3DUIBGCanvasGroup.alpha = 0f;

        m_ShelfObjectsCanvasGroup.gameObject.SetActive(false);
        m_ShelfObjectsCanvasGroup.alpha = 0f;
        m_ShelfObjectsCanvasGroup.interactable = false;
        m_ShelfObjectsCanvasGroup.blocksRaycasts = false;
        
        m_Evidence3DUITextCanvasGroup.gameObject.SetActive(false);
        m_Evidence3DUITextCanvasGroup.alpha = 0f;
        m_Evidence3DUITextCanvasGroup.interactable = false;
        m_Evidence3DUITextCanvasGroup.blocksRaycasts = false;

        m_Evidence3DUITitleCanvasGroup.gameObject.SetActive(false);
        m_Evidence3DUITitleCanvasGroup.alpha = 0f;

        m_Evidence3DUIBGCanvasGroup.gameObject.SetActive(false);
        m_Evidence3DUIBGCanvasGroup.alpha = 0f;

        m_EvidenceObjectsCanvasGroup.gameObject.SetActive(false);
        m_EvidenceObjectsCanvasGroup.alpha = 0f;
        m_EvidenceObjectsCanvasGroup.interactable = false;
        m_EvidenceObjectsCanvasGroup.blocksRaycasts = false;
        
        m_Drawings3DUITextCanvasGroup.gameObject.SetActive(false);
        m_Drawings3DUITextCanvasGroup.alpha = 0f;
        m_Drawings3DUITextCanvasGroup.interactable = false;
        m_Drawings3DUITextCanvasGroup.blocksRaycasts = false;

        m_Drawings3DUITitleCanvasGroup.gameObject.SetActive(false);
        m_Drawings3DUITitleCanvasGroup.alpha = 0f;

        m_Drawings3DUIBGCanvasGroup.gameObject.SetActive(false);
        m_Drawings3DUIBGCanvasGroup.alpha = 0f;

        m_DrawingsObjectsCanvasGroup.gameObject.SetActive(false);
        m_DrawingsObjectsCanvasGroup.alpha = 0f;
        m_DrawingsObjectsCanvasGroup.interactable = false;
        m_DrawingsObjectsCanvasGroup.blocksRaycasts = false;

        // The true argument includes inactive children, so found and unfound items are all
        // collected. LoadSettings later decides which are visible.
        m_CollectiblesOnShelf = m_CollectiblesOnShelfParent.GetComponentsInChildren<Collectible>(true);
        m_CollectiblesOnDisplay = m_CollectiblesOnDisplayParent.GetComponentsInChildren<Collectible>(true);
        // The top-left and bottom-right grid buttons become the back button's down and up targets
        // when the shelf view opens.
        m_CollectibleTopLeft = m_CollectibleButtonsParents[(int)Collectible.COLLECTIBLETYPE.COLLECTIBLE_TIMOTHY_1].GetComponentsInChildren<Button>(true)[0];
        m_CollectibleBotRight = m_CollectibleButtonsParents[(int)Collectible.COLLECTIBLETYPE.COLLECTIBLE_CALEB_3].GetComponentsInChildren<Button>(true)[0];
        // Localize component used to set the transcript term on click.
        m_CollectibleDisplayTitleLocalize = m_CollectibleDisplayTitle.GetComponent<Localize>();
        m_CollectibleDisplayTranscriptLocalize = m_CollectibleDisplayTranscript.GetComponent<Localize>();

        m_EvidenceOnWall = m_EvidenceOnWallParent.GetComponentsInChildren<Evidence>(true);
        m_EvidenceOnDisplay = m_EvidenceOnDisplayParent.GetComponentsInChildren<Evidence>(true);
        m_EvidenceTopLeft = m_EvidenceButtonsParents[(int)Evidence.EVIDENCETYPE.EVIDENCE_1].GetComponentsInChildren<Button>(true)[0];
        m_EvidenceBotRight = m_EvidenceButtonsParents[(int)Evidence.EVIDENCETYPE.EVIDENCE_9].GetComponentsInChildren<Button>(true)[0];

        m_DrawingsOnWall = m_DrawingsOnWallParent.GetComponentsInChildren<Drawing>(true);
        m_DrawingsOnDisplay = m_DrawingsOnDisplayParent.GetComponentsInChildren<Drawing>(true);
        m_DrawingTopLeft = m_DrawingButtonsParents[(int)Drawing.DRAWINGTYPE.DRAWING_01].GetComponentsInChildren<Button>(true)[0];
        m_DrawingBotRight = m_DrawingButtonsParents[(int)Drawing.DRAWINGTYPE.DRAWING_06].GetComponentsInChildren<Button>(true)[0];

        // Captured before any transition changes them, so SHACK_TO_MAIN can restore exact values.
        m_VignetteDefualtIntensity = m_Vignette.intensity;
        m_BloomDefaultIntensity = m_Bloom.intensity;
        // Reads the x influence of the first shake instance only, so ShakeInstances must hold at
        // least one entry. The same value is applied to all three axes later.
        m_CamShakeDefaultIntensity = m_CameraShaker.ShakeInstances[0].PositionInfluence.x;
    }

    /// <summary>
    /// Records the main fog distance and the full intensity of each light, then turns the shack
    /// lights to 0 and disables their parent. It must be called before the first MAIN_TO_SHACK;
    /// otherwise the recorded intensities stay 0 and the crossfade multiplies everything to
    /// darkness.
    /// </summary>
    public void InitializeLights()
    {
        // Fog settings
        m_MainFogStartDist = RenderSettings.fogStartDistance;

        // Light settings
        m_Main_Spotlight_StartIntensity = m_Main_Spotlight.intensity;
        m_Shack_Spotlight1_StartIntensity = m_Shack_Spotlight1.intensity;
        m_Shack_Spotlight2_StartIntensity = m_Shack_Spotlight2.intensity;
        m_Shack_PointLight_StartIntensity = m_Shack_PointLight.intensity;

        m_Shack_Spotlight1.intensity = 0f;
        m_Shack_Spotlight2.intensity = 0f;
        m_Shack_PointLight.intensity = 0f;
        m_ShackScreenLightsParent.SetActive(false);
    }

    /// <summary>
    /// Shows or hides the shack building and shelf together. The default true shows them.
    /// </summary>
    public void EnableShack(bool enable = true)
    {
        if (enable == true)
        {
            m_ShackBuilding.SetActive(true);
            m_ShackShelf.SetActive(true);
        }
        else
        {
            m_ShackBuilding.SetActive(false);
            m_ShackShelf.SetActive(false);
        }
    }

	/// <summary>
	/// Strips the Rigidbody from every shelf and display collectible so their models stay where
	/// placed instead of being simulated. It then builds grid navigation from the save data as it
	/// stands at Start.
	/// </summary>
	void Start()
	{
        for (int i = 0; i < m_CollectiblesOnShelf.Length; ++i)
        {
            GameObject.Destroy(m_CollectiblesOnShelf[i].gameObject.GetComponent<Rigidbody>());
        }
        for (int i = 0; i < m_CollectiblesOnDisplay.Length; ++i)
        {
            GameObject.Destroy(m_CollectiblesOnDisplay[i].gameObject.GetComponent<Rigidbody>());
        }

        // The three setups read each other's navigation links only within one grid. Within a grid,
        // buttons processed earlier already carry rewritten links that later walks follow.
        SetupCollectibleNavigations();
        SetupEvidenceNavigations();
        SetupDrawingNavigations();
	}
	
	/// <summary>
	/// Applies the start selection queued at the end of FinishingPath one frame later through
	/// SelectionManager, then clears it so the hover fires once.
	/// </summary>
	void Update()
	{
        if (m_StartSelection != null)
        {
            SelectionManager.Instance.OnHover(m_StartSelection);
            m_StartSelection = null;
        }
	}

    /// <summary>
    /// Opens the screen straight into the MAIN_TO_SHACK travel, bypassing SetNextState, so it runs
    /// even if the state was already set.
    /// </summary>
    public override void Enter()
    {
        gameObject.SetActive(true);
        m_MainScreenLightsParent.SetActive(true);

        // Refreshes which shelf and wall items are visible from the save data before the camera
        // arrives.
        LoadSettings();

        int pathIndex = 0;
        m_CurrentState = TravelState.MAIN_TO_SHACK;

        CamPath camPath = m_CamPaths[pathIndex];
        // Moves the path's first node to the camera's current pose, so the travel starts from
        // wherever the main menu left the camera instead of jumping.
        camPath.m_Path.NodeList[0].transform.position = m_CameraMover.transform.position;
        camPath.m_Path.NodeList[0].transform.rotation = m_CameraMover.transform.rotation;

        CamPath focusPath = m_FocusPaths[pathIndex];
        focusPath.m_Path.NodeList[0].transform.position = camPath.m_Path.NodeList[0].transform.position;
        focusPath.m_Path.NodeList[0].transform.rotation = camPath.m_Path.NodeList[0].transform.rotation;
        // Places the focus path's first node 5 units ahead along the main camera's forward, added
        // to the node's local position, so the camera initially looks roughly where it already
        // faces.
        focusPath.m_Path.NodeList[0].transform.localPosition = focusPath.m_Path.NodeList[0].transform.localPosition + m_MainCamera.transform.forward * 5f;
        
        BeginCamPath(pathIndex);
        StartCoroutine(FinishingPath(TravelState.MAIN_TO_SHACK));
    }

    /// <summary>
    /// Starts the travel back to the main menu. It does nothing if that travel is already the
    /// current state.
    /// </summary>
    public override void Exit()
    {
        SetNextState((int)TravelState.SHACK_TO_MAIN);
    }

    public override void SaveSettings()
    {

    }

    /// <summary>
    /// Activates each shelf collectible, wall evidence and wall drawing whose save flag is true and
    /// deactivates the rest. Display copies are not touched here.
    /// </summary>
    public override void LoadSettings()
    {
        SaveGameController sgc = SaveGameController.Instance;

        foreach (Collectible c in m_CollectiblesOnShelf)
        {
            if (sgc.GetCollection(c.mCollectibleType) == true)
            {
                c.gameObject.SetActive(true);
            }
            else
            {
                c.gameObject.SetActive(false);
            }
        }

        foreach (Evidence e in m_EvidenceOnWall)
        {
            if (sgc.GetEvidence(e.mEvidenceType) == true)
            {
                e.gameObject.SetActive(true);
            }
            else
            {
                e.gameObject.SetActive(false);
            }
        }

        foreach (Drawing d in m_DrawingsOnWall)
        {
            if (sgc.GetDrawing(d.mDrawingType) == true)
            {
                d.gameObject.SetActive(true);
            }
            else
            {
                d.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Takes an int so UI events can pass a TravelState by value. A repeat of the current state
    /// returns early, so a double press does not restart the path.
    /// </summary>
    public void SetNextState(int stateInt)
    {
        TravelState state = (TravelState)stateInt;
        if (state == m_CurrentState)
        {
            return;
        }

        // The state is stored before the coroutine starts, so FinishingPath and later calls see
        // the new state.
        m_CurrentState = state;

        BeginCamPath(stateInt);
        SelectionManager.Instance.ResetSelectionMarker();
        StartCoroutine(FinishingPath(m_CurrentState));
    }

    /// <summary>
    /// pathIndex is a TravelState value. The camera always moves; the focus object moves in
    /// parallel only when one is assigned.
    /// </summary>
    public void BeginCamPath(int pathIndex)
    {
        CamPath camPath = m_CamPaths[pathIndex];
        m_CameraMover.StartMove(camPath.m_Path.NodeList, camPath.m_Speed, camPath.m_LerpType);

        if (m_FocusObject != null)
        {
            CamPath focusPath = m_FocusPaths[pathIndex];
            BeginFocusPath(focusPath);
        }
    }

    /// <summary>
    /// Starts the focus mover on its path and a coroutine that keeps the camera aimed at it while
    /// the camera moves.
    /// </summary>
    public void BeginFocusPath(CamPath focusPath)
    {
        m_FocusMover.StartMove(focusPath.m_Path.NodeList, focusPath.m_Speed, focusPath.m_LerpType);
        StartCoroutine(UpdateFocusRotation());
    }

    /// <summary>
    /// Re-aims the camera every frame while the camera's translate tween exists, plus one final
    /// time after it ends, so the resting pose faces the focus object.
    /// </summary>
    public IEnumerator UpdateFocusRotation()
    {
        while (m_CameraMover.mTranslateTween != null)
        {
            SnapCamForwardToFocus();
            yield return null;
        }
        SnapCamForwardToFocus();
    }

    void SnapCamForwardToFocus()
    {
        // Unit vector from camera to focus object. With unit vectors the dot product is 1 only
        // when both point the same way.
        Vector3 targetDir = (m_FocusObject.transform.position - m_CameraMover.transform.position).normalized;
        Vector3 cameraDir = m_CameraMover.transform.forward;
        // Rotates only when the dot product differs from 1 by more than float.Epsilon. For
        // example, if the camera already faces the focus exactly, the dot is 1 and the rotation is
        // left untouched.
        if (Mathf.Abs(Vector3.Dot(targetDir, cameraDir) - 1f) > float.Epsilon)
        {
            Quaternion targetRot = Quaternion.LookRotation(targetDir);
            m_CameraMover.transform.rotation = targetRot;
        }
    }

    /// <summary>
    /// Runs one transition. Setup is per state first, then a per-frame loop while the camera mover
    /// is active, then the arrival setup that enables input and navigation. StartCoroutine runs
    /// this up to its first yield immediately, so the setup switch happens inside the caller.
    /// </summary>
    public IEnumerator FinishingPath(TravelState state)
    {
        var itm = InterfaceTransitionManager.Instance;
        // ShowDisplay is called with false as its first argument here and true on arrival. The
        // back and select callbacks are cleared and only reassigned after the camera stops.
        itm.ShowDisplay(false, true, true, true, true, true);
        itm.m_BackButtonCallback = null;
        itm.m_SelectButtonCallback = null;
        m_Shack3DUITextCanvasGroup.interactable = false;
        m_Shack3DUITextCanvasGroup.blocksRaycasts = false;
        switch (state)
        {
            // Entering the shack makes the three object groups visible at alpha 1 and activates
            // their text and title groups, which stay transparent from Awake until their own view
            // fades them in.
            case TravelState.MAIN_TO_SHACK:
                m_Shack3DUITextCanvasGroup.interactable = false;
                m_Shack3DUITextCanvasGroup.blocksRaycasts = false;
                m_MainMenuCanvasGroup.interactable = false;
                m_MainMenuCanvasGroup.blocksRaycasts = false;
                m_ShackScreenLightsParent.gameObject.SetActive(true);
                // Resets the door timer and picks the open delay. The loop opens the door once the
                // timer reaches it.
                m_ShackDoorTimer = 0f;
                m_ShackDoorTime = m_ShackDoor_OpenDoorTimer;
                m_ShelfObjectsCanvasGroup.gameObject.SetActive(true);
                m_ShelfObjectsCanvasGroup.alpha = 1f;
                m_Shelf3DUITextCanvasGroup.gameObject.SetActive(true);
                m_Shelf3DUITitleCanvasGroup.gameObject.SetActive(true);
                m_EvidenceObjectsCanvasGroup.gameObject.SetActive(true);
                m_EvidenceObjectsCanvasGroup.alpha = 1f;
                m_Evidence3DUITextCanvasGroup.gameObject.SetActive(true);
                m_Evidence3DUITitleCanvasGroup.gameObject.SetActive(true);
                m_DrawingsObjectsCanvasGroup.gameObject.SetActive(true);
                m_DrawingsObjectsCanvasGroup.alpha = 1f;
                m_Drawings3DUITextCanvasGroup.gameObject.SetActive(true);
                m_Drawings3DUITitleCanvasGroup.gameObject.SetActive(true);
                itm.SetupBackAndSelect_Navigation(m_DefaultBottomSelection, m_DefaultBottomSelection);
                // Records the current music scale before the ramp lowers it, so SHACK_TO_MAIN can
                // bring it back relative to this value.
                m_PreviousMusicLevel = SoundManager.Instance.MusicVolumeScale;
                SoundManager.Instance.PlayClip(m_MainToShackAudioClip, 1f, false);
                break;
            case TravelState.SHACK_TO_MAIN:
                m_MainScreenLightsParent.gameObject.SetActive(true);
                m_ShackDoorTimer = 0f;
                m_ShackDoorTime = m_ShackDoor_CloseDoorTimer;
                m_Shack3DUITextCanvasGroup.interactable = false;
                m_Shack3DUITextCanvasGroup.blocksRaycasts = false;
                m_FELoopRef.SetState(FELoop.FELOOPSTATE.SHACK_TO_MAIN);
                // Parents the no-gamma camera under the shaker for the trip out. Arrival at the
                // shack re-parents it to the shaker's parent.
                m_NoGammaCamera.transform.parent = m_CameraShaker.transform;
                // Passes whether SelectedLevel equals 5 to the epilogue selection.
                m_FELoopRef.mEpilogueSelection.SetEpilogueState((SceneManager.Instance.SelectedLevel == 5));
                SoundManager.Instance.PlayClip(m_ShackToMainAudioClip, 1f, false);
                break;
            case TravelState.SHACK_TO_SHELF:
                m_Shack3DUITextCanvasGroup.interactable = false;
                m_Shack3DUITextCanvasGroup.blocksRaycasts = false;
                // Opening a sub-view fades the shared point light to the collectible intensity
                // over that view's UI fade time. Returning fades it back to the start intensity
                // over m_ShackUIFadeTime.
                StartCoroutine(FadeLight(m_Shack_PointLight, m_Shack_PointLight_CollectibleIntensity, m_ShelfUIFadeTime));
                SelectionManager.Instance.ResetSelectionMarker();
                break;
            case TravelState.SHELF_TO_SHACK:
                m_Shelf3DUITextCanvasGroup.interactable = false;
                m_Shelf3DUITextCanvasGroup.blocksRaycasts = false;
                m_ShelfObjectsCanvasGroup.interactable = false;
                m_ShelfObjectsCanvasGroup.blocksRaycasts = false;
                // Input is disabled before the display copy is reset with forced audio off, so the
                // collectible's clip and subtitle stop when leaving the shelf. LeaveShelfView
                // clears the selection only after this runs.
                ResetCollectible(m_CurrentSelectedCollectable, true);
                m_Shack_ObjectPointLight.gameObject.SetActive(false);
                m_Shack_ObjectBackTexture.gameObject.SetActive(false);
                StartCoroutine(FadeLight(m_Shack_PointLight, m_Shack_PointLight_StartIntensity, m_ShackUIFadeTime));
                itm.SetupBackAndSelect_Navigation(m_DefaultBottomSelection, m_DefaultBottomSelection);
                break;
            case TravelState.SHACK_TO_EVIDENCE:
                m_Shack3DUITextCanvasGroup.interactable = false;
                m_Shack3DUITextCanvasGroup.blocksRaycasts = false;
                StartCoroutine(FadeLight(m_Shack_PointLight, m_Shack_PointLight_CollectibleIntensity, m_EvidenceUIFadeTime));
                // Entering the evidence view dims the wall drawings from alpha 1 to
                // m_DrawingsInactiveFade and their smoothness from the start value to 0.
                // EVIDENCE_TO_SHACK runs the reverse.
                StartCoroutine(FadeDrawings(1f, m_DrawingsInactiveFade, m_DrawingsStartSmoothness, 0f, m_DrawingsFadeTime));
                SelectionManager.Instance.ResetSelectionMarker();
                break;
            case TravelState.EVIDENCE_TO_SHACK:
                m_Evidence3DUITextCanvasGroup.interactable = false;
                m_Evidence3DUITextCanvasGroup.blocksRaycasts = false;
                m_EvidenceObjectsCanvasGroup.interactable = false;
                m_EvidenceObjectsCanvasGroup.blocksRaycasts = false;
                m_Shack_ObjectPointLight.gameObject.SetActive(false);
                m_Shack_ObjectBackTexture.gameObject.SetActive(false);
                ResetEvidence(m_CurrentSelectedEvidence, true);
                StartCoroutine(FadeLight(m_Shack_PointLight, m_Shack_PointLight_StartIntensity, m_ShackUIFadeTime));
                StartCoroutine(FadeDrawings(m_DrawingsInactiveFade, 1f, 0f, m_DrawingsStartSmoothness, m_DrawingsFadeTime));
                itm.SetupBackAndSelect_Navigation(m_DefaultBottomSelection, m_DefaultBottomSelection);
                break;
            case TravelState.SHACK_TO_DRAWINGS:
                m_Shack3DUITextCanvasGroup.interactable = false;
                m_Shack3DUITextCanvasGroup.blocksRaycasts = false;
                StartCoroutine(FadeLight(m_Shack_PointLight, m_Shack_PointLight_CollectibleIntensity, m_DrawingsUIFadeTime));
                SelectionManager.Instance.ResetSelectionMarker();
                break;
            case TravelState.DRAWINGS_TO_SHACK:
                m_Drawings3DUITextCanvasGroup.interactable = false;
                m_Drawings3DUITextCanvasGroup.blocksRaycasts = false;
                m_DrawingsObjectsCanvasGroup.interactable = false;
                m_DrawingsObjectsCanvasGroup.blocksRaycasts = false;
                m_Shack_ObjectPointLight.gameObject.SetActive(false);
                m_Shack_ObjectBackTexture.gameObject.SetActive(false);
                StartCoroutine(FadeLight(m_Shack_PointLight, m_Shack_PointLight_StartIntensity, m_ShackUIFadeTime));
                // Hides the drawing's display copy and aborts its subtitle.
                // m_CurrentSelectedDrawing keeps its value.
                ResetDrawing(m_CurrentSelectedDrawing);
                itm.SetupBackAndSelect_Navigation(m_DefaultBottomSelection, m_DefaultBottomSelection);
                break;
        }
        // Drops the current UI selection during travel. A new start selection is queued on
        // arrival.
        SelectionManager.Instance.ResetSelectionMarker();
        EventSystem.current.SetSelectedGameObject(null);

        // Per-invocation progress flags and timers. Each branch of the loop below only advances
        // the ones for its own pair of states.
        bool shackDoorFinishedTransition = false;
        bool shackUIFinishedTransition = false;
        bool lightFadeStartedTransition = false;
        bool lightFadeFinishedTransition = false;
        bool shelfUIFinishedTransition = false;
        bool evidenceUIFinishedTransition = false;
        bool drawingsUIFinishedTransition = false;
        float lightFadeStartTimer = 0f;
        float lightFadeDurationTimer = 0f;
        float shackUIFadeTimer = 0f;
        float shelfUIFadeTimer = 0f;
        float evidenceUIFadeTimer = 0f;
        float drawingsUIFadeTimer = 0f;
        float musicFadeTimer = 0f;


        // Loops once per frame for as long as the camera mover reports active. Whatever has not
        // finished by then is snapped or set in the arrival switch.
        while (m_CameraMover.IsActive() == true)
        {
            if (state == TravelState.MAIN_TO_SHACK || state == TravelState.SHACK_TO_MAIN)
            {
                // The light crossfade has two phases: it waits for the enter or exit delay, then
                // ramps over m_ShackLight_FadeDuration.
                if (lightFadeStartedTransition == false)
                {
                    lightFadeStartTimer += Time.deltaTime;
                    if ((state == TravelState.MAIN_TO_SHACK && lightFadeStartTimer >= m_ShackLight_EnterFadeTime) ||
                        (state == TravelState.SHACK_TO_MAIN && lightFadeStartTimer >= m_ShackLight_ExitFadeTime))
                    {
                        lightFadeStartedTransition = true;
                    }
                }
                else if (lightFadeFinishedTransition == false)
                {
                    lightFadeDurationTimer += Time.deltaTime;
                    if (lightFadeDurationTimer >= m_ShackLight_FadeDuration)
                    {
                        // The timer is clamped to the duration, so lerp stops at 1 and the lights
                        // hold their end values for the rest of the travel.
                        lightFadeDurationTimer = m_ShackLight_FadeDuration;
                        lightFadeStartedTransition = true;
                    }
                    // Example: with a fade duration of 2 and 1 second elapsed, lerp is 0.5.
                    // Entering, the main spotlight is at half its start intensity and each shack
                    // light at half of its own, with fog start halfway between the main and shack
                    // distances.
                    float lerp = lightFadeDurationTimer / m_ShackLight_FadeDuration;
                    float inverseLerp = 1 - lerp;
                    if (state == TravelState.SHACK_TO_MAIN)
                    {
                        RenderSettings.fogStartDistance = Mathf.Lerp(m_ShackFogStartDist, m_MainFogStartDist, lerp);
                        m_Main_Spotlight.intensity = m_Main_Spotlight_StartIntensity * lerp;
                        m_Shack_Spotlight1.intensity = m_Shack_Spotlight1_StartIntensity * inverseLerp;
                        m_Shack_Spotlight2.intensity = m_Shack_Spotlight2_StartIntensity * inverseLerp;
                        m_Shack_PointLight.intensity = m_Shack_PointLight_StartIntensity * inverseLerp;
                    }
                    else if (state == TravelState.MAIN_TO_SHACK)
                    {
                        RenderSettings.fogStartDistance = Mathf.Lerp(m_MainFogStartDist, m_ShackFogStartDist, lerp);
                        m_Main_Spotlight.intensity = m_Main_Spotlight_StartIntensity * inverseLerp;
                        m_Shack_Spotlight1.intensity = m_Shack_Spotlight1_StartIntensity * lerp;
                        m_Shack_Spotlight2.intensity = m_Shack_Spotlight2_StartIntensity * lerp;
                        m_Shack_PointLight.intensity = m_Shack_PointLight_StartIntensity * lerp;
                    }
                }

                if (shackDoorFinishedTransition == false)
                {
                    // When the door delay is reached, the door opens with a creak sound played at
                    // the camera position when entering, or closes when leaving. The flag makes
                    // this happen once per transition.
                    m_ShackDoorTimer += Time.deltaTime;
                    if (m_ShackDoorTimer >= m_ShackDoorTime)
                    {
                        if (state == TravelState.MAIN_TO_SHACK)
                        {
                            m_ShackDoor.SetOpen();
                            SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mCabinDoorCreak, 
                                                                           m_CameraMover.transform.position, 1f, 15f);
                        }
                        else if (state == TravelState.SHACK_TO_MAIN)
                        {
                            m_ShackDoor.SetClosed();
                        }
                        shackDoorFinishedTransition = true;
                    }
                }

                if (shackUIFinishedTransition == false)
                {
                    shackUIFadeTimer += Time.deltaTime;
                    // After the enter or exit delay, one tween fades the shack tab text to 1
                    // (entering) or 0 (leaving) over m_ShackUIFadeTime with an out-quad ease.
                    float fadeTimeStart = (state == TravelState.MAIN_TO_SHACK) ? m_ShackUIEnterFadeTime : m_ShackUIExitFadeTime;
                    if (shackUIFadeTimer >= fadeTimeStart)
                    {
                        TweenParms parms = new TweenParms();
                        if (state == TravelState.MAIN_TO_SHACK)
                        {
                            parms.Prop("alpha", 1f);
                        }
                        else
                        {
                            parms.Prop("alpha", 0f);
                        }
                        // AutoKill is off, so the tween object survives completion and the next
                        // transition can Kill it through mTween.
                        parms.AutoKill(false);
                        parms.Loops(1);
                        if (mTween != null)
                        {
                            mTween.Kill();
                        }
                        mTween = HOTween.To(m_Shack3DUITextCanvasGroup, m_ShackUIFadeTime, parms);
                        mTween.Play();
                        mTween.easeType = EaseType.EaseOutQuad;
                        shackUIFinishedTransition = true;
                    }
                }

                // Vignette, bloom, shake and particles follow the shack text's current alpha, so
                // they track the tween. For example, at alpha 0.25 the vignette is a quarter of
                // the way to the shack value, bloom is at 75% of default and shake influence is a
                // quarter of the way to the shack value.
                float intensity = m_Shack3DUITextCanvasGroup.alpha;
                float inverseIntensity = 1f - intensity;
                m_Vignette.intensity = Mathf.Lerp(m_VignetteDefualtIntensity, m_VignetteShackIntensity, intensity);
                m_Bloom.intensity = m_BloomDefaultIntensity * inverseIntensity;
                m_CameraShaker.SetPositionInfluences(Vector3.Lerp(new Vector3(m_CamShakeDefaultIntensity, m_CamShakeDefaultIntensity, m_CamShakeDefaultIntensity),
                                                                  new Vector3(m_CamShakeShackIntensity, m_CamShakeShackIntensity, m_CamShakeShackIntensity),
                                                                  intensity));
                foreach (ParticleSystem ps in m_ParticlesNearShack)
                {
                    // Particle tint alpha is 1 minus the shack text alpha, so the particles near
                    // the shack fade out as the tabs fade in. The RGB channels are kept.
                    Color color = ps.GetComponent<Renderer>().material.GetColor("_TintColor");
                    ps.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(color.r, color.g, color.b, inverseIntensity));
                }

                // Music volume is the previous level times a mix from 1 down to m_ShackMusicLevel.
                // Example: with a shack level of 0.4 and a fade time of 2, after 1 second entering
                // the volume is 0.4 + 0.6 × 0.5 = 0.7 of the previous level.
                musicFadeTimer = Mathf.Min(musicFadeTimer + Time.deltaTime, m_ShackMusicFadeTime);
                if (state == TravelState.MAIN_TO_SHACK)
                {
                    SoundManager.Instance.SetMusicVolume(m_PreviousMusicLevel * (m_ShackMusicLevel +
                        (1 - m_ShackMusicLevel) * (1f - musicFadeTimer / m_ShackMusicFadeTime)));
                }
                else
                {
                    // Leaving uses the opposite ratio, so the mix rises from m_ShackMusicLevel
                    // back toward the full previous level as the timer reaches the fade time.
                    musicFadeTimer = Mathf.Min(musicFadeTimer + Time.deltaTime, m_ShackMusicFadeTime);
                    SoundManager.Instance.SetMusicVolume(m_PreviousMusicLevel * (m_ShackMusicLevel +
                        (1 - m_ShackMusicLevel) * (musicFadeTimer / m_ShackMusicFadeTime)));
                }
            }
            else if (state == TravelState.SHACK_TO_SHELF || state == TravelState.SHELF_TO_SHACK)
            {
                if (shelfUIFinishedTransition == false)
                {
                    shelfUIFadeTimer += Time.deltaTime;
                    // After the view's enter or exit delay, the shelf text and the shack tabs
                    // crossfade in opposite directions over m_ShelfUIFadeTime. Both tweens are
                    // killed before being replaced.
                    float fadeTimeStart = (state == TravelState.SHACK_TO_SHELF) ? m_ShelfUIEnterFadeTime : m_ShelfUIExitFadeTime;
                    if (shelfUIFadeTimer >= fadeTimeStart)
                    {
                        TweenParms shelfUIParms = new TweenParms();
                        TweenParms tabUIParms = new TweenParms();
                        if (state == TravelState.SHACK_TO_SHELF)
                        {
                            shelfUIParms.Prop("alpha", 1f);
                            tabUIParms.Prop("alpha", 0f);
                        }
                        else
                        {
                            shelfUIParms.Prop("alpha", 0f);
                            tabUIParms.Prop("alpha", 1f);
                        }
                        shelfUIParms.AutoKill(false);
                        shelfUIParms.Loops(1);
                        if (mTween != null)
                        {
                            mTween.Kill();
                        }
                        mTween = HOTween.To(m_Shelf3DUITextCanvasGroup, m_ShelfUIFadeTime, shelfUIParms);
                        mTween.Play();
                        mTween.easeType = EaseType.EaseOutQuad;
                        tabUIParms.AutoKill(false);
                        tabUIParms.Loops(1);
                        if (mShackTabsAlphaTween != null)
                        {
                            mShackTabsAlphaTween.Kill();
                        }
                        mShackTabsAlphaTween = HOTween.To(m_Shack3DUITextCanvasGroup, m_ShelfUIFadeTime, tabUIParms);
                        mShackTabsAlphaTween.Play();
                        mShackTabsAlphaTween.easeType = EaseType.EaseOutQuad;
                        shelfUIFinishedTransition = true;
                    }
                }
                // The title group has no tween of its own. It copies the text group's alpha every
                // frame of the travel.
                m_Shelf3DUITitleCanvasGroup.alpha = m_Shelf3DUITextCanvasGroup.alpha;
            }
            else if (state == TravelState.SHACK_TO_EVIDENCE || state == TravelState.EVIDENCE_TO_SHACK)
            {
                if (evidenceUIFinishedTransition == false)
                {
                    evidenceUIFadeTimer += Time.deltaTime;
                    // Same crossfade as the shelf branch, using the evidence text group and the
                    // evidence timings.
                    float fadeTimeStart = (state == TravelState.SHACK_TO_EVIDENCE) ? m_EvidenceUIEnterFadeTime : m_EvidenceUIExitFadeTime;
                    if (evidenceUIFadeTimer >= fadeTimeStart)
                    {
                        TweenParms evidenceUIParms = new TweenParms();
                        TweenParms tabUIParms = new TweenParms();
                        if (state == TravelState.SHACK_TO_EVIDENCE)
                        {
                            evidenceUIParms.Prop("alpha", 1f);
                            tabUIParms.Prop("alpha", 0f);
                        }
                        else
                        {
                            evidenceUIParms.Prop("alpha", 0f);
                            tabUIParms.Prop("alpha", 1f);
                        }
                        evidenceUIParms.AutoKill(false);
                        evidenceUIParms.Loops(1);
                        if (mTween != null)
                        {
                            mTween.Kill();
                        }
                        mTween = HOTween.To(m_Evidence3DUITextCanvasGroup, m_EvidenceUIFadeTime, evidenceUIParms);
                        mTween.Play();
                        mTween.easeType = EaseType.EaseOutQuad;
                        tabUIParms.AutoKill(false);
                        tabUIParms.Loops(1);
                        if (mShackTabsAlphaTween != null)
                        {
                            mShackTabsAlphaTween.Kill();
                        }
                        mShackTabsAlphaTween = HOTween.To(m_Shack3DUITextCanvasGroup, m_EvidenceUIFadeTime, tabUIParms);
                        mShackTabsAlphaTween.Play();
                        mShackTabsAlphaTween.easeType = EaseType.EaseOutQuad;
                        evidenceUIFinishedTransition = true;
                    }
                }
                // Mirrors the evidence text alpha onto the title while the camera moves.
                m_Evidence3DUITitleCanvasGroup.alpha = m_Evidence3DUITextCanvasGroup.alpha;
            }
            else if (state == TravelState.SHACK_TO_DRAWINGS || state == TravelState.DRAWINGS_TO_SHACK)
            {
                if (drawingsUIFinishedTransition == false)
                {
                    drawingsUIFadeTimer += Time.deltaTime;
                    // Same crossfade as the shelf branch, using the drawings text group and the
                    // drawings timings.
                    float fadeTimeStart = (state == TravelState.SHACK_TO_DRAWINGS) ? m_DrawingsUIEnterFadeTime : m_DrawingsUIExitFadeTime;
                    if (drawingsUIFadeTimer >= fadeTimeStart)
                    {
                        TweenParms drawingsUIParms = new TweenParms();
                        TweenParms tabUIParms = new TweenParms();
                        if (state == TravelState.SHACK_TO_DRAWINGS)
                        {
                            drawingsUIParms.Prop("alpha", 1f);
                            tabUIParms.Prop("alpha", 0f);
                        }
                        else
                        {
                            drawingsUIParms.Prop("alpha", 0f);
                            tabUIParms.Prop("alpha", 1f);
                        }
                        drawingsUIParms.AutoKill(false);
                        drawingsUIParms.Loops(1);
                        if (mTween != null)
                        {
                            mTween.Kill();
                        }
                        mTween = HOTween.To(m_Drawings3DUITextCanvasGroup, m_DrawingsUIFadeTime, drawingsUIParms);
                        mTween.Play();
                        mTween.easeType = EaseType.EaseOutQuad;
                        tabUIParms.AutoKill(false);
                        tabUIParms.Loops(1);
                        if (mShackTabsAlphaTween != null)
                        {
                            mShackTabsAlphaTween.Kill();
                        }
                        mShackTabsAlphaTween = HOTween.To(m_Shack3DUITextCanvasGroup, m_DrawingsUIFadeTime, tabUIParms);
                        mShackTabsAlphaTween.Play();
                        mShackTabsAlphaTween.easeType = EaseType.EaseOutQuad;
                        drawingsUIFinishedTransition = true;
                    }
                }
                // Mirrors the drawings text alpha onto the title while the camera moves.
                m_Drawings3DUITitleCanvasGroup.alpha = m_Drawings3DUITextCanvasGroup.alpha;
            }

            yield return null;
        }

        // Defaults that every arrival case may override. The start selection and the back button's
        // up and down targets all fall back to the back button.
        GameObject startSelection = itm.m_BackButtonObject;
        GameObject backUpSelection = itm.m_BackButtonObject;
        GameObject backDownSelection = itm.m_BackButtonObject;

        switch (state)
        {
            case TravelState.MAIN_TO_SHACK:
                // Arrival in the shack. Back now exits and the tabs accept input. The vignette,
                // bloom and shake are snapped to their shack values, because the loop can end
                // before the alpha tween does.
                itm.ShowDisplay(true, true, false, false, false, false);
                itm.m_BackButtonCallback = Exit;
                m_Shack3DUITextCanvasGroup.interactable = true;
                m_Shack3DUITextCanvasGroup.blocksRaycasts = true;
                startSelection = m_DefaultSelectedGameObject;
                backUpSelection = startSelection;
                backDownSelection = startSelection;
                m_Vignette.intensity = m_VignetteShackIntensity;
                m_Bloom.intensity = 0f;
                m_CameraShaker.SetPositionInfluences(new Vector3(m_CamShakeShackIntensity, m_CamShakeShackIntensity, m_CamShakeShackIntensity));
                // Detaches the no-gamma camera from the shaker by moving it to the shaker's
                // parent. SHACK_TO_MAIN puts it back under the shaker at the start of that travel.
                m_NoGammaCamera.transform.parent = m_CameraShaker.transform.parent;
                m_MainScreenLightsParent.gameObject.SetActive(false);
                break;
            case TravelState.SHACK_TO_MAIN:
                m_MainMenuCanvasGroup.interactable = true;
                m_MainMenuCanvasGroup.blocksRaycasts = true;
                // Hands control back to the main menu loop and selects its findings button, so a
                // gamepad lands where the player came from.
                m_FELoopRef.SetState(FELoop.FELOOPSTATE.MAIN_MENU);
                startSelection = m_FELoopRef.mFindingsButton.gameObject;
                backUpSelection = startSelection;
                backDownSelection = startSelection;
                itm.m_BackButtonCallback = null;
                m_Vignette.intensity = m_VignetteDefualtIntensity;
                m_Bloom.intensity = m_BloomDefaultIntensity;
                // Hides the three object groups and the shack lights once the camera is back.
                // MAIN_TO_SHACK re-enables them on the next entry.
                m_ShelfObjectsCanvasGroup.gameObject.SetActive(false);
                m_EvidenceObjectsCanvasGroup.gameObject.SetActive(false);
                m_DrawingsObjectsCanvasGroup.gameObject.SetActive(false);
                m_ShackScreenLightsParent.gameObject.SetActive(false);
                break;
            case TravelState.SHACK_TO_SHELF:
                itm.ShowDisplay(true, true, false, false, false, false);
                itm.m_BackButtonCallback = LeaveShelfView;
                m_Shelf3DUITextCanvasGroup.interactable = true;
                m_Shelf3DUITextCanvasGroup.blocksRaycasts = true;
                m_ShelfObjectsCanvasGroup.interactable = true;
                m_ShelfObjectsCanvasGroup.blocksRaycasts = true;
                {
                    // Up from the back button wraps to the bottom-right collectible and down goes
                    // to the top-left. Navigation is a struct, so it is copied, edited and
                    // assigned back.
                    Selectable backSel = itm.m_BackButtonObject.GetComponent<Selectable>();
                    {
                        Navigation backNav = backSel.navigation;
                        backNav.selectOnUp = m_CollectibleBotRight;
                        backNav.selectOnDown = m_CollectibleTopLeft;
                        backSel.navigation = backNav;
                    }
                    // Searches the 5×3 collectible grid downward from the back button, which
                    // starts at its new top-left target, for the first found item. The upward
                    // search gives the target for moving up from back.
                    startSelection = GetDownFinding(backSel, FindingsType.COLLECTIBLE, 5, 3).gameObject;
                    backDownSelection = startSelection;
                    backUpSelection = GetUpFinding(backSel, FindingsType.COLLECTIBLE, 5, 3).gameObject;
                }
                break;
            case TravelState.SHELF_TO_SHACK:
                itm.ShowDisplay(true, true, false, false, false, false);
                itm.m_BackButtonCallback = Exit;
                m_Shack3DUITextCanvasGroup.interactable = true;
                m_Shack3DUITextCanvasGroup.blocksRaycasts = true;
                startSelection = m_DefaultSelectedGameObject;
                backUpSelection = startSelection;
                backDownSelection = startSelection;
                break;
            case TravelState.SHACK_TO_EVIDENCE:
                itm.ShowDisplay(true, true, false, false, false, false);
                itm.m_BackButtonCallback = LeaveEvidenceView;
                m_Evidence3DUITextCanvasGroup.interactable = true;
                m_Evidence3DUITextCanvasGroup.blocksRaycasts = true;
                m_EvidenceObjectsCanvasGroup.interactable = true;
                m_EvidenceObjectsCanvasGroup.blocksRaycasts = true;
                {
                    Selectable backSel = itm.m_BackButtonObject.GetComponent<Selectable>();
                    {
                        Navigation backNav = backSel.navigation;
                        backNav.selectOnUp = m_EvidenceBotRight;
                        backNav.selectOnDown = m_EvidenceTopLeft;
                        backSel.navigation = backNav;
                    }
                    // Same wiring for the 3×3 evidence grid, with corners EVIDENCE_1 and
                    // EVIDENCE_9.
                    startSelection = GetDownFinding(backSel, FindingsType.EVIDENCE, 3, 3).gameObject;
                    backDownSelection = startSelection;
                    backUpSelection = GetUpFinding(backSel, FindingsType.EVIDENCE, 3, 3).gameObject;
                }
                break;
            case TravelState.EVIDENCE_TO_SHACK:
                itm.ShowDisplay(true, true, false, false, false, false);
                itm.m_BackButtonCallback = Exit;
                m_Shack3DUITextCanvasGroup.interactable = true;
                m_Shack3DUITextCanvasGroup.blocksRaycasts = true;
                startSelection = m_DefaultSelectedGameObject;
                backUpSelection = startSelection;
                backDownSelection = startSelection;
                break;
            case TravelState.SHACK_TO_DRAWINGS:
                itm.ShowDisplay(true, true, false, false, false, false);
                itm.m_BackButtonCallback = LeaveDrawingsView;
                m_Drawings3DUITextCanvasGroup.interactable = true;
                m_Drawings3DUITextCanvasGroup.blocksRaycasts = true;
                m_DrawingsObjectsCanvasGroup.interactable = true;
                m_DrawingsObjectsCanvasGroup.blocksRaycasts = true;
                {
                    Selectable backSel = itm.m_BackButtonObject.GetComponent<Selectable>();
                    {
                        Navigation backNav = backSel.navigation;
                        backNav.selectOnUp = m_DrawingBotRight;
                        backNav.selectOnDown = m_DrawingTopLeft;
                        backSel.navigation = backNav;
                    }
                    // Same wiring for the 3×2 drawings grid, with corners DRAWING_01 and
                    // DRAWING_06.
                    startSelection = GetDownFinding(backSel, FindingsType.DRAWING, 3, 2).gameObject;
                    backDownSelection = startSelection;
                    backUpSelection = GetUpFinding(backSel, FindingsType.DRAWING, 3, 2).gameObject;
                }
                break;
            case TravelState.DRAWINGS_TO_SHACK:
                itm.ShowDisplay(true, true, false, false, false, false);
                itm.m_BackButtonCallback = Exit;
                m_Shack3DUITextCanvasGroup.interactable = true;
                m_Shack3DUITextCanvasGroup.blocksRaycasts = true;
                startSelection = m_DefaultSelectedGameObject;
                backUpSelection = startSelection;
                backDownSelection = startSelection;
                break;
        }

        // Covers an unassigned default selection by falling back to the back button.
        if (startSelection == null)
        {
            startSelection = itm.m_BackButtonObject;
        }

        // Not replace currently selected object
        if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject())
        {
            m_StartSelection = startSelection;
        }
        // Points the back and select buttons at the selectables chosen above for up and down
        // moves.
        itm.SetupBackAndSelect_Navigation(backUpSelection.GetComponent<Selectable>(), backDownSelection.GetComponent<Selectable>());
    }

    /// <summary>
    /// Fades the transcript background out and starts the return. The selection is cleared after
    /// SetNextState, because the SHELF_TO_SHACK setup still needs it to hide and silence the
    /// displayed collectible.
    /// </summary>
    public void LeaveShelfView()
    {
        StartCoroutine(FadeCanvasGroup(m_Shelf3DUIBGCanvasGroup, 0f, m_TranscriptBGFadeTime));
        SetNextState((int)TravelState.SHELF_TO_SHACK);
        m_CurrentSelectedCollectable = Collectible.COLLECTIBLETYPE.INVALID;
    }

    /// <summary>
    /// Fades the evidence transcript background out and returns to the shack. EVIDENCE_TO_SHACK
    /// resets the displayed evidence but leaves m_CurrentSelectedEvidence set.
    /// </summary>
    public void LeaveEvidenceView()
    {
        StartCoroutine(FadeCanvasGroup(m_Evidence3DUIBGCanvasGroup, 0f, m_TranscriptBGFadeTime));
        SetNextState((int)TravelState.EVIDENCE_TO_SHACK);
    }

    /// <summary>
    /// Fades the drawings background out and returns to the shack, where DRAWINGS_TO_SHACK hides
    /// the displayed drawing.
    /// </summary>
    public void LeaveDrawingsView()
    {
        StartCoroutine(FadeCanvasGroup(m_Drawings3DUIBGCanvasGroup, 0f, m_TranscriptBGFadeTime));
        SetNextState((int)TravelState.DRAWINGS_TO_SHACK);
    }

    /// <summary>
    /// Linear search by type over the wall drawings. It returns null when none has that type.
    /// </summary>
    Drawing GetWallDrawing(Drawing.DRAWINGTYPE type)
    {
        foreach (Drawing d in m_DrawingsOnWall)
        {
            if (d.mDrawingType == type)
            {
                return d;
            }
        }
        return null;
    }

    /// <summary>
    /// Linear search over the display copies, returning null when no copy matches. Callers use the
    /// result without a null check, so every drawing type needs a display copy.
    /// </summary>
    Drawing GetDisplayDrawing(Drawing.DRAWINGTYPE type)
    {
        foreach (Drawing d in m_DrawingsOnDisplay)
        {
            if (d.mDrawingType == type)
            {
                return d;
            }
        }
        return null;
    }

    /// <summary>
    /// Hides the display copy of the given drawing and aborts the current subtitle. INVALID means
    /// nothing is shown and is ignored.
    /// </summary>
    void ResetDrawing(Drawing.DRAWINGTYPE type)
    {
        if (type != Drawing.DRAWINGTYPE.INVALID)
        {
            Drawing drawing = GetDisplayDrawing(type);
            drawing.gameObject.SetActive(false);
            SubtitleManager.Instance.AbortSubtitle();
        }
    }

    /// <summary>
    /// Ignores drawings not yet found. Otherwise it moves the single shared point light and
    /// backdrop to the markers at this drawing's enum index, so only one item is highlighted at a
    /// time.
    /// </summary>
    public void DrawingHoverEnter(Drawing drawing)
    {
        SaveGameController sgc = SaveGameController.Instance;
        if (sgc.GetDrawing(drawing.mDrawingType) == false)
        {
            return;
        }

        m_Shack_ObjectPointLight.gameObject.SetActive(true);
        m_Shack_ObjectPointLight.transform.position = m_Shack_DrawingPointLightPositionsParent.m_ChildObjects[(int)drawing.mDrawingType].transform.position;
        m_Shack_ObjectBackTexture.gameObject.SetActive(true);
        m_Shack_ObjectBackTexture.transform.position = m_Shack_DrawingBackLightPositionsParent.m_ChildObjects[(int)drawing.mDrawingType].transform.position;
        m_Shack_ObjectBackTexture.transform.localScale = m_Shack_DrawingBackLightPositionsParent.m_ChildObjects[(int)drawing.mDrawingType].transform.localScale;
        m_Shack_ObjectBackTexture.transform.eulerAngles = m_Shack_DrawingBackLightPositionsParent.m_ChildObjects[(int)drawing.mDrawingType].transform.eulerAngles;
        drawing.OnSelectionHover_Enter();
    }

    /// <summary>
    /// Clears the hover highlight. Unfound drawings are ignored here too, matching the enter
    /// handler, which never lit them.
    /// </summary>
    public void DrawingHoverExit(Drawing drawing)
    {
        SaveGameController sgc = SaveGameController.Instance;
        if (sgc.GetDrawing(drawing.mDrawingType) == false)
        {
            return;
        }
        drawing.OnSelectionHover_Exit();
        m_Shack_ObjectPointLight.gameObject.SetActive(false);
        m_Shack_ObjectBackTexture.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unfound drawings do nothing. Otherwise it hides the previous display copy, shows this one
    /// and starts a subtitle keyed by the enum value's name.
    /// </summary>
    public void DrawingClicked(Drawing draw)
    {
        SaveGameController sgc = SaveGameController.Instance;
        if (sgc.GetDrawing(draw.mDrawingType) == false)
        {
            return;
        }
        m_FELoopRef.PlaySelectAudio();

        ResetDrawing(m_CurrentSelectedDrawing);
        m_CurrentSelectedDrawing = draw.mDrawingType;

        Drawing drawingDisplay = GetDisplayDrawing(m_CurrentSelectedDrawing);
        drawingDisplay.gameObject.SetActive(true);
        SubtitleManager.Instance.BeginSubtitle(drawingDisplay.mDrawingType.ToString());

        // The background is inactive only after a fade-out completes or before the first click, so
        // it fades in once per visit rather than on every click.
        if (m_Drawings3DUIBGCanvasGroup.gameObject.activeSelf == false)
        {
            StartCoroutine(FadeCanvasGroup(m_Drawings3DUIBGCanvasGroup, 1f, m_TranscriptBGFadeTime));
        }
    }

    /// <summary>
    /// Linear search over the wall evidence, returning null when no item has that type.
    /// </summary>
    Evidence GetWallEvidence(Evidence.EVIDENCETYPE type)
    {
        foreach (Evidence e in m_EvidenceOnWall)
        {
            if (e.mEvidenceType == type)
            {
                return e;
            }
        }
        return null;
    }

    /// <summary>
    /// Search over the display copies. It returns null for INVALID when no copy carries that type,
    /// which EvidenceClicked relies on for its first click.
    /// </summary>
    Evidence GetDisplayEvidence(Evidence.EVIDENCETYPE type)
    {
        foreach (Evidence e in m_EvidenceOnDisplay)
        {
            if(e.mEvidenceType == type)
            {
                return e;
            }
        }
        return null;
    }

    /// <summary>
    /// Hides the display copy and clears the title and transcript. Audio stops only when the type
    /// differs from the current selection or when forced. In the shown calls, type is always the
    /// current selection, so forceAudioOff decides.
    /// </summary>
    void ResetEvidence(Evidence.EVIDENCETYPE type, bool forceAudioOff = false)
    {
        if (type != Evidence.EVIDENCETYPE.INVALID)
        {
            Evidence evidence = GetDisplayEvidence(type);
            evidence.gameObject.SetActive(false);
            if (m_CurrentSelectedEvidenceAS != null)
            {
                if (m_CurrentSelectedEvidence != type ||
                    forceAudioOff)
                {
                    m_CurrentSelectedEvidenceAS.Stop();
                    SubtitleManager.Instance.AbortSubtitle();
                    evidence.mAudioRecentlyPlayed = false;
                }
            }

            m_EvidenceDisplayTitle.text = null;
            m_EvidenceDisplayTranscript.text = null;
        }
    }

    /// <summary>
    /// Same highlight logic as DrawingHoverEnter, using the evidence marker arrays indexed by the
    /// evidence enum.
    /// </summary>
    public void EvidenceHoverEnter(Evidence evidence)
    {
        SaveGameController sgc = SaveGameController.Instance;
        if (sgc.GetEvidence(evidence.mEvidenceType) == false)
        {
            return;
        }

        m_Shack_ObjectPointLight.gameObject.SetActive(true);
        m_Shack_ObjectPointLight.transform.position = m_Shack_EvidencePointLightPositionsParent.m_ChildObjects[(int)evidence.mEvidenceType].transform.position;
        m_Shack_ObjectBackTexture.gameObject.SetActive(true);
        m_Shack_ObjectBackTexture.transform.position = m_Shack_EvidenceBackLightPositionsParent.m_ChildObjects[(int)evidence.mEvidenceType].transform.position;
        m_Shack_ObjectBackTexture.transform.localScale = m_Shack_EvidenceBackLightPositionsParent.m_ChildObjects[(int)evidence.mEvidenceType].transform.localScale;
        m_Shack_ObjectBackTexture.transform.eulerAngles = m_Shack_EvidenceBackLightPositionsParent.m_ChildObjects[(int)evidence.mEvidenceType].transform.eulerAngles;
        evidence.OnSelectionHover_Enter();
    }

    public void EvidenceHoverExit(Evidence evidence)
    {
        SaveGameController sgc = SaveGameController.Instance;
        if (sgc.GetEvidence(evidence.mEvidenceType) == false)
        {
            return;
        }
        // Clears the hover highlight for found evidence only.
        evidence.OnSelectionHover_Exit();
        m_Shack_ObjectPointLight.gameObject.SetActive(false);
        m_Shack_ObjectBackTexture.gameObject.SetActive(false);
    }

    /// <summary>
    /// Re-clicking the playing item keeps its audio. For example, with evidence 3 selected,
    /// clicking 3 passes false, the audio continues, and mAudioRecentlyPlayed stays true so it is
    /// not replayed. Clicking 4 clears the old flag and stops the clip.
    /// </summary>
    public void EvidenceClicked(Evidence evidence)
    {
        SaveGameController sgc = SaveGameController.Instance;
        if (sgc.GetEvidence(evidence.mEvidenceType) == false)
        {
            return;
        }
        m_FELoopRef.PlaySelectAudio();

        Evidence previousEvidence = GetDisplayEvidence(m_CurrentSelectedEvidence);
        if (previousEvidence != null && 
            evidence.mEvidenceType != m_CurrentSelectedEvidence)
        {
            previousEvidence.mAudioRecentlyPlayed = false;
        }
        ResetEvidence(m_CurrentSelectedEvidence, m_CurrentSelectedEvidence != evidence.mEvidenceType);
        m_CurrentSelectedEvidence = evidence.mEvidenceType;

        // The display copy is looked up again after the selection changes. Title and transcript
        // come from the clicked wall item, not from the display copy.
        Evidence evidenceDisplay = GetDisplayEvidence(m_CurrentSelectedEvidence);
        evidenceDisplay.gameObject.SetActive(true);
        if (evidenceDisplay.mAudioRecentlyPlayed == false)
        {
            // Keeps the returned source so a later ResetEvidence can stop it. The flag blocks
            // replays until a switch or a forced reset clears it.
            m_CurrentSelectedEvidenceAS = SoundManager.Instance.PlayClip_ReturnSource(evidenceDisplay.mCollectAudio, 1f);
            SubtitleManager.Instance.BeginSubtitle(evidenceDisplay.mCollectAudio.name);
            evidenceDisplay.mAudioRecentlyPlayed = true;
        }

        m_EvidenceDisplayTitle.text = evidence.mTitle;
        m_EvidenceDisplayTranscript.text = evidence.mTranscript;

        if (m_Evidence3DUIBGCanvasGroup.gameObject.activeSelf == false)
        {
            StartCoroutine(FadeCanvasGroup(m_Evidence3DUIBGCanvasGroup, 1f, m_TranscriptBGFadeTime));
        }
    }

    /// <summary>
    /// Linear search over the shelf collectibles, returning null when no item has that type.
    /// </summary>
    Collectible GetShelfCollectible(Collectible.COLLECTIBLETYPE type)
    {
        foreach (Collectible c in m_CollectiblesOnShelf)
        {
            if(c.mCollectibleType == type)
            {
                return c;
            }
        }
        return null;
    }

    /// <summary>
    /// Search over the display copies, returning null when none matches, as for INVALID when
    /// nothing is selected.
    /// </summary>
    Collectible GetDisplayCollectible(Collectible.COLLECTIBLETYPE type)
    {
        foreach (Collectible c in m_CollectiblesOnDisplay)
        {
            if(c.mCollectibleType == type)
            {
                return c;
            }
        }
        return null;
    }

    /// <summary>
    /// Same rules as ResetEvidence: it hides the display copy, stops audio only on a switch or when
    /// forced, and clears both texts.
    /// </summary>
    void ResetCollectible(Collectible.COLLECTIBLETYPE type, bool forceAudioOff = false)
    {
        if (type != Collectible.COLLECTIBLETYPE.INVALID)
        {
            Collectible collectibleDisplay = GetDisplayCollectible(type);
            collectibleDisplay.gameObject.SetActive(false);
            if (m_CurrentSelectedCollectableAS != null)
            {
                if(m_CurrentSelectedCollectable != type ||
                    forceAudioOff)
                {
                    m_CurrentSelectedCollectableAS.Stop();
                    SubtitleManager.Instance.AbortSubtitle();
                    collectibleDisplay.mAudioRecentlyPlayed = false;
                }
            }

            m_CollectibleDisplayTitle.text = null;
            m_CollectibleDisplayTranscript.text = null;
        }
    }

    /// <summary>
    /// Uses the collectible marker arrays indexed by the collectible enum, and applies to found
    /// collectibles only.
    /// </summary>
    public void CollectibleHoverEnter(Collectible collectible)
    {
        SaveGameController sgc = SaveGameController.Instance;
        if (sgc.GetCollection(collectible.mCollectibleType) == false)
        {
            return;
        }

        m_Shack_ObjectPointLight.gameObject.SetActive(true);
        m_Shack_ObjectPointLight.transform.position = m_Shack_CollectiblePointLightPositionsParent.m_ChildObjects[(int)collectible.mCollectibleType].transform.position;
        m_Shack_ObjectBackTexture.gameObject.SetActive(true);
        m_Shack_ObjectBackTexture.transform.position = m_Shack_CollectibleBackLightPositionsParent.m_ChildObjects[(int)collectible.mCollectibleType].transform.position;
        m_Shack_ObjectBackTexture.transform.localScale = m_Shack_CollectibleBackLightPositionsParent.m_ChildObjects[(int)collectible.mCollectibleType].transform.localScale;
        m_Shack_ObjectBackTexture.transform.eulerAngles = m_Shack_CollectibleBackLightPositionsParent.m_ChildObjects[(int)collectible.mCollectibleType].transform.eulerAngles;
        collectible.OnSelectionHover_Enter();
    }

    /// <summary>
    /// Clears the hover highlight for found collectibles only.
    /// </summary>
    public void CollectibleHoverExit(Collectible collectible)
    {
        SaveGameController sgc = SaveGameController.Instance;
        if (sgc.GetCollection(collectible.mCollectibleType) == false)
        {
            return;
        }
        collectible.OnSelectionHover_Exit();
        m_Shack_ObjectPointLight.gameObject.SetActive(false);
        m_Shack_ObjectBackTexture.gameObject.SetActive(false);
    }

    /// <summary>
    /// Ignores unfound items. A click while the current display copy is inactive, as during
    /// EnableObjectWithDelay's wait, is also dropped, so a second item cannot be queued mid-reveal.
    /// </summary>
    public void CollectibleClicked(Collectible collectible)
    {
        SaveGameController sgc = SaveGameController.Instance;
        if (sgc.GetCollection(collectible.mCollectibleType) == false)
        {
            return;
        }
        m_FELoopRef.PlaySelectAudio();

        Collectible previousCollect = GetDisplayCollectible(m_CurrentSelectedCollectable);
        if (previousCollect != null &&
            previousCollect.gameObject.activeSelf == false)
        {
            return;
        }

        // Switching items clears the old item's played flag so it replays next time.
        // ResetCollectible forces the audio off only when the type changes.
        if (previousCollect != null &&
            collectible.mCollectibleType != m_CurrentSelectedCollectable)
        {
            previousCollect.mAudioRecentlyPlayed = false;
        }
        ResetCollectible(m_CurrentSelectedCollectable, m_CurrentSelectedCollectable != collectible.mCollectibleType);
        m_CurrentSelectedCollectable = collectible.mCollectibleType;

        Collectible collectibleDisplay = GetDisplayCollectible(m_CurrentSelectedCollectable);
        collectibleDisplay.gameObject.SetActive(true);
        if (collectibleDisplay.mAudioRecentlyPlayed == false)
        {
            m_CurrentSelectedCollectableAS = SoundManager.Instance.PlayClip_ReturnSource(collectibleDisplay.mCollectAudio, 1f);
            SubtitleManager.Instance.BeginSubtitle(collectibleDisplay.mCollectAudio.name);
            collectibleDisplay.mAudioRecentlyPlayed = true;
        }

        // Sets the transcript term only when a translation exists for it; otherwise it logs the
        // object's name as an error and leaves the transcript cleared.
        string translation;
        if (I2.Loc.LocalizationManager.TryGetTermTranslation(collectible.mTranscriptTerm, out translation, false))
        {
            m_CollectibleDisplayTranscriptLocalize.SetTerm(collectible.mTranscriptTerm);
        }
        else
        {
            Debug.LogError(collectible.gameObject.name + " is missing valid term for transcript localization!");
        }

        // On the first click of a visit, the background fades in and the display copy is hidden
        // for the same duration before reappearing.
        if (m_Shelf3DUIBGCanvasGroup.gameObject.activeSelf == false)
        {
            StartCoroutine(FadeCanvasGroup(m_Shelf3DUIBGCanvasGroup, 1f, m_TranscriptBGFadeTime));
            StartCoroutine(EnableObjectWithDelay(collectibleDisplay.gameObject, true, m_TranscriptBGFadeTime));
        }
    }

    /// <summary>
    /// Linear alpha fade. Example: from 0 to 1 over 0.5 seconds, at 0.25 seconds the alpha is 0.5.
    /// A duration below epsilon returns at once without touching the group. A target of 0
    /// deactivates the object, which the click handlers test.
    /// </summary>
    IEnumerator FadeCanvasGroup(CanvasGroup cg, float alpha, float duration)
    {
        if (duration < float.Epsilon)
        {
            yield break;
        }
        float timer = 0f;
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
    /// Linear intensity fade that activates the light first and deactivates it when the target is
    /// at or below epsilon. A zero duration returns without changing the light.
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
        float timer = 0f;
        while (timer < duration)
        {
            light.intensity = startIntensity + diffIntensity * timer / duration;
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
    /// Fades one mesh's material alpha from startAlpha to endAlpha, keeping the RGB read at the
    /// start, and ends exactly on endAlpha.
    /// </summary>
    IEnumerator FadeMesh(MeshRenderer mesh, float startAlpha, float endAlpha, float duration)
    {
        if (duration < float.Epsilon)
        {
            yield break;
        }
        float timer = 0f;
        mesh.gameObject.SetActive(true);
        Material mat = mesh.material;
        Color color = mat.color;
        float diffAlpha = endAlpha - startAlpha;
        while (timer < duration)
        {
            mat.color = new Color(color.r, color.g, color.b, startAlpha + diffAlpha * (timer / duration));
            timer += Time.deltaTime;
            yield return null;
        }
        mat.color = new Color(color.r, color.g, color.b, endAlpha);
    }

    /// <summary>
    /// Fades alpha and the _Glossiness (smoothness) value of every MeshRenderer under the wall
    /// drawings together. The renderers are gathered including inactive ones, and each one's object
    /// is activated first.
    /// </summary>
    IEnumerator FadeDrawings(float startAlpha, float endAlpha, float startSmoothness, float endSmoothness, float duration)
    {
        if (duration < float.Epsilon)
        {
            yield break;
        }
        float timer = 0f;
        float diffAlpha = endAlpha - startAlpha;
        float diffSmoothness = endSmoothness - startSmoothness;
        MeshRenderer[] mrs = m_DrawingsOnWallParent.GetComponentsInChildren<MeshRenderer>(true);
        foreach (MeshRenderer mesh in mrs)
        {
            mesh.gameObject.SetActive(true);
        }
        while (timer < duration)
        {
            float lerp = timer / duration;
            foreach (MeshRenderer mesh in mrs)
            {
                Material mat = mesh.material;
                Color color = mat.color;
                mat.color = new Color(color.r, color.g, color.b, startAlpha + diffAlpha * lerp);
                mat.SetFloat("_Glossiness", startSmoothness + diffSmoothness * lerp);
            }
            timer += Time.deltaTime;
            yield return null;
        }
        foreach (MeshRenderer mesh in mrs)
        {
            mesh.gameObject.SetActive(true);
            Material mat = mesh.material;
            Color color = mat.color;
            mat.color = new Color(color.r, color.g, color.b, endAlpha);
            mat.SetFloat("_Glossiness", endSmoothness);
            // Each drawing's object ends active only when the final alpha is above epsilon, so
            // fading to 0 hides them.
            mesh.gameObject.SetActive(endAlpha >= float.Epsilon);
        }
    }

    /// <summary>
    /// Sets the object to the opposite of on immediately, waits the duration, then applies on only
    /// if a shelf, evidence or drawings group still accepts input. If the player left the view
    /// meanwhile, the object stays as set at the start.
    /// </summary>
    IEnumerator EnableObjectWithDelay(GameObject go, bool on, float duration)
    {
        if (duration < float.Epsilon)
        {
            yield break;
        }
        float timer = 0f;
        go.SetActive(!on);
        while (timer < duration)
        {
            timer += Time.deltaTime;
            yield return null;
        }
        if (m_ShelfObjectsCanvasGroup.interactable ||
            m_EvidenceObjectsCanvasGroup.interactable ||
            m_DrawingsObjectsCanvasGroup.interactable)
        {
            go.gameObject.SetActive(on);
        }
    }

    /// <summary>
    /// Walks every collectible button in a 5-row, 3-column grid. Unfound ones get their parent
    /// CanvasGroup's input turned off. Found ones get each direction relinked to the nearest found
    /// neighbour.
    /// </summary>
    void SetupCollectibleNavigations()
    {
        SaveGameController sgc = SaveGameController.Instance;

        int rows = 5;
        int cols = 3;
        for (int i = 0; i < m_CollectibleButtonsParents.Length; ++i)
        {
            Selectable sel = m_CollectibleButtonsParents[i].GetComponentInChildren<Selectable>();
            EnumComponent enumComponent = sel.GetComponent<EnumComponent>();
            Collectible.COLLECTIBLETYPE type = enumComponent.m_CollectibleType;

            if (sgc.GetCollection(type) == false)
            {
                // Disable all collectibles that are not found
                CanvasGroup cg = sel.transform.parent.gameObject.GetComponent<CanvasGroup>();
                cg.interactable = false;
                cg.blocksRaycasts = false;
            }
            else
            {
                Navigation nav = sel.navigation;
                nav.selectOnRight = GetRightFinding(sel, FindingsType.COLLECTIBLE, rows, cols);
                nav.selectOnLeft = GetLeftFinding(sel, FindingsType.COLLECTIBLE, rows, cols);
                nav.selectOnDown = GetDownFinding(sel, FindingsType.COLLECTIBLE, rows, cols);
                nav.selectOnUp = GetUpFinding(sel, FindingsType.COLLECTIBLE, rows, cols);
                sel.navigation = nav;
            }
        }
    }

    /// <summary>
    /// Same pass for the 3×3 evidence grid.
    /// </summary>
    void SetupEvidenceNavigations()
    {
        SaveGameController sgc = SaveGameController.Instance;

        int rows = 3;
        int cols = 3;
        for (int i = 0; i < m_EvidenceButtonsParents.Length; ++i)
        {
            Selectable sel = m_EvidenceButtonsParents[i].GetComponentInChildren<Selectable>();
            EnumComponent enumComponent = sel.GetComponent<EnumComponent>();
            Evidence.EVIDENCETYPE type = enumComponent.m_EvidenceType;

            if (sgc.GetEvidence(type) == false)
            {
                // Disable all evidence that are not found
                CanvasGroup cg = sel.transform.parent.gameObject.GetComponent<CanvasGroup>();
                cg.interactable = false;
                cg.blocksRaycasts = false;
            }
            else
            {
                Navigation nav = sel.navigation;
                nav.selectOnRight = GetRightFinding(sel, FindingsType.EVIDENCE, rows, cols);
                nav.selectOnLeft = GetLeftFinding(sel, FindingsType.EVIDENCE, rows, cols);
                nav.selectOnDown = GetDownFinding(sel, FindingsType.EVIDENCE, rows, cols);
                nav.selectOnUp = GetUpFinding(sel, FindingsType.EVIDENCE, rows, cols);
                sel.navigation = nav;
            }
        }
    }

    /// <summary>
    /// Same pass for the 3×2 drawings grid.
    /// </summary>
    void SetupDrawingNavigations()
    {
        SaveGameController sgc = SaveGameController.Instance;

        int rows = 3;
        int cols = 2;
        for (int i = 0; i < m_DrawingButtonsParents.Length; ++i)
        {
            Selectable sel = m_DrawingButtonsParents[i].GetComponentInChildren<Selectable>();
            EnumComponent enumComponent = sel.GetComponent<EnumComponent>();
            Drawing.DRAWINGTYPE type = enumComponent.m_DrawingType;

            if (sgc.GetDrawing(type) == false)
            {
                // Disable all drawings that are not found
                CanvasGroup cg = sel.transform.parent.gameObject.GetComponent<CanvasGroup>();
                cg.interactable = false;
                cg.blocksRaycasts = false;
            }
            else
            {
                Navigation nav = sel.navigation;
                nav.selectOnRight = GetRightFinding(sel, FindingsType.DRAWING, rows, cols);
                nav.selectOnLeft = GetLeftFinding(sel, FindingsType.DRAWING, rows, cols);
                nav.selectOnDown = GetDownFinding(sel, FindingsType.DRAWING, rows, cols);
                nav.selectOnUp = GetUpFinding(sel, FindingsType.DRAWING, rows, cols);
                sel.navigation = nav;
            }
        }
    }

    /// <summary>
    /// Steps right 1 to cols−1 times from startSel (step 0 is startSel itself and is skipped). It
    /// returns the first found item and leaves the grid for a cell without EnumComponent by
    /// returning the back button. If nothing qualifies, it returns startSel, so pressing right
    /// stays put.
    /// </summary>
    Selectable GetRightFinding(Selectable startSel, FindingsType findType, int rows, int cols)
    {
        SaveGameController sgc = SaveGameController.Instance;

        for (int c = 0; c < cols; ++c)
        {
            Selectable sel = startSel;
            for (int i = 0; i < c; ++i)
            {
                sel = sel.navigation.selectOnRight;
            }
            // Skip if loop is completed
            if (sel == startSel)
            {
                continue;
            }

            EnumComponent enumComponent = sel.gameObject.GetComponent<EnumComponent>();
            if (enumComponent != null)
            {
                bool collected = false;
                if (findType == FindingsType.COLLECTIBLE)
                {
                    collected = sgc.GetCollection(enumComponent.m_CollectibleType);
                }
                else if (findType == FindingsType.EVIDENCE)
                {
                    collected = sgc.GetEvidence(enumComponent.m_EvidenceType);
                }
                else if (findType == FindingsType.DRAWING)
                {
                    collected = sgc.GetDrawing(enumComponent.m_DrawingType);
                }
                if (collected == true)
                {
                    return sel;
                }
            }
            else
            {
                // A cell without EnumComponent is outside the item grid, so navigation goes to the
                // back button instead.
                return InterfaceTransitionManager.Instance.m_BackButtonObject.GetComponent<Selectable>();
            }
        }

        return startSel;
    }

    /// <summary>
    /// Mirror of GetRightFinding using selectOnLeft links, with the same skip, back-button and self
    /// fallbacks.
    /// </summary>
    Selectable GetLeftFinding(Selectable startSel, FindingsType findType, int rows, int cols)
    {
        SaveGameController sgc = SaveGameController.Instance;

        for (int c = 0; c < cols; ++c)
        {
            Selectable sel = startSel;
            for (int i = 0; i < c; ++i)
            {
                sel = sel.navigation.selectOnLeft;
            }
            // Skip if loop is completed
            if (sel == startSel)
            {
                continue;
            }

            EnumComponent enumComponent = sel.gameObject.GetComponent<EnumComponent>();
            if (enumComponent != null)
            {
                bool collected = false;
                if (findType == FindingsType.COLLECTIBLE)
                {
                    collected = sgc.GetCollection(enumComponent.m_CollectibleType);
                }
                else if (findType == FindingsType.EVIDENCE)
                {
                    collected = sgc.GetEvidence(enumComponent.m_EvidenceType);
                }
                else if (findType == FindingsType.DRAWING)
                {
                    collected = sgc.GetDrawing(enumComponent.m_DrawingType);
                }
                if (collected == true)
                {
                    return sel;
                }
            }
            else
            {
                return InterfaceTransitionManager.Instance.m_BackButtonObject.GetComponent<Selectable>();
            }
        }

        return startSel;
    }

    /// <summary>
    /// For each r from 0 to rows−1, moves down r+1 times, stopping if the walk returns to the
    /// start. It then scans that row rightward across up to cols cells. Example for collectibles:
    /// it checks the cell below and its two right neighbours, then two below, and so on, returning
    /// the first found item.
    /// </summary>
    Selectable GetDownFinding(Selectable startSel, FindingsType findType, int rows, int cols)
    {
        SaveGameController sgc = SaveGameController.Instance;

        for (int r = 0; r < rows; ++r)
        {
            Selectable selDown = startSel.navigation.selectOnDown;
            for (int i = 0; i < r; ++i)
            {
                selDown = selDown.navigation.selectOnDown;
            }
            // Stop if loop is completed
            if (selDown == startSel)
            {
                break;
            }

            Selectable sel = selDown;
            for (int c = 0; c < cols; ++c)
            {
                sel = selDown;
                for (int i = 0; i < c; ++i)
                {
                    sel = sel.navigation.selectOnRight;
                }
                // Skip if loop is completed
                if (sel == startSel)
                {
                    continue;
                }

                EnumComponent enumComponent = sel.gameObject.GetComponent<EnumComponent>();
                if (enumComponent != null)
                {
                    bool collected = false;
                    if (findType == FindingsType.COLLECTIBLE)
                    {
                        collected = sgc.GetCollection(enumComponent.m_CollectibleType);
                    }
                    else if (findType == FindingsType.EVIDENCE)
                    {
                        collected = sgc.GetEvidence(enumComponent.m_EvidenceType);
                    }
                    else if (findType == FindingsType.DRAWING)
                    {
                        collected = sgc.GetDrawing(enumComponent.m_DrawingType);
                    }
                    if (collected == true)
                    {
                        return sel;
                    }
                }
                else
                {
                    return InterfaceTransitionManager.Instance.m_BackButtonObject.GetComponent<Selectable>();
                }
            }
        }

        return startSel;
    }

    /// <summary>
    /// Mirror of GetDownFinding: it climbs with selectOnUp and scans each row leftward. Searching
    /// from the back button's new up target, the bottom-right cell, it finds the last found item in
    /// reading order.
    /// </summary>
    Selectable GetUpFinding(Selectable startSel, FindingsType findType, int rows, int cols)
    {
        SaveGameController sgc = SaveGameController.Instance;

        for (int r = 0; r < rows; ++r)
        {
            Selectable selUp = startSel.navigation.selectOnUp;
            for (int i = 0; i < r; ++i)
            {
                selUp = selUp.navigation.selectOnUp;
            }
            // Stop if loop is completed
            if (selUp == startSel)
            {
                break;
            }

            Selectable sel = selUp;
            for (int c = 0; c < cols; ++c)
            {
                sel = selUp;
                for (int i = 0; i < c; ++i)
                {
                    sel = sel.navigation.selectOnLeft;
                }
                // Skip if loop is completed
                if (sel == startSel)
                {
                    continue;
                }

                EnumComponent enumComponent = sel.gameObject.GetComponent<EnumComponent>();
                if (enumComponent != null)
                {
                    bool collected = false;
                    if (findType == FindingsType.COLLECTIBLE)
                    {
                        collected = sgc.GetCollection(enumComponent.m_CollectibleType);
                    }
                    else if (findType == FindingsType.EVIDENCE)
                    {
                        collected = sgc.GetEvidence(enumComponent.m_EvidenceType);
                    }
                    else if (findType == FindingsType.DRAWING)
                    {
                        collected = sgc.GetDrawing(enumComponent.m_DrawingType);
                    }
                    if (collected == true)
                    {
                        return sel;
                    }
                }
                else
                {
                    return InterfaceTransitionManager.Instance.m_BackButtonObject.GetComponent<Selectable>();
                }
            }
        }

        return startSel;
    }
}
