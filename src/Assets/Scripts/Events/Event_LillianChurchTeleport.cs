/*
 * Runs a scripted scene that moves the player into a church and later drops them back in the
 * forest, driven as a state machine. OnEnter vets the conditions and resets the fields, OnUpdate
 * dispatches on mState each frame, and SetState runs the exit work of the old state before the
 * entry work of the new one. Timed sequences that outlast a frame run as coroutines
 * (PreacherTimedUpdate, TomPathUpdate, EndTeleport) started from SetState. The stages advance in
 * declared order from TELEPORT_TO_CHURCH to TELEPORT_HOME, and the event finishes normally only
 * when EndTeleport sees mWaitFinished, which UpdateTeleportHome sets once it has found a landing
 * spot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Event_LillianChurchTeleport : EventBase
{
    /// <summary>
    /// Stages in the order the scene plays them; each one hands over only to the next, never
    /// backwards.
    /// </summary>
    enum EVENT_STATE
    {
        TELEPORT_TO_CHURCH,
        WAIT_TO_APPROACH,
        LIGHT_CANDLES,
        WAIT_TO_GET_TO_POINT,
        PREACHER_SPEACHER,        
        LOOK_AT_DOOR,
        BURST_OPEN,
        TELEPORT_HOME,
    };

    // Constants
    const float WAIT_TIME_END = 1.5f;
    /// <summary>
    /// Length passed to the wave distortion started in OnEnter, covering the 1.5 s wait before the
    /// church appears.
    /// </summary>
    const float TOTAL_TIME = 3.0f;

    // Thomas stuff
    const float BURST_DOORS_TIMER = 12.0f;

    // Camera stuff
    const float DOOR_SLAM_OPEN_TIME = 39.0f;
    
    // World stuff
    public Terrain mTerrainGO;
    public Terrain mCampTerrainGO;
    public Terrain mIntroTerrainGO;
    public GameObject mLakeGO;
    public GameObject mChurchGO;
    public GameObject mLadyGO;
    public GameObject mBlockersGO;

    /// <summary>
    /// Player spawn point inside the church, and also the object the camera is turned toward in the
    /// sermon and door stages.
    /// </summary>
    public Transform mChurchLocation;
    public Transform mSpeechLocation;
    public Transform mFrontOfChurchLocation;
    public Transform mTimTargetPosition;
    public GameObject[] mLights;
    public GameObject mTimTomGO;
    public GameObject mTim;
    public GameObject mTom;

    public Light mTimTomLight;

    public Rigidbody[] mPews;
    /// <summary>
    /// Applied to each pew from Lillian's position with a 30-unit radius; SlamPews divides it by
    /// 1.5 after each call, and OnEnter does not reset it.
    /// </summary>
    public float mExplosionForce;

    Transform mPreviousTomPath;
    Transform mCurrentTomPath;
    /// <summary>
    /// Waypoints for Tom; TomPathUpdate reads indices 0 to 2.
    /// </summary>
    public Transform[] mTomPath;

    public PaintingFlasher[] mPaintings;

    // Control the fade out at the end
    bool mWaitFinished;
    /// <summary>
    /// Set by TomPathUpdate once the lights go out; from then on OnUpdate moves Tim each frame in
    /// the burst and teleport-home stages.
    /// </summary>
    bool mTimUpdate;
    /// <summary>
    /// Index of the next pair of lights UpdateLightCandles turns on; it grows by 2 per step.
    /// </summary>
    int mCurrentCandleLit;
    /// <summary>
    /// Per-stage timer; SetState zeroes it on every real change of state.
    /// </summary>
    float mWaitTimer;
    float mPreacherSpeechLength;
    float mTomMovementTimer;
    float mTimMovementTimer;
    /// <summary>
    /// Player position when the event began; the landing point at home must be at least 30 units
    /// from it.
    /// </summary>
    Vector3 mStartPosition;
    Vector3 mTimStartPosition;

    ScreenDistort mScreenDistort;

    // stuff to burst open
    public GameObject mDoor1;
    public GameObject mDoor2;
    public GameObject mWaterTower;
    public GameObject mBus;
    public GameObject mMountainRange;
    public AudioClip mPreacherClip;
    public AudioClip mDoorOpenCreak;
    public AudioClip mDoorOpenSlam;
    public AudioClip mLightBumpAudio;

    // Current State
    EVENT_STATE mState = EVENT_STATE.TELEPORT_TO_CHURCH;

    // local references
    Player mPlayer;
    PlayerController mPlayerController;

    /// <summary>
    /// Fog colour saved before the church blackens it, put back on arrival home.
    /// </summary>
    Color mFogColor;

    public string mEvidenceUnlockedTerm;

    /// <summary>
    /// Started on entering TELEPORT_HOME. After 0.5 s it fades to black over 1 s with a 2 s glitch,
    /// waits 1 s and fades back, then blocks until UpdateTeleportHome sets mWaitFinished. Only
    /// after that does it finish the event. The landing search itself begins 1.5 s into the stage,
    /// as the fade back starts.
    /// </summary>
    IEnumerator EndTeleport()
    {
        yield return new WaitForSeconds(0.5f);
        SceneManager.Instance.SetFadeToBlack(true, 1.0f);
        ScreenEffects.Instance.ActivateGlitch(2.0f);
        yield return new WaitForSeconds(1.0f);
        SceneManager.Instance.SetFadeToBlack(false, 1.0f);
        yield return new WaitUntil(() => mWaitFinished);

        EventManager.Instance.FinishEvent(this);

        // The lost item is recorded and announced only the first time the church is reached; later
        // runs skip the message.
        if (!SaveGameController.Instance.GetLostItem(LostItem.LOSTITEMTYPE.LOSTITEM_11))
        {
            // update the tracker that church has been found!
            LostItemsManager.Instance.DisplayUnlockedMessage(mEvidenceUnlockedTerm);
            SaveGameController.Instance.SaveLostItem(LostItem.LOSTITEMTYPE.LOSTITEM_11, true);
        }

        // Turn off the church rendering
        mChurchGO.SetActive(false);
        mTom.GetComponent<AnimationTwitch>().EnableTwitching(false, false, -1);

        // kill lens effect
        mPlayer.LensDistort(0.0f);
    }

    /// <summary>
    /// Plays three random clips from the same bank at Tom's position in one frame, so they stack on
    /// top of one another.
    /// </summary>
    void PlayCrackyBones()
    {
        for (int i = 0; i < 3; i++)
        {
            SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mThomasCrackyBones, mTom.transform.position, 0.6f);
        }
    }

    /// <summary>
    /// Started on entering BURST_OPEN. Timeline from that moment: at 0.6 s the first light pair
    /// goes dark, then another pair every 0.05 s up to index 7 at 0.75 s, when Tim starts running.
    /// Tom takes path 0 at 5.0 s, path 1 at 8.0 s and path 2 at 10.4 s, the last with the attack
    /// animation, all inside the 12 s BURST_OPEN stage. Each step makes the old target the previous
    /// one and zeroes mTomMovementTimer, so UpdateBurstDoors blends between the two.
    /// </summary>
    IEnumerator TomPathUpdate()
    {
        // wait for light!
        yield return new WaitForSeconds(0.6f);

        // Lights 0 to 7 are read by index, so mLights needs at least eight entries.
        mLights[0].SetActive(false);
        mLights[1].SetActive(false);

        yield return new WaitForSeconds(0.05f);
        mLights[2].SetActive(false);
        mLights[3].SetActive(false);

        yield return new WaitForSeconds(0.05f);
        mLights[4].SetActive(false);
        mLights[5].SetActive(false);

        yield return new WaitForSeconds(0.05f);
        mLights[6].SetActive(false);
        mLights[7].SetActive(false);

        // Start the Tim movement
        mTimUpdate = true;
        // Captured here so UpdateTimMovement lerps from where Tim actually stands when he starts
        // running.
        mTimStartPosition = mTim.transform.position;

        // Change Tim Model to be running
        mTim.GetComponent<Animator>().SetFloat("Speed", 0.25f);

        yield return new WaitForSeconds(4.25f);

        // Until now previous and current both point at Tom's own transform, as set in OnEnter, so
        // the blend has left him in place.
        mPreviousTomPath = mCurrentTomPath;
        mCurrentTomPath = mTomPath[0];
        mTomMovementTimer = 0.0f;

        // Play Cracky Bones Sound
        PlayCrackyBones();

        yield return new WaitForSeconds(3.0f);

        mPreviousTomPath = mCurrentTomPath;
        mCurrentTomPath = mTomPath[1];
        mTomMovementTimer = 0.0f;

        // Play Cracky Bones Sound
        PlayCrackyBones();

        yield return new WaitForSeconds(2.4f);

        mPreviousTomPath = mCurrentTomPath;
        mCurrentTomPath = mTomPath[2];
        mTomMovementTimer = 0.0f;

        // Play Cracky Bones Sound
        mTom.GetComponent<AnimationTwitch>().EnableTwitching(false, false, -1);
        mTom.GetComponent<Animator>().SetTrigger("ChurchAttack");
        PlayCrackyBones();
    }

    // nothing fancy
    void SlamPews(bool explode = true)
    {
        if (explode)
        {
            // Pews are pushed only when explode is true. Example: with mExplosionForce 300 the
            // first call pushes at 300 and leaves 200 for any later call.
            for (int i = 0; i < mPews.Length; i++)
            {
                mPews[i].AddExplosionForce(mExplosionForce, mLadyGO.transform.position, 30.0f);
            }
        }

        // Turn on the lights!!
        for (int i = 0; i < mLights.Length; i++)
        {
            // Each call doubles every light's intensity and strengthens its flicker, so the two
            // calls from PreacherTimedUpdate leave intensity at four times its starting value;
            // every entry must carry a Light and a RandomLightFlicker in its children.
            mLights[i].GetComponentInChildren<Light>().intensity *= 2.0f;
            RandomLightFlicker rLight = mLights[i].GetComponentInChildren<RandomLightFlicker>();
            rLight.mMinFlicker /= 2.0f;
            rLight.mMaxFlicker += 0.5f;
            rLight.mFlickerSpeed++;
        }

        ScreenEffects.Instance.SetDoubleVision(true, 1.0f);
        mExplosionForce /= 1.5f;
    }

    /// <summary>
    /// Started on entering PREACHER_SPEACHER, a stage that lasts 39 s. Timeline: at 0.5 s the
    /// player is locked to mouse look, at 12 s painting 1 falls, at 16 s painting 2 falls, at 18.5
    /// s the pews blast, and at 18.75 s gravity becomes a tiny upward pull while Lillian and the
    /// blockers appear. At 34 s SlamPews runs again without the blast, gravity is restored and
    /// Lillian is hidden. Only indices 1 and 2 of mPaintings are dropped here.
    /// </summary>
    IEnumerator PreacherTimedUpdate()
    {

        yield return new WaitForSeconds(0.5f);

        // Set the controller to moselook where you can't move
        mPlayerController.SetControllerState(PlayerController.EControlState.MOUSELOOK);

        yield return new WaitForSeconds(11.5f);

        // Drop the first painting down
        mPaintings[1].GetComponent<Rigidbody>().useGravity = true;

        yield return new WaitForSeconds(4.0f);

        // Drop the second painting down
        mPaintings[2].GetComponent<Rigidbody>().useGravity = true;

        yield return new WaitForSeconds(2.5f);

        // Drpo the pews
        SlamPews(true);

        yield return new WaitForSeconds(0.25f);

        // drop things, set up Lillian
        Vector3 oldGravity = Physics.gravity;
        // Physics.gravity is global, so every rigidbody in the scene drifts slowly upward until it
        // is restored 15.25 s later; the old value waits in a local until then.
        Physics.gravity = new Vector3(0.0f, 0.001f, 0.0f);

        mLadyGO.SetActive(true);
        mBlockersGO.SetActive(true);

        yield return new WaitForSeconds(15.25f);

        // End the distoration
        SlamPews(false);

        //restore gravity
        Physics.gravity = oldGravity;

        mLadyGO.SetActive(false);
    }

    /// <summary>
    /// Waits WAIT_TIME_END (1.5 s) from OnEnter, then in a single frame hides the forest terrain,
    /// lake, candles and landmarks, blackens ambient light and fog, moves the player rig into the
    /// church and hands back control. The work runs once, because SetState leaves this stage in
    /// that same frame.
    /// </summary>
    void UpdateTeleportToChurch()
    {
        mWaitTimer += Time.deltaTime;
        if (mWaitTimer >= WAIT_TIME_END && mWaitFinished == false)
        {
            // turn off rendering!
            mTerrainGO.enabled = false;
            mCampTerrainGO.enabled = false;
            mIntroTerrainGO.enabled = false;
            mLakeGO.SetActive(false);
            mPlayer.FogOverride = true;
            RenderSettings.fogEndDistance = 30.0f;

            // turn off candles
            List<Candle> candles = ForestManager.Instance.mCandles;
            for (int i = 0; i < candles.Count; i++)
            {
                candles[i].gameObject.SetActive(false);
            }
            mWaterTower.gameObject.SetActive(false);
            mBus.gameObject.SetActive(false);
            mMountainRange.gameObject.SetActive(false);

            // Set the player to the correct position!
            mPlayer.transform.parent.position = mChurchLocation.position + Vector3.up;
            mPlayer.transform.parent.rotation = mChurchLocation.rotation; 
            mPlayerController.SetControllerState(PlayerController.EControlState.FULLCONTROL);

            SetState(EVENT_STATE.WAIT_TO_APPROACH);

            // set up the skybox
            TOD_Sky.Instance.Ambient.UpdateInterval = float.MaxValue;
            RenderSettings.ambientLight = Color.black;
            mFogColor = RenderSettings.fogColor;
            RenderSettings.fogColor = Color.black;

            EncounterCounter += 10000;

        }
    }

    /// <summary>
    /// Once a second it lights the next pair of entries in mLights, with a sound at each. When an
    /// index runs past the array or hits a null entry, it moves to WAIT_TO_GET_TO_POINT. Example
    /// with eight lights: pairs 0-1, 2-3, 4-5 and 6-7 light at 1, 2, 3 and 4 s, and at 5 s index 8
    /// ends the stage; index 9 calls SetState again, which ignores the repeat.
    /// </summary>
    void UpdateLightCandles()
    {
        mWaitTimer += Time.deltaTime;

        if (mWaitTimer >= 1f)
        {
            mWaitTimer = 0.0f;
            for (int i = mCurrentCandleLit; i <= mCurrentCandleLit+1; i++)
            {

                if (i >= mLights.Length || mLights[i] == null)
                {
                    SetState(EVENT_STATE.WAIT_TO_GET_TO_POINT);
                }
                else
                {
                    mLights[i].gameObject.SetActive(true);
                    SoundManager.Instance.PlayClipAtLocation(mLightBumpAudio, mLights[i].transform.position, 0.75f, 30.0f);
                }
            }
            mCurrentCandleLit+=2;
        }
    }

    /// <summary>
    /// Hands over to LOOK_AT_DOOR 39 s after the sermon starts; the clip's own length plays no part
    /// in this.
    /// </summary>
    void UpdatePreacherPreaching()
    {
        mWaitTimer += Time.deltaTime;
        if (mWaitTimer >= DOOR_SLAM_OPEN_TIME)
        {
            SetState(EVENT_STATE.LOOK_AT_DOOR);
        }
    }

    /// <summary>
    /// From 1.5 s into this stage, every frame restores the forest rendering and candles and rolls
    /// a random point in a 150 by 150 square centred on the world origin. A point within 30 units
    /// of any enemy or of mStartPosition is rejected, and the next frame tries again, running the
    /// restore work once more. On success it sets mWaitFinished, which stops further tries and
    /// releases EndTeleport.
    /// </summary>
    void UpdateTeleportHome()
    {
        mWaitTimer += Time.deltaTime;
        if (mWaitTimer >= WAIT_TIME_END && mWaitFinished == false)
        {
            mPlayerController.DisallowMatch = false;
            mPlayer.FogOverride = false;
            // turn rendering back on!
            mTerrainGO.enabled = true;
            mCampTerrainGO.enabled = true;
            mIntroTerrainGO.enabled = true;
            mLakeGO.SetActive(true);

            mWaterTower.gameObject.SetActive(true);
            mBus.gameObject.SetActive(true);
            mMountainRange.gameObject.SetActive(true);

            List<Candle> candles = ForestManager.Instance.mCandles;
            for (int i = 0; i < candles.Count; i++)
            {
                candles[i].gameObject.SetActive(true);
            }

            Vector3 targetPosition = new Vector3(Random.Range(-75.0f, 75.0f), 0.0f, Random.Range(-75.0f, 75.0f));
            bool nearEnemy = false;

            // ouch
            for (int i = 0; i < EnemyManager.Instance.mEnemyGOs.Length; i++)
            {
                if (Vector3.Distance(EnemyManager.Instance.mEnemyGOs[i].transform.position, targetPosition) < 30.0f)
                {
                    nearEnemy = true;
                }
            }
            if (Vector3.Distance(targetPosition, mStartPosition) < 30.0f)
            {
                nearEnemy = true;
            }
            if (nearEnemy == false)
            {
                // Start out at taking you home!
                mWaitFinished = true;

                EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.LILLIAN).SetCharacterState(CharacterStates.DESPAWN);
                // The point is raised 20 units before FixTerrainPosition adjusts it, and the rig
                // is then placed 2 units above the result.
                targetPosition = ForestManager.Instance.FixTerrainPosition(targetPosition + new Vector3(0.0f, 20.0f, 0.0f), 30.0f);

                // Set the player to the correct position!
                mPlayer.transform.parent.position = targetPosition + (Vector3.up * 2.0f);
                // Undoes the 0.4 move and 0.75 rotation slowdown applied on entering
                // WAIT_TO_APPROACH.
                mPlayerController.ModifyMove(1.0f, 1.0f);
                mPlayerController.ModifyRotation(1.0f, 1.0f);

                // restore skybox
                TOD_Sky.Instance.Ambient.UpdateInterval = 1.0f;
                RenderSettings.fogColor = mFogColor;

                // to avoid spawning near by
                for (int i = 0; i < mPlayer.mFootstepCounters.Length; i++)
                {
                    mPlayer.mFootstepCounters[i] = 0;
                }

                Achievements.SetAchievement(ACHIEVEMENTS.SUNDAY_WORSHIP);
            }
        }
    }

    /// <summary>
    /// Runs the 12 s BURST_OPEN stage, then switches to TELEPORT_HOME. Tom blends from
    /// mPreviousTomPath to mCurrentTomPath at 20 per second, so each jump set by TomPathUpdate
    /// completes in 0.05 s, since Lerp clamps t at 1.
    /// </summary>
    void UpdateBurstDoors()
    {
        mWaitTimer += Time.deltaTime;
        if (mWaitTimer >= BURST_DOORS_TIMER)
        {
            SetState(EVENT_STATE.TELEPORT_HOME);
        }
        else
        {
            mTomMovementTimer += Time.deltaTime * 20f;

            mTom.transform.position = Vector3.Lerp(mPreviousTomPath.position, mCurrentTomPath.position, mTomMovementTimer);
            mTom.transform.rotation = Quaternion.Lerp(mPreviousTomPath.rotation, mCurrentTomPath.rotation, mTomMovementTimer);

            // Lens distortion climbs with time: 3 s gives 1, 6 s gives 2, and 9 s reaches the
            // clamp of 3.
            float distort = Mathf.Clamp(mWaitTimer / 3.0f, 0.0f, 3.0f);
            mPlayer.LensDistort(distort);

            // The light on Tim and Tom brightens linearly from 0.1 to 1.3 at the 12 s mark.
            mTimTomLight.intensity = 0.1f + mWaitTimer / 10.0f;

            // The doors swing over the first 2 s toward 150 degrees in opposite directions,
            // reaching 75 degrees each at 1 s. After that they are left alone, so they keep the
            // angle reached on the last frame at or before 2 s.
            if (mWaitTimer <= 2.0f)
            {
                mDoor1.transform.localRotation = Quaternion.Lerp(Quaternion.identity, Quaternion.Euler(0.0f, 150.0f, 0.0f), mWaitTimer / 2.0f);
                mDoor2.transform.localRotation = Quaternion.Lerp(Quaternion.identity, Quaternion.Euler(0.0f, -150.0f, 0.0f), mWaitTimer / 2.0f);
            }

        }
    }

    /// <summary>
    /// Moves Tim in a straight line over 15 s from mTimStartPosition to the target; Lerp clamps t,
    /// so he stops there after 15 s. He starts 0.75 s into the 12 s burst stage, so he covers about
    /// 75 percent (11.25 / 15) before TELEPORT_HOME, which keeps calling this.
    /// </summary>
    void UpdateTimMovement()
    {
        mTimMovementTimer += Time.deltaTime;
        // lerp!
        mTim.transform.position = Vector3.Lerp(mTimStartPosition, mTimTargetPosition.position, mTimMovementTimer / 15.0f);
    }

    /// <summary>
    /// Does nothing when asked for the current state, so repeated calls are harmless. Otherwise it
    /// zeroes mWaitTimer and runs exit work for the old state, which disables the approach trigger
    /// or switches off every PaintingFlasher. It then runs entry work for the new state. States
    /// without a case have no exit or entry work.
    /// </summary>
    void SetState(EVENT_STATE state)
    {
        if (mState != state)
        {
            mWaitTimer = 0;
            switch (mState)
            {
                case EVENT_STATE.WAIT_TO_APPROACH:
                    GetComponent<BoxCollider>().enabled = false;
                    break;
                case EVENT_STATE.PREACHER_SPEACHER:
                    // restore all paintings
                    for (int i = 0; i < mPaintings.Length; i++)
                    {
                        mPaintings[i].enabled = false;
                    }
                    break;
                default:
                    break;
            }

            mState = state;

            switch (state)
            {
                case EVENT_STATE.WAIT_TO_APPROACH:
                    GetComponent<BoxCollider>().enabled = true;
                    mPlayerController.ModifyMove(0.4f, 0.4f);
                    mPlayerController.ModifyRotation(0.75f, 0.75f);
                    mWaitTimer = 1.0f;
                    break;
                case EVENT_STATE.PREACHER_SPEACHER:
                    mPlayerController.CameraFocusOnObject(mChurchLocation, 0.5f);
                    // The returned length drives the screen distortion; a 40 s clip, for example,
                    // passes 20 and 20.
                    mPreacherSpeechLength = SoundManager.Instance.PlayClipAtLocation(mPreacherClip, mSpeechLocation.position, 0.75f, 50.0f);
                    SubtitleManager.Instance.BeginSubtitle(mPreacherClip.name);
                    mScreenDistort.TurnOnEffect(mPreacherSpeechLength / 2.0f, mPreacherSpeechLength / 2.0f, 2.0f);
                    StartCoroutine(PreacherTimedUpdate());
                    
                    break;
                case EVENT_STATE.LOOK_AT_DOOR:
                    // Tim and Tom become visible here, 5 s before the doors burst.
                    mTimTomGO.SetActive(true);
                    mPlayerController.SetControllerState(PlayerController.EControlState.FULLCONTROL);
                    mPlayerController.CameraFocusOnObject(mChurchLocation, 1.5f);
                    break;
                case EVENT_STATE.BURST_OPEN:
                    StartCoroutine(TomPathUpdate());
                    mTom.GetComponent<AnimationTwitch>().EnableTwitching(true, false, -1);
                    break;
                case EVENT_STATE.TELEPORT_HOME:
                    SoundManager.Instance.PlayClip(SoundBank.Instance.mLillianCreep, 0.5f, false);
                    mPlayerController.SetControllerState(PlayerController.EControlState.FULLCONTROL);
                    StartCoroutine(EndTeleport());
                    break;
            }
        }
    }

    /// <summary>
    /// Hides all lights and the church up front; LIGHT_CANDLES and OnEnter switch them on.
    /// </summary>
    public override void OnInit()
    {
        base.OnInit();
        for (int i = 0; i < mLights.Length; i++)
        {
            mLights[i].SetActive(false);
        }
        mChurchGO.SetActive(false);
    }
    
    /// <summary>
    /// Aborts early when the player isn't under full control, holds a candle, or Lillian, Benny or
    /// Caleb is present; only the last two cases bump EncounterCounter. Otherwise it shows the
    /// church, takes control from the player, forbids matches, starts the creep sound and wave
    /// distortion, and resets the stage fields so the event can run again. mState is assigned
    /// directly, bypassing SetState's exit and entry work.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();

        mPlayer = GameManager.Instance.Player;
        mPlayerController = mPlayer.GetComponent<PlayerController>();

        // Make sure the player isn't already controlled
        if (mPlayerController.ControlState != PlayerController.EControlState.FULLCONTROL)
        {
            EventManager.Instance.AbortEvent(this);
            return;
        }

        // also don't allow it while the player is holding a candle
        if (mPlayer.EquippedCandle != null)
        {
            ++EncounterCounter; EventManager.Instance.AbortEvent(this);
            return;
        }

        // don't allow if Lillian, Benny or Caleb are out
        if (EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.LILLIAN).IsPresent ||
            EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.BENNY).IsPresent ||
            EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.CALEB).IsPresent)
        {
            ++EncounterCounter; EventManager.Instance.AbortEvent(this);
            return;
        }

        mScreenDistort = mPlayer.GetComponent<ScreenDistort>();

        // Get rendering ready for church!
        mChurchGO.SetActive(true);

        // stop player emitting a fear wave (which would spoil the surprise)
        if (mPlayer.IsHoldingMatch)
        {
            mPlayer.mArmAnimator.SetTrigger("StartDiscardMatch");
        }
        mPlayerController.SetControllerState(PlayerController.EControlState.INACTIVE);
        mPlayerController.DisallowMatch = true;
        SoundManager.Instance.PlayClip(SoundBank.Instance.mLillianCreep, 0.5f, false);
        ScreenEffects.Instance.ActivateWaveDistort(TOTAL_TIME);

        mWaitTimer = 0.0f;
        mWaitFinished = false;
        mCurrentCandleLit = 0;
        mState = EVENT_STATE.TELEPORT_TO_CHURCH;

        mStartPosition = mPlayer.transform.position;

        // Both path references start on Tom's own transform, so UpdateBurstDoors has something to
        // blend before TomPathUpdate sets the first waypoint.
        mCurrentTomPath = mTom.transform;
        mPreviousTomPath = mCurrentTomPath;
    }


    public override void OnUpdate()
    {
        switch (mState)
        {
            case EVENT_STATE.TELEPORT_TO_CHURCH:
                UpdateTeleportToChurch();
                break;
            case EVENT_STATE.WAIT_TO_APPROACH:
                // This stage ends after 10 s on the event timer, or sooner when the player walks
                // into the trigger handled by OnTriggerEnter.
                mEventTimer += Time.deltaTime;
                if (mEventTimer >= 10.0f)
                {
                    SetState(EVENT_STATE.LIGHT_CANDLES);
                }
                break;
            case EVENT_STATE.LIGHT_CANDLES:
                UpdateLightCandles();
                break;
            case EVENT_STATE.WAIT_TO_GET_TO_POINT:
                // Measured from the rig's parent, the same object the teleports move; within 3
                // units the sermon starts.
                if (Vector3.Distance(mPlayer.transform.parent.position, mFrontOfChurchLocation.position) < 3.0f)
                {
                    SetState(EVENT_STATE.PREACHER_SPEACHER);
                }
                break;
            case EVENT_STATE.PREACHER_SPEACHER:
                UpdatePreacherPreaching();
                // OverrideMovement is reapplied every frame from here until BURST_OPEN.
                mPlayerController.OverrideMovement(mSpeechLocation.position, 3.0f);
                break; 
            case EVENT_STATE.LOOK_AT_DOOR:
                mPlayerController.OverrideMovement(mSpeechLocation.position, 3.0f);
                mWaitTimer += Time.deltaTime;
                if (mWaitTimer >= 5f)
                {
                    SetState(EVENT_STATE.BURST_OPEN);
                }
                break;
            case EVENT_STATE.BURST_OPEN:
                UpdateBurstDoors();
                if (mTimUpdate)
                {
                    UpdateTimMovement();
                }
                break;
            case EVENT_STATE.TELEPORT_HOME:
                UpdateTeleportHome();
                if (mTimUpdate)
                {
                    UpdateTimMovement();
                }
                break;
            default:
                break;
        }
    }
     
    /// <summary>
    /// Any collider carrying a CharacterController counts. The box trigger is enabled only during
    /// WAIT_TO_APPROACH, and the state check ignores any contact after that.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.GetComponent<CharacterController>() != null)
        {
            if (mState == EVENT_STATE.WAIT_TO_APPROACH)
            {
                SetState(EVENT_STATE.LIGHT_CANDLES);
            }
        }
    }
}
