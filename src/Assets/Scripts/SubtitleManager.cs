using UnityEngine;
using TMPro;

/// <summary>
/// Shows the subtitle of a voice clip line by line, each title between its start and end time, when subtitles are switched on.
/// </summary>
public class SubtitleManager : MonoBehaviour
{
	public TextMeshProUGUI mSubtitleText;

	static SubtitleManager sInstance;
	public static SubtitleManager Instance { get { return sInstance; } }

	Subtitle mSubtitle;
	float mSubtitleEnd;
	float mTimer;

	// When the subtitle follows a playing source
	bool mFollowSource;
	AudioSource mAudioSource;
	AudioClip mAudioClip;

	bool mFading;
	float mFadeDuration;
	float mFadeTimer;

	void Awake()
	{
		sInstance = this;
		HideSubtitle();
	}

	/// <summary>
	/// Starts the subtitle of the named clip, timed from now.
	/// </summary>
	public void BeginSubtitle(string clipName)
	{
		StopSubtitle();

		if (!LoadSubtitle(clipName))
			return;

		mFollowSource = false;
		mTimer = 0.0f;
		ShowTitles(0.0f);
	}

	/// <summary>
	/// Starts the subtitle of the source's clip, timed by the source's playback.
	/// </summary>
	public void BeginSubtitle(AudioSource source)
	{
		StopSubtitle();

		if (!LoadSubtitle(source.clip.name))
			return;

		mFollowSource = true;
		mAudioSource = source;
		mAudioClip = source.clip;
		ShowTitles(source.time);
	}

	/// <summary>
	/// Removes the subtitle at once.
	/// </summary>
	public void AbortSubtitle()
	{
		StopSubtitle();
	}

	/// <summary>
	/// Fades the subtitle out over the given time, then removes it.
	/// </summary>
	public void AbortSubtitle(float fade)
	{
		if (mSubtitle == null || fade <= 0.0f)
		{
			StopSubtitle();
			return;
		}

		mFading = true;
		mFadeDuration = fade;
		mFadeTimer = 0.0f;
	}

	bool LoadSubtitle(string clipName)
	{
		if (!SaveGameController.Instance.GetBool("ShowSubtitles", false))
			return false;

		mSubtitle = LocalizationManager.Instance.LoadSubtitle(clipName);
		if (mSubtitle == null)
		{
			Debug.LogWarning("No subtitle for " + clipName);
			return false;
		}

		mSubtitleEnd = 0.0f;
		for (int i = 0; i < mSubtitle.reel.titles.Count; i++)
		{
			mSubtitleEnd = Mathf.Max(mSubtitleEnd, mSubtitle.reel.titles[i].end);
		}

		SetTextAlpha(1.0f);
		return true;
	}

	void StopSubtitle()
	{
		mSubtitle = null;
		mAudioSource = null;
		mAudioClip = null;
		mFollowSource = false;
		mFading = false;

		HideSubtitle();
	}

	void HideSubtitle()
	{
		mSubtitleText.text = string.Empty;
		mSubtitleText.enabled = false;
		SetTextAlpha(1.0f);
	}

	void SetTextAlpha(float alpha)
	{
		Color color = mSubtitleText.color;
		mSubtitleText.color = new Color(color.r, color.g, color.b, alpha);
	}

	// Shows every title whose time span holds the given time
	void ShowTitles(float time)
	{
		string text = string.Empty;
		for (int i = 0; i < mSubtitle.reel.titles.Count; i++)
		{
			Subtitle.Reel.Title title = mSubtitle.reel.titles[i];
			if (time >= title.start && time < title.end)
			{
				if (text.Length > 0)
				{
					text += "\n";
				}
				text += title.value;
			}
		}

		if (mSubtitleText.text != text)
		{
			mSubtitleText.text = text;
		}
		mSubtitleText.enabled = text.Length > 0;
	}

	void Update()
	{
		if (mSubtitle == null)
			return;

		if (mFading)
		{
			mFadeTimer += Time.deltaTime;
			SetTextAlpha(1.0f - Mathf.Clamp01(mFadeTimer / mFadeDuration));
			if (mFadeTimer >= mFadeDuration)
			{
				StopSubtitle();
			}
			return;
		}

		float time;
		if (mFollowSource)
		{
			// The source was removed, stopped, or plays something else now
			if (mAudioSource == null || mAudioSource.clip != mAudioClip || (!mAudioSource.isPlaying && mAudioSource.time <= 0.0f))
			{
				StopSubtitle();
				return;
			}
			time = mAudioSource.time;
		}
		else
		{
			mTimer += Time.deltaTime;
			time = mTimer;
		}

		if (time >= mSubtitleEnd)
		{
			StopSubtitle();
			return;
		}

		ShowTitles(time);
	}
}
