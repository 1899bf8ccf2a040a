using UnityEngine;
using UnityEngine.UI;

/****************************************************************/
/*! \file HourPopup.cs
//! \brief A C# Class that will control In/Out transition happening whenever the player is transitioning from one hour to another.
 */
/****************************************************************/
public class HourPopup : MonoBehaviour
{
    //! Class Data members
    const float WAIT_TIME= 4f;
    /// <summary>
    /// Despite the name, this is the length in seconds of each phase. During the fade in, alpha is
    /// timer / WAIT_TIME, reaching 2 / 4 = 0.5 at 2 s. The text then holds for 2 s and fades from
    /// 0.5 to 0 over 2 s before Hide.
    /// </summary>
    const float TRANSITION_SPEED = 2;
    float mTimer = 0;

    TMPro.TextMeshProUGUI mText = null;
    Text mTopLeftText = null;
    /*!Private mTimer to keep track of the total transition time.*/

    bool mFadingIn = false;
    bool mFadingOut = false;

    bool mFirstTime = false;

    bool mIsPaused = false;

    public I2.Loc.TermData[] m_Terms;

    I2.Loc.Localize m_Localize = null;
    //! Class Methods
    //**************************************
    //!Show method
    public void Show(string term)
    {
        if (DebugScript.Instance.mDebugNOHud)
            return;

        string translation = string.Empty;
        bool validKey = I2.Loc.LocalizationManager.TryGetTermTranslation(term, out translation, false);

        //We need to update this since localize assumes 5AM is the first item regardless of what
        //hour of day it is
        if (validKey && (m_Localize != null))
            m_Localize.SetTerm(term, null);

        mText.enabled = true;
        // The text starts fully transparent, and Update fades it in from here.
        mText.color = new Color(1, 1, 1, 0);
        mText.text = translation;
        mFadingIn = true;
        mFadingOut = false;
        mTimer = 0;
    }

    //! Class Methods
    //**************************************
    //!Show method
    public void Show(int hour)
    {
        if (m_Terms == null)
        {
            Debug.LogWarning("My terms are null... why?");
            return;
        }

        string translation = string.Empty;
        // hour indexes m_Terms directly. Without a translation the text is built from the number,
        // so 7 gives "7:00 AM".
        if (0 <= hour && hour < m_Terms.Length)
        {        
            bool validKey = I2.Loc.LocalizationManager.TryGetTermTranslation(m_Terms[hour].Term, out translation, false);

            //We need to update this since localize assumes 5AM is the first item regardless of what
            //hour of day it is
            if (validKey && (m_Localize != null))
                m_Localize.SetTerm(m_Terms[hour].Term, null);
            else if (!validKey)
                translation = (hour) + ":00 AM";
        }
        else
        {
            translation = "I need a term!";
            Debug.LogWarning("No term valid for the " + hour + " hour");
        }

        mText.enabled = true;
        mText.color = new Color(1, 1, 1, 0);
        mText.text = translation;
        mFadingIn = true;
        mFadingOut = false;
        mTimer = 0;
    }

    //****************************
    //! Hide Method
    /*! 
    * Method for hiding Hour Popup
    */
    public void Hide()
    {
        // Disabling the text stops Update from advancing the timer until the next Show.
        mText.enabled = false;
        mFadingIn = false;
        mFadingOut = true;
    }
    //**************************************
    /*!*Start method*
	 * 
	 */
    /*! 
    * - Cache the TextMesh component
    */
    void Start()
    {
        mTopLeftText = GetComponent<Text>();
        m_Localize = GetComponent<I2.Loc.Localize>();
        // Show dereferences mText, so it must not be called before Start has run.
        mText = SceneManager.Instance.mCenterText;
    }

    //**************************************
    //!Update method
    /*!
     * Fades the text in, holds it, then fades it out and hides it.
     */
    void Update()
    {
        // While the window is unfocused the timer does not advance, so the popup holds its current
        // alpha.
        if (mIsPaused) return;

        if (mText == null) return;
        if (mText.enabled)
        {
            mTimer += Time.deltaTime;
            if (mFadingIn)
            {
                mText.color = new Color(1, 1, 1, mTimer / WAIT_TIME);
                if (mTimer >= TRANSITION_SPEED)
                {
                    mTimer = 0;
                    mFadingIn = false;
                }
            }
            else if (mFadingOut)
            {
                mText.color = new Color(1, 1, 1, .5f - (mTimer / WAIT_TIME));
                if (mTimer >= TRANSITION_SPEED)
                {
                    Hide();
                }
            }
            else if (mTimer >= TRANSITION_SPEED)
            {
                mTimer = 0;
                mFadingOut = true;
            }

        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        mIsPaused = !focusStatus;
    }
}
