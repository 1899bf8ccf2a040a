/*
 * Plays a random wind gust as a coroutine and finishes at once, but on the last level it aborts
 * without playing anything.
 */
using UnityEngine;

public class Event_ForestWind : EventBase
{
    public Event_ForestWind()
    {

    }

    public override void OnEnter()
    {
        base.OnEnter();

        if (GameManager.Instance.IsLastLevel)
        {
            EventManager.Instance.AbortEvent(this);
        }
        else
        {
            StartCoroutine(SoundManager.Instance.PlayRandomGust());

            EventManager.Instance.FinishEvent(this);
        }

    }
}
