using UnityEngine;

// Jerks its transform (e.g. Thomas's head or body) by a small random turn and shift on top of its animated pose while twitching:
// now and then, or every frame (a blur of twitches), scaled up or down.
public class AnimationTwitch : MonoBehaviour
{
	public float mTwitchAngle = 1.0f;			// the largest turn of a twitch, in degrees, at scale 1
	public float mTwitchOffset = 0.005f;		// the largest shift of a twitch, in metres, at scale 1
	public float mTwitchScale = 1.0f;			// the scale used when EnableTwitching is given none
	public float mMinTwitchDelay = 0.1f;		// seconds between twitches when not constant
	public float mMaxTwitchDelay = 0.6f;
	public float mTwitchLength = 0.05f;			// seconds a twitch holds when not constant

	private bool mTwitching;
	private bool mConstant;
	private float mScale = 1.0f;
	private float mTwitchTimer;
	private float mHoldTimer;

	// The twitch applied on top of the pose, taken off again before the next one (unless the pose was set anew since, as the enemy's
	// model is each frame)
	private bool mApplied;
	private float mAngle;
	private Vector3 mAxis = Vector3.up;
	private Vector3 mOffset;
	private Vector3 mTwitchedPosition;
	private Quaternion mTwitchedRotation;

	/// <summary>
	/// Starts or stops the twitching. constant: twitch every frame instead of now and then. scale: multiplies the twitch's
	/// turn and shift; below 0 uses mTwitchScale.
	/// </summary>
	public void EnableTwitching(bool on, bool constant = false, float scale = -1)
	{
		if (!on)
		{
			RemoveTwitch();
		}

		mTwitching = on;
		mConstant = constant;
		mScale = scale < 0.0f ? mTwitchScale : scale;
		mTwitchTimer = 0.0f;
		mHoldTimer = 0.0f;
	}

	private void LateUpdate()
	{
		RemoveTwitch();

		if (!mTwitching)
		{
			return;
		}

		if (!mConstant)
		{
			mTwitchTimer -= Time.deltaTime;
			if (mTwitchTimer <= 0.0f)
			{
				mTwitchTimer = Random.Range(mMinTwitchDelay, mMaxTwitchDelay);
				mHoldTimer = mTwitchLength;
				PickTwitch();
			}

			if (mHoldTimer <= 0.0f)
			{
				return;
			}
			mHoldTimer -= Time.deltaTime;
		}
		else
		{
			PickTwitch();
		}

		transform.localPosition += mOffset;
		transform.localRotation = transform.localRotation * Quaternion.AngleAxis(mAngle, mAxis);
		mTwitchedPosition = transform.localPosition;
		mTwitchedRotation = transform.localRotation;
		mApplied = true;
	}

	private void OnDisable()
	{
		RemoveTwitch();
	}

	private void PickTwitch()
	{
		mAngle = Random.Range(-mTwitchAngle, mTwitchAngle) * mScale;
		mAxis = Random.onUnitSphere;
		mOffset = Random.onUnitSphere * Random.Range(0.0f, mTwitchOffset * mScale);
	}

	private void RemoveTwitch()
	{
		if (!mApplied)
		{
			return;
		}

		if (transform.localPosition == mTwitchedPosition)
		{
			transform.localPosition -= mOffset;
		}
		if (transform.localRotation.Equals(mTwitchedRotation))
		{
			transform.localRotation = transform.localRotation * Quaternion.AngleAxis(-mAngle, mAxis);
		}
		mApplied = false;
	}
}
