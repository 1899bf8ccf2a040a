/*
 * Turns a flashlight on and off and makes it flicker now and then. While the light is on,
 * flickering is allowed and the player has full control, Update counts down a random 40–60 s timer
 * and then starts the DoFlicker coroutine. DoFlicker plays a bark, blinks the light 3–5 times with
 * shorter on times each pass, plays an arm tap or shake on the second pass, and relights at the
 * end only if flickering is still allowed.
 */
using UnityEngine;
using System.Collections;

public class Flashlight : MonoBehaviour
{
    public GameObject mLightRay;
    public Light mLight;
    private bool mActive;
    private MeshRenderer[] mMeshRenderers;
    private float mFlickerTimer;
    bool mCanFlicker = true;
    const float FLICKER_TIMER_MIN = 40.0f;
    const float FLICKER_TIMER_MAX = 60.0f;
    private Player mPlayer;

    public void SetLight(bool onoff, bool playSound = true)
    {
        // mActive also gates the countdown in Update, so the timer pauses whenever the light is
        // off, including the off moments of a flicker.
        mActive = onoff;
        mLight.enabled = mActive;
        mLightRay.SetActive(mActive);
    }

    public void StopFlickering()
    {
        // A flicker already running keeps blinking but finishes with the light off.
        mCanFlicker = false;
    }

    // Use this for initialization
    void Start()
    {
        SetLight(false, false);
        mMeshRenderers = mLightRay.GetComponentsInChildren<MeshRenderer>();
        mFlickerTimer = Random.Range(FLICKER_TIMER_MIN, FLICKER_TIMER_MAX);
        mPlayer = GameManager.Instance.Player;
    }

    IEnumerator DoFlicker()
    {
        float randomFlickerAmount = Random.Range(0.2f, 0.3f);
        // The integer overload excludes the maximum, giving 3, 4 or 5 blinks.
        int randomAmount = Random.Range(3, 6);
        SetLight(false, true);
        if (AudioBanksManager.Exists())
        {
            AudioBanksManager abm = AudioBanksManager.Instance;
            abm.PlayAudioBark(1.0f, AudioBank.Content.Flashlight, AudioBank.Availability.HoldingFlashlight, AudioBank.Location.ANY, abm.m_FlashlightDieingTag);
        }
        for (int i = 0; i < randomAmount; i++)
        {
            yield return new WaitForSeconds(0.1f);
            SetLight(true, true);
            yield return new WaitForSeconds(randomFlickerAmount);
            SetLight(false, true);
            if (i == 1)
            {
                // Gives 0 or 1, choosing the tap or shake variant and its sound.
                int rand = Random.Range(0, 2);
                mPlayer.mArmAnimator.SetInteger("FlashlightVariant", rand);
                mPlayer.mArmAnimator.SetTrigger("FlashlightFlavor");

                //Play SFX Here !
                if (rand == 0)
                {
                    //Tap
                    SoundManager.Instance.PlayClip(SoundBank.Instance.mFlashlightTap);
                }
                else
                {
                    //Shake
                    SoundManager.Instance.PlayClip(SoundBank.Instance.mFlashlightShake);
                }
            }
            // Halving shortens each on time; e.g. 0.25, then 0.125, then 0.0625 s.
            randomFlickerAmount /= 2;
        }

        if (mCanFlicker)
        {
            SetLight(true, true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (mActive && mCanFlicker && mPlayer.Controller.ControlState == PlayerController.EControlState.FULLCONTROL)
        {
            mFlickerTimer -= Time.deltaTime;
            if (mFlickerTimer < 0.0f)
            {
                // The timer is reset before the coroutine starts, so it cannot fire again during
                // the same flicker.
                mFlickerTimer = Random.Range(FLICKER_TIMER_MIN, FLICKER_TIMER_MAX);
                StartCoroutine(DoFlicker());
            }
        }
    }
}
