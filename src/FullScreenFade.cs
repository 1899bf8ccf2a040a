using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A full-screen image over the scene that fades from its colour to clear when the scene starts, then switches itself off.
/// </summary>
public class FullScreenFade : MonoBehaviour
{
	//! How long the fade takes.
	public float mFadeTime = 1.0f;

	private Image mImage;
	private float mFadeTimer = 0.0f;
	private float mStartAlpha;

	void Awake()
	{
		mImage = GetComponent<Image>();
		mStartAlpha = mImage.color.a;
	}

	void Update()
	{
		if (!mImage.enabled)
		{
			return;
		}

		mFadeTimer += Time.deltaTime;
		float alpha = (mFadeTime > 0.0f) ? mStartAlpha * (1.0f - Mathf.Clamp01(mFadeTimer / mFadeTime)) : 0.0f;
		Color color = mImage.color;
		mImage.color = new Color(color.r, color.g, color.b, alpha);

		if (alpha <= 0.0f)
		{
			mImage.enabled = false;
		}
	}
}
