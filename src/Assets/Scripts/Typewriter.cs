/*
 * Plays text cutscenes: each scene's localized time header and message pages are typed one
 * character per frame with key sounds. An optional voice clip plays per page, and on pages with no
 * message term, timed subtitles appear for up to four speakers. SetTypewriterScene loads a scene's
 * first page and must come before StartTyping, which starts that page's audio. Update then types,
 * runs subtitles and manages the Skip or Next prompt. AdvanceCutscene is public and is also called
 * by Update when a voice-only page ends. It loads the next page or ends the cutscene.
 */
using UnityEngine;
using I2.Loc;

public class Typewriter : MonoBehaviour {
    /// <summary>
    /// Values are cast to int to index mSceneText, so the serialized array must follow this order.
    /// IsSceneSkippable gives END_EPILOGUE_2 its own rule.
    /// </summary>
    public enum TYPEWRITER_SCENE
    {
        INTRO_MIDNIGHT,
        INTRO_1AM,
        INTRO_2AM,
        INTRO_3AM,
        INTRO_4AM,
        INTRO_EPILOGUE,
        END_4AM_GOOD,
        END_EPILOGUE_1,
        END_EPILOGUE_2,
        COUNT
    };

    private const string CTRL_SKIPPABLE_TEXT = "Skip <sprite=2>";
    private const string CTRL_UNSKIPPABLE_TEXT = "Next <sprite=2>";
    private const string KBD_SKIPPABLE_TEXT = "Skip <sprite=6>";
    private const string KBD_UNSKIPPABLE_TEXT = "Next <sprite=6>";
    /// <summary>
    /// Localization term keys for the prompt. ShowContextControls appends the gamepad or keyboard
    /// button sprite to their translation.
    /// </summary>
    public const string SKIPPABLE_TERM = "Cutscenes/Skip";
    public const string UNSKIPPABLE_TERM = "Cutscenes/Next";

    private const string CTRL_SKIPPABLE_TEXT_SPRITE = "<sprite=2>";
    private const string CTRL_UNSKIPPABLE_TEXT_SPRITE = "<sprite=2>";
    private const string KBD_SKIPPABLE_TEXT_SPRITE = "<sprite=6>";
    private const string KBD_UNSKIPPABLE_TEXT_SPRITE = "<sprite=6>";
    

    private const float DELAY_TIMER = 5.0f;
    /// <summary>
    /// The world-space y that ResetFontPosition returns the text container to for each scene and
    /// page.
    /// </summary>
    private const float INITIAL_Y_POSITION = 78.0f;
    /// <summary>
    /// The range of random time added to mTypeTimer for each character typed.
    /// </summary>
    private const float TYPE_LETTER_MIN_TIME = 0.1f;
    private const float TYPE_LETTER_MAX_TIME = 0.15f;


    /// <summary>
    /// Fixed size of the subtitle arrays. mSubtitleText needs at least this many entries, and every
    /// Subtitles.speaker must be 0 to 3.
    /// </summary>
    private const int NUM_SPEAKERS = 4;

    public TMPro.TextMeshProUGUI mTextMeshMessage;
    private Localize mTextMeshMessageLocalize;
    public TMPro.TextMeshProUGUI mTextMeshHeader;

    public TMPro.TextMeshProUGUI mContextButtonsText;

    public TMPro.TextMeshProUGUI[] mSubtitleText;

    public RectTransform mContainerTransform;

    /// <summary>
    /// One timed line on a voice page. speaker picks the mSubtitleText slot, displayTime is the
    /// number of seconds after page start (mTimer) when it appears, displayDuration is how long it
    /// stays, and term is the localization key.
    /// </summary>
    [System.Serializable]
    public struct Subtitles
    {
        public int speaker;
        public float displayTime;
        public float displayDuration;
        public string term;
    }

    /// <summary>
    /// One cutscene. pages is the page count AdvanceCutscene steps through, so messageTerms needs
    /// at least that many entries. audioClips is optional per page and may be shorter or contain
    /// nulls. time is the header's term. The first entry of mEvidenceUnlocks decides whether the
    /// scene is skippable, and every entry unlocks when the last page finishes.
    /// </summary>
    [System.Serializable]
    public struct SceneText
    {
        public int pages;
        public string time;
        public string[] messageTerms;
        public Subtitles[] subtitles;
        public AudioClip[] audioClips;

        public Evidence.EVIDENCETYPE[] mEvidenceUnlocks;
    }

    public SceneText[] mSceneText;
    /// <summary>
    /// Scales how fast mTypeTimer counts down each frame.
    /// </summary>
    public float mTypeSpeed;
    public PauseMenu mPauseMenu;

    private string mTimeString = "";
    private string mMessageString = "";
    private string mMessageTerm;
    private float mTypeTimer = 0.0f;
    private float mDelayTimer = 0.0f;
    /// <summary>
    /// Remaining display seconds per speaker. UpdateSubtitles fades a speaker's line and hides it
    /// when the value reaches zero.
    /// </summary>
    private float[] mSubtitleTimer = new float[NUM_SPEAKERS];
    /// <summary>
    /// Length of the current page's voice clip, or 0 when the page has none. Zero turns off
    /// subtitles and the voice-only auto-advance.
    /// </summary>
    private float mAudioLength = 0.0f;
    /// <summary>
    /// Seconds since the current page started, frozen while paused. It is compared with subtitle
    /// display times and with the clip length.
    /// </summary>
    private float mTimer = 0.0f;
    private AudioSource mAudioSource;
    /// <summary>
    /// True while the time header is still being typed. Message typing starts only after the header
    /// is done.
    /// </summary>
    private bool mIsTypingHeader = false;
    private bool mIsTyping = false;
    /// <summary>
    /// Set when the current page is fully typed and the cutscene is waiting for AdvanceCutscene.
    /// </summary>
    private bool mIsWaiting = false;
    /// <summary>
    /// Set by AdvanceCutscene on a skippable scene, so the next Update types the rest of the page
    /// in a single frame.
    /// </summary>
    private bool mRushing = false;
    private bool mIsSkippable = false;
    private bool mIsDisplayingControls = false;
    private bool mIsUsingController = false;
    private bool mShowSubtitles = false;
    /// <summary>
    /// Characters typed so far into the header or the message. It is reset between the two and on
    /// each new page.
    /// </summary>
    private int mLetterCount = 0;
    private int mCurrentPage = 0;
    private int mCurrentScene = 0;
    private int mSubtitleCount = 0;

    private bool mPaused = false;

    public bool IsTyping { get { return mIsTyping; } }

    /// <summary>
    /// END_EPILOGUE_2 is skippable once the epilogue has been beaten. Any other scene is skippable
    /// when the first evidence it unlocks is already in the save. A scene with no evidence unlocks
    /// is never skippable.
    /// </summary>
    private bool IsSceneSkippable()
    {
        if(mCurrentScene == (int)TYPEWRITER_SCENE.END_EPILOGUE_2)
        {
            return SaveGameController.Instance.GetBeatenEpilogue();
        }
        else if(mSceneText[mCurrentScene].mEvidenceUnlocks != null && mSceneText[mCurrentScene].mEvidenceUnlocks.Length > 0)
        {
            return SaveGameController.Instance.GetEvidence(mSceneText[mCurrentScene].mEvidenceUnlocks[0]);
        }

        return false;
    }
    /// <summary>
    /// Does nothing while paused. It advances when the page is waiting and either has message text,
    /// has played out its audio, or belongs to a skippable scene. It also advances when the message
    /// has at most one character and the scene is skippable. Otherwise a skippable scene sets
    /// mRushing to finish typing, and a press during typing on a non-skippable scene is ignored.
    /// </summary>
    public void AdvanceCutscene()
    {
        if (mPaused)
            return;

        if ( (mIsWaiting && (mMessageString.Length > 0 || (mTimer >= mAudioLength || mIsSkippable)) ) || (mMessageString.Length <= 1 && mIsSkippable))
        {
            mAudioSource.Stop();
            //If there are more pages
            if (mCurrentPage < (mSceneText[mCurrentScene].pages-1))
            {
                ShowContextControls(mIsSkippable);

                ResetNewPage();
            }
            else
            {
                mAudioSource.Stop();

                SubtitleManager.Instance.AbortSubtitle(0.0f);

                // Clearing mIsTyping stops all further work in Update, which ends the cutscene.
                mIsTyping = false;

                ShowContextControls(false);

                for (int i = 0; i < NUM_SPEAKERS; ++i)
                {
                    mSubtitleText[i].gameObject.SetActive(false);
                }

                // The achievement requires every evidence type below COUNT to be unlocked in the
                // save. The check runs each time a cutscene ends.
                bool achievementUnlocked = true;
                for (int i = 0; i < (int)Evidence.EVIDENCETYPE.COUNT; ++i)
                {
                    if(!SaveGameController.Instance.GetEvidence((Evidence.EVIDENCETYPE)i))
                    {
                        achievementUnlocked = false;
                    }
                }

                if(achievementUnlocked)
                {
                    Achievements.SetAchievement(ACHIEVEMENTS.TRUE_DETECTIVE);
                }
            }

            // Cleared after either branch, so the new page or the ended cutscene does not count as
            // already waiting.
            mIsWaiting = false;
        }
        else if(mIsSkippable)
        {
            mRushing = true;
        }
    }

    /// <summary>
    /// Voice audio is paused only when the page has a clip. The cursor is freed on pause but not
    /// relocked on resume. While paused, Update and AdvanceCutscene do nothing, so typing, mTimer
    /// and subtitles freeze together.
    /// </summary>
    public void TogglePause()
    {
        if (!mPaused)
        {
            if (mAudioLength > 0.0f)
            {
                mAudioSource.Pause();
            }

            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;

            mPaused = true;
        }
        else
        {
            if (mAudioLength > 0.0f)
            {
                mAudioSource.UnPause();
            }

            mPaused = false;
        }
    }

    /// <summary>
    /// Unlocks only when the current page is at or past the last message term; with three terms,
    /// that means page 2 or later. The loop reads mEvidenceUnlocks.Length directly, so the array
    /// must be assigned, even if empty, for every scene that reaches its last page.
    /// </summary>
    private void UnlockEvidence()
    {
        if (mCurrentPage >= mSceneText[mCurrentScene].messageTerms.Length-1)
        {
            for (int i = 0; i < mSceneText[mCurrentScene].mEvidenceUnlocks.Length; ++i)
            {
                Evidence.UnlockEvidence(mSceneText[mCurrentScene].mEvidenceUnlocks[i]);
            }
        }
    }

    /// <summary>
    /// Begins the page prepared by SetTypewriterScene. The header is typed first only if its
    /// translation was found. Subtitles are hidden, mTimer restarts, and the page's clip, if any,
    /// plays through SoundManager with SubtitleManager following it.
    /// </summary>
    public void StartTyping()
    {
        if(mTimeString.Length > 0)
        {
            mIsTypingHeader = true;
        }

        for(int i = 0; i < NUM_SPEAKERS; ++i)
        {
            mSubtitleText[i].gameObject.SetActive(false);
        }

        mIsTyping = true;

        mTypeTimer = Random.Range(TYPE_LETTER_MIN_TIME, TYPE_LETTER_MAX_TIME);

        mSubtitleCount = 0;
        mTimer = 0.0f;

        if (mSceneText[mCurrentScene].audioClips != null && (mSceneText[mCurrentScene].audioClips.Length > mCurrentPage) && mSceneText[mCurrentScene].audioClips[mCurrentPage] != null)
        {
            mAudioSource.clip = mSceneText[mCurrentScene].audioClips[mCurrentPage];
            // The clip length becomes the deadline for voice-only pages. It is also what
            // AdvanceCutscene waits for on a non-skippable page with no message text.
            mAudioLength = mAudioSource.clip.length;
            SoundManager.Instance.PlaySFXAudioSource(mAudioSource);
            SubtitleManager.Instance.BeginSubtitle(mAudioSource);
        }
        else
        {
            mAudioLength = 0.0f;
        }
        mRushing = false;
        mIsWaiting = false;
        mLetterCount = 0;
    }

    /// <summary>
    /// Clears both texts and returns the container to its start height. Audio, the prompt and
    /// subtitles are left alone.
    /// </summary>
    public void Clear()
    {
        mTextMeshHeader.text = string.Empty;
        mTextMeshMessage.text = string.Empty;

        ResetFontPosition();
    }

    /// <summary>
    /// Also stops audio and hides the prompt and subtitles, but does not reset the container
    /// position.
    /// </summary>
    public void ClearAll()
    {
        mTextMeshHeader.text = string.Empty;
        mTextMeshMessage.text = string.Empty;

        ShowContextControls(false);
        mAudioSource.Stop();
        for (int i = 0; i < NUM_SPEAKERS; ++i)
        {
            mSubtitleText[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reflows a message into lines using markers. Any existing two-character backslash-n sequence
    /// becomes a space. Then the first space at or after every numGlyphsPerLine characters becomes
    /// a backslash-n marker, and the next limit is counted from that point. Lines hold 55
    /// characters when the message box is at most 1024 wide, and 75 otherwise. Example: width 800
    /// with the first space from index 55 at index 57 gives a marker at 57 and a next limit of 112.
    /// </summary>
    private string SetEndLines(string str)
    {
        int index = 0;
        int lineBreakIndex = 0;
        int numGlyphsPerLine = mTextMeshMessage.rectTransform.sizeDelta.x <= 1024 ? 55 : 75;
            
        lineBreakIndex += numGlyphsPerLine;
        str = str.Replace("\\n", " ");

        for (index = 0; index < str.Length; ++index)
        {
            if (index >= lineBreakIndex)
            {
                if (str.Substring(index, 1) == " ")
                {
                    // Putting two characters where one space was makes the string one longer. The
                    // loop then steps onto the n, which is not a space.
                    str = str.Substring(0, index) + "\\n" + str.Substring(index + 1);
                    lineBreakIndex = index + numGlyphsPerLine;
                }
            }
        }

        return str;
    }

    /// <summary>
    /// Loads the scene and page 0 without starting typing, so StartTyping must follow. A missing
    /// header translation leaves the header empty, and StartTyping then skips it. A missing message
    /// translation gives an empty message, and the page then waits on its audio or, with no audio,
    /// counts as fully typed at once.
    /// </summary>
    public void SetTypewriterScene(TYPEWRITER_SCENE scene)
    {
        mCurrentScene = (int)scene;
        mCurrentPage = 0;
        mSubtitleCount = 0;

        mTimeString = string.Empty;
        string tempString = string.Empty;
        if(I2.Loc.LocalizationManager.TryGetTermTranslation(mSceneText[mCurrentScene].time, out tempString))
        {
            mTimeString = tempString;
        }

        string tempMessageString = string.Empty;
        if (mCurrentScene < mSceneText.Length)
        {
            if (mCurrentPage < mSceneText[mCurrentScene].messageTerms.Length)
            {
                if (I2.Loc.LocalizationManager.TryGetTermTranslation(mSceneText[mCurrentScene].messageTerms[mCurrentPage], out tempMessageString))
                {
                    mMessageString = tempMessageString;
                }
                else
                {
                    mMessageString = string.Empty;
                }
            }
            else
            {
                mMessageString = string.Empty;
            }
        }
        else
        {
            mMessageString = string.Empty;
        }

        mMessageString = SetEndLines(mMessageString);

        // In the prequel level, a saved PrequelGraveyardSkip flag replaces the evidence-based
        // rule.
        mIsSkippable = IsSceneSkippable();
        if (GameManager.Instance.IsPrequellevel)
        {
            mIsSkippable = SaveGameController.Instance.GetBool("PrequelGraveyardSkip", false);
        }
        mShowSubtitles = true;

        // Non-skippable scenes show their Next prompt only later, once a page is waiting, through
        // UpdateContextControls.
        if (mIsSkippable)
        {
            ShowContextControls(true);
        }

        ResetFontPosition();
    }

    /// <summary>
    /// Raises the container by one font size per line so earlier lines scroll up; at fontSize 36 it
    /// moves 36 units.
    /// </summary>
    private void ShiftFontUp()
    {
        mContainerTransform.localPosition = new Vector3(mContainerTransform.localPosition.x, mContainerTransform.localPosition.y + mTextMeshMessage.fontSize, mContainerTransform.localPosition.z);
    }

    /// <summary>
    /// Puts the container back at INITIAL_Y_POSITION in world space, keeping x and z.
    /// </summary>
    private void ResetFontPosition()
    {
        mContainerTransform.position = new Vector3(mContainerTransform.position.x, INITIAL_Y_POSITION, mContainerTransform.position.z);
    }

    /// <summary>
    /// Turns the page. It resets the container and raises it by two font sizes (72 units at
    /// fontSize 36). It then loads and reflows the next message term and starts that page's clip,
    /// if any. messageTerms[mCurrentPage] is indexed directly, so every page below pages needs a
    /// term. The header is not retyped on later pages.
    /// </summary>
    private void ResetNewPage()
    {
        Clear();
        ShiftFontUp();
        ShiftFontUp();
        mLetterCount = 0;
        mSubtitleCount = 0;
        ++mCurrentPage;

        for (int i = 0; i < NUM_SPEAKERS; ++i)
        {
            mSubtitleText[i].gameObject.SetActive(false);
        }

        string tempMessageString = string.Empty;
        if (I2.Loc.LocalizationManager.TryGetTermTranslation(mSceneText[mCurrentScene].messageTerms[mCurrentPage], out tempMessageString))
        {
            mMessageString = tempMessageString;
        }
        else
        {
            mMessageString = string.Empty;
        }
        mMessageString = SetEndLines(mMessageString);

        if (mSceneText[mCurrentScene].audioClips != null  && (mSceneText[mCurrentScene].audioClips.Length > mCurrentPage) && mSceneText[mCurrentScene].audioClips[mCurrentPage] != null)
        {
            mAudioSource.clip = mSceneText[mCurrentScene].audioClips[mCurrentPage];
            mAudioLength = mAudioSource.clip.length;
            SoundManager.Instance.PlaySFXAudioSource(mAudioSource);
            SubtitleManager.Instance.BeginSubtitle(mAudioSource);
        }
        else
        {
            mAudioLength = 0.0f;
        }

        // mTimer restarts so subtitle times and the clip deadline are measured from the start of
        // this page.
        mTimer = 0.0f;
    }

    /// <summary>
    /// Subtitles run only on pages whose message term is empty and which have a clip, so they stand
    /// in for typed text on voice-only pages.
    /// </summary>
    private void UpdateSubtitles()
    {
        if (!mShowSubtitles)
            return;

        // The test is on the term key, not on its translation.
        if (mSceneText[mCurrentScene].messageTerms.Length > 0 && mSceneText[mCurrentScene].messageTerms[mCurrentPage].Length > 0)
            return;

        if (mAudioLength <= 0.0f)
            return;

        for (int i = 0; i < NUM_SPEAKERS; ++i)
        {
            if (mSubtitleTimer[i] > 0.0f)
            {
                mSubtitleTimer[i] -= Time.deltaTime;
                // Alpha is twice the clamped remaining time, so a line is fully opaque until its
                // last half second and then fades; 0.25 s left gives 0.5.
                mSubtitleText[i].color = new Color(mSubtitleText[i].color.r, mSubtitleText[i].color.g, mSubtitleText[i].color.b,  Mathf.Clamp01(mSubtitleTimer[i])*2.0f);

                if (mSubtitleTimer[i] <= 0.0f)
                {
                    mSubtitleText[i].gameObject.SetActive(false);
                }
            }
        }

        // Every line of this page has been shown, so only the fading above continues.
        if (mSubtitleCount >= mSceneText[mCurrentScene].subtitles.Length)
            return;

        // Fires when mTimer crosses displayTime during this frame. Update adds deltaTime to mTimer
        // after this call, so the window matches. Only the entry at mSubtitleCount is tested, so
        // entries must be in ascending displayTime order. A displayTime of 0 never passes the
        // first comparison.
        if (mTimer < mSceneText[mCurrentScene].subtitles[mSubtitleCount].displayTime && mTimer + Time.deltaTime >= mSceneText[mCurrentScene].subtitles[mSubtitleCount].displayTime)
        {
           
            if(mSubtitleCount >= mSceneText[mCurrentScene].subtitles.Length)
            {
                for (int i = 0; i < NUM_SPEAKERS; ++i)
                {
                    mSubtitleText[i].gameObject.SetActive(false);
                }

                return;
            }

            int speaker = mSceneText[mCurrentScene].subtitles[mSubtitleCount].speaker;
            // A new line for a speaker replaces that speaker's current line and restarts its
            // timer.
            mSubtitleTimer[speaker] = mSceneText[mCurrentScene].subtitles[mSubtitleCount].displayDuration;
            mSubtitleText[speaker].gameObject.SetActive(true);

            string tempString = null;
            if(I2.Loc.LocalizationManager.TryGetTermTranslation(mSceneText[mCurrentScene].subtitles[mSubtitleCount].term, out tempString))
            {
                mSubtitleText[speaker].text = tempString;
            }
            else
            {
                // A missing translation is logged and the slot is shown empty. The entry still
                // counts as shown.
                Debug.LogError("Could not translate " + mSceneText[mCurrentScene].subtitles[mSubtitleCount].term + " term for scene: " + mCurrentScene + " subtitle: " + mSubtitleCount);
                mSubtitleText[speaker].text = null;
            }

            ++mSubtitleCount;
        }
    }

    /// <summary>
    /// Cached here because Start, ClearAll and page setup all use the AudioSource on this object.
    /// </summary>
    private void Awake()
    {
        mAudioSource = GetComponent<AudioSource>();

        ShowContextControls(false);
    }

    private void Start()
    {
        // The volume is set once here from SoundManager's scale.
        mAudioSource.volume = SoundManager.Instance.SoundVolumeScale;

        mTextMeshMessageLocalize = mTextMeshMessage.GetComponent<I2.Loc.Localize>();

        for (int i = 0; i < NUM_SPEAKERS; ++i)
        {
            mSubtitleText[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Records whether the prompt should be visible and rebuilds its text. The Skip or Next term is
    /// chosen by mIsSkippable, not by onoff, and the button sprite matches the current GamepadMode.
    /// If translation fails, the error is logged and the old text stays.
    /// </summary>
    private void ShowContextControls(bool onoff)
    {
        mIsDisplayingControls = onoff;

        if (KeyCodeInputManager.Instance.GamepadMode)
        {
            if (mIsSkippable)
            {
                string tempString = string.Empty;
                if (I2.Loc.LocalizationManager.TryGetTermTranslation(SKIPPABLE_TERM, out tempString))
                {
                    mContextButtonsText.text = tempString + " <sprite=2>";
                }
                else
                {
                    Debug.LogError("Could not localize text");
                }
            }
            else
            {
                string tempString = string.Empty;
                if (I2.Loc.LocalizationManager.TryGetTermTranslation(UNSKIPPABLE_TERM, out tempString))
                {
                    mContextButtonsText.text = tempString + " <sprite=2>";
                }
                else
                {
                    Debug.LogError("Could not localize text");
                }
            }
        }
        else
        {
            if (mIsSkippable)
            {
                string tempString = string.Empty;
                if (I2.Loc.LocalizationManager.TryGetTermTranslation(SKIPPABLE_TERM, out tempString))
                {
                    mContextButtonsText.text = tempString + " <sprite=6>";
                }
                else
                {
                    Debug.LogError("Could not localize text");
                }
            }
            else
            {
                string tempString = string.Empty;
                if (I2.Loc.LocalizationManager.TryGetTermTranslation(UNSKIPPABLE_TERM, out tempString))
                {
                    mContextButtonsText.text = tempString + " <sprite=6>";
                }
                else
                {
                    Debug.LogError("Could not localize text");
                }
            }
        }

        mContextButtonsText.gameObject.SetActive(onoff);
    }

    /// <summary>
    /// Called only while a page is waiting. It rebuilds the prompt when the input device has
    /// changed since the last check. Skippable scenes keep the prompt up throughout; otherwise it
    /// is shown while waiting and hidden when not.
    /// </summary>
    private void UpdateContextControls()
    {
        if (mIsDisplayingControls)
        {
            if (mIsUsingController != KeyCodeInputManager.Instance.GamepadMode)
            {
                ShowContextControls(true);
                mIsUsingController = KeyCodeInputManager.Instance.GamepadMode;
            }

            if (mIsSkippable)
            {
                return;
            }

            if (mIsWaiting == false)
            {
                ShowContextControls(false);
            }
        }
        else
        {
            if (mIsWaiting == true)
            {
                ShowContextControls(true);
            }
        }
    }

	/// <summary>
	/// Runs each frame while typing and not paused: it updates the prompt and subtitles, advances
	/// mTimer, auto-advances voice-only pages whose clip has ended, and then types.
	/// </summary>
	private void Update ()
    {
        if (mIsTyping && !mPaused)
        {
            if(mIsWaiting)
            {
                UpdateContextControls();
            }

            UpdateSubtitles();

            mTimer += Time.deltaTime;
            
            // A voice-only page is done when mTimer passes the clip length. Evidence is unlocked
            // and the page advances without player input.
            if(mTimer > 0.0f && mAudioLength > 0.0f && mTimer > mAudioLength && mMessageString.Length <= 0)
            {
                mIsWaiting = true;
                UnlockEvidence();
                AdvanceCutscene();
                return;
            }

            mTypeTimer -= Time.deltaTime * mTypeSpeed;

            //Ensure that Rush works
            bool doOnce = true;

            // Normally one character is typed per frame. While mRushing is set, the loop keeps
            // typing until the page is complete, and the return there also clears mRushing. Both
            // the header and the message can finish within one rushed frame.
            while (mRushing || doOnce)
            {
                doOnce = false;

                mTypeTimer += Random.Range(TYPE_LETTER_MIN_TIME, TYPE_LETTER_MAX_TIME);

                if (mIsTypingHeader)
                {
                    ++mLetterCount;
                    // Substring(0, n) rewrites the header with one more character per pass; with n
                    // = 3, "Midnight" shows as "Mid".
                    mTextMeshHeader.text = mTimeString.Substring(0, mLetterCount);
                    SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mTypingKeys, 0.02f);

                    if (mLetterCount >= mTimeString.Length)
                    {
                        mIsTypingHeader = false;
                        mLetterCount = 0;
                        // The finished header takes one line, so the container moves up before the
                        // message starts.
                        ShiftFontUp();
                    }
                }
                else
                {
                    if (mLetterCount >= mMessageString.Length)
                    {
                        // With an empty message and no clip, mTimer >= 0 holds and the page waits
                        // at once. With a clip, it waits until the clip ends unless rushing.
                        if(mLetterCount > 0 || mTimer >= mAudioLength || mRushing)
                        {
                            mRushing = false;
                            // Evidence unlocks only on the first change into waiting.
                            if (mIsWaiting == false)
                            {
                                UnlockEvidence();
                            }
                            mIsWaiting = true;
                            return;
                        }
                    }

                    // Messages of at most one character are not typed. AdvanceCutscene's
                    // short-message case moves past them on skippable scenes.
                    if(mMessageString.Length <= 1 || mIsWaiting)
                    {
                        return;
                    }

                    ++mLetterCount;

                    // When the typed prefix completes a backslash-n marker, the container shifts
                    // up. A prefix ending in the lone backslash is not displayed, so half a marker
                    // never shows.
                    if (mMessageString.Substring(0, mLetterCount).EndsWith("\\n"))
                    {
                        ShiftFontUp();
                        SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mTypingKeys, 0.02f);
                    }
                    else if(!mMessageString.Substring(0,mLetterCount).EndsWith("\\"))
                    {
                        mTextMeshMessage.text = mMessageString.Substring(0, mLetterCount);
                        SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mTypingKeys, 0.02f);
                    }
                }
            }
        }
	}

    /// <summary>
    /// Losing window focus during a cutscene asks GameManager to pause unless it is already paused.
    /// Regaining focus does nothing here.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (mIsTyping)
        {
            if (!focusStatus)
            {
                if (GameManager.Instance.mCurrentGameState != GameManager.EGameState.PAUSE)
                {
                    GameManager.Instance.SetPause();
                }
            }
        }
    }
}
