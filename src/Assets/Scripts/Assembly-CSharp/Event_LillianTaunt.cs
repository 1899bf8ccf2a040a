/*
 * Picks a taunt or a spotted clip at random and plays it 20 units from the player, along their
 * forward direction turned by a random yaw of 0 to 359 degrees. The event then finishes
 * immediately.
 */
using UnityEngine;

public class Event_LillianTaunt : EventBase
{
	public override void OnEnter()
	{
		base.OnEnter();
        
		Vector3 PlayerForward = GameManager.Instance.Player.transform.forward;
		PlayerForward = Quaternion.Euler(0.0f, Random.Range(0, 360), 0.0f) * PlayerForward;
		Vector3 SoundToAdd = PlayerForward*20.0f ;


        
		if (Utils.RandBool)
		{
            SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mLillianTaunt, GameManager.Instance.Player.transform.position + SoundToAdd, 0.5f);
		}
		else
		{
            SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mLilianSpotted, GameManager.Instance.Player.transform.position + SoundToAdd,0.5f);
		}

		EventManager.Instance.FinishEvent(null);
	}
}
