/*
 * Plays a woman sobbing at the house once the player is within 10 units of it and
 * PlayerDotProductTo(mHouse) is below -0.9, then finishes. If that has not happened within 10
 * seconds, the event aborts.
 */
using UnityEngine;

public class Event_HouseSobbing : EventBase 
{

	const float HOUSE_DISTANCE = 10;
	const float HOUSE_DOT = -0.9f;
	const float TIMEOUT_TIMER = 10;

    public GameObject mHouse;
        


	public override void OnEnter()
	{
		base.OnEnter();
	}
	
	public override void OnUpdate()
	{
        mEventTimer += Time.deltaTime;

        if (mEventTimer > TIMEOUT_TIMER)
        {
            EventManager.Instance.AbortEvent(this);
            // Returning here stops the sob from playing in the same frame the event aborts.
            return;
        }

		if(Utils.PlayerDistToObject(mHouse) < HOUSE_DISTANCE && Utils.PlayerDotProductTo(mHouse) < HOUSE_DOT)
		{
            SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mWomanSobbing, mHouse.transform.position, 0.1f, 30.0f);
            EventManager.Instance.FinishEvent(this);
		}
		
	}
}
