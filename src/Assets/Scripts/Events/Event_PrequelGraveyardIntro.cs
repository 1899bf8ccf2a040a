/*
 * Drives a scripted intro as a timed state machine: SetState resets the shared timer and runs each
 * state's one-time entry work, while OnUpdate polls the current state each frame and advances it
 * on distance checks or timeouts. The normal run goes wait, on-rails walk along a path, tree fall,
 * gate unlocking, leaving the camp, and then a graveyard sequence of flashlight flicker, fog,
 * candle and fading-in items. Two coroutines run timed side effects that the state timeouts wait
 * past. CampGateOpened is the only way out of the gate-unlocking state, and SkipIntro jumps from
 * the on-rails walk straight to the graveyard once a save flag from an earlier finished run is
 * set.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using System.Collections;

/*
 * The Prequel Graveyard Intro
 * 
 * The player is moved along the intro path until a tree falls behind them, after which control is given back
 * and the key to the camp gate is placed at a random location.
 * 
 * Once the camp gate is opened and the player has left the camp area, the gate swings closed behind them.
 * 
 * Near the gravestones the flashlight flickers and dies, the fog rolls in, the candle lights and the pickup items fade in.
 * 
 * Afterwards the player is given control back and the event finishes.
 */
public class Event_PrequelGraveyardIntro : EventBase
{
    public Transform mEncounterTransform = null;
    public Transform mPlayerStandPoint = null;
    public Transform mTreeLookPoint = null;

    /// <summary>
    /// Waypoints the player is steered through in order; the last one triggers the tree fall, so it
    /// must hold at least one entry.
    /// </summary>
    public Transform[] mIntroPath = null;
    /// <summary>
    /// Candidate key spots, one chosen by Random.Range(0, Length) in DoTreeFall, so the array must
    /// not be empty.
    /// </summary>
    public Transform[] mKeyLocations = null;

    public Transform mSkipStartPoint = null;

    public GameObject mIntroFenceCollisionGO = null;

    public CampGate mCampGate = null;
    public GameObject mUprightTreeGO = null;
    public GameObject mDownedTreeGO = null;
    public GameObject mKeyGO = null;
    public GameObject mLockGO = null;

    /// <summary>
    /// Overwritten by ChoosePickupItems with five entries, one from each per-character array below.
    /// </summary>
    public GameObject[] mPickupItems = null;
    /// <summary>
    /// ChoosePickupItems indexes this and the next three arrays with Random.Range(0, 3), so each
    /// needs at least three entries; mPickupItemsCaleb needs two.
    /// </summary>
    public GameObject[] mPickupItemsTim = null;
    public GameObject[] mPickupItemsTom = null;
    public GameObject[] mPickupItemsBenny = null;
    public GameObject[] mPickupItemsLillian = null;
    public GameObject[] mPickupItemsCaleb = null;

    public GameObject mFogEffects = null;
    public GameObject mLakeGO = null;
    public GameObject mBlockerGO = null;
    public Transform mFocusTransform = null;
    public Candle mCandle = null;
    public Flashlight mFlashlight = null;
    public ParticleSystem mRollInParticles = null;
    public GoBroHud mGoBro = null;

    /// <summary>
    /// Radius used both by the ENTER_GRAVEYARD distance check and by the editor gizmo.
    /// </summary>
    public float mEncounterRange = 15.0f;

    public AudioClip mTreeFallAudio = null;
    public AudioClip mCandleLightAudio = null;
    
    /// <summary>
    /// The normal run enters these states in declared order; UNLOCK_GATE only leaves through
    /// CampGateOpened, and SkipIntro jumps from ONRAILS_INTRO to ENTER_GRAVEYARD.
    /// </summary>
    private enum EVENT_STATE
    {
        WAIT,
        ONRAILS_INTRO,
        TREE_FALLS,
        UNLOCK_GATE,
        NEAR_CAMP,
        ENTER_GRAVEYARD,
        APPROACH_GRAVESTONES,
        FLASHLIGHT_DIES,
        FOG_ROLLS_IN,
        CANDLE_LIGHT,
        PROPS_APPEAR,
        RESUME_PLAY,
    }

    /// <summary>
    /// Index into mIntroPath of the waypoint currently steered toward.
    /// </summary>
    private int mCurrentFollowNode = 0;
    private int mMaxFollowNodes = 0;
    /// <summary>
    /// Seconds the skip control has been held without release during ONRAILS_INTRO.
    /// </summary>
    private float mSkipTimer = 0.0f;

    private EVENT_STATE mEventState = EVENT_STATE.WAIT;

    private Player mPlayer = null;
    private PlayerController mPlayerController = null;

    /// <summary>
    /// Seconds since the last SetState, which zeroes it; every timeout in OnUpdate measures from
    /// entering the current state.
    /// </summary>
    private float mTimer = 0.0f;

    /// <summary>
    /// Flicker counters for FLASHLIGHT_DIES; the first turn-off happens once mFlickerOff counts
    /// down from 1 second, and only a positive mFlickerOn schedules the light back on.
    /// </summary>
    private int mNumFlickers = 6;
    private float mFlickerOn = 0.0f;
    private float mFlickerOff = 1.0f;

    private ScreenOverlay mScreenOverlay = null;

    /// <summary>
    /// Set only in ONRAILS_INTRO when the save flag written at RESUME_PLAY is present.
    /// </summary>
    private bool mSkipAllowed = false;

    /// <summary>
    /// Started on entering FOG_ROLLS_IN; its waits total 1.9 seconds, so it ends well before that
    /// state's 4 second timeout.
    /// </summary>
    private IEnumerator FlashlightFlavorAnims()
    {
        mPlayer.mArmAnimator.SetInteger("FlashlightVariant", 0);
        mPlayer.mArmAnimator.SetTrigger("FlashlightFlavor");
        yield return new WaitForSeconds(0.1f);
        SoundManager.Instance.PlayClip(SoundBank.Instance.mFlashlightTap);
        yield return new WaitForSeconds(0.8f);

        mPlayer.mArmAnimator.SetTrigger("FlashlightFlavor");
        yield return new WaitForSeconds(1.0f);
        SoundManager.Instance.PlayClip(SoundBank.Instance.mFlashlightShake);

        if (AudioBanksManager.Exists())
        {
            AudioBanksManager abm = AudioBanksManager.Instance;
            abm.PlayAudioBark(AudioBank.Content.Flashlight, AudioBank.Availability.HoldingFlashlight, 
                AudioBank.Location.Gravestones, abm.m_FlashlightDiesTag);
        }

        mPlayer.mArmAnimator.SetTrigger("DiscardFlashlight");
    }

    /// <summary>
    /// Builds a fresh five-slot array with one random variant per character; Random.Range on ints
    /// excludes the upper bound, so indices are 0 to 2, or 0 to 1 for the last.
    /// </summary>
    private void ChoosePickupItems()
    {
        mPickupItems = new GameObject[5];

        mPickupItems[0] = mPickupItemsTim[Random.Range(0, 3)];
        mPickupItems[1] = mPickupItemsTom[Random.Range(0, 3)];
        mPickupItems[2] = mPickupItemsLillian[Random.Range(0, 3)];
        mPickupItems[3] = mPickupItemsBenny[Random.Range(0, 3)];
        mPickupItems[4] = mPickupItemsCaleb[Random.Range(0, 2)];
    }

    /// <summary>
    /// Public entry that moves the event to NEAR_CAMP from whatever state it is in, unlocking and
    /// opening the gate and hiding the lock.
    /// </summary>
    public void CampGateOpened()
    {
        SetState(EVENT_STATE.NEAR_CAMP);

        mCampGate.SetGateUnlocked();
        mCampGate.SwingGateOpen();

        mLockGO.SetActive(false);

        if (AudioBanksManager.Exists())
        {
            AudioBanksManager.Instance.PlayAudioBark(AudioBank.Content.Misc,
                AudioBank.Availability.HoldingFlashlight, AudioBank.Location.ANY,
                AudioBanksManager.Instance.m_PlayerOpensGate);
        }

        if (GuideRavenManager.Exists())
        {
            GuideRavenManager.Instance.SetState(GuideRavenManager.State.DELIVERING_ITEMS);
        }
    }

    /// <summary>
    /// Replaces the intro and the NEAR_CAMP steps: applies their world changes (downed tree, fence,
    /// candle generation) directly, teleports the player's parent to the skip point, and enters
    /// ENTER_GRAVEYARD.
    /// </summary>
    private void SkipIntro()
    {
        SetState(EVENT_STATE.ENTER_GRAVEYARD);

        mKeyGO.SetActive(false);
        mLockGO.SetActive(false);

        mCampGate.SetGateUnlocked();

        mUprightTreeGO.SetActive(false);
        mDownedTreeGO.SetActive(true);
        mIntroFenceCollisionGO.SetActive(true);

        SubtitleManager.Instance.AbortSubtitle(0.0f);

        ForestManager.Instance.GenerateGraveyardCandle();
        // The candle is only looked up after GenerateGraveyardCandle, because CANDLE_LIGHT later
        // calls SetCandleState on it.
        mCandle = GameObject.FindObjectOfType<Candle>();

        if(mGoBro != null)
        {
            mGoBro.DisableGoBro(true);
        }

        mPlayer.transform.parent.position = mSkipStartPoint.position;
        mPlayer.transform.parent.rotation = mSkipStartPoint.rotation;

        mPlayerController.SetControllerState(PlayerController.EControlState.FULLCONTROL);

        if (AudioBanksManager.Exists())
        {
            AudioBanksManager.Instance.TransitionAvailability(AudioBank.Availability.HoldingFlashlight);
            AudioBanksManager.Instance.StopBark(0.5f);
        }

        if (GuideRavenManager.Exists())
        {
            GuideRavenManager.Instance.SetState(GuideRavenManager.State.DELIVERING_ITEMS);
        }

        GameManager.Instance.mTutorialText.HideTutorial();
    }

    /// <summary>
    /// Timeline after TREE_FALLS is entered: sound and tree swap at 0 s, camera shake and dust at
    /// 1.5 s, bark at 2.5 s, then control returns and the key moves. TREE_FALLS waits 4 seconds, so
    /// all of it runs before UNLOCK_GATE.
    /// </summary>
    private IEnumerator DoTreeFall()
    {
        SoundManager.Instance.PlayClipAtLocation(mTreeFallAudio, mTreeLookPoint.position);

        mUprightTreeGO.SetActive(false);
        mDownedTreeGO.SetActive(true);

        yield return new WaitForSeconds(1.5f);

        mPlayer.StartCameraShake(3.0f);
        // Passing true lets GetComponentInChildren find the particle system even while its object
        // is inactive, which it must be found in order to be switched on.
        mDownedTreeGO.GetComponentInChildren<ParticleSystem>(true).gameObject.SetActive(true);

        yield return new WaitForSeconds(1.0f);

        if (AudioBanksManager.Exists())
        {
            AudioBanksManager.Instance.PlayAudioBark(AudioBank.Content.Misc, AudioBank.Availability.HoldingFlashlight,
                AudioBank.Location.ANY, AudioBanksManager.Instance.m_TreeFalls);
            
        }

        // Enabling the fence collision after the tree has fallen closes the intro route behind the
        // player.
        mIntroFenceCollisionGO.SetActive(true);

        mPlayerController.SetControllerState(PlayerController.EControlState.FULLCONTROL);
        mPlayerController.CameraFocusOnObject(mTreeLookPoint, 0.5f);

        // Move the key to a random location

        var rand = Random.Range(0, mKeyLocations.Length);

        mKeyGO.transform.position = mKeyLocations[rand].transform.position;
        mKeyGO.transform.rotation = mKeyLocations[rand].transform.rotation;

        // Called without an Exists check, unlike the other GuideRavenManager uses here.
        GuideRavenManager.Instance.SetState(GuideRavenManager.State.OPENING_CAMPGROUNDS);
    }

    // Event functions
    public override void OnInit()
    {
        // Fog particles are stopped and cleared so nothing shows until APPROACH_GRAVESTONES plays
        // them.
        base.OnInit();

        var particleSystemsInFog = mFogEffects.GetComponentsInChildren<ParticleSystem>();

        for (var i = 0; i < particleSystemsInFog.Length; ++i)
        {
            particleSystemsInFog[i].Stop();
            particleSystemsInFog[i].Clear();
        }

        // deactivate all potentially not chosen item sets
        for (var i = 0; i < mPickupItemsTim.Length; ++i)
            mPickupItemsTim[i].SetActive(false);
        // Every variant starts hidden; CANDLE_LIGHT activates only the five picked by
        // ChoosePickupItems.
        for (var i = 0; i < mPickupItemsTom.Length; ++i)
            mPickupItemsTom[i].SetActive(false);
        for (var i = 0; i < mPickupItemsLillian.Length; ++i)
            mPickupItemsLillian[i].SetActive(false);
        for (var i = 0; i < mPickupItemsBenny.Length; ++i)
            mPickupItemsBenny[i].SetActive(false);
        for (var i = 0; i < mPickupItemsCaleb.Length; ++i)
            mPickupItemsCaleb[i].SetActive(false);

    }

    /// <summary>
    /// Caches the player and controller that every later state uses, so OnEnter must run before
    /// OnUpdate.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();

        mPlayer = GameManager.Instance.Player;
        mPlayerController = mPlayer.GetComponent<PlayerController>();

        SetState(EVENT_STATE.WAIT);
        // Raised for the whole event and lowered again in OnLeave, while the states write
        // RenderSettings.fogEndDistance directly.
        mPlayer.FogOverride = true;

        if (AudioBanksManager.Exists())
        {
            AudioBanksManager.Instance.TransitionAvailability(AudioBank.Availability.Intro);
        }

        mSkipTimer = 0.0f;
    }

    /// <summary>
    /// Entry actions for each state run once here; the per-frame behaviour lives in OnUpdate.
    /// </summary>
    private void SetState(EVENT_STATE state)
    {
        mTimer = 0.0f;
        mEventState = state;

        switch (state)
        {
            case EVENT_STATE.WAIT:
                {                   
                    break;
                }
            case EVENT_STATE.ONRAILS_INTRO:
                {
                    mUprightTreeGO.SetActive(true);
                    mDownedTreeGO.SetActive(false);
                    mIntroFenceCollisionGO.SetActive(false);

                    // The controller is put in look-only mode while OnUpdate steers the player
                    // along the path.
                    mPlayerController.SetControllerState(PlayerController.EControlState.MOUSELOOK);

                    mCurrentFollowNode = 0;
                    // Last valid index; reaching the waypoint at this index ends the walk. With
                    // four waypoints it is 3.
                    mMaxFollowNodes = mIntroPath.Length-1;

                    if (SaveGameController.Instance.GetBool("PrequelGraveyardSkip", false))
                    {
                        mSkipAllowed = true;
                        GameManager.Instance.mTutorialText.ShowTutorial(TutorialText.TutorialType.SKIP_TO_GRAVEYARD);
                    }
                    break;
                }
            case EVENT_STATE.TREE_FALLS:
                {
                    StartCoroutine(DoTreeFall());
                    break;
                }
            // There is no UNLOCK_GATE case in OnUpdate, so the event idles here until
            // CampGateOpened is called.
            case EVENT_STATE.UNLOCK_GATE:
                {
                    mPlayerController.SetControllerState(PlayerController.EControlState.FULLCONTROL);

                    if (mGoBro != null)
                    {
                        mGoBro.DisableGoBro(false);
                    }

                    break;
                }
            case EVENT_STATE.NEAR_CAMP:
                {
                    // Generates the candle as soon as the gate opens, so mCandle is assigned
                    // before CANDLE_LIGHT needs it.
                    ForestManager.Instance.GenerateGraveyardCandle();
                    mUprightTreeGO.SetActive(false);
                    mDownedTreeGO.SetActive(true);
                    mIntroFenceCollisionGO.SetActive(true);

                    mCandle = GameObject.FindObjectOfType<Candle>();
                    break;
                }
            case EVENT_STATE.ENTER_GRAVEYARD:
                {
                    mLakeGO.SetActive(false);
                    mBlockerGO.SetActive(true);
                    break;
                }
            case EVENT_STATE.APPROACH_GRAVESTONES:
                {
                    GameManager.Instance.mLetterbox.ShowLetterbox(true);

                    if (AudioBanksManager.Exists())
                    {
                        AudioBanksManager abm = AudioBanksManager.Instance;
                        abm.PlayAudioBark(0.5f, AudioBank.Content.Misc, AudioBank.Availability.HoldingFlashlight,
                            AudioBank.Location.Gravestones, abm.m_FindsCandleAtGraveyardTag);
                    }

                    // The fog particles stopped in OnInit start playing here, together with the
                    // roll-in particles.
                    mRollInParticles.gameObject.SetActive(true);

                    mPlayerController.CameraFocusOnObject(mFocusTransform, 1.0f);
                    mPlayer.mArmAnimator.SetBool("IsRunning", false);
                    
                    var particleSystemsInFog = mFogEffects.GetComponentsInChildren<ParticleSystem>();

                    for (var i = 0; i < particleSystemsInFog.Length; ++i)
                        particleSystemsInFog[i].Play();

                    // The flashlight reference used by FLASHLIGHT_DIES is only assigned here, so
                    // that state depends on this step having run.
                    mFlashlight = mPlayer.GetComponentInChildren<Flashlight>();
                    mFlashlight.StopFlickering();

                    AudioBanksManager.Instance.TransitionAvailability(AudioBank.Availability.DeliveringFirstItem);

                    break;
                }

            case EVENT_STATE.FOG_ROLLS_IN:
                {                    
                    StartCoroutine(FlashlightFlavorAnims());
                    break;
                }

            case EVENT_STATE.CANDLE_LIGHT:
                {                    
                    // Items are activated with _RimFade at 0, and PROPS_APPEAR then raises it
                    // frame by frame.
                    ChoosePickupItems();
                    mCandle.SetCandleState(Candle.CandleState.FLAME_GROW);

                    for (var i = 0; i < mPickupItems.Length; ++i)
                    {
                        mPickupItems[i].SetActive(true);
                        mPickupItems[i].GetComponentInChildren<MeshRenderer>().material.SetFloat("_RimFade", 0.0f);
                    }

                    break;
                }
            case EVENT_STATE.RESUME_PLAY:
                {
                    GameManager.Instance.mLetterbox.ShowLetterbox(false);
                    mPlayerController.SetControllerState(PlayerController.EControlState.FULLCONTROL);

                    if (AudioBanksManager.Exists())
                    {
                        AudioBanksManager.Instance.PlayAudioBark(AudioBank.Content.Misc, AudioBank.Availability.Any,
                            AudioBank.Location.ANY, AudioBanksManager.Instance.m_DeliveryHints);
                    }
                    
                    // Sets the save flag that lets a later run skip the intro in ONRAILS_INTRO.
                    EventManager.Instance.FinishEvent(this);
                    SaveGameController.Instance.SetBool("PrequelGraveyardSkip", true);
                    break;
                }
        }
    }

    public override void OnUpdate()
    {
        //Record how long we've been in this state be default
        mTimer += Time.deltaTime;

        //Do things based on our current State
        switch (mEventState)
        {
            case EVENT_STATE.WAIT:
                {
                    // Gives one second after entering before the on-rails walk starts.
                    if (mTimer >= 1.0f)
                    {
                        SetState(EVENT_STATE.ONRAILS_INTRO);
                    }

                    break;
                }
            case EVENT_STATE.ONRAILS_INTRO:
                {
                    // The skip needs the control held for 2 continuous seconds; any frame without
                    // it resets mSkipTimer to zero.
                    var skipHeld = KeyCodeInputManager.Instance.GetControl(KeyCodeInputManager.GAME_CONTROLS.GC_LIGHT_MATCH_OR_CANDLE);
                    if (mSkipAllowed && skipHeld)
                    {
                        mSkipTimer += Time.deltaTime;

                        if (mSkipTimer >= 2.0f)
                        {
                            SkipIntro();
                        }
                    }
                    else
                    {
                        mSkipTimer = 0.0f;
                    }

                    // Keep player in the right location



                    if (Vector3.Distance(mPlayer.transform.position, mIntroPath[mCurrentFollowNode].position) < 3.0f)
                    {
                        // Within 3 units the target advances, for example from node 0 to 1; at
                        // mMaxFollowNodes the walk ends and the tree falls.
                        if (mCurrentFollowNode >= mMaxFollowNodes)
                        {
                            SetState(EVENT_STATE.TREE_FALLS);
                        }
                        else
                        {
                            mCurrentFollowNode++;
                        }
                    }

                    // Steering is reapplied every frame toward the current node at speed 1.95.
                    mPlayerController.OverrideMovement(mIntroPath[mCurrentFollowNode].position, 1.95f);
                    break;
                }
            case EVENT_STATE.TREE_FALLS:
                {
                    if (mTimer > 4.0f)
                    {
                        SetState(EVENT_STATE.UNLOCK_GATE);
                    }
                    break;
                }
            case EVENT_STATE.NEAR_CAMP:
                {
                    // Waits until the NEAR_CAMP location is no longer occupied, then closes the
                    // gate and plays the bark after a 2.5 second delay.
                    if (EventManager.Instance.IsLocationOccupied(EventLocationType.NEAR_CAMP) == false)
                    {
                        mCampGate.SwingGateClosed();

                        if (AudioBanksManager.Exists())
                        {
                            AudioBanksManager.Instance.PlayAudioBark(2.5f, AudioBank.Content.Misc,
                                AudioBank.Availability.Any, AudioBank.Location.ANY,
                                AudioBanksManager.Instance.m_KidsCloseGate);
                        }


                        SetState(EVENT_STATE.ENTER_GRAVEYARD);
                    }
                    break;
                }
            case EVENT_STATE.ENTER_GRAVEYARD:
                {
                    if (Vector3.Distance(mPlayer.transform.position, mEncounterTransform.transform.position) < mEncounterRange)
                    {
                        SetState(EVENT_STATE.APPROACH_GRAVESTONES);
                    }

                    // Fog distance is forced to 30 every frame while walking to the graveyard.
                    RenderSettings.fogEndDistance = 30.0f;
                    break;
                }
            case EVENT_STATE.APPROACH_GRAVESTONES:
                {
                    // Horizontal rotation is zeroed every frame, so the player can't turn while
                    // being walked to the stand point.
                    mPlayer.Controller.mHorizontalRotation = 0;

                    RenderSettings.fogEndDistance = 30.0f;

                    mPlayer.Controller.OverrideMovement(mPlayerStandPoint.position, 3.0f);

                    // Proceeds on arrival within 1.5 units or after 10 seconds, so the scene can't
                    // hang if the stand point is unreachable.
                    if (Vector3.Distance(mPlayer.transform.position, mPlayerStandPoint.position) < 1.5f || mTimer >= 10.0f)
                    {
                        SetState(EVENT_STATE.FLASHLIGHT_DIES);
                    }
                    break;
                }
            case EVENT_STATE.FLASHLIGHT_DIES:
                {
                    // The counters alternate between off and on timers. Off at 1.0 s (count 6 to
                    // 5), on 0.1 s later, next off after 0.5 to 0.6 s, then 0.4 to 0.5 s, and so
                    // on; Random.Range(1, 2) on ints returns 1.
                    if (mFlickerOff > 0.0f)
                    {
                        mFlickerOff -= Time.deltaTime;

                        if (mFlickerOff <= 0.0f)
                        {
                            mFlashlight.SetLight(false, true);

                            mNumFlickers -= Random.Range(1, 2);

                            // Once the count reaches 0 no on-timer is set, so the light stays off
                            // for the rest of the state.
                            if (mNumFlickers > 0)
                            {
                                mFlickerOn = 0.1f;
                            }
                        }
                    }

                    if (mFlickerOn > 0.0f)
                    {
                        mFlickerOn -= Time.deltaTime;

                        if (mFlickerOn <= 0.0f)
                        {
                            // The off interval shrinks with the remaining count: at 3 flickers it
                            // is 0.3 to 0.4 seconds. Even with the longest draws the last turn-off
                            // lands near 3.5 s, before the 4 second timeout.
                            var off = mNumFlickers / 10.0f;
                            mFlickerOff = Random.Range(off, off + 0.1f);

                            mFlashlight.SetLight(true, true);
                        }
                    }

                    if (mTimer >= 4.0f)
                    {
                        SetState(EVENT_STATE.FOG_ROLLS_IN);
                    }
                    break;
                }
            case EVENT_STATE.FOG_ROLLS_IN:
                {                    
                    // Mathf.SmoothStep clamps its fraction, so fog end eases from 30 to 7 over 4
                    // seconds: 18.5 at 2 s, then 7.
                    RenderSettings.fogEndDistance = Mathf.SmoothStep(30.0f, 7.0f, mTimer / 4.0f);

                    if (mTimer >= 4.0f)
                    {
                        SetState(EVENT_STATE.CANDLE_LIGHT);
                        // The candle sound starts on the same frame as the CANDLE_LIGHT entry,
                        // which grows the flame.
                        SoundManager.Instance.PlayClip(mCandleLightAudio, 0.75f, false);
                    }
                    break;
                }
            case EVENT_STATE.CANDLE_LIGHT:
                {
                    // Holds one second on the candle before the items fade in.
                    if (mTimer > 1.0f)
                    {
                        SetState(EVENT_STATE.PROPS_APPEAR);
                    }
                    break;
                }
            case EVENT_STATE.PROPS_APPEAR:
                {
                    // Fog opens back out from 7 to 22 over the 2 seconds of this state.
                    RenderSettings.fogEndDistance = Mathf.SmoothStep(7.0f, 22.0f, mTimer / 2.0f);

                    // The hard-coded 5 matches the array size set by ChoosePickupItems.
                    for (var i = 0; i < 5; ++i)
                    {
                        // _RimFade follows mTimer / 5, for example 0.2 at 1 second, and reaches
                        // about 0.4 when the state ends after 2 seconds.
                        mPickupItems[i].GetComponentInChildren<MeshRenderer>().material.SetFloat("_RimFade", mTimer / 5.0f);
                    }

                    if (mTimer > 2.0f)
                    {
                        SetState(EVENT_STATE.RESUME_PLAY);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Discards a flashlight still held and lowers the fog override raised in OnEnter.
    /// </summary>
    public override void OnLeave()
    {
        if (mPlayer.HasFlashlight == true)
            mPlayer.mArmAnimator.SetTrigger("DiscardFlashlight");

        mPlayer.FogOverride = false;
    }

    //Draws the range spheres for events in editor
    void OnDrawGizmos()
    {           
        // The wire sphere shows the same range that ENTER_GRAVEYARD checks against
        // mEncounterTransform.
        Gizmos.DrawWireSphere(mEncounterTransform.position, mEncounterRange);
    }
}
