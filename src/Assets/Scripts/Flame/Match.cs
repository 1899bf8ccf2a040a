/*
 * Simulates a lit match held by the player. A small state machine grows the flame, burns down a 20
 * second lifetime, then shrinks the flame and tosses the match. While the player holds both a
 * match and a candle, keeping the lit match there for over two seconds lights the candle, and the
 * discard animation starts once. Each lit frame also tilts the flame from hand movement and wind
 * and shows the stick burning down through blend shapes, flame position and texture offset.
 */
using UnityEngine;

public class Match : MonoBehaviour
{

    //--------------------------
    // Enums
    //--------------------------

    public enum MatchState
    {
        INACTIVE = 0,
        FLAME_GROW,
        ACTIVE,
        FLAME_SHRINK,
        TOSS,
        COUNT
    }

    //--------------------------
    // Private variables
    //--------------------------

    private const float CANDLEFLAME_MOVEMENT_SCALE = 100.0f;
    private const float CANDLEFLAME_MOVEMENT_MAX_ANGLE = 45.0f;
    private const float CANDLEFLAME_UPDATE_SPEED = 10.0f;
    private const float CANDLEFLAME_ROTATION_SPEED = 15.0f;
    private const float CANDLEFLAME_TIP_MOVEMENT_SCALE = 20.0f;
    private const float CANDLEFLAME_TIP_ROTATION_SPEED = 10.0f;
    private const float CANDLEFLAME_GROW_TIME = 0.25f;
    private const float CANDLEFLAME_SHRINK_TIME = 0.33f;
    private const float FLAME_SCALE_MODIFIER = 0.01f;
    private const int CATCH_UP_MULTIPLIER = 3;

    /// <summary>
    /// Full burn time in seconds; both lifetime properties scale against it.
    /// </summary>
    private const float MATCH_LIFETIME = 20.0f;

    private MatchState mMatchState = MatchState.INACTIVE;
    public GameObject mMatchFlame;
    public Material mWoodMaterial;
    public Transform mFlameBase;
    public Transform mFlameTip;
    public Transform mFlameStartLocation;
    public Transform mFlameEndLocation;
    public ParticleSystem mFlameParticle;
    public ParticleSystem mCardParticle;

    /// <summary>
    /// The slider only affects the inspector value; Start resets it to the full lifetime.
    /// </summary>
    [Range(0.0f, MATCH_LIFETIME)]
    public float mLifetime = MATCH_LIFETIME;


    //--------------------------
    // Private variables
    //--------------------------

    public float LifetimeAsPercentage { get { return (mLifetime / MATCH_LIFETIME) * 100.0f; } }
    private Player mPlayer;
    private Vector3 mMatchPreviousLocation;
    private Vector3 mMatchFlameDirection;
    private SkinnedMeshRenderer mMatchSkinnedMeshRenderer;
    private Light mLight;

    private bool mIsLit = false;
    /// <summary>
    /// Set once the discard animation has been triggered, so that trigger fires only once per
    /// match.
    /// </summary>
    private bool mIsDiscarding = false;

    /// <summary>
    /// Time spent in the current state; reset by SetMatchState on grow, active and shrink.
    /// </summary>
    private float mStateTime = 0.0f;

    /// <summary>
    /// Maps lifetime to a -1 to 1 range for the arm animator: 20 s gives 1, 10 s gives 0 and 0 s
    /// gives -1.
    /// </summary>
    public float LifetimeBlendRatio { get { return (mLifetime * 2.0f - MATCH_LIFETIME) / MATCH_LIFETIME; } }

    public bool IsDiscarded
    {
        get { return mIsDiscarding; }
        set { mIsDiscarding = value; }
    }

    //--------------------------
    // Private methods
    //--------------------------

    void Start()
    {
        // Init
        mPlayer = GameManager.Instance.Player;
        // Every match begins at full lifetime and not discarding, whatever the inspector held.
        mLifetime = MATCH_LIFETIME;

        mLight = GetComponentInChildren<Light>();
        mLight.enabled = true;

        mIsDiscarding = false;
    }

    void Awake()
    {
        mMatchSkinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();

        mLight = GetComponentInChildren<Light>();
    }

	/// <summary>
	/// Restores full lifetime and returns to INACTIVE. INACTIVE has no case in SetMatchState, so
	/// the flame itself is not turned off here.
	/// </summary>
	public void Reset()
	{
		mLifetime = MATCH_LIFETIME;
		SetMatchState (MatchState.INACTIVE);
	}

    void UpdateLifetime()
    {
        mLifetime -= Time.deltaTime;
    }

    void UpdateFlame()
    {
        // Find movement
        Vector3 matchMovement = mFlameBase.position - mMatchPreviousLocation;
        // The stored position is shifted by the wind gust, so next frame's measured x movement is
        // the real movement minus the gust.
        mMatchPreviousLocation = mFlameBase.position;

        // Factor in wind
        mMatchPreviousLocation.x += ForestManager.Instance.GetWindGustAmount();

        // Figure out which way the flame is facing
        Vector3 flameRotation = GameManager.Instance.mPlayer.transform.parent.eulerAngles;
        // Facing roughly along +z (yaw above 270 or below 90) versus along -z flips the sign of
        // both tilts. E.g. a 0.1 unit step in x in one frame gives a 10 degree z tilt, and any
        // step above 0.45 units clamps at 45.
        if (flameRotation.y > 270.0f || flameRotation.y < 90.0f)
        {
            flameRotation.x = Mathf.Clamp(-matchMovement.z * CANDLEFLAME_MOVEMENT_SCALE, -CANDLEFLAME_MOVEMENT_MAX_ANGLE, CANDLEFLAME_MOVEMENT_MAX_ANGLE);
            flameRotation.z = Mathf.Clamp(matchMovement.x * CANDLEFLAME_MOVEMENT_SCALE, -CANDLEFLAME_MOVEMENT_MAX_ANGLE, CANDLEFLAME_MOVEMENT_MAX_ANGLE);
        }
        else
        {
            flameRotation.x = Mathf.Clamp(matchMovement.z * CANDLEFLAME_MOVEMENT_SCALE, -CANDLEFLAME_MOVEMENT_MAX_ANGLE, CANDLEFLAME_MOVEMENT_MAX_ANGLE);
            flameRotation.z = Mathf.Clamp(-matchMovement.x * CANDLEFLAME_MOVEMENT_SCALE, -CANDLEFLAME_MOVEMENT_MAX_ANGLE, CANDLEFLAME_MOVEMENT_MAX_ANGLE);
        }

        // Interpolate towards intended direction
        flameRotation = Vector3.Lerp(mMatchFlameDirection, flameRotation, Time.deltaTime * CANDLEFLAME_UPDATE_SPEED);
        // The smoothed tilt is kept for the next frame before its yaw is replaced with the
        // player's current heading. The blend factor is deltaTime times 10, about 0.17 at 60
        // frames per second.
        mMatchFlameDirection = flameRotation;
        flameRotation.y = GameManager.Instance.mPlayer.transform.parent.eulerAngles.y;

        // Apply flame rotation
        Quaternion targetRotation = Quaternion.Euler(flameRotation);
        // RotateTowards caps the turn at 15 degrees per call, a per-frame limit that is not scaled
        // by time.
        mFlameBase.rotation = Quaternion.RotateTowards(mFlameBase.rotation, targetRotation, CANDLEFLAME_ROTATION_SPEED);
        // Height shrinks with remaining life and light intensity: full life at intensity 1 gives
        // 0.9, and an empty match gives 1.
        mFlameBase.localScale = new Vector3(1.0f, 1.0f - ((LifetimeAsPercentage / 100.0f) * 0.1f * mLight.intensity), 1.0f);

        // Finally, rotate flame tip separately for that natural candle flame movement
        targetRotation = Quaternion.Euler(new Vector3(Mathf.Sin(Time.time * 6.0f) * CANDLEFLAME_TIP_MOVEMENT_SCALE, 0.0f, Mathf.Sin(Time.time * 7.0f) * CANDLEFLAME_TIP_MOVEMENT_SCALE));
        // Two sine waves at different rates give the tip an irregular sway of up to 20 degrees on
        // each axis, capped at 10 degrees of turn per frame.
        mFlameTip.localRotation = Quaternion.RotateTowards(mFlameTip.localRotation, targetRotation, CANDLEFLAME_TIP_ROTATION_SPEED);
    }

    /// <summary>
    /// E.g. 10 seconds left is 50 percent: blend shapes 0 and 1 get weight 50, shape 2 gets 25, the
    /// flame sits halfway between its start and end markers, and the wood texture offset is 0.5.
    /// </summary>
    void UpdateMatchLifetimeSize()
    {
        // Update size
        float shrink = (100.0f - LifetimeAsPercentage);

        for (int i = 0; i < 2; ++i)
        {
            mMatchSkinnedMeshRenderer.SetBlendShapeWeight(i, shrink);
        }
        mMatchSkinnedMeshRenderer.SetBlendShapeWeight(2, shrink / 2.0f);

        shrink = (100.0f - LifetimeAsPercentage);
        mMatchFlame.transform.position = Vector3.Lerp(mFlameStartLocation.position, mFlameEndLocation.position, shrink / 100.0f);
        mWoodMaterial.mainTextureOffset = new Vector2(LifetimeAsPercentage / 100.0f, 0.0f);
    }

    void SetMatchFlame(bool onoff)
    {
        // Turning on requires lifetime left, while turning off always applies, so a spent match
        // cannot relight.
        if (mLifetime > 0.0f || !onoff)
        {
            mIsLit = onoff;
            mLight.enabled = onoff;
            mFlameParticle.enableEmission = onoff;
            mCardParticle.enableEmission = onoff;
            mMatchFlame.SetActive(onoff);
            mMatchSkinnedMeshRenderer.gameObject.SetActive(onoff);
        }
    }

    public void SetMatchState(MatchState state)
    {
        // Requesting the current state again does nothing, so per-state setup such as resetting
        // mStateTime runs only on a change.
        if (mMatchState != state)
        {
            mMatchState = state;
            switch (state)
            {
                case MatchState.FLAME_GROW:
                    SetMatchFlame(true);
                    mStateTime = 0.0f;
                    break;
                case MatchState.ACTIVE:
                    mStateTime = 0.0f;
                    break;
                case MatchState.FLAME_SHRINK:
                    mStateTime = 0.0f;
                    break;
                case MatchState.TOSS:
                    // Destroy self and hint to Player that the Match is disposed
                    Destroy(gameObject, CANDLEFLAME_GROW_TIME);
                    mPlayer.EquippedMatch = null;
                    mPlayer.IsHoldingMatch = false;
                    break;
            }
        }
    }
    //--------------------------
    // Update
    //--------------------------

    void Update()
    {
        // Nothing advances while unlit, including the step from shrink to TOSS.
        if (mIsLit)
        {
            switch (mMatchState)
            {
                case MatchState.ACTIVE:

                    // Clamp lifetime above zero
                    if (mLifetime > 0.0f)
                    {
                        // Floors lifetime at zero so the burnout test below sees exactly 0.
                        mLifetime = Mathf.Max(0, mLifetime - Time.deltaTime);
                    }

                    // Check if match is still lit and will light a candle
                    if (mPlayer.EquippedCandle != null && mPlayer.EquippedMatch != null)
                    {
                        // While the player holds both a candle and a match, the burnout and size
                        // updates are not checked. After two seconds the candle is asked to grow
                        // its flame on every frame.
                        mStateTime += Time.deltaTime;

                        if (mStateTime > 2.0f)
                        {
                            // Light current candle
                            mPlayer.EquippedCandle.SetCandleState(Candle.CandleState.FLAME_GROW);
                        }

                        // mIsDiscarding makes the discard trigger fire once, even though this
                        // block runs every frame.
                        if (mPlayer.EquippedCandle.IsLit && !mIsDiscarding)
                        {
                            mIsDiscarding = true;
                            mPlayer.mArmAnimator.SetTrigger("StartDiscardMatch");
                        }

                        mPlayer.mArmAnimator.SetFloat("MatchLife", mPlayer.EquippedMatch.LifetimeBlendRatio);
                        mPlayer.mArmAnimator.SetFloat("CandleLife", mPlayer.EquippedCandle.LifetimeBlendRatio);
                    }
                    else if (mLifetime <= 0.0f)
                    {
                        // On burnout the burn sound, the discard animation and the shrink phase
                        // start together.
                        SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mPlayerBurnFingerNoise, 0.5f);

                        GameManager.Instance.Player.mArmAnimator.SetTrigger("StartDiscardMatch");
                        SetMatchState(MatchState.FLAME_SHRINK);
                    }
                    else
                    {
                        UpdateMatchLifetimeSize();
                    }
                    break;
                case MatchState.FLAME_GROW:
                    
                    mStateTime += Time.deltaTime;
                    if (mStateTime >= CANDLEFLAME_GROW_TIME)
                    {
                        SetMatchState(MatchState.ACTIVE);
                    }
                    break;
                case MatchState.FLAME_SHRINK:
                    // Shrink flame and dim light
                    mStateTime += Time.deltaTime;
                    // The light fades linearly, reaching about 0.5 at the 0.33 s end of the
                    // shrink.
                    mLight.intensity = 1.0f - (mStateTime * 1.5f);
                    if (mStateTime >= CANDLEFLAME_SHRINK_TIME)
                    {
                        // Switching the flame off clears mIsLit, so Update stops doing anything
                        // once the TOSS destruction is scheduled.
                        SetMatchFlame(false);
                        SetMatchState(MatchState.TOSS);
                    }
                    break;
                default:
                    break;
            }
            // Runs for every lit state, including the frame in which the flame is turned off.
            UpdateFlame();
        }
    }
}
