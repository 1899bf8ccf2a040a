using UnityEngine;

/// <summary>
/// Plays an Owl sound.
/// </summary>
public class Event_ForestOwl : EventBase
{
    public override void OnEnter()
    {
        base.OnEnter();
        SoundManager.Instance.PlayClip(SoundBank.Instance.mOwl, 0.5f, false);
        // The event finishes in the same frame the owl sound starts.
        EventManager.Instance.FinishEvent(null);
    }
}
