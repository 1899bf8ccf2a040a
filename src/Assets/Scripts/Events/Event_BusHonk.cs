/*
 * Honks a bus at the player. Once the player comes within 12 units of a target point while facing
 * away from the headlights, the lights flash on and off for eight seconds with a honk each time
 * they turn on. If the player does not approach within six seconds, the event aborts.
 */
using UnityEngine;

public class Event_BusHonk : EventBase
{
	private const float EVENT_DURATION = 8f;
	private const float TARGET_PROXIMITY_RANGE = 12f;
	private const float TIMEOUT_TIMER = 6f;
	private const float LIGHTS_DELAY = 0.5f;
	private const float LIGHTS_OFF_DELAY = 0.5f;

    public Transform mTargetPosition;
    public Light mLeftLight;
    public Light mRightLight;
	public GameObject mLightCone;

    private bool mLightsOn;

    private bool mEncountered;

    private float mTimer;

    /// <summary>
    /// Lights start off before any encounter with this event.
    /// </summary>
    public override void OnInit()
    {
        mLightCone.SetActive(false);
        mLeftLight.enabled = false;
        mRightLight.enabled = false;
    }

	private void SetLights( bool onoff )
	{
        mLightsOn = onoff;
        mLeftLight.enabled = onoff;
		mRightLight.enabled = onoff;
		mLightCone.SetActive(onoff);
        if ( onoff ) SoundManager.Instance.PlayClipAtLocation( SoundBank.Instance.mBusHonk, mLeftLight.transform.position, 0.7f, 100f );
        // Resetting here makes each on or off phase last a little over 0.5 seconds, giving roughly
        // eight honks over the eight-second run.
        mTimer = 0f;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		mTimer = 0f;
        mEncountered = false;
	}

	public override void OnUpdate()
	{
		mEventTimer += Time.deltaTime;

        if (!mEncountered)
        {
            if (mEventTimer > TIMEOUT_TIMER )
            {
                EventManager.Instance.AbortEvent(this);
                return;
            }

			if (Utils.PlayerDistToObject(mTargetPosition.position) < TARGET_PROXIMITY_RANGE && Utils.PlayerDotProductTo(mLeftLight.transform.position) < -0.7f)
            {
                mEncountered = true;
                // The event timer restarts at the encounter, so EVENT_DURATION counts from this
                // point.
                mEventTimer = 0;
                mTimer = 0f;
            }
        }
        else
        {
            mTimer += Time.deltaTime;
            if (mTimer > LIGHTS_DELAY)
            {
                if (!mLightsOn)
                {
                    SetLights(true);
                }
                else
                {
                    SetLights(false);
                }
            }

            if (mEventTimer > EVENT_DURATION)
            {
                EventManager.Instance.FinishEvent(this);
                SetLights(false);
            }
        }
    }

}
