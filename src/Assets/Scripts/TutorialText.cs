/*
 * Shows control hints one at a time, each a TextMeshPro object chosen by tutorial type and by
 * whether a gamepad or keyboard is in use. Start prepares every hint once: it writes the bound
 * keyboard key into each keyboard hint, hides all hints and loads the player's show-tutorials
 * setting. ShowTutorial checks game state, settings and saved flags, then picks a hint, starts it
 * at zero alpha and records it as seen. Update fades the hint in over two seconds, holds it for
 * four and fades it out over two, after which HideTutorial deactivates it.
 */
using UnityEngine;
using I2.Loc;

public class TutorialText : MonoBehaviour {
    /// <summary>
    /// Seconds a hint stays at its peak opacity. Update compares it with mHintTimer, which is reset
    /// to zero when the fade-in ends.
    /// </summary>
    private const float WAIT_TIME = 4.0f;
    /// <summary>
    /// This is a length in seconds, not a rate: the fade-in and the fade-out each end once
    /// mHintTimer reaches it.
    /// </summary>
    private const float TRANSITION_SPEED = 2.0f;

    /// <summary>
    /// Values are cast to int for the Tutorial_ save keys in IsTutorialUsed and looped over in
    /// Start. Reordering or inserting entries therefore changes which saved flag each tutorial
    /// reads.
    /// </summary>
    public enum TutorialType
    {
        SURVIVE_THE_NIGHT,
        DONT_WAKE_HIM,
        KEEP_MOVING,
        CANDLE_SAFETY,
        RUN,
        PICKUP,
        COLLECT_DRAWING,
        COLLECT_ITEM,
        MATCH,
        LIGHT_CANDLE_MATCH,
        LIGHT_CANDLE_CANDLE,
        STRUGGLE,
        SKIP_TO_GRAVEYARD,
        CHECK_MAP,
        PICK_UP_ITEM,
        PLACE_ITEM,
        /// <summary>
        /// This is the loop bound in Start, not a tutorial, and neither lookup maps it to a hint.
        /// </summary>
        COUNT
    };

    /// <summary>
    /// Hints prefixed KBD_ and CTRL_ are the keyboard and gamepad versions of the same prompt. The
    /// others are shown whatever the input device.
    /// </summary>
    public TMPro.TextMeshProUGUI m_SurviveTheNight;
    public TMPro.TextMeshProUGUI m_SafetyHint;
    public TMPro.TextMeshProUGUI m_KBD_RunHint;
    public TMPro.TextMeshProUGUI m_CTRL_RunHint;
    public TMPro.TextMeshProUGUI m_KBD_PickupHint;
    public TMPro.TextMeshProUGUI m_CTRL_PickupHint;
    public TMPro.TextMeshProUGUI m_KBD_CollectHint;
    public TMPro.TextMeshProUGUI m_CTRL_CollectHint;
    public TMPro.TextMeshProUGUI m_KBD_MatchHint;
    public TMPro.TextMeshProUGUI m_CTRL_MatchHint;
    public TMPro.TextMeshProUGUI m_KBD_LightHint;
    public TMPro.TextMeshProUGUI m_CTRL_LightHint;
    public TMPro.TextMeshProUGUI m_LightWillWakeHim;
    public TMPro.TextMeshProUGUI m_KeepMoving;
    public TMPro.TextMeshProUGUI m_KBD_SkipToGraveyardHint;
    public TMPro.TextMeshProUGUI m_CTRL_SkipToGraveyardHint;
    public TMPro.TextMeshProUGUI m_KBD_CheckMap;
    public TMPro.TextMeshProUGUI m_CTRL_CheckMap;
    public TMPro.TextMeshProUGUI m_KBD_PickUpItem;
    public TMPro.TextMeshProUGUI m_CTRL_PickUpItem;
    public TMPro.TextMeshProUGUI m_KBD_PlaceItem;
    public TMPro.TextMeshProUGUI m_CTRL_PlaceItem;

    /// <summary>
    /// Holds the hint being shown or last shown. It stays assigned after HideTutorial deactivates
    /// it, so ShowTutorial and Update test activeSelf, not null, to know whether a hint is on
    /// screen.
    /// </summary>
    private TMPro.TextMeshProUGUI mActiveHint;
    /// <summary>
    /// Seconds spent in the current phase (fade-in, hold or fade-out). It is reset when a hint is
    /// shown and when the fade-in or the hold ends.
    /// </summary>
    private float mHintTimer = 0.0f;
    private float mStruggleTimer = 0.0f;

    /// <summary>
    /// When both flags are false and a hint is active, Update is in the hold phase, counting toward
    /// WAIT_TIME.
    /// </summary>
    private bool mFadingIn = false;
    private bool mFadingOut = false;
    /// <summary>
    /// Loaded from the ShowTutorials save key in Start. When it is false, only forced calls to
    /// ShowTutorial display anything.
    /// </summary>
    private bool mShowTutorials = false;

    /// <summary>
    /// Maps a type to its hint object for the given device. For keyboard hints it also replaces
    /// every @ in the object's text with the bound key's name wrapped in a TextMeshPro color tag,
    /// editing the component in place. Start calls it once per type and device, so the @ is already
    /// gone if the same object is reached again. Types with no branch here (LIGHT_CANDLE_MATCH,
    /// STRUGGLE, COUNT) return null.
    /// </summary>
    private TMPro.TextMeshProUGUI InsertTutorialSymbol(TutorialType type, bool forGamepad)
    {
        TMPro.TextMeshProUGUI temp = null;

        if (type == TutorialType.CANDLE_SAFETY)
        {
            temp = m_SafetyHint;
        }
        else if (type == TutorialType.SURVIVE_THE_NIGHT)
        {
            temp = m_SurviveTheNight;
        }
        else if (type == TutorialType.DONT_WAKE_HIM)
        {
            temp = m_LightWillWakeHim;
        }
        else if (type == TutorialType.KEEP_MOVING)
        {
            temp = m_KeepMoving;
        }
        else if (type == TutorialType.LIGHT_CANDLE_CANDLE)
        {
            if (forGamepad)
            {
                temp = m_CTRL_LightHint;
            }
            else
            {
                temp = m_KBD_LightHint;
                // Example: with INTERACT bound to KeyCode.E, "Press @ to light" becomes "Press
                // <#ffa000>E</color> to light", because ToString gives the enum name.
                temp.text = temp.text.Replace("@", "<#ffa000>" + KeyCodeInputManager.Instance.m_KeyboardControls[(int)KeyCodeInputManager.ControlType.INTERACT].ToString() + "</color>");
            }
        }
        else if (type == TutorialType.MATCH)
        {
            if (forGamepad)
            {
                temp = m_CTRL_MatchHint;
            }
            else
            {
                temp = m_KBD_MatchHint;
                temp.text = temp.text.Replace("@", "<#ffa000>" + KeyCodeInputManager.Instance.m_KeyboardControls[(int)KeyCodeInputManager.ControlType.INTERACT].ToString() + "</color>");
            }
        }
        else if (type == TutorialType.PICKUP)
        {
            if (forGamepad)
            {
                temp = m_CTRL_PickupHint;
            }
            else
            {
                temp = m_KBD_PickupHint;
                temp.text = temp.text.Replace("@", "<#ffa000>" + KeyCodeInputManager.Instance.m_KeyboardControls[(int)KeyCodeInputManager.ControlType.PICKUP].ToString() + "</color>");
            }
        }
        else if (type == TutorialType.COLLECT_DRAWING)
        {
            if (forGamepad)
            {
                temp = m_CTRL_CollectHint;
            }
            else
            {
                temp = m_KBD_CollectHint;
                temp.text = temp.text.Replace("@", "<#ffa000>" + KeyCodeInputManager.Instance.m_KeyboardControls[(int)KeyCodeInputManager.ControlType.PICKUP].ToString() + "</color>");
            }
        }
        else if (type == TutorialType.COLLECT_ITEM)
        {
            // COLLECT_ITEM shares its hint objects with COLLECT_DRAWING, so the COLLECT_DRAWING
            // branch has already made this substitution by the time Start reaches this type.
            if (forGamepad)
            {
                temp = m_CTRL_CollectHint;
            }
            else
            {
                temp = m_KBD_CollectHint;
                temp.text = temp.text.Replace("@", "<#ffa000>" + KeyCodeInputManager.Instance.m_KeyboardControls[(int)KeyCodeInputManager.ControlType.PICKUP].ToString() + "</color>");
            }
        }
        else if (type == TutorialType.RUN)
        {
            if (forGamepad)
            {
                temp = m_CTRL_RunHint;
            }
            else
            {
                temp = m_KBD_RunHint;
                temp.text = temp.text.Replace("@", "<#ffa000>" + KeyCodeInputManager.Instance.m_KeyboardControls[(int)KeyCodeInputManager.ControlType.RUN].ToString() + "</color>");
            }
        }
        else if (type == TutorialType.SKIP_TO_GRAVEYARD)
        {
            if (forGamepad)
            {
                temp = m_CTRL_SkipToGraveyardHint;
            }
            else
            {
                temp = m_KBD_SkipToGraveyardHint;
                temp.text = temp.text.Replace("@", "<#ffa000>" + KeyCodeInputManager.Instance.m_KeyboardControls[(int)KeyCodeInputManager.ControlType.INTERACT].ToString() + "</color>");
            }
        }
        else if (type == TutorialType.CHECK_MAP)
        {
            if (forGamepad)
            {
                temp = m_CTRL_CheckMap;
            }
            else
            {
                temp = m_KBD_CheckMap;
                temp.text = temp.text.Replace("@", "<#ffa000>" + KeyCodeInputManager.Instance.m_KeyboardControls[(int)KeyCodeInputManager.ControlType.PICKUP].ToString() + "</color>");
            }
        }
        else if(type == TutorialType.PICK_UP_ITEM)
        {
            if (forGamepad)
            {
                temp = m_CTRL_PickUpItem;
            }
            else
            {
                temp = m_KBD_PickUpItem;
                temp.text = temp.text.Replace("@", "<#ffa000>" + KeyCodeInputManager.Instance.m_KeyboardControls[(int)KeyCodeInputManager.ControlType.PICKUP].ToString() + "</color>");
            }
        }
        else if(type == TutorialType.PLACE_ITEM)
        {
            if(forGamepad)
            {
                temp = m_CTRL_PlaceItem;
            }
            else
            {
                temp = m_KBD_PlaceItem;
                temp.text = temp.text.Replace("@", "<#ffa000>" + KeyCodeInputManager.Instance.m_KeyboardControls[(int)KeyCodeInputManager.ControlType.PICKUP].ToString() + "</color>");
            }
        }

        return temp;
    }

    /// <summary>
    /// Uses the same type-to-object mapping as InsertTutorialSymbol but does not edit text. The
    /// device comes from GamepadMode at call time, so a hint shown after a device switch uses the
    /// matching version. Returns null for types with no branch.
    /// </summary>
    private TMPro.TextMeshProUGUI GetTutorialGameObject(TutorialType type)
    {
        TMPro.TextMeshProUGUI temp = null;

        bool usingController = KeyCodeInputManager.Instance.GamepadMode;

        if (type == TutorialType.CANDLE_SAFETY)
        {
            temp = m_SafetyHint;
        }
        else if (type == TutorialType.SURVIVE_THE_NIGHT)
        {
            temp = m_SurviveTheNight;
        }
        else if (type == TutorialType.DONT_WAKE_HIM)
        {
            temp = m_LightWillWakeHim;
        }
        else if (type == TutorialType.KEEP_MOVING)
        {
            temp = m_KeepMoving;
        }
        else if (type == TutorialType.LIGHT_CANDLE_CANDLE)
        {
            if (usingController)
            {
                temp = m_CTRL_LightHint;
            }
            else
            {
                temp = m_KBD_LightHint;
            }
        }
        else if (type == TutorialType.MATCH)
        {
            if (usingController)
            {
                temp = m_CTRL_MatchHint;
            }
            else
            {
                temp = m_KBD_MatchHint;
            }
        }
        else if (type == TutorialType.PICKUP)
        {
            if (usingController)
            {
                temp = m_CTRL_PickupHint;
            }
            else
            {
                temp = m_KBD_PickupHint;
            }
        }
        else if (type == TutorialType.COLLECT_DRAWING)
        {
            if (usingController)
            {
                temp = m_CTRL_CollectHint;
            }
            else
            {
                temp = m_KBD_CollectHint;
            }
        }
        else if (type == TutorialType.COLLECT_ITEM)
        {
            if (usingController)
            {
                temp = m_CTRL_CollectHint;
            }
            else
            {
                temp = m_KBD_CollectHint;
            }
        }
        else if (type == TutorialType.RUN)
        {
            if (usingController)
            {
                temp = m_CTRL_RunHint;
            }
            else
            {
                temp = m_KBD_RunHint;
            }
        }
        else if (type == TutorialType.SKIP_TO_GRAVEYARD)
        {
            if (usingController)
            {
                temp = m_CTRL_SkipToGraveyardHint;
            }
            else
            {
                temp = m_KBD_SkipToGraveyardHint;
            }
        }
        else if (type == TutorialType.CHECK_MAP)
        {
            if (usingController)
            {
                temp = m_CTRL_CheckMap;
            }
            else
            {
                temp = m_KBD_CheckMap;
            }
        }
        else if (type == TutorialType.PICK_UP_ITEM)
        {
            if (usingController)
            {
                temp = m_CTRL_PickUpItem;
            }
            else
            {
                temp = m_KBD_PickUpItem;
            }
        }
        else if (type == TutorialType.PLACE_ITEM)
        {
            if (usingController)
            {
                temp = m_CTRL_PlaceItem;
            }
            else
            {
                temp = m_KBD_PlaceItem;
            }
        }

        return temp;
    }

    /// <summary>
    /// A tutorial counts as used when its save key holds a value above zero, e.g. Tutorial_4 for
    /// RUN. A missing key reads as 0, which means unused.
    /// </summary>
    private bool IsTutorialUsed(TutorialType type)
    {
        if (SaveGameController.Instance.GetInt("Tutorial_" + (int)type, 0) > 0)
            return true;
        return false;
    }

    /// <summary>
    /// The guards run in order. Outside gameplay nothing shows, even when forced. Forcing skips the
    /// settings check and both saved-flag checks, but not the check for an already visible hint. On
    /// success the hint starts invisible, the fade-in begins from timer zero, and the type is saved
    /// as shown so later unforced calls return early.
    /// </summary>
    public void ShowTutorial(TutorialType type, bool forced = false)
    {
        if (GameManager.Instance.mCurrentGameState != GameManager.EGameState.GAMEPLAY)
            return;

        if (!mShowTutorials && !forced)
            return;

        if (SaveGameController.Instance.GetTutorial(type) == true && !forced)
            return;

        // Only one hint is visible at a time. A request made while another is visible is dropped,
        // not queued.
        if (mActiveHint != null && mActiveHint.gameObject.activeSelf)
            return;

        if (!IsTutorialUsed(type) || forced)
        {
            mActiveHint = GetTutorialGameObject(type);
            mActiveHint.gameObject.SetActive(true);
            // Alpha starts at zero so that Update's fade-in begins from fully transparent.
            mActiveHint.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

            mFadingIn = true;
            mFadingOut = false;
            mHintTimer = 0.0f;

            SaveGameController.Instance.SaveTutorial(type, true);
        }
    }

	/// <summary>
	/// Cancels any fade so Update does nothing more with this hint, then hides it. mActiveHint
	/// keeps its reference. It works when no hint has been shown yet, as in Start.
	/// </summary>
	public void HideTutorial()
    {
        mFadingIn = false;
        mFadingOut = false;

        if (mActiveHint != null)
        {
            mActiveHint.gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// Runs the key substitution for both devices of every type before any hint can be shown. This
	/// puts the key names in place before GetTutorialGameObject picks a hint.
	/// </summary>
	private void Start()
    {
        for(int i = 0; i < (int)TutorialType.COUNT; ++i)
        {
            TMPro.TextMeshProUGUI tempObject = InsertTutorialSymbol((TutorialType)i, true);
            if (tempObject != null)
            {
                tempObject.gameObject.SetActive(false);
                // The I2 Localize component is disabled after the substitution, so activating the
                // object later does not re-localize it over the inserted key name.
                Localize localizedComponent = tempObject.GetComponent<Localize>();
                if (localizedComponent != null)
                {
                    localizedComponent.enabled = false;
                }
            }

            tempObject = InsertTutorialSymbol((TutorialType)i, false);
            if (tempObject != null)
            {
                tempObject.gameObject.SetActive(false);
                Localize localizedComponent = tempObject.GetComponent<Localize>();
                if (localizedComponent != null)
                {
                    localizedComponent.enabled = false;
                }
            }
        }

        // The default is true, so a player with no saved setting sees tutorials.
        mShowTutorials = SaveGameController.Instance.GetBool("ShowTutorials", true);

        HideTutorial();
	}

    /// <summary>
    /// Drives the fade cycle. With TRANSITION_SPEED 2 and WAIT_TIME 4, a hint fades in for 2 s,
    /// holds for 4 s and fades out for 2 s, about 8 s in all.
    /// </summary>
    private void Update()
    {
        // A forced hint still animates when tutorials are off, because mActiveHint is set in that
        // case.
        if (!mShowTutorials && mActiveHint == null)
            return;

        if (mActiveHint != null && mActiveHint.gameObject.activeSelf)
        {
            mHintTimer += Time.deltaTime;

            if (mFadingIn)
            {
                // Dividing by 2.666 instead of TRANSITION_SPEED makes the fade-in peak near 0.75
                // alpha: about 0.375 at 1 s and about 0.75 at 2 s.
                mActiveHint.color = new Color(1.0f, 1.0f, 1.0f, mHintTimer / 2.666f);

                if (mHintTimer >= TRANSITION_SPEED)
                {
                    mHintTimer = 0.0f;
                    mFadingIn = false;
                }
            }
            else if (mFadingOut)
            {
                // Mirrors the fade-in from its peak: alpha is about 0.375 at 1 s and about 0 at 2
                // s, when HideTutorial deactivates the hint.
                mActiveHint.color = new Color(1.0f, 1.0f, 1.0f, 0.75f - (mHintTimer / 2.666f));

                if (mHintTimer >= TRANSITION_SPEED)
                {
                    HideTutorial();
                }
            }
            else if (mHintTimer >= WAIT_TIME)
            {
                // The hold ends after WAIT_TIME. The timer restarts so the fade-out gets its own
                // two seconds.
                mHintTimer = 0.0f;
                mFadingOut = true;
            }
        }
    }
}
