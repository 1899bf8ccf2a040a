/*
 * Holds audio clips as inspector-assigned fields and gives access to them through a static
 * instance set in Awake. Other scripts read a field and pass it to SoundManager: in the code here,
 * single AudioClip fields go to PlayClip or PlayClipAtLocation, and arrays go to the
 * PlayRandomClip calls, as in the door, button and teleport code.
 */
using UnityEngine;

public class SoundBank : MonoBehaviour
{
    /// <summary>
    /// Assigned only in Awake, with no scene search, so Instance is null until this component has
    /// woken, and a second SoundBank replaces the first.
    /// </summary>
    static public SoundBank sInstance = null;
    static public SoundBank Instance
    {
        get
        {
            return sInstance;
        }
    }

    public AudioClip    mBell;
    public AudioClip    mBennyGrumble;
    public AudioClip    mHighStab;
    public AudioClip    mOwl;
    public AudioClip    mScrape;
    public AudioClip    mSpookyWhoosh2;
    /// <summary>
    /// Played once by WickBUTTonManager when the ninth button is pressed.
    /// </summary>
    public AudioClip    mLillianCreep;
    public AudioClip    mWindGust;
    public AudioClip    mBuildUp;
    public AudioClip[]  mBushRustles;
    public AudioClip    mDogAgitated;
    public AudioClip    mDogHurt;
    public AudioClip    mSubtleWhisper;
    public AudioClip[]  mObviousWhisper;
    public AudioClip    mWolfHowl;
    public AudioClip[]  mWomanSobbing;
    public AudioClip    mWomanScream;
    public AudioClip[]  mBabyCrying;
    public AudioClip    mBusHonk;
    public AudioClip[]  mScares;
    public AudioClip    mCandleLoop;
    /// <summary>
    /// One clip is picked at random when the candle is snuffed in WickBUTTonManager's teleport
    /// sequence.
    /// </summary>
    public AudioClip[]  mBlowOut;
    public AudioClip    mMatchboxOpen;
    public AudioClip    mMatchboxShake;
    public AudioClip[]  mMatchStrike;
    public AudioClip    mCandleDrop;
    public AudioClip[]  mCandlePickup;
    public AudioClip[]  mBreathingLight;
    public AudioClip[]  mBreathingMedium;
    public AudioClip[]  mBreathingHeavy;
    public AudioClip[]  mWindGusts;
    public AudioClip[]  mTreeCreaks;
    public AudioClip[]  mBranchCracks;
    public AudioClip[]  mDeathSounds;

    public AudioClip[]  mLilianSpotted;
    public AudioClip[]  mLilianShriek;
    public AudioClip[]  mLilianMediumDistance;
    public AudioClip[]  mLilianFarDistance;

    public AudioClip[]  mLilianSinging;
    public AudioClip[]  mLilianPlaying;
    public AudioClip[]  mLilianCrying;
    public AudioClip[]  mLilianTrouble;

    public AudioClip[]  mLillianTaunt;
    public AudioClip[]  mLillianKill;

    public AudioClip[]  mTimothyTaunt;
    public AudioClip[]  mTimothyDrop;
    public AudioClip[]  mTimothyKill;

    public AudioClip[]  mThomasTaunt;
    public AudioClip[]  mThomasCrackyBones;
    public AudioClip[]  mThomasKill;

    public AudioClip[]  mBennyWakeUp;
    public AudioClip[]  mBennyChaseClose;
    public AudioClip[]  mBennyChaseMedium;
    public AudioClip[]  mBennyChaseFar;
    public AudioClip[]  mBennyAttack;
    public AudioClip[]  mBennyKill;

    public AudioClip[]  mCalebNoise;
    public AudioClip[]  mCalebKill;

    public AudioClip[]  mDirtFootsteps;
    public AudioClip[]  mMetalFootsteps;
    public AudioClip[]  mMudFootsteps;
    public AudioClip[]  mWoodFoosteps;
    public AudioClip[]  mLeafFootsteps;
    public AudioClip[]  mBennyFootsteps;

    public AudioClip[]  mSwish;
    public AudioClip[]  mPunch;
    public AudioClip[]  mMetalPunch;
    public AudioClip[]  mWoodPunch;

    public AudioClip[]  mGroundSlam;

    /// <summary>
    /// ShackDoor plays a random creak when a motion starts and a random slam when a close finishes,
    /// each at the door's position.
    /// </summary>
    public AudioClip[]  mCabinDoorCreak;
    public AudioClip[]  mCabinDoorSlam;

    public AudioClip    mCabinLights;

    public AudioClip    mWaterTowerNoise;

    public AudioClip    mCalebDirtEmerge;
    public AudioClip[]  mCalebDirtDigDigDig;
    public AudioClip    mCalebDirtSubmerge;

    public AudioClip[]  mPlayerFallNoise;
    public AudioClip[]  mPlayerBurnFingerNoise;
    public AudioClip[]  mPlayerCollideBush;
    public AudioClip[]  mPlayerCollideTree;

    public AudioClip[]  mCollectiblePickup;

    public AudioClip    mRemoveBlindfold;

    public AudioClip[]  mTypingKeys;

    public AudioClip mFlashlightTap;
    public AudioClip mFlashlightShake;

    /// <summary>
    /// Played at each WickBUTTon's pressed position.
    /// </summary>
    public AudioClip mButtonClick;

    void Awake()
    {
        sInstance = this;
    }

}
