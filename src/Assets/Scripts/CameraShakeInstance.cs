using UnityEngine;

/// <summary>
/// One camera shake of a CameraShaker: a smooth noise offset of a magnitude, moving at the speed of its roughness,
/// faded in and out, and scaled per axis by its position influence.
/// </summary>
public class CameraShakeInstance
{
	public enum ShakeState
	{
		FADING_IN,
		SUSTAINED,
		FADING_OUT,
		INACTIVE
	}

	//! How far each axis moves, per unit of magnitude.
	public Vector3 PositionInfluence;
	//! Scales the magnitude of the shake (1 = as started).
	public float ScaleMagnitude = 1.0f;
	//! Scales the roughness (the speed) of the shake (1 = as started).
	public float ScaleRoughness = 1.0f;

	private float mMagnitude;
	private float mRoughness;

	private float mFadeInDuration;
	private float mFadeOutDuration;
	//! 0 = faded out, 1 = at full strength.
	private float mCurrentFade;
	private ShakeState mState;

	//! Where along the noise the shake is; it moves at the roughness.
	private float mTick;
	//! Where each axis reads the noise, so the axes move independently.
	private Vector3 mNoiseOffsets;

	public ShakeState State
	{
		get { return mState; }
	}

	public CameraShakeInstance(float magnitude, float roughness, float fadeInTime)
	{
		mMagnitude = magnitude;
		mRoughness = roughness;
		mTick = 0.0f;
		mNoiseOffsets = new Vector3(Random.Range(0.0f, 1000.0f), Random.Range(0.0f, 1000.0f), Random.Range(0.0f, 1000.0f));

		mFadeInDuration = fadeInTime;
		if (fadeInTime > 0.0f)
		{
			mCurrentFade = 0.0f;
			mState = ShakeState.FADING_IN;
		}
		else
		{
			mCurrentFade = 1.0f;
			mState = ShakeState.SUSTAINED;
		}
	}

	//! Starts fading the shake out; it becomes inactive once faded.
	public void StartFadeOut(float fadeOutTime)
	{
		if (mState == ShakeState.INACTIVE)
		{
			return;
		}

		mFadeOutDuration = fadeOutTime;
		if (fadeOutTime > 0.0f)
		{
			mState = ShakeState.FADING_OUT;
		}
		else
		{
			mCurrentFade = 0.0f;
			mState = ShakeState.INACTIVE;
		}
	}

	//! Advances the shake by this time and gives its offset.
	public Vector3 UpdateShake(float deltaTime)
	{
		if (mState == ShakeState.FADING_IN)
		{
			mCurrentFade += deltaTime / mFadeInDuration;
			if (mCurrentFade >= 1.0f)
			{
				mCurrentFade = 1.0f;
				mState = ShakeState.SUSTAINED;
			}
		}
		else if (mState == ShakeState.FADING_OUT)
		{
			mCurrentFade -= deltaTime / mFadeOutDuration;
			if (mCurrentFade <= 0.0f)
			{
				mCurrentFade = 0.0f;
				mState = ShakeState.INACTIVE;
			}
		}

		mTick += deltaTime * mRoughness * ScaleRoughness;

		float amount = mMagnitude * ScaleMagnitude * mCurrentFade;
		return new Vector3(Noise(mTick + mNoiseOffsets.x) * amount * PositionInfluence.x,
						   Noise(mTick + mNoiseOffsets.y) * amount * PositionInfluence.y,
						   Noise(mTick + mNoiseOffsets.z) * amount * PositionInfluence.z);
	}

	//! Smooth one-dimensional gradient noise in [-1, 1].
	private static float Noise(float x)
	{
		int cell = (int)System.Math.Floor(x);
		float t = x - cell;
		float from = Gradient(cell) * t;
		float to = Gradient(cell + 1) * (t - 1.0f);
		float fade = t * t * t * (t * (t * 6.0f - 15.0f) + 10.0f);
		return Mathf.Clamp((from + (to - from) * fade) * 2.0f, -1.0f, 1.0f);
	}

	//! A fixed pseudo-random slope in [-1, 1] for each whole number.
	private static float Gradient(int cell)
	{
		unchecked
		{
			uint hash = (uint)cell * 0x27d4eb2du;
			hash ^= hash >> 15;
			hash *= 0x85ebca6bu;
			hash ^= hash >> 13;
			return (hash & 0xffff) / 32767.5f - 1.0f;
		}
	}
}
