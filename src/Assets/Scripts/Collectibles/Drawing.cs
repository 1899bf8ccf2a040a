/*
 * Drives a collectible drawing through a short presentation. Once collected it is saved and
 * gameplay is suspended; then it either glides up in front of the player or, for a map, a
 * screen-sized image appears. Three flags stepped in Update form the phases: moving toward the
 * player, waiting for a dismiss input, and sinking away before destruction. Maps skip the movement
 * and, when dismissed, hand control back and re-register with the player's CandleTrigger instead
 * of being destroyed. Hover methods swap rim shader values for highlighting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Drawing : MonoBehaviour
{
    public enum DRAWINGTYPE
    {
        INVALID = -1,

        DRAWING_01 = 0,
        DRAWING_02,
        DRAWING_03,
        DRAWING_04,
        DRAWING_05,
        DRAWING_06,

        COUNT
    };

    private const float ROTATION_SPEED = 50.0f;

    private Renderer mObjectRenderer;

    public DRAWINGTYPE mDrawingType = DRAWINGTYPE.INVALID;
    public string mTitle = "";
    public string mTranscript = "";

    public bool mIsMap = false;
    public UnityEngine.UI.Image mMapImage;

    /// <summary>
    /// Update tests these flags in this order; each transition clears one flag before setting the
    /// next.
    /// </summary>
    private bool mTransitionTowardsPlayer = false;
    private bool mWaitForInput = false;
    private bool mTransitionAway = false;
    private Vector3 mInitialPosition = Vector3.zero;
    private Quaternion mInitialRotation = Quaternion.identity;

    /// <summary>
    /// Shared by every phase and reset to zero at each transition into a new phase.
    /// </summary>
    private float mTimer = 0.0f;

	//Frontend/highlight variables for Collectibles
    public Color m_FrontendRimColor = new Color(0.5f, 0.5f, 0.5f, 0.0f);
    public float m_FrontendRimPower = 3.05f;
    public float m_FrontendRimThickness = 0.7f;
    public float m_FrontendRimFade = 0.7f;
    public Color m_HoverRimColor = new Color(0.5f, 0.5f, 0.5f, 0.0f);
    public float m_HoverRimPower = 3.05f;
    public float m_HoverRimThickness = 1.26f;
    public float m_HoverRimFade = 1.93f;

    void Awake()
    {

    }

    void Start()
    {
        mObjectRenderer = GetComponentInChildren<Renderer>();
    }

    /// <summary>
    /// Used only for maps, which are not destroyed. After two 0.1 second waits it restores gameplay
    /// and control, then hands this drawing back to the player's CandleTrigger.
    /// </summary>
    private IEnumerator ResetDrawingFocus()
    {
        // Make sure candletrigger has been updated.
        yield return new WaitForSeconds(0.1f);

        GameManager.Instance.SuspendGameplay(false, 0.0f);
        GameManager.Instance.mPlayerController.SetControllerState(PlayerController.EControlState.FULLCONTROL);

        yield return new WaitForSeconds(0.1f);

        GameManager.Instance.Player.GetComponentInChildren<CandleTrigger>().SetDrawing(this);

        mTimer = 0.0f;
    }

    void Update()
    {
        if(mTransitionTowardsPlayer)
        {
            // Doubling the time step makes the approach take half a second.
            mTimer += Time.deltaTime * 2.0f;
            Mathf.Clamp01(mTimer);

            if(mTimer >= 1.0f)
            {
                mTransitionTowardsPlayer = false;
                mWaitForInput = true;
                mTimer = 0.0f;

                // The subtitle key is the enum name, such as DRAWING_03.
                SubtitleManager.Instance.BeginSubtitle(mDrawingType.ToString());
            }
            else
            {
                // SmoothStep eases the move in and out. The target is recomputed every frame, so
                // the drawing follows the player as it approaches and ends 0.65 units in front of
                // them, turned 90 degrees about the vertical axis from the player's rotation.
                float d = Mathf.SmoothStep(0.0f, 1.0f, mTimer);

                transform.position = Vector3.Lerp(mInitialPosition, GameManager.Instance.Player.transform.position + (GameManager.Instance.Player.transform.forward * 0.65f), d);
                transform.rotation = Quaternion.Lerp(mInitialRotation, GameManager.Instance.Player.transform.rotation * Quaternion.Euler(0.0f, -90.0f, 0.0f), d);
            }
        }
        else if(mWaitForInput)
        {
            mTimer += Time.deltaTime;

            // A press of any listed control, or the player already having full control again,
            // counts as a dismiss.
            if (KeyCodeInputManager.Instance.GetControlDown(KeyCodeInputManager.GAME_CONTROLS.GC_SUBMIT) || 
                KeyCodeInputManager.Instance.GetControlDown(KeyCodeInputManager.GAME_CONTROLS.GC_EXIT) ||
                KeyCodeInputManager.Instance.GetControlDown(KeyCodeInputManager.GAME_CONTROLS.GC_LIGHT_MATCH_OR_CANDLE) ||
                KeyCodeInputManager.Instance.GetControlDown(KeyCodeInputManager.GAME_CONTROLS.GC_PICKUP_OR_DROP) ||
                GameManager.Instance.mPlayerController.ControlState == PlayerController.EControlState.FULLCONTROL)
            {
                // Dismiss input is ignored for the first half second of waiting.
                if (mTimer > 0.5f)
                {
                    SubtitleManager.Instance.AbortSubtitle();
                    mWaitForInput = false;

                    if (mIsMap)
                    {
                        mMapImage.enabled = false;

                        StartCoroutine(ResetDrawingFocus());
                    }
                    else
                    {
                        mTransitionAway = true;
                        mTimer = 0.0f;
                    }
                }
            }
        }
        else if(mTransitionAway)
        {
            // Sinks at 2.5 units per second for half a second, about 1.25 units in all, before
            // gameplay resumes and the object is destroyed.
            transform.position -= Vector3.up * Time.deltaTime * 2.5f;

            mTimer += Time.deltaTime * 2.0f;
            if (mTimer >= 1.0f)
            {
                mTransitionAway = false;
                GameManager.Instance.SuspendGameplay(false, 0.0f);
                GameManager.Instance.mPlayerController.SetControllerState(PlayerController.EControlState.FULLCONTROL);
                Destroy(gameObject);
            }
        }
    }

    public void SetCollected()
    {
        // INVALID drawings still play the presentation but are not saved.
        if(mDrawingType != DRAWINGTYPE.INVALID)
        {
            SaveGameController.Instance.SaveDrawing(mDrawingType, true);
        }

        SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mCandlePickup, 0.6f);
        // The start pose is recorded here so the approach interpolates from where the drawing was
        // picked up.
        mInitialPosition = transform.position;
        mInitialRotation = transform.rotation;

        if (mIsMap)
        {
            mWaitForInput = true;
            mMapImage.enabled = true;
            // A square as tall as the screen, e.g. 1080 by 1080 on a 1920 by 1080 display.
            mMapImage.rectTransform.sizeDelta = new Vector2(Screen.height, Screen.height);

			if (AudioBanksManager.Exists())
			{
				AudioBanksManager.Instance.PlayAudioBark(AudioBank.Content.Misc, AudioBank.Availability.HoldingFlashlight, 
					AudioBank.Location.OUTSIDE, AudioBanksManager.Instance.m_ViewMap);
			}
        }
        else
        {
            mTransitionTowardsPlayer = true;
            // The Cloth component is turned off while script moves the drawing.
            GetComponentInChildren<Cloth>().enabled = false;
            mTimer = 0.0f;
        }

        // Both branches suspend gameplay and remove control; the dismiss steps in Update restore
        // them.
        GameManager.Instance.SuspendGameplay(true, 0.0f);
        GameManager.Instance.mPlayerController.SetControllerState(PlayerController.EControlState.INACTIVE);

        bool hasAllDrawings = true;
        // The drawing just saved counts, so collecting the last missing one awards the achievement
        // here.
        for (int i = 0; i < (int)DRAWINGTYPE.COUNT; ++i)
        {
            if (SaveGameController.Instance.GetDrawing((DRAWINGTYPE)i) == false)
            {
                hasAllDrawings = false;
            }
        }
        if (hasAllDrawings)
        {
            Achievements.SetAchievement(ACHIEVEMENTS.NEED_A_BIGGER_FRIDGE);
        }
    }

	/// <summary>
	/// Applies the hover rim values to the single cached renderer. It does nothing until Start has
	/// cached one.
	/// </summary>
	public void OnSelectionHover_Enter()
	{
		if (mObjectRenderer != null)
		{
			mObjectRenderer.material.SetColor("_RimColor", m_HoverRimColor);
			mObjectRenderer.material.SetFloat("_RimPower", m_HoverRimPower);
			mObjectRenderer.material.SetFloat("_RimThickness", m_HoverRimThickness);
			mObjectRenderer.material.SetFloat("_RimFade", m_HoverRimFade);
		}
	}
	
	public void OnSelectionHover_Exit()
	{
		if (mObjectRenderer != null)
		{
			mObjectRenderer.material.SetColor("_RimColor", m_FrontendRimColor);
			mObjectRenderer.material.SetFloat("_RimPower", m_FrontendRimPower);
			mObjectRenderer.material.SetFloat("_RimThickness", m_FrontendRimThickness);
			mObjectRenderer.material.SetFloat("_RimFade", m_FrontendRimFade);
		}
	}
}
