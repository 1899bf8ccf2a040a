/*
 * Plays a short run of footstep sounds that walk around the player in the forest. For each of the
 * NUM_FOOTSTEPS trails, OnEnter picks a starting delay and a start point 30 units from the player
 * in a random direction. It also sets a walking direction at right angles to the line from the
 * player to that point. OnUpdate counts each delay down, plays a sound at the trail's current
 * point, then moves the point one unit along its direction. After a random 8 to 10 seconds the
 * event finishes.
 */
using System;
using UnityEngine;

public class Event_ForestSurroundingFootsteps : EventBase
{
    const float EVENT_LENGTH_MIN = 8f;
    const float EVENT_LENGTH_MAX = 10f;
    const float FOOTSTEP_DELAY_MIN = 0.35f;
    const float FOOTSTEP_DELAY_MAX = 0.5f;
    const int NUM_FOOTSTEPS = 1;

    private float mEventLength;
    private Vector3[] mFootstepLocations = new Vector3[NUM_FOOTSTEPS];
    private Vector3[] mFootstepDirection = new Vector3[NUM_FOOTSTEPS];
    private float[] mFootstepDelays = new float[NUM_FOOTSTEPS];

    public override void OnEnter()
    {
        base.OnEnter();

        mEventLength = UnityEngine.Random.Range(EVENT_LENGTH_MIN, EVENT_LENGTH_MAX);

        Vector3 playerPos = GameManager.Instance.Player.transform.position;
        for (int i = 0; i < NUM_FOOTSTEPS; i++)
        {
            // Adding i times the maximum delay staggers the trails so later ones start after
            // earlier ones; with one trail i is 0, so the first step comes after 0.35 to 0.5
            // seconds.
            mFootstepDelays[i] = UnityEngine.Random.Range(FOOTSTEP_DELAY_MIN, FOOTSTEP_DELAY_MAX) + (i * FOOTSTEP_DELAY_MAX);

            mFootstepLocations[i] = new Vector3(0, 0, 30);
            mFootstepLocations[i] = (Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0) * mFootstepLocations[i]) + playerPos;

            // Rotating the player-to-point offset 90 degrees about Y gives a sideways direction,
            // so the steps move along the ring around the player rather than toward them;
            // normalizing makes each step exactly one unit.
            mFootstepDirection[i] = Quaternion.Euler(0, 90, 0) * (mFootstepLocations[i] - playerPos);
            mFootstepDirection[i].Normalize();
        }       
    }

    public override void OnUpdate()
    {
        for (int i = 0; i < NUM_FOOTSTEPS; i++)
        {
            mFootstepDelays[i] -= Time.deltaTime;

            if (mFootstepDelays[i] < 0f)
            {
                // When Utils.Rand100 is below 2, a branch crack plays instead of the usual dirt
                // footstep.
                if (Utils.Rand100 < 2)
                {
                    SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mBranchCracks, mFootstepLocations[i], 0.5f, 40f);
                }
                else
                {
                    SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mDirtFootsteps, mFootstepLocations[i], 0.5f, 40f);
                }
                mFootstepDelays[i] = UnityEngine.Random.Range(FOOTSTEP_DELAY_MIN, FOOTSTEP_DELAY_MAX);
                mFootstepLocations[i] += mFootstepDirection[i];
            }
        }
        // mEventTimer comes from EventBase and only ends the whole event; each trail keeps its own
        // delay.
        mEventTimer += Time.deltaTime;
        if (mEventTimer > mEventLength)
        {
            EventManager.Instance.FinishEvent(null);
        }
    }
}
