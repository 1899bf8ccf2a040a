/*
 * Plays the water tower clip once at mWaterTowerLocation and finishes immediately, passing null to
 * FinishEvent.
 */
using UnityEngine;

public class Event_WaterTowerNoise : EventBase
{
    public Transform mWaterTowerLocation;

    public override void OnEnter()
    {
        base.OnEnter();

        SoundManager.Instance.PlayClipAtLocation(SoundBank.Instance.mWaterTowerNoise, mWaterTowerLocation.position, 0.5f);

        EventManager.Instance.FinishEvent(null);
    }
}
