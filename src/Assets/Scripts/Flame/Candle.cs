/*
 * Drives a candle's flame, light, sound, burn-down and glint. SetCandleState moves it through
 * INACTIVE, FLAME_GROW, ACTIVE, FLAME_SHRINK and REMOVED, and Update finishes the grow and shrink
 * animations from the shared mStateTime timer. While lit, Update each frame flickers the light,
 * calls UpdateCandleFlame to bend the flame with movement and wind, drains mLifetimeRemaining, and
 * calls UpdateCandleHeight to lower the mesh and flame to match. A gust or an empty lifetime
 * starts the shrink, which ends in INACTIVE or REMOVED; an unlit inactive candle glints from
 * UpdateGlint instead.
 */
using UnityEngine;

/// <summary>
/// Behaviour for candle - handles fading and lifetime.
/// </summary>

public class Candle : MonoBehaviour 
{
    /// <summary>
    /// Compared against LifeTime rather than a percentage; because MAX_LIFETIME is 100 the two
    /// scales match.
    /// </summary>
    const float CANDLE_WARNING_LOW_PERCENTAGE = 10f;
    const float CANDLEFLAME_MOVEMENT_SCALE = 500f;
    const float CANDLEFLAME_MOVEMENT_MAX_ANGLE = 45f;
    const float CANDLEFLAME_UPDATE_SPEED = 5f;
    const float CANDLEFLAME_ROTATION_SPEED = 15f;
    const float CANDLEFLAME_TIP_MOVEMENT_SCALE = 20f;
    const float CANDLEFLAME_TIP_ROTATION_SPEED = 10f;
    const float CANDLEFLAME_RANGE_MODIFIER = 45f;
    const float CANDLEFLAME_ALPHA_INTENSITY = 1.5f;
    const float CANDLEFLAME_GROW_TIME = 1f;
    const float CANDLEFLAME_SHRINK_TIME = 1f;
    const float CANDLEFLAME_WIND_FORCE = 0.25f;
    const float CANDLEFLAME_BLOW_OUT_THRESHOLD = 0.95f;
    const float FLAME_SCALE_MODIFIER = 0.1f;
    const int CATCH_UP_MULTIPLIER = 2;
    /// <summary>
    /// A value of 100 makes lifetime units and percentages the same, which several formulas below
    /// rely on.
    /// </summary>
    const float MAX_LIFETIME = 100f;
    const float CANDLE_DEGENERATION_BASE_RATE = 1f;
    const float CANDLE_DEGENERATION_LEVEL_RATE = 0.05f;
    const float GLINT_MIN_DISTANCE = 10f;
    const float GLINT_OCCURRENCE_TIME = 7.5f; //The glint will happen at intervals of this many seconds
    const float GLINT_RANDOM_OFFSET = 2f; //Max random amount of time to delay candle glint

    public enum CandleState
    {
        INACTIVE = 0,
        FLAME_GROW,
        ACTIVE,
        FLAME_SHRINK,
        REMOVED,
        // Count for upper limit, not to be used as a value
        COUNT

    };

    /// <summary>
    /// Starts as INACTIVE, value 0, so SetCandleState(INACTIVE) on a fresh candle changes nothing
    /// and does not switch on the glow.
    /// </summary>
    CandleState mCandleState;
    bool mIsDiscarded;
    bool mIsLastLevel;
    private PlayerController mPlayerController = null;
    /// <summary>
    /// Awake clears this through SetCandleFlame(false), so a new candle starts unlit.
    /// </summary>
    private bool mIsLit = true;

    /// <summary>
    /// Used to directly reference the parts of the candle
    /// </summary>
    public GameObject mCandleBase;
    public GameObject mCandleWick;
    public GameObject mCandleFlameGroup;
    public GameObject mCandleFlame;
    public Material mLuminanceMaterial;
    public Material mGlowMaterial;

    public Transform mFlameStartLocator;
    public Transform mFlameEndLocator;
    public Transform mFlameBaseTransform;
    public Transform mFlameTipTransform;
    public Transform mFlameTargetTransform;
    public ParticleSystem mFlameParticle;
    public ParticleSystem mCardParticle;
    public LensFlare mLensFlare;
    public Flare mFlare;

    Vector3 mCandlePreviousLocation;
    Vector3 mCandleFlameDirection;

    float mCurrentFlameIntensity = 2f; //This current intensity is used to blend from previous light intensity 
    float mStateTime = 0; //this is the state's timer, reset whenever the flame starts growing or shrinking

    float mGlintTime; //this will be set to 1 when candle should be glinting
    float mRandomGlintTime; //this is a static random offset interval that will be added to the elapsed time to determine the glint time

    /// <summary>
    /// Counts down by the degeneration rate each second while lit; it can go below zero.
    /// </summary>
    float mLifetimeRemaining = MAX_LIFETIME;
    AudioSource mCandleAudioLoop;
    SkinnedMeshRenderer mBaseSkinnedMeshRenderer;
    SkinnedMeshRenderer mWickSkinnedMeshRenderer;

    SkinnedMeshRenderer mFlameSkinnedMeshRenderer;
    Material[] mFlameMaterials;
    Light mLight;
    MeshRenderer mFlameRenderer;
    Rigidbody mRigidbody;

    Vector3 mInitialLocalPosition;
    Vector3 mPreviousWorldPosition;

    [Range(0.1f, 1.5f)]
    [Tooltip("Low end of the base random flicker range")]
    public float mIntensityFlickerLow = 1.25f;

    [Range(1.3f, 2f)]
    [Tooltip("High end of the base random flicker range")]
    public float mIntensityFlickerHigh = 1.3f;

    /// <summary>
    /// Multiplies the distance-based movement modifier, widening the flicker range downward while
    /// the candle moves.
    /// </summary>
    [Range(1f, 100f)]
    [Tooltip("Multiplier of the delta movement that will affect the low range")]
    public int mIntensityMovementLow = 10;
    
    [Range(1f, 100f)]
    [Tooltip("Multiplier of the delta movement that will affect the high range")]
    public int mIntensityMovementHigh = 10;

    #region Properties

    public float LifePercentageUsed
    {
        get
        {
            // With MAX_LIFETIME 100 this works out to 100 minus the remaining lifetime; e.g. 40
            // remaining gives 100 - 40/100*100 = 60.
            return MAX_LIFETIME - mLifetimeRemaining / MAX_LIFETIME * 100;
        }
    }

    public float LifeTime
    {
        get
        {
            return mLifetimeRemaining;
        }

        set
        {
            mLifetimeRemaining = value;
        }
    }

    public float LifetimeBlendRatio
    {
        get
        {
            // Maps remaining lifetime onto -1..1: 100 gives 1, 50 gives 0 and 0 gives -1.
            return ((mLifetimeRemaining * 2 - MAX_LIFETIME) / MAX_LIFETIME);
        }
    }
    
    public Light Light
    {
        get
        {
            return mLight;
        }
    }

    public CandleState CurrentState
    {
        get
        {
            return mCandleState;
        }
    }

    public bool IsHeld
    {
        get
        {
            bool held = false;
            // Walks up the parent chain on every call, and Update can call it each frame during a
            // gust.
            if (gameObject.GetComponentInParent<Player>())
            {
                held = true;
            }
            return held;
        }
    }

    public bool IsLit
    {
        get
        {
            return mIsLit;
        }

        set
        {
            mIsLit = value;
        }
    }

    public bool IsDiscarded
    {
        get
        {
            return mIsDiscarded;
        }

        set
        {
            mIsDiscarded = value;
        }
    }

    #endregion

    /// <summary>
    /// Awake.
    /// </summary>
    void Awake () 
    {
        mCandleAudioLoop = GetComponent<AudioSource>();
        mLight = GetComponentInChildren<Light>();
        mRigidbody = GetComponent<Rigidbody>();
        // The light's starting local offset is the centre of the per-frame jitter in Update.
        mInitialLocalPosition = mLight.transform.localPosition;
        mPreviousWorldPosition = transform.position;
        mBaseSkinnedMeshRenderer = mCandleBase.GetComponentInChildren<SkinnedMeshRenderer>();
        mWickSkinnedMeshRenderer = mCandleWick.GetComponentInChildren<SkinnedMeshRenderer>();
        mFlameSkinnedMeshRenderer = mCandleFlame.GetComponent<SkinnedMeshRenderer>();
        // Renderer.materials gives instanced copies, so the alpha changes in Update affect only
        // this candle.
        mFlameMaterials = mFlameSkinnedMeshRenderer.materials;
        mLensFlare.brightness = 0;
        mRandomGlintTime = Random.Range(0f, GLINT_RANDOM_OFFSET);

        // mLight and the particle systems must be fetched before this call, which turns all of
        // them off.
        SetCandleFlame(false);

        mCandlePreviousLocation = mFlameBaseTransform.position;

        // Will update candle height on level init based on life time of candle.
        UpdateCandleHeight();
	}

    void Start()
    {
        // Runs after every Awake, so the SoundManager and GameManager singletons are ready; Update
        // needs mPlayerController, which is set here.
        mCandleAudioLoop.volume = 0.1f * SoundManager.Instance.SoundVolumeScale;
        mPlayerController = GameManager.Instance.Player.Controller;
        mIsLastLevel = GameManager.Instance.IsLastLevel;
    }

    /// <summary>
    /// Controls state of candle flame.
    /// </summary>
    /// <param name="onoff">If set to <c>true</c> onoff.</param>
    void SetCandleFlame(bool onoff)
    {
        // Ensure that we can only turn off the candle due to firefly
        // being captured without having any life left
        if (mLifetimeRemaining > 0 || !onoff)
        {
            // Reached when turning off, or when turning on with lifetime left; a request to light
            // a spent candle changes nothing.
            mIsLit = onoff;
            mLight.enabled = onoff;

            mFlameParticle.enableEmission = onoff;
            mCardParticle.enableEmission = onoff;

            mCandleFlame.SetActive(onoff);

            if (onoff)
            {
                // Resetting the stored position keeps the first lit frame from reading a large
                // move and jumping the flicker.
                mPreviousWorldPosition = transform.position;
                mCurrentFlameIntensity = 1f;

                // Lighting puts the base back on the luminance material, undoing the glow used
                // while inactive.
                SetCandleGlow(false);

                //turn the sound on and haz the sound wary where the candle is.
                SoundManager.Instance.PlaySFXAudioSource(mCandleAudioLoop);
            }
            else
            {
                mCandleAudioLoop.Stop();
            }
        }
    }

    /// <summary>
    /// Toggles the candle's glow based on boolean parameter.
    /// </summary>
    /// <param name="onoff">If set to <c>true</c> onoff.</param>
    public void SetCandleGlow(bool onoff)
    {
        if (onoff)
        {
            mBaseSkinnedMeshRenderer.material = mGlowMaterial;
        }
        else
        {
            mBaseSkinnedMeshRenderer.material = mLuminanceMaterial;
        }	
	}

    public void ResetLensFlareTexture()
    {
        // Puts the stored flare asset back on the lens flare component.
        mLensFlare.flare = mFlare;
    }


    /// <summary>
    /// Sets kinematic on candle's rigidbody.
    /// </summary>
    /// <param name="onoff">If set to <c>true</c> onoff.</param>
    public void SetKinematic(bool onoff)
    {
        mRigidbody.isKinematic = onoff;
    }

    /// <summary>
    /// Controls flame targeting and movement (as well as simulation of wind)
    /// </summary>
    void UpdateCandleFlame()
    {
        Vector3 playerEulerAngles = GameManager.Instance.mPlayer.transform.parent.eulerAngles;
        // The flame leans from the base's displacement since the previous frame, so moving the
        // candle tilts it.
        Vector3 vecFlameDirection = mFlameBaseTransform.position - mCandlePreviousLocation;

        if (GameManager.Instance.Player.IsShriekActive)
        {
            // During a shriek the flame is pulled on the horizontal plane toward the LILLIAN enemy
            // with force 0.25.
            Vector3 vecWindDirection = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.LILLIAN).transform.position - transform.position;
            vecWindDirection.y = 0;
            vecWindDirection.Normalize();
            vecWindDirection *= CANDLEFLAME_WIND_FORCE;
            vecFlameDirection += vecWindDirection;
        }

        Enemy[] enemies = EnemyManager.Instance.GetEnemies();
        Vector3 totalWindVector = Vector3.zero;
        for (int i = 0; i < enemies.Length; i++)
        {
            // Each enemy in DISAPPEAR pushes the flame horizontally away from itself; several such
            // enemies add together.
            if (enemies[i].CurrentState == CharacterStates.DISAPPEAR)
            {
                Vector3 aEnemyWindVector = transform.position - enemies[i].transform.position;
                aEnemyWindVector.y = 0;
                aEnemyWindVector.Normalize();
                aEnemyWindVector *= CANDLEFLAME_WIND_FORCE;
                totalWindVector += aEnemyWindVector;
            }
        }

        vecFlameDirection += totalWindVector;

        // Turning by the player's negative yaw puts the direction in the player's frame, so the
        // gust below always leans along local z.
        vecFlameDirection = Quaternion.AngleAxis(-playerEulerAngles.y, Vector3.up) * vecFlameDirection;

        vecFlameDirection.z -= ForestManager.Instance.GetWindGustAmount() * CANDLEFLAME_WIND_FORCE;

        // Must be updated every lit frame, or the next displacement would add up over several
        // frames.
        mCandlePreviousLocation = mFlameBaseTransform.position;

        // X is mirrored, and y is lifted by 0.1 so the target stays above the base when there is
        // no movement.
        mFlameTargetTransform.localPosition = new Vector3(-vecFlameDirection.x, (vecFlameDirection.y + FLAME_SCALE_MODIFIER), vecFlameDirection.z);
        mFlameTargetTransform.rotation = GameManager.Instance.mPlayer.transform.parent.rotation;


        Vector3 vecDirection = mFlameTargetTransform.position - mFlameBaseTransform.position;
        vecDirection.Normalize();

        Quaternion rotation = Quaternion.LookRotation(mFlameTargetTransform.forward, vecDirection);

        // Eases toward the target rotation at a rate of about 5 per second instead of snapping.
        mFlameBaseTransform.rotation = Quaternion.Lerp(mFlameBaseTransform.rotation, rotation, Time.deltaTime * CANDLEFLAME_UPDATE_SPEED);

        // E.g. 60% used and a direction of length 0.2 give 1 - 0.15 - 0.1 = 0.75, so the flame
        // shrinks with wear and with strong motion.
        float flameBaseScale = 1f - LifePercentageUsed / MAX_LIFETIME * 0.25f - Vector3.Distance(vecFlameDirection, Vector3.zero) * 0.5f;
        mFlameBaseTransform.parent.localScale = new Vector3(flameBaseScale, flameBaseScale, flameBaseScale);

        Quaternion tipRotation = Quaternion.Euler( new Vector3(Mathf.Sin(Time.time * 6) * CANDLEFLAME_TIP_MOVEMENT_SCALE, 0, Mathf.Sin(Time.time * 7) * CANDLEFLAME_TIP_MOVEMENT_SCALE) );

        // The tip wobbles up to 20 degrees on sine waves at 6 and 7 rad/s and may turn at most 10
        // degrees per call, a step that does not scale with frame time.
        mFlameTipTransform.localRotation = Quaternion.RotateTowards(mFlameTipTransform.localRotation, tipRotation, CANDLEFLAME_TIP_ROTATION_SPEED);
    }

    /// <summary>
    /// Update the height of candle mesh based on lifetime remaining.
    /// </summary>
    public void UpdateCandleHeight()
    {
        // Update mesh based on lifetime remaining.
        mBaseSkinnedMeshRenderer.SetBlendShapeWeight(0, LifePercentageUsed);
        // Blend shape weights run 0..100, matching LifePercentageUsed directly.
        mWickSkinnedMeshRenderer.SetBlendShapeWeight(0, LifePercentageUsed);

        // Update flame's position based on remaining candle height.
        mCandleFlameGroup.transform.localPosition = Vector3.Lerp(mFlameStartLocator.localPosition, mFlameEndLocator.localPosition, LifePercentageUsed / MAX_LIFETIME);

        // increase light and scale if death is near
        if (LifeTime < CANDLE_WARNING_LOW_PERCENTAGE)
        {
            // In Update this runs right after the range is set from flame intensity, so the
            // halving never compounds; e.g. range 58.5 becomes 29.25 plus a wobble of up to ±10.
            mLight.range = mLight.range / 2 + (Mathf.Sin(Time.time * 10) + Mathf.Sin(Time.time * 8)) * 5;
            mLight.intensity = Mathf.Lerp(mLight.intensity, mLight.intensity - 0.25f, Time.deltaTime);
        
            // Ties flame size to the low-life light range; e.g. range 20 gives 0.15 + 0.4 = 0.55,
            // overriding any grow or shrink scale set earlier in the frame.
            float flameScale = 0.15f + mLight.range / 50;

            mCandleFlameGroup.transform.localScale = new Vector3(flameScale, flameScale, flameScale);
        }
    }

    /// <summary>
    /// This will update the fading of the candle's glint and timing for its occurrence
    /// </summary>
    private void UpdateGlint()
    {
        //first update the glint timer
        if (mGlintTime > 0)
        {
            // A glint falls from 1 to 0 in half a second.
            mGlintTime -= Time.deltaTime * 2f;
            mGlintTime = Mathf.Clamp01(mGlintTime);

            mLensFlare.brightness = mGlintTime;
        }

        float currentTime = ForestManager.Instance.LevelTimer + mRandomGlintTime;

        // The remainder drops only when the time crosses a multiple of 7.5; e.g. at 7.45 with
        // delta 0.1, 7.45 > 0.05, so a glint fires once.
        if (currentTime % GLINT_OCCURRENCE_TIME > (currentTime + Time.deltaTime) % GLINT_OCCURRENCE_TIME)
        {
            // Glints only when the player is more than 10 units away.
            if (Vector3.Distance(GameManager.Instance.Player.transform.position, transform.position) > GLINT_MIN_DISTANCE)
            {
                mGlintTime = 1;
                // The audio notice is sent only for instances with this exact name.
                if (this.name == "Candle_Prequel(Clone)")
                {
                    AudioBanksManager.Instance.CandleGlinted(transform.position);
                }
            }
        }
    }
        
    /// <summary>
    /// Sets candle state.
    /// </summary>
    /// <param name="state">State.</param>
	public void SetCandleState(CandleState state)
    {
		// Setting the same state again does nothing, so the grow and shrink timers are not
		// restarted.
		if (mCandleState != state)
        {
			mCandleState = state;

            switch (state) 
            {
                case CandleState.FLAME_GROW:
                    // If no lifetime is left the flame stays unlit while the state still reads
                    // FLAME_GROW, and Update then runs neither its lit branch nor the glint.
                    SetCandleFlame(true);

                    //when flame grows, it resets the state time, it will need it for growing/shrinking animation
                    mStateTime = 0;
                    break;

                case CandleState.ACTIVE:
                    break;

                case CandleState.FLAME_SHRINK:
                    //when flame shrinks, it resets the state time, it will need it for growing/shrinking animation
                    mStateTime = 0;
                    break;

                case CandleState.REMOVED:
                    SetCandleFlame(false);
                    // Removal also clears any glint, because UpdateGlint no longer runs outside
                    // INACTIVE.
                    mLensFlare.brightness = 0;

                    //hide it so nothing weird happens when adding candles into scene
                    mBaseSkinnedMeshRenderer.enabled = false;
                    mWickSkinnedMeshRenderer.enabled = false;
                    break;
                case CandleState.INACTIVE: default:
                    SetCandleFlame(false);

                    // A held inactive candle keeps its luminance material; only one left in the
                    // world glows.
                    if (!IsHeld)
                    {
                        SetCandleGlow(true);
                    }
                    
                    break;
            }
		}
	}
	
	void Update () 
    {
        if (mIsLit)
        {
            // Distance moved since the last lit frame, scaled by 0.1, sets how far the light
            // jitters on x and z.
            float flameMovementModifier = Vector3.Distance(mPreviousWorldPosition, transform.position) * FLAME_SCALE_MODIFIER;
            mLight.gameObject.transform.localPosition = new Vector3(mInitialLocalPosition.x + Random.Range(-flameMovementModifier, flameMovementModifier),
                                                                    mInitialLocalPosition.y,
                                                                    mInitialLocalPosition.z + Random.Range(-flameMovementModifier, flameMovementModifier));

            UpdateCandleFlame();
            mPreviousWorldPosition = transform.position;

            float windGustAmount = ForestManager.Instance.GetWindGustAmount();
            if (windGustAmount > 0)
            {
                // The gust widens the flicker range below but is not part of the jitter above,
                // which has already been applied.
                flameMovementModifier += ForestManager.Instance.GetWindGustAmount() * Time.deltaTime;

                // Only an ACTIVE candle that is not held, not in the shack or bus and not on the
                // last level is blown out by a gust of 0.95 or more.
                if (IsHeld == false && CurrentState == CandleState.ACTIVE &&
                    windGustAmount >= CANDLEFLAME_BLOW_OUT_THRESHOLD && 
                    !EventManager.Instance.PointInsideLocation(transform.position, EventLocationType.INSIDESHACK) && 
                    !EventManager.Instance.PointInsideLocation(transform.position, EventLocationType.INSIDEBUS) &&
                    !mIsLastLevel)
                {
                    SetCandleState(CandleState.FLAME_SHRINK);
                }
            }
            
            // For a still candle with default settings this picks 1.25..1.3; motion widens the
            // range both ways, with 0.05 as the floor.
            float lightIntensity = Mathf.Max(0.05f, Random.Range(mIntensityFlickerLow - flameMovementModifier * mIntensityMovementLow, mIntensityFlickerHigh + flameMovementModifier * mIntensityMovementHigh));
            mCurrentFlameIntensity = Mathf.Lerp(mCurrentFlameIntensity, lightIntensity, Time.deltaTime * 2);

            Color flameColor0 = mFlameMaterials[0].color;
            // Assumes the flame mesh has at least two materials; an intensity of 1.5 gives full
            // alpha.
            flameColor0.a = mCurrentFlameIntensity / CANDLEFLAME_ALPHA_INTENSITY;
            Color flameColor1 = mFlameMaterials[1].color;
            flameColor1.a = mCurrentFlameIntensity / CANDLEFLAME_ALPHA_INTENSITY;

            mFlameMaterials[0].color = flameColor0;
            mFlameMaterials[1].color = flameColor1;

            mLight.intensity = Mathf.Lerp(mLight.intensity, 0.25f + lightIntensity, Time.deltaTime);
            mLight.range = mCurrentFlameIntensity * CANDLEFLAME_RANGE_MODIFIER;


            if (mCandleState == CandleState.FLAME_GROW)
            {
                mCandleFlameGroup.transform.localScale = new Vector3(mStateTime, mStateTime, mStateTime);
                // mStateTime is used as scale and light intensity, growing from 0 to just over 1
                // in CANDLEFLAME_GROW_TIME seconds.
                mLight.intensity = mStateTime;

                mStateTime += Time.deltaTime / CANDLEFLAME_GROW_TIME;
                if (mStateTime > CANDLEFLAME_GROW_TIME)
                {
                    // Assigned directly instead of through SetCandleState, so the ACTIVE case
                    // there is not run.
                    mCandleState = CandleState.ACTIVE;
                }
            }
            else if (mCandleState == CandleState.FLAME_SHRINK)
            {
                // At eight times frame time the shrink takes about 0.125 s.
                mStateTime += Time.deltaTime * 8;
                mCandleFlameGroup.transform.localScale = new Vector3(1f - mStateTime, 1f - mStateTime, 1f - mStateTime);

                if (mStateTime >= CANDLEFLAME_SHRINK_TIME)
                {
                    // if candle life is out, make state removed.
                    if (LifePercentageUsed >= 99)
                    {
                        SetCandleState(CandleState.REMOVED);
                    }
                    else
                    {
                        SetCandleState(CandleState.INACTIVE);
                    }
                }
            }

            if (!mIsLastLevel && mPlayerController.ControlState == PlayerController.EControlState.FULLCONTROL)
            {
                float candleDegenerationMultiplier = CANDLE_DEGENERATION_LEVEL_RATE * GameManager.Instance.Level;
                // Drains 1 + 0.05 × level per second, e.g. 1.2 at level 4, so a full candle lasts
                // about 83 s of full control.
                mLifetimeRemaining -= (Time.deltaTime * (CANDLE_DEGENERATION_BASE_RATE + candleDegenerationMultiplier));
            }

            if (mLifetimeRemaining <= 0f && mCandleState == CandleState.ACTIVE)
            {
                SetCandleState(CandleState.FLAME_SHRINK);
            }

            UpdateCandleHeight();
        }
        else if (mCandleState == CandleState.INACTIVE)
        {
            // A lit candle never glints; the glint is only for unlit inactive ones.
            UpdateGlint();
        }

	}
}
