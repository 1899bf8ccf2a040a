using UnityEngine;

/// <summary>
/// The HUD's match count: shown for a while after a match is struck, fading in and out.
/// </summary>
public class MatchCounter : MonoBehaviour
{
	const float FADE_TIME = 0.5f;
	const float SHOW_TIME = 3.0f;

	private CanvasGroup mCanvasGroup = null;
	private TMPro.TextMeshProUGUI mCountText = null;

	private float mTimer = 0.0f;
	private bool mIsShowing = false;

	void Awake()
	{
		mCanvasGroup = GetComponent<CanvasGroup>();
		mCountText = GetComponentInChildren<TMPro.TextMeshProUGUI>(true);

		mCanvasGroup.alpha = 0.0f;
	}

	/// <summary>
	/// Shows the number of matches left.
	/// </summary>
	public void Show(int count)
	{
		if (DebugScript.Instance.mDebugNOHud)
			return;

		mCountText.text = count.ToString();

		// Already on screen: keep it there from now
		mTimer = mIsShowing ? Mathf.Min(mTimer, FADE_TIME) : 0.0f;
		mIsShowing = true;
	}

	/// <summary>
	/// Hides the count at once.
	/// </summary>
	public void Hide()
	{
		mIsShowing = false;
		mTimer = 0.0f;
		mCanvasGroup.alpha = 0.0f;
	}

	void Update()
	{
		if (!mIsShowing)
			return;

		mTimer += Time.deltaTime;

		if (mTimer < FADE_TIME)
		{
			mCanvasGroup.alpha = Mathf.Max(mCanvasGroup.alpha, mTimer / FADE_TIME);
		}
		else if (mTimer < FADE_TIME + SHOW_TIME)
		{
			mCanvasGroup.alpha = 1.0f;
		}
		else if (mTimer < FADE_TIME * 2.0f + SHOW_TIME)
		{
			mCanvasGroup.alpha = 1.0f - (mTimer - FADE_TIME - SHOW_TIME) / FADE_TIME;
		}
		else
		{
			Hide();
		}
	}
}
