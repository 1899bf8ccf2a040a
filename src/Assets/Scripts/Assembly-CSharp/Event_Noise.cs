/*
 * Plays a random clip from mAudioClips at mVolume and then finishes straight away. When m3DNoise
 * is set, the sound comes from a point FindLocation picks around the player within the configured
 * range and angle bounds, heard up to mSoundDistance. Otherwise it plays without a position.
 */
using UnityEngine;

public class Event_Noise : EventBase
{
	public bool m3DNoise;
	
	public float mMinRange = 10.0f;
	public float mMaxRange = 50.0f;
	public float mMinRadius;
	public float mMaxRadius = 359.0f;
	public float mSoundDistance = 100.0f;
	public float mVolume = 0.75f;

	public AudioClip[] mAudioClips;

	public override void OnEnter()
	{
		base.OnEnter();

		if(m3DNoise)
		{
			Vector3 Position;

			FindLocation(out Position, GameManager.Instance.Player.transform, mMinRange, mMaxRange, mMinRadius, mMaxRadius);
			SoundManager.Instance.PlayRandomClipAtLocation(mAudioClips, Position, mVolume, mSoundDistance);
		}
		else
		{
            SoundManager.Instance.PlayRandomClip(mAudioClips, mVolume);
		}

		EventManager.Instance.FinishEvent(null);
	}
}
