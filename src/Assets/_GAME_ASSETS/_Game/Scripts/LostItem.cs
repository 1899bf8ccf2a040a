/*
 * Hidden collectible that, once collected, is saved, plays one of its clips with a subtitle and
 * shows a localized unlock message through LostItemsManager. It also sends the first five enemies
 * that are in an active state to DISAPPEAR, hides its meshes and is destroyed 1.5 seconds later.
 * LostItemSpawner decides whether it appears in a level. On a front-end object, the same component
 * provides rim-light hover highlighting.
 */
using UnityEngine;
using System.Collections;

public class LostItem : MonoBehaviour 
{
	public enum LOSTITEMTYPE
	{
		/// <summary>
		/// PREREQ_LOSTITEMS_COUNT equals 3, the number of entries before it, and LOSTITEM_04 takes
		/// the same value. The first three types therefore form a counted group while numbering
		/// continues without a gap; LOSTITEM_13 is 12 and COUNT is 13.
		/// </summary>
		INVALID = -1,
		LOSTITEM_01,
		LOSTITEM_02,
		LOSTITEM_03,
		
		PREREQ_LOSTITEMS_COUNT,
		LOSTITEM_04 = PREREQ_LOSTITEMS_COUNT,
		LOSTITEM_05,
		LOSTITEM_06,
		LOSTITEM_07,
		LOSTITEM_08,
		LOSTITEM_09,
		LOSTITEM_10,
		LOSTITEM_11,
		LOSTITEM_12,
		LOSTITEM_13,
		COUNT
	}

	private Renderer[] mObjectRenderers;
	public LOSTITEMTYPE mLostItemType;
	/// <summary>
	/// -1 means no clip has been chosen yet; GetAudioClip uses it to pick a random starting clip.
	/// </summary>
	private int mLastPlayedAudioClip = -1;
	public bool mIsFrontEndObject;
	public AudioClip[] mCollectAudios;
	[HideInInspector]
	public bool mAudioRecentlyPlayed;
	public string mTitleTerm;
	public bool mDoesNotHaveDescription = false;
	public string mTranscriptTerm;
	public string mUnlockedTerm = string.Empty;

	public Color m_FrontendDefaultRimColor = new Color(0.5f, 0.5f, 0.5f, 0.0f);
	public float m_FrontendDefaultRimPower = 3.05f;
	public float m_FrontendDefaultRimThickness = 0.7f;
	public float m_FrontendDefaultRimFade = 0.7f;
	
	public Color m_FrontendHoverRimColor =  new Color(0.5f, 0.5f, 0.5f, 0.0f);
	public float m_FrontendHoverRimPower = 3.05f;
	public float m_FrontendHoverRimThickness = 1.26f;
	public float m_FrontendHoverRimFade = 1.93f;

	// Use this for initialization
	void Start () 
	{
		// Passing true also collects inactive children, so the hover highlight reaches renderers
		// that start disabled.
		mObjectRenderers = GetComponentsInChildren<Renderer>(true);
		if (mIsFrontEndObject == true)
		{
			// Front-end objects are put into the default rim state straight away, not whatever the
			// material asset holds.
			OnSelectionHover_Exit();
		}
	}

	IEnumerator PlaySound(AudioClip clip)
	{
		yield return new WaitForSeconds(1f);
		Debug.Log("Play Sound!");
		SoundManager.Instance.PlayClip(clip, 0.5f, false);
	}

	/// <summary>
	/// The subtitle starts at once, while PlaySound waits one second before the clip itself plays.
	/// </summary>
	public void SetCollected()
	{
		SaveGameController.Instance.SaveLostItem(mLostItemType, true);

		AudioClip clip = GetAudioClip();
		if (clip != null)
		{ 
			StartCoroutine(PlaySound(clip));
			SubtitleManager.Instance.BeginSubtitle(clip.name);
		}
		SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mCollectiblePickup, 0.5f);
		LostItemsManager.Instance.DisplayUnlockedMessage(mUnlockedTerm);

		// Only indices 0 to 4 of the enemy list are checked; an enemy not in BASE or INVALID is
		// sent to DISAPPEAR.
		for (int i = 0; i < 5; ++i)
		{
			Enemy enemy = EnemyManager.Instance.GetEnemies()[i];
			if (enemy.CurrentState != CharacterStates.BASE &&
			    enemy.CurrentState != CharacterStates.INVALID)
				enemy.SetCharacterState(CharacterStates.DISAPPEAR, false);
		}	

		MeshRenderer[] rendererComps = gameObject.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer renderer in rendererComps)
		{
			// Meshes vanish at once, but the object lives on until the Destroy below. Its 1.5
			// second delay outlasts PlaySound's one-second wait, so the clip still starts.
			renderer.enabled = false;
		}

		EventManager.Instance.AbortEvent(null);
		SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mCandlePickup, 0.3f);

		if (SaveGameController.Instance.IsThePrequelLevelUnlocked() == true)
		{
			Achievements.SetAchievement(ACHIEVEMENTS.LAST_YEAR);
		}

		Destroy(gameObject, 1.5f);
	}

	/// <summary>
	/// The first call picks a random index and later calls step forward and wrap around. With three
	/// clips and a first pick of 1, calls return 1, 2, 0, 1. An empty array returns null.
	/// </summary>
	public AudioClip GetAudioClip()
	{
		if (mCollectAudios.Length > 0)
		{
			if (mLastPlayedAudioClip == -1)
			{
                mLastPlayedAudioClip = UnityEngine.Random.Range(0, mCollectAudios.Length);
			}
			else
			{
				// The index is pre-incremented and reset to 0 once it reaches the array length.
				mLastPlayedAudioClip = ++mLastPlayedAudioClip >= mCollectAudios.Length ? 0 : mLastPlayedAudioClip;
			}

			return mCollectAudios[mLastPlayedAudioClip];
		}
		return null;
	}

	public void OnSelectionHover_Enter()
	{
		if (mObjectRenderers != null)
		{
			foreach(Renderer rend in mObjectRenderers)
			{
				rend.material.SetColor("_RimColor", m_FrontendHoverRimColor);
				rend.material.SetFloat("_RimPower", m_FrontendHoverRimPower);
				rend.material.SetFloat("_RimThickness", m_FrontendHoverRimThickness);
				rend.material.SetFloat("_RimFade", m_FrontendHoverRimFade);
			}
		}
	}
	
	public void OnSelectionHover_Exit()
	{
		if (mObjectRenderers != null)
		{
			foreach(Renderer rend in mObjectRenderers)
			{
				rend.material.SetColor("_RimColor", m_FrontendDefaultRimColor);
				rend.material.SetFloat("_RimPower", m_FrontendDefaultRimPower);
				rend.material.SetFloat("_RimThickness", m_FrontendDefaultRimThickness);
				rend.material.SetFloat("_RimFade", m_FrontendDefaultRimFade);
			}
		}
	}
}
