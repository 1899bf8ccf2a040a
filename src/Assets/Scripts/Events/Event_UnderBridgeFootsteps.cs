/*
 * Plays footsteps that walk from mStartLocation to mEndLocation once the player enters mBounds,
 * and aborts if that takes 10 seconds. The walk then lasts 7 seconds. Every mFootstepInterval
 * seconds a clip plays at the interpolated point and the camera shakes. The event finishes early
 * when PlayerDotProductTo that point drops below mLookThreshold.
 */
using UnityEngine;
using System;

public class Event_UnderBridgeFootsteps : EventBase
{
    private const float ABORT_TIME = 10.0f;
    private const float TIMEOUT_TIME = 7.0f;

    public BoxCollider mBounds;
    public Transform mStartLocation;
    public Transform mEndLocation;

    /// <summary>
    /// Times the wait for the player to enter the bounds, then the gap since the last footstep; it
    /// is zeroed between the two uses.
    /// </summary>
    private float mAccumulator;
    private bool mEncountered;

    public float mFootstepInterval = 1.0f;
    public float mShakeIntensity = 0.1f;

    [Range(-0.99f, 0.0f)]
    public float mLookThreshold = -0.8f;

    public override void OnEnter()
    {
        base.OnEnter();

        mAccumulator = 0.0f;
        mEncountered = false;
    }

    public override void OnUpdate()
    {
        if (!mEncountered)
        {
            mAccumulator += Time.deltaTime;
            if (mAccumulator >= ABORT_TIME)
            {
                EventManager.Instance.AbortEvent(this);
                return;
            }

            if (!Utils.PlayerInBound(mBounds))
            {
                return;
            }

            mEncountered = true;

            // Execution falls through, so the walk timer starts in this same frame.
            mAccumulator = 0.0f;
        }

        mEventTimer += Time.deltaTime;
        if (mEventTimer >= TIMEOUT_TIME)
        {
            EventManager.Instance.FinishEvent(this);
            return;
        }

        // Example: 3.5 of 7 seconds gives 0.5, so a step at that moment sounds midway between the
        // two locations.
        float progress = mEventTimer / TIMEOUT_TIME;

        mAccumulator += Time.deltaTime;
        // The first step sounds one interval after the player enters, not on entry.
        if (mAccumulator >= mFootstepInterval)
        {
            Vector3 location = Vector3.Lerp(mStartLocation.position, mEndLocation.position, progress);

            mAccumulator = 0.0f;
            SoundManager.Instance.PlayClipAtLocation(Utils.GetRandomClip(SoundBank.Instance.mBennyFootsteps), location, 0.8f);

            // Shake!
            GameManager.Instance.Player.StartCameraShake(mShakeIntensity);

            // Get dot product.
            float dotProduct = Utils.PlayerDotProductTo(location);

            // Check look direction.
            if (dotProduct < mLookThreshold)
            {
                EventManager.Instance.FinishEvent(this);
                return;
            }
        }
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        if (mStartLocation != null)
        {
            Gizmos.DrawLine(mStartLocation.position, this.transform.position);
        }
        if (mEndLocation != null)
        {
            Gizmos.DrawLine(mEndLocation.position, this.transform.position);
        }

        if (mEndLocation != null && mStartLocation != null)
        {
            Gizmos.color = Color.magenta;
            // Uses the live timer, so the magenta line marks where a step would sound now.
            float progress = mEventTimer / TIMEOUT_TIME;
            Vector3 location = Vector3.Lerp(mStartLocation.position, mEndLocation.position, progress);
            Gizmos.DrawLine(location, this.transform.position);
        }
    }
}
