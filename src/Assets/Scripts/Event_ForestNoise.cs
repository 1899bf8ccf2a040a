/*
 * Picks one of two sound clips on a coin flip, plays it, and finishes the event right away in
 * OnEnter.
 */
using UnityEngine;

/// <summary>
/// Plays one of two creepy noises
/// </summary>
public class Event_ForestNoise : EventBase
{
    public override void OnEnter()
    {
        base.OnEnter();

        if (Utils.RandBool)
        {
            SoundManager.Instance.PlayClip(SoundBank.Instance.mLillianCreep, 0.5f, false);
        }
        else
        {
            SoundManager.Instance.PlayClip(SoundBank.Instance.mSpookyWhoosh2, 0.5f, false);
        }
        EventManager.Instance.FinishEvent(null);
    }
}
