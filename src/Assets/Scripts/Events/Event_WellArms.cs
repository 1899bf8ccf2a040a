/*
 * Waits up to 15 seconds for the player to be within 5 units of mWell with PlayerDotProductTo
 * below -0.95, otherwise it aborts. When the condition holds, it shows the animated arms with a
 * scare sound and finishes. The arms start hidden from OnInit, and a coroutine on this component
 * hides them again 5 seconds after the scare.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Event_WellArms : EventBase
{
    private const float WELL_DISTANCE = 5.0f;
    private const float WELL_DOT = -0.95f;
    private const float TIMEOUT_TIMER = 15.0f;

    public GameObject mWell;
    public GameObject mArms;

    private IEnumerator RemoveArms()
    {
        yield return new WaitForSeconds(5.0f);

        mArms.SetActive(false);
    }

    public override void OnInit()
    {
        base.OnInit();

        mArms.SetActive(false);
    }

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
            // Play scare.
            mArms.SetActive(true);
            mArms.GetComponent<Animator>().SetTrigger("ScareArms");
            // Indexes mScares[1], so the sound bank needs at least two scare clips.
            SoundManager.Instance.PlayClip(SoundBank.Instance.mScares[1], 0.8f, false);
            StartCoroutine(RemoveArms());

            // Finish event.
            EventManager.Instance.FinishEvent(this);
        }
    }
}
