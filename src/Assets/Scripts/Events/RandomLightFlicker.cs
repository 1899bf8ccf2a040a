using UnityEngine;

// Flickers the light on its object: the intensity keeps running, at mFlickerSpeed, to new random targets between mMinFlicker and mMaxFlicker.
public class RandomLightFlicker : MonoBehaviour
{
	public float mMinFlicker = 0.5f;
	public float mMaxFlicker = 1.5f;
	public float mFlickerSpeed = 5.0f;		// intensity per second

	private Light mLight;
	private float mTargetIntensity;

	private void Awake()
	{
		mLight = GetComponent<Light>();
		// The float overload of Random.Range includes both bounds.
		mTargetIntensity = Random.Range(mMinFlicker, mMaxFlicker);
	}

	private void Update()
	{
		float step = mFlickerSpeed * Time.deltaTime;
		float difference = mTargetIntensity - mLight.intensity;

		// Snapping when within one step avoids overshooting and jittering around the target. A new
		// target is then picked.
		if (Mathf.Abs(difference) <= step)
		{
			mLight.intensity = mTargetIntensity;
			mTargetIntensity = Random.Range(mMinFlicker, mMaxFlicker);
		}
		else
		{
			mLight.intensity += difference > 0.0f ? step : -step;
		}
	}
}
