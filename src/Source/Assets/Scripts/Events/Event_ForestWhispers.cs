/*
 * Plays the subtle whisper clip at volume 0.3 and finishes straight away in OnEnter, so OnUpdate
 * has nothing to do.
 */
using UnityEngine;

public class Event_ForestWhispers : EventBase
{
    public Event_ForestWhispers()
    {

    }
	public override void OnEnter()
    {
        base.OnEnter();

        SoundManager.Instance.PlayClip(SoundBank.Instance.mSubtleWhisper, 0.3f, false);

        EventManager.Instance.FinishEvent(null);
    }
}
