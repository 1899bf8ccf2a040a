/*
 * Lights a campfire when the player comes within 10 units of it and the dot-product check passes,
 * and aborts if that has not happened within 7.5 seconds. On trigger it plays every child particle
 * system, the smoke, and the optional sound, enables the light and restarts the timer. Over the
 * next nine seconds the light ramps up and then down, and the particles stop at five seconds. At
 * nine seconds it disables the light, finishes the event, and unlocks a lost item the first time.
 */
using UnityEngine;

/// <summary>
/// spontaneous campfire sequence
/// </summary>
public class Event_CampfireBurst : EventBase
{
	private bool mEncountered = false;
    private const float CAMPFIRE_DISTANCE = 10.0f;
    private const float CAMPFIRE_DOT = -0.8f;
    private const float TIMEOUT_TIMER = 7.5f;
    public GameObject mCampfire = null;
    public ParticleSystem mSmokeParticleSystem;
    public AudioClip mSFX;

    private Light mLight;
    private const float CAMPFIRE_DURATION = 5.0f;
    private const float EVENT_DURATION = 9.0f;
    private bool mParticlesStopped;

    public string mEvidenceUnlockedTerm;

	public override void OnInit()
	{
        // Keeps the smoke off until the player triggers the fire.
        mSmokeParticleSystem.Stop();
	}

    public override void OnEnter()
    {
        base.OnEnter();
        mLight = GetComponentInChildren<Light>();
        mEncountered = false;
        mParticlesStopped = false;
    }

    public override void OnUpdate()
    {
        mEventTimer += Time.deltaTime;

        if(!mEncountered)
        {
            if(mEventTimer > TIMEOUT_TIMER)
            {
                EventManager.Instance.AbortEvent(this);
                return;
            }

            if ( Utils.PlayerDistToObject(mCampfire) < CAMPFIRE_DISTANCE &&
                 Utils.PlayerDotProductTo(mCampfire) < CAMPFIRE_DOT )
            {
                // play
                ParticleSystem[] children = GetComponentsInChildren<ParticleSystem>(true);
                foreach (ParticleSystem child in children)
                {
                    child.Play();
                }
                mLight.enabled = true;
                mEventTimer = 0.0f;
                mEncountered = true;
                if(mSFX != null)
                {
                    SoundManager.Instance.PlayClipAtLocation(mSFX, mCampfire.transform.position);
                }

                mSmokeParticleSystem.Play();

                EncounterCounter += 1000;
            }
        }
        else
        {
            if(mEventTimer < 4.0f)
            {
                // tween up the light
                mLight.range = Mathf.Clamp( mEventTimer * 20.0f, 0.0f, 24.0f);
                mLight.intensity = Mathf.Clamp( mEventTimer * 2.0f, 0.0f, 3.0f);
            }
            else
            {
                // Counts down to the nine-second end. Range stays at 24 until t=6.6, since
                // (9-6.6)*10=24, and intensity stays at 3 until t=6. Both reach 0 at t=9.
                mLight.range = Mathf.Clamp((EVENT_DURATION - mEventTimer) * 10.0f, 0.0f, 24.0f);
                mLight.intensity = Mathf.Clamp(EVENT_DURATION - mEventTimer, 0.0f, 3.0f);
            }

            // The flag makes the stop loop run only once, on the first frame at or past five
            // seconds.
            if ( mEventTimer >= CAMPFIRE_DURATION && !mParticlesStopped )
            {
                mParticlesStopped = true;
                ParticleSystem[] children = GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem child in children)
                {
                    child.Stop();
                }
            }
            if ( mEventTimer >= EVENT_DURATION )
            {
                mLight.enabled = false;
                EventManager.Instance.FinishEvent(this);
                // The unlock message is shown only while LOSTITEM_10 is unsaved. Saving it right
                // after keeps later campfires silent.
                if (!SaveGameController.Instance.GetLostItem(LostItem.LOSTITEMTYPE.LOSTITEM_10))
                {
                    LostItemsManager.Instance.DisplayUnlockedMessage(mEvidenceUnlockedTerm);
                    SaveGameController.Instance.SaveLostItem(LostItem.LOSTITEMTYPE.LOSTITEM_10, true);
                }
            }
        }
    }
}
