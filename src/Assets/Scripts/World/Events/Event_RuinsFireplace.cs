/*
 * Runs the ruins fireplace scare. After entering, it waits up to TIMEOUT_TIMER seconds for the
 * player to come within mTargetProximityRange of mTargetPosition with the fire-direction check
 * passing; if that does not happen, it aborts. On encounter it restarts the timer, lights the
 * fire, plays a sobbing clip, slows player move and turn, and swaps in the tint as blood colour.
 * Over EVENT_DURATION seconds, particle speed, volume, camera shake and blood overlay then build
 * up. At the end it puts the fire out, restores controls and resets the original blood colour two
 * seconds later. SetFire(true) must run first because it fills mParticleBits and mBloodColor for
 * the later steps.
 */
using System.Collections;
using UnityEngine;

public class Event_RuinsFireplace : EventBase 
{
	#region Constants

	const float EVENT_DURATION	= 6.0f;
	const float TIMEOUT_TIMER	= 10.0f;
	const float FIRE_DELAY		= 0.5f;

	#endregion
	#region Inspector values

	public float				mTargetProximityRange	= 12.0f;
	public Transform			mTargetPosition			= null;

	public float				mFireIntensityBuild		= 1.025f;
	public float				mCameraShake			= 0.025f;

	public GameObject			mFire					= null;
	public AudioSource			mSoundObject			= null;
	public Color				mTintColor				= Color.black;

	#endregion

	#region Variables

	private bool				mEncountered		= false;
	private ParticleSystem[]	mParticleBits		= null;

	private Color				mBloodColor;
	#endregion

	#region Private
	private void SetFire(bool onoff)
	{
		mFire.SetActive(onoff);

		if (onoff)
		{
			AudioClip		cryClip		= Utils.GetRandomClip(SoundBank.Instance.mWomanSobbing);
			mSoundObject.clip			= cryClip;

			mSoundObject.maxDistance	= 100.0f;
			mSoundObject.volume			= 0.25f;
			
			SoundManager.Instance.PlaySFXAudioSource(mSoundObject);

			// Cached here because the encounter branch of OnUpdate reads this array every frame.
			mParticleBits	= mFire.GetComponentsInChildren<ParticleSystem>();
			
			for (int i = 0; i < mParticleBits.Length; ++i)
			{
				mParticleBits[i].playbackSpeed	= 1.0f;
			}

			GameManager.Instance.mPlayerController.ModifyRotation(0.05f, 0.05f);
			GameManager.Instance.mPlayerController.ModifyMove(0.1f, 0.1f);
			
			// store and set new blood color
			mBloodColor = ScreenEffects.Instance.m_BloodColor;
			ScreenEffects.Instance.m_BloodColor = mTintColor;
		}
	}

	#endregion

	#region Overrides

	public override void OnEnter()
	{
		base.OnEnter();

		mEncountered = false;
	}

	public override void OnUpdate()
	{
		mEventTimer += Time.deltaTime;

		// Have not encountered the fire
		if (!mEncountered)
		{
			if (mEventTimer > TIMEOUT_TIMER)
			{
				// Try again later
				EventManager.Instance.AbortEvent(this);
				return;
			}

			// If player is within proximity range and in in the direction of the fire
			if (Utils.PlayerDistToObject(mTargetPosition.position) < mTargetProximityRange &&
				Utils.PlayerDotProductTo(mFire.transform.position) < -0.7f)
			{
				mEncountered	= true;
				// Resetting makes the effect ramp start from zero, and the timeout check no longer
				// runs once mEncountered is set.
				mEventTimer		= 0.0f;
				SetFire(true);
			}
		}
		// Already encountered, do effect
		else
		{
			// Fraction of the effect elapsed: at 3 s it is 0.5, giving playback 2.0 and volume
			// 0.575; at 6 s it gives 3.0 and 0.9.
			float		time		= (mEventTimer / EVENT_DURATION);

			for (int i = 0; i < mParticleBits.Length; ++i)
			{
				mParticleBits[i].playbackSpeed	= 1.0f + (time * 2.0f);
			}

			mSoundObject.volume	 					= 0.25f + (0.65f * time);

			GameManager.Instance.Player.StartCameraShake ( mCameraShake );
			ScreenEffects.Instance.IncreaseBloodOverlay(mFireIntensityBuild*Time.deltaTime);
			
			if (mEventTimer > EVENT_DURATION)
			{
				EventManager.Instance.FinishEvent(this);
				// SetFire(false) only hides the fire, so the sound, controls, blood colour and
				// shake are undone by the lines that follow.
				SetFire(false);
				mSoundObject.Stop();
				
				GameManager.Instance.mPlayerController.ModifyRotation(1.0f, 1.0f);
				GameManager.Instance.mPlayerController.ModifyMove(1.0f, 1.0f);
				
				StartCoroutine(ResetBloodColor(mBloodColor));
				GameManager.Instance.Player.StartCameraShake ( 0.0f );
			}
		}
	}
	
	/// <summary>
	/// The parameter shadows the field and holds the colour passed when the coroutine started.
	/// </summary>
	private IEnumerator ResetBloodColor(Color mBloodColor)
	{
		yield return new WaitForSeconds(2.0f);
		ScreenEffects.Instance.m_BloodColor = mBloodColor;
	}
	#endregion
	/// <summary>
	/// Draws the trigger radius in the editor while the object is selected.
	/// </summary>
	public void OnDrawGizmosSelected()
	{
		if ( mTargetPosition != null )
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawWireSphere( mTargetPosition.position, mTargetProximityRange );
		}
	}
}
