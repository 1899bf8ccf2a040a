using UnityEngine;

/// <summary>
/// The cinematic black bars: they slide in from the top and bottom edges of the screen for the scripted scenes, and back out.
/// The bars are placed in the scene where they sit when shown.
/// </summary>
public class Letterbox : MonoBehaviour
{
	//! The bar along the top edge, slid up out of the screen when hidden.
	public RectTransform mTopBar;
	//! The bar along the bottom edge, slid down out of the screen when hidden.
	public RectTransform mBottomBar;
	//! How long the bars take to slide in or out.
	public float mSlideTime = 1.0f;

	private Vector2 mTopBarShownPosition;
	private Vector2 mBottomBarShownPosition;
	//! 0 = hidden, 1 = shown.
	private float mShownAmount = 0.0f;
	private float mTargetAmount = 0.0f;

	void Awake()
	{
		mTopBarShownPosition = mTopBar.anchoredPosition;
		mBottomBarShownPosition = mBottomBar.anchoredPosition;

		PlaceBars();
		mTopBar.gameObject.SetActive(false);
		mBottomBar.gameObject.SetActive(false);
	}

	/// <summary>
	/// Slides the bars in (true) or out (false).
	/// </summary>
	public void ShowLetterbox(bool show)
	{
		mTargetAmount = show ? 1.0f : 0.0f;

		if (show)
		{
			mTopBar.gameObject.SetActive(true);
			mBottomBar.gameObject.SetActive(true);
		}
	}

	void Update()
	{
		if (mShownAmount == mTargetAmount)
		{
			return;
		}

		float step = (mSlideTime > 0.0f) ? Time.deltaTime / mSlideTime : 1.0f;
		if (mShownAmount < mTargetAmount)
		{
			mShownAmount = Mathf.Min(mShownAmount + step, mTargetAmount);
		}
		else
		{
			mShownAmount = Mathf.Max(mShownAmount - step, mTargetAmount);
		}

		PlaceBars();

		if (mShownAmount <= 0.0f)
		{
			mTopBar.gameObject.SetActive(false);
			mBottomBar.gameObject.SetActive(false);
		}
	}

	// Each bar sits its own height beyond its screen edge when hidden.
	private void PlaceBars()
	{
		float hidden = 1.0f - Mathf.SmoothStep(0.0f, 1.0f, mShownAmount);
		mTopBar.anchoredPosition = new Vector2(mTopBarShownPosition.x, mTopBarShownPosition.y + hidden * mTopBar.sizeDelta.y);
		mBottomBar.anchoredPosition = new Vector2(mBottomBarShownPosition.x, mBottomBarShownPosition.y - hidden * mBottomBar.sizeDelta.y);
	}
}
