/*
 * Waits up to 15 seconds for the player to be within 5 units of mWell with PlayerDotProductTo
 * below -0.9, then plays a random crying clip at the well and finishes; otherwise it aborts.
 */
using UnityEngine;

public class Event_WellNoise : EventBase
{
    private const float WELL_DISTANCE = 5.0f;
    private const float WELL_DOT = -0.9f;
    private const float TIMEOUT_TIMER = 15.0f;

    public GameObject mWell;

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void OnUpdate()
    {
        mEventTimer += Time.deltaTime;
        if (mEventTimer > TIMEOUT_TIMER)
        {
            EventManager.Instance.AbortEvent(this);

            return;
        }

        // Check player distance and dot product.
        if (Utils.PlayerDistToObject(mWell) < WELL_DISTANCE && Utils.PlayerDotProductTo(mWell) < WELL_DOT)
        {
            // Play SFX.
            SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mBabyCrying, mWell.transform.position, 0.5f, 20.0f);

            // Finish event.
            EventManager.Instance.FinishEvent(this);
        }
    }
}
