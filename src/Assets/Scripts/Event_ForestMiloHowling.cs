/*
 * Plays a wolf howl at a point 100 units from the player, since both distance bounds are 100, and
 * finishes at once.
 */
using UnityEngine;

/// <summary>
/// A wolf howls somewhere around the player
/// </summary>
public class Event_ForestMiloHowling : EventBase
{
    public override void OnEnter()
    {
        base.OnEnter();

        UnityEngine.Vector3 soundLoc;
        FindLocation(out soundLoc, GameManager.Instance.Player.transform, 100.0f, 100.0f, 0.0f, 359.0f);
		SoundManager.Instance.PlayClipAtLocation(SoundBank.Instance.mWolfHowl, soundLoc, 0.5f);

        EventManager.Instance.FinishEvent(null);
    }
}
