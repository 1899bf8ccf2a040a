/*
 * Plays one random whisper clip and finishes the event immediately.
 */
using UnityEngine;

/// <summary>
/// Very obvious whispers.
/// </summary>
public class Event_ForestObviousWhisper : EventBase
{
    public override void OnEnter()
    {
        base.OnEnter();

        SoundManager.Instance.PlayRandomClip( SoundBank.Instance.mObviousWhisper, 0.5f);

        EventManager.Instance.FinishEvent(null);
    }
}
