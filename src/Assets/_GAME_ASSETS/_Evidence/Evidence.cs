/*
 * Records evidence unlocks in the save data through a static entry point that needs no instance.
 * It also gives a selectable object a rim-light highlight, switching the shader values between a
 * hover set and a default set. Start caches one renderer, and the hover methods do nothing until
 * that renderer exists.
 */
using UnityEngine;

public class Evidence : MonoBehaviour 
{
	public enum EVIDENCETYPE
	{
		/// <summary>
		/// INVALID sits at -1 so the real entries count up from zero and COUNT equals the number of
		/// real entries, nine.
		/// </summary>
		INVALID = -1,
		EVIDENCE_1,
		EVIDENCE_2,
		EVIDENCE_3,
		EVIDENCE_4,
		EVIDENCE_5,
		EVIDENCE_6,
		EVIDENCE_7,
		EVIDENCE_8,
		EVIDENCE_9,
		COUNT
	}

	public EVIDENCETYPE mEvidenceType;

	public AudioClip mCollectAudio;
	[HideInInspector]
	public bool mAudioRecentlyPlayed;

	public string mTitle;
	public string mTranscript;

	public Color m_FrontendDefaultRimColor = new Color(0.5f, 0.5f, 0.5f, 0.0f);
	public float m_FrontendDefaultRimPower = 3.05f;
	public float m_FrontendDefaultRimThickness = 0.7f;
	public float m_FrontendDefaultRimFade = 0.7f;

	public Color m_FrontendHoverRimColor =  new Color(0.5f, 0.5f, 0.5f, 0.0f);
	public float m_FrontendHoverRimPower = 3.05f;
	public float m_FrontendHoverRimThickness = 1.26f;
	public float m_FrontendHoverRimFade = 1.93f;
	
	private Renderer mObjectRenderer;
	
	public static void UnlockEvidence(EVIDENCETYPE type)
	{
		// INVALID is dropped here, so the save controller only ever receives a real evidence type.
		if (type == EVIDENCETYPE.INVALID)
		{
			return;
		}

		SaveGameController.Instance.SaveEvidence(type, true);
	}

	// Use this for initialization
	void Start () 
	{
		// Only the first Renderer found on this object or its children is highlighted; any other
		// child renderers keep their look.
		mObjectRenderer =  GetComponentInChildren<Renderer>();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// Enter and exit write the same four shader properties, so whichever ran last decides the
	/// look; Renderer.material gives this renderer its own material instance, so other objects
	/// using the same asset do not change.
	/// </summary>
	public void OnSelectionHover_Enter()
	{
		if (mObjectRenderer != null)
		{
			mObjectRenderer.material.SetColor("_RimColor", m_FrontendHoverRimColor);
			mObjectRenderer.material.SetFloat("_RimPower", m_FrontendHoverRimPower);
			mObjectRenderer.material.SetFloat("_RimThickness", m_FrontendHoverRimThickness);
			mObjectRenderer.material.SetFloat("_RimFade", m_FrontendHoverRimFade);
		}
	}

	public void OnSelectionHover_Exit()
	{
		if (mObjectRenderer != null)
		{
			mObjectRenderer.material.SetColor("_RimColor", m_FrontendDefaultRimColor);
			mObjectRenderer.material.SetFloat("_RimPower", m_FrontendDefaultRimPower);
			mObjectRenderer.material.SetFloat("_RimThickness", m_FrontendDefaultRimThickness);
			mObjectRenderer.material.SetFloat("_RimFade", m_FrontendDefaultRimFade);
		}
	}
}
