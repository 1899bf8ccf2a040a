/*
 * Plays a random taunt clip 20 to 30 units from the player, along the player's forward turned by a
 * random yaw, then finishes at once.
 */
using System;
using UnityEngine;

public class Event_TimothyShriek : EventBase
{
    private const float SHRIEK_DISTANCE_MIN = 20.0f;
    private const float SHRIEK_DISTANCE_MAX = 30.0f;

    public override void OnEnter()
    {
        base.OnEnter();

        // Pick position around player.
        float random = UnityEngine.Random.Range(SHRIEK_DISTANCE_MIN, SHRIEK_DISTANCE_MAX);

        Transform playerTransform = GameManager.Instance.Player.transform;

        Vector3 dir = playerTransform.forward;
        dir *= random;

        // The int overload of Random.Range gives 0 to 359 degrees.
        dir = Quaternion.Euler(0.0f, UnityEngine.Random.Range(0, 360), 0.0f) * dir;

        SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mTimothyTaunt, playerTransform.position + dir, 0.5f);

        EventManager.Instance.FinishEvent(null);
    }
}
