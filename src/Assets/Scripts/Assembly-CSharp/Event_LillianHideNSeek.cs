/*
 * Runs a hide-and-seek event driven by a single coroutine. It plays a "play with me" clip, waits 3
 * seconds, starts the attached AudioSource countdown and waits 12 seconds. If the player is then
 * inside the bus, the shack or under the bridge, the event finishes and awards the achievement.
 * Otherwise a random taunt plays, the hiding check repeats after 2.5 seconds, and a failed check
 * spawns Lillian dashing 40 to 50 units away. OnLeave clears mPlayingEvent and stops the audio,
 * and the coroutine checks that flag after each wait so it does nothing once the event has ended.
 */
using UnityEngine;
using System.Collections;

public class Event_LillianHideNSeek : EventBase
{
	const float PLAYWITHME_TIME = 3.0f;
	const float COUNTDOWN_TIME = 12.0f;
	const float READYORNOT_TIME = 2.5f;

	public AudioClip mPlayWithMeClip;
	public AudioClip mReadyOrNotClip;
	public AudioClip mYouCantHideClip;

	AudioSource mAudioSource;

	bool mPlayingEvent;

	Enemy mLillian;

	bool mEncountered;
	
	//----------------------

	public override void OnInit()
	{
		base.OnInit();

		// The countdown clip comes from the AudioSource on this same GameObject, so that component
		// has to be present.
		mAudioSource = GetComponent<AudioSource>();

		mPlayingEvent = false;
	}

	public override void OnEnter()
	{
		mLillian = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.LILLIAN);

		base.OnEnter();

		mEncountered = false;

		mPlayingEvent = true;

		StartCoroutine(ReadyOrNot());
	}

	public override void OnLeave()
	{
		base.OnLeave();

		if (mAudioSource.isPlaying)
		{
			mAudioSource.Stop();
		}

		mPlayingEvent = false;
	}

	void SpawnLillian()
	{
		Vector3 LillianLocation = Vector3.zero;
		bool FoundLocation = false;

		// Repeats within the same frame until FindLocation succeeds, with no attempt limit. The
		// search covers 40 to 50 units around the player's parent transform over the full 0–360
		// range.
		while (!FoundLocation)
		{
			FoundLocation = FindLocation(out LillianLocation, GameManager.Instance.Player.transform.parent, mLillian, 40.0f, 50.0f, 0.0f, 360.0f);
		}

		mLillian.Spawn();
		mLillian.SetOpaque();
		mLillian.SetCharacterState(CharacterStates.DASH);
	}

	IEnumerator ReadyOrNot()
	{
		SoundManager.Instance.PlayClip(mPlayWithMeClip, 0.4f);
		yield return new WaitForSeconds(PLAYWITHME_TIME);

		// The volume is read from the sound scale when the countdown starts, so later volume
		// changes do not affect this clip.
		mAudioSource.volume = SoundManager.Instance.SoundVolumeScale;

		if (mPlayingEvent)
		{
			mAudioSource.Play();
		}

		yield return new WaitForSeconds(COUNTDOWN_TIME);

		if (mPlayingEvent)
		{
			if (EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDEBUS) || EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDESHACK) || EventManager.Instance.IsLocationOccupied(EventLocationType.UNDERBRIDGE))
			{
				SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mLilianSpotted, 0.7f);
				EventManager.Instance.FinishEvent(this);
				Achievements.SetAchievement(ACHIEVEMENTS.HIDE_N_SEEK);
			}
			else
			{
				if (Utils.RandBool)
				{
					SoundManager.Instance.PlayClip(mReadyOrNotClip, 0.7f);
				}
				else
				{
					SoundManager.Instance.PlayClip(mYouCantHideClip, 0.4f);
				}

				yield return new WaitForSeconds(READYORNOT_TIME);

				// OnLeave may have run during the 2.5-second wait, so the coroutine stops here
				// instead of spawning Lillian.
				if (!mPlayingEvent)
				{
					yield break;
				}

				if (EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDEBUS) || EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDESHACK) || EventManager.Instance.IsLocationOccupied(EventLocationType.UNDERBRIDGE))
				{
					SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mLilianSpotted, 0.7f);
					EventManager.Instance.FinishEvent(this);
					Achievements.SetAchievement(ACHIEVEMENTS.HIDE_N_SEEK);
				}
				else
				{

					SpawnLillian();
				}
			}
		}
	}
}
