/*
 * When the event starts, it looks for a location around the player, plays mImpactNoise at half
 * volume and finishes straight away.
 */
using UnityEngine;

public class Event_ImpactNoise : EventBase
{
    public AudioClip mImpactNoise;

    public Event_ImpactNoise()
    {

    }
	public override void OnEnter()
    {
        base.OnEnter();

        Vector3 pos;
        FindLocation(out pos, GameManager.Instance.Player.transform, 100, 100, 0, 359);
   
        SoundManager.Instance.PlayClip(mImpactNoise, 0.5f, false);

        EventManager.Instance.FinishEvent(null);
    }
}
