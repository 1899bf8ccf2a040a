/*
 * Each frame and on enable, sets a uniform scale from mStartScale toward mEndScale as the negated
 * Utils.DotProductToPlayer value rises above mMinimumDot.
 */
using UnityEngine;

public class ScaleByDotProduct : MonoBehaviour {
	
	private Transform mTransform;
	
	[Range(0.0f, 0.999f)]
	public float mMinimumDot = 0.95f;
	public float mStartScale = 1.0f;
	public float mEndScale = 2.0f;
	
	// Use this for initialization
	public void OnEnable () {
		UpdateScale();
	}
	
	// Update is called once per frame
	void Update () {
		UpdateScale();
	}
	
	private void UpdateScale()
	{
		CacheTransform();
		
		float dot = -Utils.DotProductToPlayer(mTransform);
		float lerp = 0.0f;
		if (dot > mMinimumDot)
		{
			// With the defaults, a dot of 0.975 maps to 0.5 and gives scale 1.5; the 0.999 range
			// cap keeps the divisor above zero.
			lerp = (dot - mMinimumDot) * (1.0f / (1.0f - mMinimumDot));
		}
		float scale = Mathf.Lerp(mStartScale, mEndScale, lerp);
		mTransform.localScale = new Vector3(scale, scale, scale);
	}
	
	// Lazy initialization
	private void CacheTransform()
	{
		if (mTransform == null) mTransform = transform;
	}
}
