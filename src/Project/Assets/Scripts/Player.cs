/*
 * Drives the first-person player. Each frame, Update counts down the damage and shriek timers that
 * feed camera motion blur, lens distortion and double vision. It then either eases the camera onto
 * a grappling enemy, or runs fear, the darkness overlay, arm pose, candle lighting and a periodic
 * safe-position sample. Fear rises in darkness, falls in light, is clamped against a time-based
 * floor and pulls the fog closer. Equipment methods move candle and flashlight objects onto or off
 * the arm locator and keep the arm animator flags in step. SetPlayerState applies each state's
 * side effects once, on entry, and static terrain helpers choose footstep sounds from the dominant
 * splat texture under the player.
 */
using UnityEngine;
using System;
using Colorful;
using UnityStandardAssets.ImageEffects;

public class Player : MonoBehaviour
{
    //Constants
    public enum DamageOverlayType
    {
        SLASH_UP_LEFT = 0,
        SLASH_UP_RIGHT,
        SLASH_DOWN_LEFT,
        SLASH_DOWN_RIGHT,
        LIGHT_HIT,
        HEAVY_HIT,
        COUNT
    }

    public enum PlayerState
    {
        INACTIVE = 0,
        ACTIVE,
        INCUTSCENE,
        LIGHTCANDLE,
        INGRAPPLE,
        RAGDOLL,
        DEAD,
        COUNT
    }

    private const int STARTING_MATCHES = 6;
    private const float CANDLE_LIGHT_TIME_MIN = 2.0f;
    private const float CANDLE_LIGHT_TIME_MAX = 3.0f;
    private const int GRAPPLE_REQUIREMENT_MIN = 7;
    private const int GRAPPLE_REQUIREMENT_MAX = 9;
    /// <summary>
    /// Upper bound for mFearAmount; half of it (25) caps the time-based minimum fear in
    /// UpdateFearRating.
    /// </summary>
    private const float MAXIMUM_FEAR_RATING = 50.0f;
    private const float ARM_ROTATION_SCALE = 20.0f;
    private const float SPINATTACK_MIN_ROTATION = 50.0f;
    private const float SPINATTACK_MAX_ROTATION = 100.0f;
    private const int MAXIMUM_DAMAGE_OVERLAYS = 5;
    /// <summary>
    /// Largest distance allowed between the player and the terrain-fixed point for that point to
    /// become the last safe position.
    /// </summary>
    private const float MAX_NAVMESH_SAMPLE_HEIGHT = 3.0f;
    /// <summary>
    /// Position easing factor per second and rotation limit in degrees per second, both used by
    /// UpdateGrapple.
    /// </summary>
    private const float GRAPPLE_POSITION_SPEED = 10.0f;
    private const float GRAPPLE_ROTATION_SPEED = 100.0f;
    /// <summary>
    /// Base intensity of the screen overlay; UpdateDarknessOverlay adds (candle rating +
    /// illuminance rating) / 45 on top.
    /// </summary>
    private const float DARKNESS_OVERLAY_MINIMUM = 0.8f;
    /// <summary>
    /// Candles farther than this add nothing to the overlay; closer ones contribute up to this
    /// value minus their distance.
    /// </summary>
    private const float CANDLE_LIGHT_MAX_DISTANCE = 15.0f;
    /// <summary>
    /// Rates for the cosine X and sine Y wobble of double vision; the MUL values scale each axis
    /// and REDUCTION is the double vision amount removed per second.
    /// </summary>
    private const float DOUBLEVISION_X_TIME = 0.96f;
    private const float DOUBLEVISION_Y_TIME = 0.7f;
    private const float DOUBLEVISION_X_MUL = 2.0f;
    private const float DOUBLEVISION_Y_MUL = 3.0f;
    private const float DOUBLEVISION_REDUCTION = 0.15f;

    //References
    public Transform mCandleLocator;
    public Transform mMatchLocator;
    public Animator mArmAnimator;
    public SkinnedMeshRenderer mArmRenderer;
    public Material mAlternateMaterial;

    //Prefabs
    private Vector3 mLastSafePosition;
    public GameObject mArmModel;
    public LayerMask mArmCollidibleLayerMask;

    //Data   
    private Vector3 STANDING_HEAD_POSITION = new Vector3(0.0f, 0.8f, 0.0f);
    /// <summary>
    /// Added to the arm's target local position every frame in UpdateArmRotation; zero leaves the
    /// computed pose unchanged.
    /// </summary>
    private Vector3 mDEBUGARMOFFSET = Vector3.zero;
    private int mCurrentMatchCount = STARTING_MATCHES;
    public float mBodyWarmth = 1.0f;

    //Effect Variables
    private NavigationShelter.ShelterType mShelteredBy;
    private HueFocus mHueFocus;
    private bool mHueFocusActive = false;

    //Equipment
    private Candle mEquippedCandle = null;
    private Match mEquippedMatch = null;
    private GameObject mEquippedFlashlight = null;
    
    //States
    public int[] mFootstepCounters = new int[(int)TerrainTextureType.COUNT];
    private PlayerState mCurrentPlayerState = PlayerState.INACTIVE;
    private PlayerController mPlayerController;
    private CameraMotionBlur mCameraMotionBlur;
    private CameraScreenShake mCameraScreenShake;
    private LensDistortionBlur mLensDistortion;
    /// <summary>
    /// Hue focus strength from 0 to 1; UpdateDarknessOverlay drains it by one per second and
    /// switches the HueFocus component from it.
    /// </summary>
    public float mLillianHueAmount = 0.0f;
    private ScreenOverlay mScreenOverlayEffect;
    /// <summary>
    /// Seconds of damage blur left, set from the intensity passed to TakeDamage.
    /// </summary>
    private float mDamageCooldown = 0.0f;
    private float mDoubleVisionTimer = 0.0f;
    /// <summary>
    /// Seconds of shriek left; Update also adds it to the motion blur scale, so it drives blur as
    /// well as the lens and double vision ramps.
    /// </summary>
    private float mShriekTimer = 0.0f;
    private float mShriekIntensity = 0.0f;
    private float mTargetShriekIntensity = 0.0f;
    private float mSpinDestination = 0.0f;
    private float mSampleNavmeshTimer = 0.0f;
    /// <summary>
    /// Shared by two states: it counts down the random 2 to 3 second lighting delay in LIGHTCANDLE
    /// and counts up elapsed time in INGRAPPLE.
    /// </summary>
    private float mStateTimer = 0.0f;
    private float mFearMultiplier = 1.0f;
    /// <summary>
    /// Starts at 8; ResetPlayer sets it to 0, after which the clamp in UpdateFearRating lifts it to
    /// the time-based floor.
    /// </summary>
    private float mFearAmount = 8.0f;
    private bool mStayedInLight = true;
    private int mGrappleRequirement = 0;
    private bool mDamageEffectActive = false;
    private bool mDisturbEffectActive = false;
    private bool mShriekEffectActive = false;
    private bool mIsHoldingMatch = false;
    private bool mHasHadCandle = false;
    private bool mFogOverride = false;
    private bool mPrequelMode = false;
    private bool mHasUsedACandle = false;
    private bool mHasFlashlight = false;
    /// <summary>
    /// Captured by EquipFlashlight before it raises the LOD bias, and written back by
    /// DropFlashlight.
    /// </summary>
    private float mOriginalLODBias;

    public PlayerState CurrentState { get { return mCurrentPlayerState; } }
    public PlayerController Controller { get { return mPlayerController; } }
    public float FearMultiplier { get { return mFearMultiplier; } set { mFearMultiplier = value; } }
    /// <summary>
    /// With mFearAmount 20 and multiplier 1.5 this gives 30; the multiplier is applied after the
    /// clamp, so the result can exceed MAXIMUM_FEAR_RATING.
    /// </summary>
    public float FearRating { get { return mFearAmount * mFearMultiplier; } }
    public int MatchCount { get { return mCurrentMatchCount; } set { mCurrentMatchCount = value; } }
    public bool IsHoldingMatch { get { return mIsHoldingMatch; } set { mIsHoldingMatch = value; } }
    public Candle EquippedCandle { get { return mEquippedCandle; } }
    public Match EquippedMatch { get { return mEquippedMatch; } set { mEquippedMatch = value; } }
    public NavigationShelter.ShelterType ShelteredBy { get { return mShelteredBy; } set { mShelteredBy = value; } }
    public Vector3 GetLastSafePosition { get { return mLastSafePosition; } }
    public bool IsShriekActive { get { return mShriekEffectActive; } }
    public bool HasStayedInLight { get { return mStayedInLight;} }
    public bool HasUsedACandle { get { return mHasUsedACandle; } }
    public bool HasFlashlight { get { return mHasFlashlight;} }
    public bool FogOverride { get { return mFogOverride; } set{mFogOverride = value;} }

    /// <summary>
    /// Caches effect components from this object and the main camera's motion blur, which starts
    /// disabled with zero scale until damage or a shriek turns it on. Prequel levels force fog
    /// override, which pins fear at zero and stops the fear-driven fog distance.
    /// </summary>
    void Awake()
    {
        if(GameManager.Instance.IsPrequellevel)
        {
            FogOverride = true;
            mPrequelMode = true;
        }
        
        mPlayerController = GetComponent<PlayerController>();
        mScreenOverlayEffect = GetComponent<ScreenOverlay>();
        mCameraScreenShake = GetComponent<CameraScreenShake>();
        mLensDistortion = GetComponent<LensDistortionBlur>();
        mHueFocus = GetComponent<HueFocus>();

        mCameraMotionBlur = Camera.main.GetComponent<CameraMotionBlur>();
        mCameraMotionBlur.velocityScale = 0.0f;
        mCameraMotionBlur.enabled = false;
        mDoubleVisionTimer = 0;
        // mCurrentPlayerState already starts as INACTIVE and SetPlayerState ignores unchanged
        // states, so this call applies no side effects here.
        SetPlayerState(PlayerState.INACTIVE);
    }

    public void ResetPlayer()
    {
        mCurrentMatchCount = STARTING_MATCHES;
        mFearAmount = 0.0f;
        mPlayerController.mCandleTrigger.ClearCandleList();
        mPlayerController.SetRagdoll(false);
        // Entering ACTIVE gives the controller FULLCONTROL, so the INACTIVE call must come after
        // it to leave the controller disabled; if the player was already ACTIVE, the state call
        // does nothing.
        SetPlayerState(PlayerState.ACTIVE);
        mPlayerController.SetControllerState(PlayerController.EControlState.INACTIVE);
        transform.localPosition = STANDING_HEAD_POSITION;
    }

    /// <summary>
    /// Returns the candle trigger's closest candle, or null when no controller has been cached.
    /// </summary>
    public Candle FindClosestCandle()
    {
        if(mPlayerController != null)
            return mPlayerController.mCandleTrigger.ClosestCandle;

        return null;
    }

    /// <summary>
    /// Raises the LOD bias by 15 percent while the flashlight is held (2.0 becomes 2.3). The
    /// flashlight prefab is loaded from Resources and placed at the candle locator with zero local
    /// offset and rotation.
    /// </summary>
    public void EquipFlashlight()
    {
        mArmAnimator.SetTrigger("PickupFlashlight");
        mHasFlashlight = true;
        mOriginalLODBias = QualitySettings.lodBias;
        QualitySettings.lodBias = mOriginalLODBias * 1.15f;
        GameObject flashlight = (GameObject)Instantiate(Resources.Load("Prefabs/Flashlight"));
        flashlight.transform.parent = mCandleLocator;
        flashlight.transform.localPosition = Vector3.zero;
        flashlight.transform.localRotation = Quaternion.identity;
        mEquippedFlashlight = flashlight;
    }

    /// <summary>
    /// Reverses EquipFlashlight: restores the stored LOD bias and destroys the spawned flashlight
    /// object.
    /// </summary>
    public void DropFlashlight()
    {
        mHasFlashlight = false;
        QualitySettings.lodBias = mOriginalLODBias;
        SoundManager.Instance.PlayClip(SoundBank.Instance.mCandleDrop, 0.6f, false);
        Destroy(mEquippedFlashlight);
    }

    /// <summary>
    /// A null candle leaves equipment untouched but still clears the controller's mPickingUpCandle
    /// flag.
    /// </summary>
    public void TryPickUpCandle(Candle candle)
    {
        if(candle != null)
        {
            // Parents the candle to the locator and snaps its world pose to it; making it
            // kinematic keeps physics from moving it while it is carried.
            candle.transform.parent = mCandleLocator.transform;
            candle.transform.position = mCandleLocator.position;
            candle.transform.rotation = mCandleLocator.rotation;
            mEquippedCandle = candle;
            mEquippedCandle.SetCandleGlow(false);
            mEquippedCandle.SetKinematic(true);
            mEquippedCandle.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            mArmAnimator.SetBool("HasCandle", true);
            SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mCandlePickup, 0.6f);
            mHasHadCandle = true;
            // mHasHadCandle enables the darkness tutorials in UpdateFearRating, while
            // mHasUsedACandle is only exposed through HasUsedACandle.
            mHasUsedACandle = true;
            mEquippedCandle.ResetLensFlareTexture();
        }
        mPlayerController.mPickingUpCandle = false;
    }

    /// <summary>
    /// Only gives the match the TOSS state; mEquippedMatch itself is not cleared here.
    /// </summary>
    public void DropEquippedMatch()
    {
        if(mEquippedMatch != null)
        {
            mEquippedMatch.SetMatchState(Match.MatchState.TOSS);
        }
    }

    public void DropEquippedCandle()
    {
        if(mEquippedCandle != null)
        {
            mEquippedCandle.SetKinematic(false);
            mEquippedCandle.gameObject.transform.parent = null;
            mEquippedCandle.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            mEquippedCandle.transform.rotation = Quaternion.identity;
            // During a candle swap the candle keeps its current world position; otherwise it moves
            // to the controller's target placement point.
            if(!mPlayerController.IsSwappingCandles)
            {
                mEquippedCandle.transform.position = mPlayerController.TargetCandlePosition;
            }
            // Unlit candles left in the world get their glow back, undoing the glow switch-off
            // done in TryPickUpCandle.
            if(!mEquippedCandle.IsLit)
            {
                mEquippedCandle.SetCandleGlow(true);
            }
            mEquippedCandle = null;
            // Dropping during placement hands full control back to the player.
            if(mPlayerController.IsPlacingCandle)
            {
                mPlayerController.SetControllerState(PlayerController.EControlState.FULLCONTROL);
            }
            SoundManager.Instance.PlayClip(SoundBank.Instance.mCandleDrop, 0.6f, false);

            // Counts each non-removed candle inside the ONTOPOFWELL event location, including the
            // one just dropped; three or more set the WELL_WELL_WELL achievement.
            int candleCount = 0;
            for(int i = 0; i < ForestManager.Instance.mCandles.Count; i++)
            {
                Candle candle = ForestManager.Instance.mCandles[i];
                if(candle.CurrentState == Candle.CandleState.REMOVED)
                    continue;
                if(EventManager.Instance.PointInsideLocation(candle.transform.position, EventLocationType.ONTOPOFWELL))
                    candleCount++;
            }

            if(candleCount >= 3)
            {
                Achievements.SetAchievement(ACHIEVEMENTS.WELL_WELL_WELL);
                Debug.Log("ACHIEVEMENT UNLOCKED");
            }
                
        }
        
        // These run even when no candle was held, so the animator flag and placing state are reset
        // on every call.
        mArmAnimator.SetBool("HasCandle", false);
        mPlayerController.IsPlacingCandle = false;
    }

    /// <summary>
    /// Maps the XZ position into each active terrain's alphamap grid and returns the weights of the
    /// first terrain whose grid contains it, or null when none does. For a terrain at x 0 with size
    /// 1000 and alphamap width 512, world x 250 gives cell 0.25 * 512 = 128.
    /// </summary>
    public static float[] GetTextureMix(Vector3 worldPos)
    {
	    // returns an array containing the relative mix of textures
	    // on the main terrain at this world position.
    
	    // The number of values in the array will equal the number
	    // of textures added to the terrain.
    
        // loop through the terrains in Scene
        for (int i = 0; i < Terrain.activeTerrains.Length; i++)
        {
           Terrain terrain = Terrain.activeTerrains[i];
           TerrainData terrainData = terrain.terrainData;     
    
           // calculate which splat map cell the worldPos falls within (ignoring y)
           Vector3 terrainPos = terrain.transform.position;
           int tX = (int)(((worldPos.x - terrainPos.x) / terrainData.size.x) * terrainData.alphamapWidth);
           int tZ = (int)(((worldPos.z - terrainPos.z) / terrainData.size.z) * terrainData.alphamapHeight);

           // Points outside this terrain's grid move on to the next terrain.
           if (tX < 0 || tX > (terrainData.alphamapWidth - 1) || tZ < 0 || tZ > (terrainData.alphamapHeight - 1))
           {
               continue;
           }

           // get the splat data for this cell as a 1x1xN 3d array (where N = number of textures)
           float[,,] splatmapData = terrainData.GetAlphamaps(tX, tZ, 1, 1);
    
           // extract the 3D array data to a 1D array:
           float[] cellMix = new float[splatmapData.GetUpperBound(2) + 1];
            
           for(int n = 0; n < cellMix.Length; n++)
           {
	            cellMix[n] = splatmapData[0, 0, n];
           }
           return cellMix;
        }

        return null;
    }

    /// <summary>
    /// Returns 0 when no terrain covers the point. The strict greater-than keeps the lower index on
    /// ties, and a mix of all zeros also yields 0.
    /// </summary>
    public static int GetMainTexture(Vector3 worldPos)
    {
	    // returns the zero-based index of the most dominant texture
	    // on the main terrain at this world position.
	    float[] mix = GetTextureMix(worldPos);
	    if (mix == null)
	    {
		    return 0;
	    }
    
	    float maxMix = 0;
	    int maxIndex = 0;
    
	    // loop through each mix value and find the maximum
	    for(int n = 0; n < mix.Length; n++)
	    {
		    if(mix[n] > maxMix)
		    {
			    maxIndex = n;
			    maxMix = mix[n];
		    }
	    }
        
	    return maxIndex;
    }

    /// <summary>
    /// Trigger-volume counters take priority over the terrain; otherwise the dominant splat index
    /// picks the clip, each played at volume 0.25.
    /// </summary>
    public void PlayFootstepSound()
    {
        if(mFootstepCounters[(int)TerrainTextureType.METAL] > 0)
        {
            SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mMetalFootsteps,0.25f);
            return;
        }
        else if(mFootstepCounters[(int)TerrainTextureType.WOOD] > 0)
        {
            SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mWoodFoosteps,0.25f);
            return;
        }

        int textureIndex = GetMainTexture(transform.position);
        // Prequel terrain maps indices 0 to 3 to leaves, 7 and up to mud and 4 to 6 to dirt; other
        // levels use leaves for 0 and 1 and dirt for the rest. So index 3 plays leaves in the
        // prequel but dirt elsewhere.
        if (mPrequelMode)
        {
            if (textureIndex < 4)
                SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mLeafFootsteps,0.25f);
            else if (textureIndex >= 7)
                SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mMudFootsteps,0.25f);
            else
                SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mDirtFootsteps,0.25f);
        }
        else
        {
            if (textureIndex < 2)
                SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mLeafFootsteps,0.25f);
            else
                SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mDirtFootsteps,0.25f);
        }
    }

    public void SetAlternateArmMaterial()
    {
        mArmRenderer.material = mAlternateMaterial;
    }

    /// <summary>
    /// Drops the candle, triggers the match discard animation, and hides the arm and darkness
    /// overlay. It then moves the parent rig onto the forest finish point, with the camera's local
    /// rotation zeroed.
    /// </summary>
    public void SetDaytimePosition()
    {
        DropEquippedCandle();
        mArmAnimator.SetTrigger("StartDiscardMatch");
        mArmModel.SetActive(false);
        mScreenOverlayEffect.enabled = false;
        transform.localRotation = Quaternion.identity;
        transform.parent.rotation = ForestManager.Instance.mPlayerFinishPoint.transform.rotation;
        transform.parent.position = ForestManager.Instance.mPlayerFinishPoint.transform.position;
    }

    /// <summary>
    /// Shakes the camera at intensity 2 and passes death handling to GameManager.
    /// </summary>
    public void KillPlayer()
    {
        mCameraScreenShake.Shake(2.0f);
        GameManager.Instance.SetPlayerDead();
    }

    /// <summary>
    /// The intensity doubles as the damage duration in seconds: TakeDamage(1.5) keeps the damage
    /// blur for 1.5 seconds, starting at velocity scale 7.5 in Update.
    /// </summary>
    public void TakeDamage(float intensity)
    {
        mDamageEffectActive = true;
        mDamageCooldown = intensity;
        mCameraScreenShake.Shake(intensity);        
    }

    /// <summary>
    /// Side effects run only on an actual change, so repeating the current state is ignored.
    /// LIGHTCANDLE draws a random 2 to 3 second delay and INGRAPPLE zeroes the timer. DEAD disables
    /// control, enables ragdoll and starts discard animations for any held items.
    /// </summary>
    public void SetPlayerState(PlayerState playerState)
    {
        if(playerState != mCurrentPlayerState )
        {
            mCurrentPlayerState = playerState;
            switch(mCurrentPlayerState)
            {
                case PlayerState.ACTIVE:
                    mPlayerController.SetControllerState(PlayerController.EControlState.FULLCONTROL);
                    break;
                case PlayerState.INGRAPPLE:
                    mStateTimer = 0.0f;
                    break;
                case PlayerState.LIGHTCANDLE:
                    mStateTimer = UnityEngine.Random.Range(CANDLE_LIGHT_TIME_MIN,CANDLE_LIGHT_TIME_MAX);
                break;
                case PlayerState.RAGDOLL:
                    break;
                case PlayerState.DEAD:
                    mPlayerController.SetControllerState(PlayerController.EControlState.INACTIVE);
                    mPlayerController.SetRagdoll(true);
                    if(mEquippedCandle != null)
                        mArmAnimator.SetTrigger("StartDiscardCandle");
                    if(mEquippedMatch != null)
                        mArmAnimator.SetTrigger("StartDiscardMatch");
                    break;
            }
        }
    }

    //Fear Update
    private void UpdateFearRating()
    {
        float rating = ForestManager.Instance.GetIlluminanceRating(transform.position);
        

        // Fear only moves under full control; in other control states only the clamp below
        // applies.
        if(mPlayerController.ControlState == PlayerController.EControlState.FULLCONTROL)
        {
            if(rating < 0.5f) //rating is low, increase Fear Amount
            {
                // Once a candle has been carried, darkness shows the MATCH tutorial if both hands
                // are empty, otherwise CANDLE_SAFETY.
                if(mHasHadCandle && mEquippedCandle == null && !mIsHoldingMatch)
                {
                    GameManager.Instance.mTutorialText.ShowTutorial(TutorialText.TutorialType.MATCH, false);
                }
                else if(mHasHadCandle)
                {
                    GameManager.Instance.mTutorialText.ShowTutorial(TutorialText.TutorialType.CANDLE_SAFETY, false);
                }

                // At 6 per second, fear climbs from 0 to the 50 cap in about 8.3 seconds of
                // darkness.
                mFearAmount += Time.deltaTime * 6.0f;

                // The stayed-in-light flag only latches false after the level's first 15 seconds.
                if(mStayedInLight && ForestManager.Instance.LevelTimer > 15.0f)
                {
                    mStayedInLight = false;
                }
                
            }
            else                    //lit up, decrease fear amount
                mFearAmount -= Time.deltaTime * 6.0f;
        }

        //Clamp lowest value of Fear Amount
        float minFear = Mathf.Clamp(ForestManager.Instance.TimeToFearRating,0.0f,MAXIMUM_FEAR_RATING / 2.0f);
        // The floor comes from the time-based fear capped at 25: with TimeToFearRating 40 the
        // floor is 25, so fear stays between 25 and 50.
        mFearAmount = Mathf.Clamp(mFearAmount,minFear,MAXIMUM_FEAR_RATING);

        // Fog override pins fear at zero after the clamp, so it overrides the floor.
        if(mFogOverride)
        {
            mFearAmount = 0.0f;
        }
        if(mPlayerController.ControlState == PlayerController.EControlState.FULLCONTROL && !mFogOverride)
        {
            // Higher fear pulls the fog in: fear 0 gives an end distance of 22, fear 30 gives 17
            // and the cap of 50 gives about 13.7.
            RenderSettings.fogEndDistance = 22.0f - mFearAmount / 6.0f;
        }
    }

    /// <summary>
    /// Starts a 2.5 second shriek that Update ramps down; the blood overlay gets two increases of 1
    /// immediately and more each frame while the timer runs.
    /// </summary>
    public void StartShriek()
    {
        mShriekEffectActive = true;
        mShriekTimer = 2.5f;
        ScreenEffects.Instance.SetDoubleVision(true,1.0f);
        mLensDistortion.enabled = true;
        ScreenEffects.Instance.IncreaseBloodOverlay(1.0f);
        ScreenEffects.Instance.IncreaseBloodOverlay(1.0f);
    }

    /// <summary>
    /// Sets the shriek timer directly. A positive amount runs the same Update ramps as a shriek for
    /// that many seconds; zero or less ends them and disables lens distortion immediately.
    /// </summary>
    public void LensDistort(float amount)
    {
        mShriekTimer = amount;
        if(amount > 0)
        {
            mShriekEffectActive = true;
            mLensDistortion.enabled = true;
        }
        else
        {
            mShriekEffectActive = false;
            mLensDistortion.enabled = false;
        }
    }

    public void StartGrapple(Enemy enemy)
    {
        SetPlayerState(PlayerState.INGRAPPLE);
        mPlayerController.SetControllerState(PlayerController.EControlState.INACTIVE);
        
        // With an enemy camera transform, the old parent rig is deactivated and the camera is
        // reparented to the enemy. UpdateGrapple then eases it onto that transform's origin.
        if(enemy.mCameraTransform != null)
        {
            transform.parent.gameObject.SetActive(false);
            transform.parent = enemy.mCameraTransform;
        }
        
        DropEquippedCandle();
        DropEquippedMatch();        
    }

    public void StartCameraShake(float intensity)
    {
        mCameraScreenShake.Shake(intensity);
    }

    /// <summary>
    /// Each frame moves the local position 10 * deltaTime of the way toward zero (about a sixth at
    /// 60 fps) and turns up to 100 degrees per second toward identity.
    /// </summary>
    private void UpdateGrapple()
    {
        mStateTimer += Time.deltaTime;
        transform.localPosition = Vector3.Lerp(transform.localPosition,Vector3.zero,GRAPPLE_POSITION_SPEED * Time.deltaTime);
        transform.localRotation = Quaternion.RotateTowards(transform.localRotation,Quaternion.identity,GRAPPLE_ROTATION_SPEED * Time.deltaTime);
    }

    private void UpdateCandleLight()
    {
        mStateTimer -= Time.deltaTime;

        if(mPlayerController.ControlState == PlayerController.EControlState.FOCUSONOBJECT)
        {  
            // A missing equipped candle or focus target returns the controller to full control;
            // the timer check below still runs this frame.
            if(mEquippedCandle == null || mPlayerController.mFocusObject == null)
            {
                mPlayerController.SetControllerState(PlayerController.EControlState.FULLCONTROL);
            }
            if(mStateTimer <= 0.0f)
            {
                if(mPlayerController.mFocusObject!= null)
                {
                    Candle candle = mPlayerController.mFocusObject.GetComponent<Candle>();
                    if(candle != null)
                    {
                        // An unlit target is lit from the held flame; if the target is already
                        // lit, an unlit held candle is lit from it instead.
                        if(!candle.IsLit)
                        {
                            candle.SetCandleState(Candle.CandleState.FLAME_GROW);
                        }
                        else if(mEquippedCandle != null && !mEquippedCandle.IsLit)
                        {
                            mEquippedCandle.SetCandleState(Candle.CandleState.FLAME_GROW);
                        }
                    }
                }

                // Whatever was lit, the end of the delay restores full control, fires TargetLit
                // and returns the player to ACTIVE.
                mPlayerController.SetControllerState(PlayerController.EControlState.FULLCONTROL);
                mPlayerController.IsWorldLighting = false;
                mArmAnimator.SetTrigger("TargetLit");
                SetPlayerState(PlayerState.ACTIVE);
            }
        }
    }

    private void UpdateDarknessOverlay()
    {
        // Skipped during the daylight transition and daylight display, leaving the overlay as it
        // was.
        if(GameManager.Instance.mCurrentGameState == GameManager.EGameState.TRANS_TO_DAYLIGHT ||
           GameManager.Instance.mCurrentGameState == GameManager.EGameState.SHOW_DAYLIGHT )
        {
            return;
        }   

        float rating = ForestManager.Instance.GetIlluminanceRating(transform.position);
        float candleRating = 0.0f;
        
        for(int i = 0; i < ForestManager.Instance.mCandles.Count; i++)
        {
            Candle candle = ForestManager.Instance.mCandles[i];
            if(!candle.IsLit)
                continue;

            float dist = Vector3.Distance(candle.transform.position,transform.position);
            if(dist < CANDLE_LIGHT_MAX_DISTANCE)
            {
                // dirMul is the cosine between view direction and candle direction; candles beside
                // or behind the player (cosine zero or less) contribute nothing.
                float dirMul = Vector3.Dot(transform.forward, Vector3.Normalize(candle.transform.position - transform.position));
                
                if(dirMul > 0.0f)
                {
                    dirMul = Mathf.Sqrt(dirMul);    //Reduce impact of candlelight near sides of vision
                    // A candle 5 units away at 45 degrees gives sqrt(0.707) ≈ 0.84 times 15 - 5 =
                    // 10, about 8.4. Only the strongest candle counts, not the sum.
                    dirMul *= CANDLE_LIGHT_MAX_DISTANCE - Mathf.Clamp(dist,0.0f,CANDLE_LIGHT_MAX_DISTANCE);
                    if(dirMul > candleRating)
                    {
                        candleRating = dirMul;
                    }
                }
                
            }
        }
        mLillianHueAmount = Mathf.Clamp01(mLillianHueAmount - Time.deltaTime);
        mHueFocus.Amount = mLillianHueAmount;

        // The component is switched only when the amount crosses zero, rather than being set every
        // frame.
        if(mHueFocus.enabled && mHueFocus.Amount <= 0.0f)
        {
            mHueFocus.enabled = false;
        }
        else if(!mHueFocus.enabled && mHueFocus.Amount > 0.0f)
        {
            mHueFocus.enabled = true;
        }

        // In full darkness with no candles the intensity is 0.8; a straight-ahead candle 5 units
        // away (rating 10) plus illuminance 0 gives 0.8 + 10 / 45 ≈ 1.02.
        mScreenOverlayEffect.intensity = DARKNESS_OVERLAY_MINIMUM + ((candleRating + rating) / 45.0f);
    }

    private void UpdateDamageOverlays()
    {
        // Skipped while a shriek runs, because Update then sets the double vision displacement and
        // amount itself.
        if(mShriekEffectActive)
            return;

        if(ScreenEffects.Instance.DoubleVisionEnabled)
        {
            mDoubleVisionTimer += Time.deltaTime;
            // The wobble swings up to 2 units in X and 3 in Y at different rates; the amount falls
            // by 0.15 per second, so 1.0 reaches zero after about 6.7 seconds.
            ScreenEffects.Instance.DoubleVisionDisplace = new Vector2 (Mathf.Cos(mDoubleVisionTimer * DOUBLEVISION_X_TIME) * DOUBLEVISION_X_MUL, Mathf.Sin(mDoubleVisionTimer * DOUBLEVISION_Y_TIME) * DOUBLEVISION_Y_MUL);

            ScreenEffects.Instance.DoubleVisionAmount -= Time.deltaTime * DOUBLEVISION_REDUCTION; 
        }
    }

    private void UpdateArmRotation()
    {
        Vector3 localPosition = new Vector3(0.0f,0.0f,0.0f);
        Quaternion localRotation = Quaternion.identity;
        const float MAXIMUM_RAYCAST_DISTANCE = 10.0f;

        if(EquippedCandle != null || mHasFlashlight)
        {
            Vector3 origin = mArmModel.transform.position;
            Vector3 direction = mArmModel.transform.forward;
            RaycastHit hit = new RaycastHit();
    
            float shortestLength = MAXIMUM_RAYCAST_DISTANCE;
            const float SIDE_OFFSET = 3.0f;

            // Casts three 1-unit rays from the arm, offset half a right vector to the left,
            // centred and half to the right (i = 0, 1, 2), and keeps the nearest hit.
            for(int i = 0; i < SIDE_OFFSET; i++)
            {
                Vector3 sideOffset = -mArmModel.transform.right / 2.0f + (mArmModel.transform.right / 2.0f) * i;
                if(Physics.Raycast(origin + sideOffset, direction, out hit, 1.0f, mArmCollidibleLayerMask))
                {
                    float length = Vector3.Distance(origin, hit.point);
                    if(length < shortestLength)
                    {
                        shortestLength = length;
                        // The closer the hit, the more the arm pulls back and tilts: a hit 0.4
                        // units away gives local z -0.6 and a pitch of 0.6 * 60 = 36 degrees.
                        // Length is measured from the unshifted origin.
                        localPosition = new Vector3(0,0,0 - (1.0f - length));
                        localRotation = Quaternion.Euler(new Vector3((1.0f-length) * ARM_ROTATION_SCALE * 3.0f, 0.0f, 0.0f));
                    }
                }
            }            
        }

        localPosition += mDEBUGARMOFFSET;
        // Eases toward the target at 5 * deltaTime per frame; with nothing held or no hit, the
        // target is the rest pose plus the debug offset.
        mArmModel.transform.localPosition = Vector3.Lerp(mArmModel.transform.localPosition, localPosition, Time.deltaTime * 5.0f);
        mArmModel.transform.localRotation = Quaternion.Lerp(mArmModel.transform.localRotation, localRotation, Time.deltaTime * 5.0f);
    }

    void Update()
    {
        if(mDamageEffectActive)
        {
            mDamageCooldown -= Time.deltaTime;
            if(mDamageCooldown <= 0.0f)
            {
                mDamageEffectActive = false;
                if(!mShriekEffectActive)
                    mCameraMotionBlur.enabled = false;
            }
        }

        if(mShriekEffectActive)
        {
            mShriekTimer -= Time.deltaTime;
            // As the timer falls from 2.5 to 0, displacement grows from 0.125 to 0.75, distortion
            // goes from -1.75 to -0.5 and scale from about 0.83 to 1.
            ScreenEffects.Instance.DoubleVisionDisplace = new Vector2 (0.75f - mShriekTimer/4.0f, 0.75f - mShriekTimer/4.0f);
            ScreenEffects.Instance.DoubleVisionAmount += Time.deltaTime;
            mLensDistortion.Distortion = -0.5f - (mShriekTimer / 2.0f);
            mLensDistortion.Scale = 1.0f - (mShriekTimer/15.0f);
            ScreenEffects.Instance.IncreaseBloodOverlay(Time.deltaTime / 5.0f);
            if(mShriekTimer <= 0.0f)
            {
                mShriekEffectActive = false;
                if(!mDamageEffectActive)
                    mCameraMotionBlur.enabled = false;
            }
        }

        // Blur strength combines both timers: a damage cooldown of 1 with no shriek gives 5, while
        // a fresh shriek alone gives 2.5.
        if(mDamageCooldown + mShriekTimer > 0.0f)
        {
            mCameraMotionBlur.enabled = true;
            mCameraMotionBlur.velocityScale = mDamageCooldown * 5.0f + mShriekTimer;
        }
        UpdateDamageOverlays();
        
        // Grapple forces blur scale 20 every frame and skips fear, overlays, arm pose and
        // safe-position sampling.
        if(CurrentState == PlayerState.INGRAPPLE)
        {
            UpdateGrapple();
            mCameraMotionBlur.enabled = true;
            mCameraMotionBlur.velocityScale = 20.0f;
        }
        else
        {  
            UpdateFearRating();
            
            UpdateDarknessOverlay();
            UpdateArmRotation();

            if(CurrentState == PlayerState.LIGHTCANDLE)
            {
                UpdateCandleLight();
            }
           
            // Once a second, the terrain-fixed position (search range 30) becomes the last safe
            // position if it lies within 3 units of the player.
            mSampleNavmeshTimer -= Time.deltaTime;
            if(mSampleNavmeshTimer < 0.0f)
            {
                Vector3 nextSafePosition = ForestManager.Instance.FixTerrainPosition(transform.position, 30.0f);
                mSampleNavmeshTimer = 1.0f;
                if(Vector3.Distance(nextSafePosition,transform.position) < MAX_NAVMESH_SAMPLE_HEIGHT)
                {
                    mLastSafePosition = nextSafePosition;
                }
            }
        }
    }
}
