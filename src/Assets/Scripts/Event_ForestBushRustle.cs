using UnityEngine;

/// <summary>
/// A bush rustles somewhere around the player without anything being seen
/// </summary>
public class Event_ForestBushRustle : EventBase
{
    public override void OnEnter()
    {
        base.OnEnter();

        UnityEngine.Vector3 soundLoc;
        // The sound is placed 10 to 20 units from the player at any angle from 0 to 359. The event
        // finishes in the same frame.
        FindLocation(out soundLoc, GameManager.Instance.Player.transform, 10.0f, 20.0f, 0.0f, 359.0f);
		SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mBushRustles, soundLoc, 0.5f, 30.0f);

        EventManager.Instance.FinishEvent(null);
    }
}
