/*
 * Plays five metal impacts two seconds apart with rising volume and camera shake, then finishes;
 * leaving the event's abandon location finishes it early.
 */
using UnityEngine;

public class Event_BusNoises : EventBase
{
	private const int NUM_NOISES = 5;
	private const float NOISE_TIMER = 2.0f;

	private int mNumHits;

    public override void OnEnter()
    {
        base.OnEnter();
		mNumHits = 0;
    }

    public override void OnUpdate()
    {
        mEventTimer += Time.deltaTime;
		if (mEventTimer > NOISE_TIMER)
        {
			mEventTimer = 0f;
			// Example: volumes run 0.1, 0.3, 0.5, 0.7 and 0.9, and the shake runs from 0 to 0.4.
			SoundManager.Instance.PlayRandomClip( SoundBank.Instance.mMetalPunch, 0.1f + mNumHits * 0.2f);
			GameManager.Instance.Player.StartCameraShake( mNumHits * 0.1f );
			mNumHits++;
			if (mNumHits >= NUM_NOISES)
			{
				EventManager.Instance.FinishEvent();
			}
		}
	}

	public override void OnExitLocationTrigger( EventLocationType locationType )
	{
		EventManager.Instance.FinishEvent();
	}
}
