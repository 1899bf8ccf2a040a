/*
 * Plays a build-up sound, then after 10.25 seconds (12 in the prequel level) finishes the current
 * event. On a coin flip it then force-starts one of three assigned enemy events. Each attempt
 * draws Timothy, Lillian or Thomas and keeps the pick only if that enemy is present. The loop
 * gives up after ten attempts, so nothing starts if none of them is present or the draws keep
 * missing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// When audio treatment passes, forces the next event to be assigned
/// Lasts 10 seconds max, so player doesn't miss the next encounter
/// </summary>
public class Event_ForestBuildUp : EventBase
{
    private const float BUILDUP_DURATION = 10.25f;
    private const float BUILDUP_DURATION_PREQUEL = 12f;

    public EventBase mTimEvent = null;
    public EventBase mLillianEvent = null;
    public EventBase mTomEvent = null;

    private System.Collections.IEnumerator LaunchEvent()
    {
        if(GameManager.Instance.IsPrequellevel)
        {
            yield return new WaitForSeconds(BUILDUP_DURATION_PREQUEL);
        }
        else
        {
            yield return new WaitForSeconds(BUILDUP_DURATION);
        }
        

        EventManager.Instance.FinishEvent(null);

        if (Utils.RandBool)
        {
            EventBase triggerableEvent = null;
            int count = 0;
            // With ten attempts at most, the loop always ends. For example, if only Lillian is
            // present and the three values are equally likely, all ten draws miss with a chance of
            // (2/3)^10, about 1.7%.
            while(triggerableEvent == null && count < 10)
            {
                int rand = Utils.Random(3);
                count++;

                switch(rand)
                {
                    case 0:
                        if(EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.TIMOTHY).IsPresent)
                        {
                            triggerableEvent = mTimEvent;
                        }
                        break;
                    case 1:
                        if(EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.LILLIAN).IsPresent)
                        {
                            triggerableEvent = mLillianEvent;
                        }
                        break;
                    case 2:
                        if (EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.THOMAS).IsPresent)
                        {
                            triggerableEvent = mTomEvent;
                        }
                        break;
                }
            }

            if(triggerableEvent != null)
            {
                EventManager.Instance.ForceStartEvent(triggerableEvent);
            }
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        SoundManager.Instance.PlayClip(SoundBank.Instance.mBuildUp, 0.3f, false);
        StartCoroutine(LaunchEvent());
    }
}
