/*
 * Plays one Thomas taunt at a random point 20 to 30 units from the player. The point is found by
 * scaling the player's forward vector and turning it by a random yaw, and the event then ends at
 * once.
 */
using UnityEngine;

public class Event_ThomasShriek : EventBase
{
	private const float SHRIEK_DISTANCE_MIN = 20;
	private const float SHRIEK_DISTANCE_MAX = 30;

    public override void OnEnter()
    {
        base.OnEnter();

        // play some audio enemies
        float dist = Random.Range(SHRIEK_DISTANCE_MIN, SHRIEK_DISTANCE_MAX);
        Transform ply = GameManager.Instance.Player.transform;
        Vector3 pos = ply.forward;
        pos *= dist;
        pos = Quaternion.Euler(0, Random.Range(0, 360), 0) * pos;
        SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mThomasTaunt, (ply.position + pos), 0.5f);

        EventManager.Instance.FinishEvent(null);
    }
}
