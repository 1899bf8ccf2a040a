using UnityEngine;

/// <summary>
/// Shakes the player's camera: its local position is jittered for a short time, less and less.
/// </summary>
public class CameraScreenShake : MonoBehaviour
{
	// How long a shake lasts
	public float mShakeTime = 0.5f;
	// The largest offset, in metres, for a shake of intensity 1
	public float mShakeScale = 0.1f;

	private float mIntensity = 0.0f;
	private float mTimer = 0.0f;
	private Vector3 mOffset = Vector3.zero;

	/// <summary>
	/// Starts a shake of this intensity (a stronger shake under way goes on); 0 stops the shaking.
	/// </summary>
	public void Shake(float intensity)
	{
		if (intensity <= 0.0f)
		{
			mIntensity = 0.0f;
			mTimer = 0.0f;
			return;
		}

		float current = mTimer > 0.0f ? mIntensity * (mTimer / mShakeTime) : 0.0f;
		mIntensity = Mathf.Max(current, intensity);
		mTimer = mShakeTime;
	}

	private void LateUpdate()
	{
		// Take off last frame's offset, whatever else moved the camera
		Vector3 position = transform.localPosition - mOffset;
		mOffset = Vector3.zero;

		if (mTimer > 0.0f)
		{
			mTimer = Mathf.Max(0.0f, mTimer - Time.deltaTime);

			float amount = mIntensity * mShakeScale * (mTimer / mShakeTime);
			mOffset = new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), Random.Range(-amount, amount));
		}

		transform.localPosition = position + mOffset;
	}
}
