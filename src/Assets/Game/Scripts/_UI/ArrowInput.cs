using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using TMPro;
using EventSystem = UnityEngine.EventSystems.EventSystem;


/// <summary>
/// Cycles through a list of terms with left and right arrows, wrapping at both ends and skipping
/// locked terms. While one of the arrows holds UI selection, the horizontal move axis also clicks
/// it.
/// </summary>
public class ArrowInput : MonoBehaviour
{
    public bool m_DisableArrowsOnLimits = false;      //If true disable arrows when reaching limit 
    public bool m_ControlsSlider = false;

    private const float m_SliderRapidStartTime = 0.5f;
    private const float m_SliderMinDelayTime = .1f;
    private float m_SliderMinDelayTimer = 0;

    public float m_NavigationThreshold = 0.75f;       //How far the axis must travel before changing values
    public Button m_LeftArrow;           //The button for the left arrow
    public Button m_RightArrow;

    public TermData[] m_Terms;                  //An array containing all available terms
    [HideInInspector]
    public int m_CurrentTerm;                  //The current term for the text arrow to see

    private int m_AvailableTermCount;          //How many terms are available in this case

    [HideInInspector]
    public TextMeshProUGUI m_TextValue;        //Stores reference of the TextMesh where we show current term
    Localize m_CurrentTextLocalize;            //Stores reference to the text localize to do some checks/updates if there is localization component

    public EventCallback_Int m_EventCallback = null;


    bool[] m_TermLocks;
    bool m_NavigationLocked = false;             //Controls the locking of navigation

    private void Awake()
    {
        //Initializing
        m_AvailableTermCount = m_Terms.Length;     //Getting total terms availables
        // Clamping to 1 keeps the downward wrap in DecreaseTerm landing on index 0 rather than -1.
        m_AvailableTermCount = (m_AvailableTermCount <= 0) ? 1 : m_AvailableTermCount;   //Clamping to minimum 1

        //Making sure the current term is available
        m_CurrentTerm = 0;
        m_CurrentTerm = (m_CurrentTerm < 0) ? 0 : (m_CurrentTerm > m_AvailableTermCount) ? (m_AvailableTermCount - 1) : m_CurrentTerm;

        // Both lookups search children, so the first TextMeshProUGUI and Localize found under this
        // object display the term.
        m_TextValue = gameObject.GetComponentInChildren<TextMeshProUGUI>(); //Getting text component in this gameobject
        m_CurrentTextLocalize = gameObject.GetComponentInChildren<I2.Loc.Localize>();

        // There is one lock flag per term, indexed like m_Terms, and all terms start unlocked.
        m_TermLocks = new bool[m_Terms.Length];

        for (int i = 0; i < m_TermLocks.Length; i++)
        {
            m_TermLocks[i] = false;
        }

        // Hides an arrow at start if the first term already sits at a limit.
        DisableArrowsOnLimits();
    }


    private void IncreaseTerm()
    {
        m_CurrentTerm += 1;

        // Wraps past the last available term back to 0, so terms at or beyond m_AvailableTermCount
        // are never reached by stepping.
        m_CurrentTerm = m_CurrentTerm >= m_AvailableTermCount ? 0 : m_CurrentTerm;

        DisableArrowsOnLimits();
    }

    public void Increase()
    {
        // The start term bounds the skip loop. If every other term is locked, stepping comes back
        // to the start and stops, so the loop ends within one full cycle.
        int startTerm = m_CurrentTerm;
        IncreaseTerm();

        //Skip locked terms, stopping back at the start when all the others are locked
        while (m_TermLocks[m_CurrentTerm] && m_CurrentTerm != startTerm)
        {
            IncreaseTerm();
        }

        // The text refresh and callback run even when the term ends up unchanged, for example when
        // all other terms are locked.
        SetDisplayModeText();

        if (m_EventCallback != null)
            m_EventCallback.Invoke(m_CurrentTerm);
    }



    private void DecreaseTerm()
    {
        m_CurrentTerm -= 1;
        // Wraps below 0 to the last available term. With 3 available terms, 0 goes to 2.
        m_CurrentTerm = m_CurrentTerm < 0 ? (m_AvailableTermCount - 1) : m_CurrentTerm;

        DisableArrowsOnLimits();
    }

    public void Decrease()
    {
        // Same start-term bound as in Increase, stepping downward.
        int startTerm = m_CurrentTerm;
        DecreaseTerm();

        //Skip locked terms, stopping back at the start when all the others are locked
        while (m_TermLocks[m_CurrentTerm] && m_CurrentTerm != startTerm)
        {
            DecreaseTerm();
        }

        SetDisplayModeText();

        if (m_EventCallback != null)
            m_EventCallback.Invoke(m_CurrentTerm);
    }


    //Set the display text
    public void SetDisplayModeText()
    {
        string data;
        //If the passed string is a valid term use the m_CurrentTextLocalize setup (will need to pass new term int and force localize refresh)
        if (I2.Loc.LocalizationManager.TryGetTermTranslation(m_Terms[m_CurrentTerm].Term, out data) && m_CurrentTextLocalize != null)
        {
            m_CurrentTextLocalize.SetTerm(m_Terms[m_CurrentTerm].Term); //Pass the term to localize and force refresh
        }
        //Do regular string setup
        else if (m_TextValue != null)
        {
            m_TextValue.text = m_Terms[m_CurrentTerm].Term;    //Assign to text in and gameobject as a text
        }
        //Problems setting the term. Something is wrong, term data not found and m_TextValue is not defined
        else
        {
            // Builds the message from the parent's name, so this object needs a parent transform
            // here.
            Debug.LogError(transform.parent.gameObject.name + "'s ArrowInput is missing valid term strings!");
        }
    }

    //Set the current term by inputing a int
    //useful to load up workflow based on previous options it has been set
    public void SetCurrentTerm(int index)
    {
        //if the index is invalid just return without doing anything
        if (index < 0 || index >= m_AvailableTermCount)
        {
            Debug.LogError("Passed term index is invalid");
            return;
        }

        // Lock state is not checked, so a locked term can still be set directly.
        m_CurrentTerm = index; //Setting term to index we passed

        DisableArrowsOnLimits();

        SetDisplayModeText();
    }

    /// <summary>
    /// Limits stepping to the first max terms, while m_Terms and the lock array keep their full
    /// length.
    /// </summary>
    public void SetMaxAvailableTerms(int max)
    {
        if (max <= 0 || max > m_Terms.Length)
        {
            Debug.LogError("Passed term index is invalid");
        }

        m_AvailableTermCount = max;
    }


    //Sets a term as locked (cannot be accessed)
    public void SetTermLock(int term, bool _lock = true)
    {
        if (term < 0 || term >= m_AvailableTermCount)
        {
            Debug.LogError("Term Index: " + term + " is beyond the index of m_TermLocks!");
        }
        m_TermLocks[term] = _lock;
    }

    //Disables/Hides the arrows to indicate that you have reached the limit meaning max or min
    private void DisableArrowsOnLimits()
    {
        // With the flag off the arrows are never touched here, since wrapping means both
        // directions always lead somewhere.
        if (m_DisableArrowsOnLimits)    //If true disable arrows
        {
            //Testing if we reach the max count of terms minus 1 due to zero index
            if (IsHighestAvailableTerm(m_CurrentTerm))
            {
                // The right arrow hides when no unlocked term exists above the current one within
                // the available count.
                m_RightArrow.gameObject.SetActive(false);
            }
            else
            {
                m_RightArrow.gameObject.SetActive(true);
            }

            if (IsLowestAvailableTerm(m_CurrentTerm))
            {
                m_LeftArrow.gameObject.SetActive(false);
            }
            else
            {
                m_LeftArrow.gameObject.SetActive(true);
            }
        }
    }

    public bool IsLowestAvailableTerm(int term)
    {
        if (term < 0 || term >= m_AvailableTermCount)
        {
            Debug.LogError("Term Index: " + term + " is beyond the index of m_TermLocks!");
        }

        if (m_TermLocks[term])
        {
        }

        // Any unlocked term below this one means it is not the lowest, so term 0 always counts as
        // lowest.
        for (int i = term - 1; i >= 0; i--)       //Scan from the bottom
        {
            if (!m_TermLocks[i])
            {
                return false;
            }
        }

        return true;
    }

    public bool IsHighestAvailableTerm(int term)
    {
        if (term < 0 || term >= m_AvailableTermCount)
        {
            Debug.LogError("Term Index: " + term + " is beyond the index of m_TermLocks!");
        }

        if (m_TermLocks[term])
        {
            Debug.LogError("Term is locked!");
        }

        // The scan stops at m_AvailableTermCount, so unlocked terms beyond that limit do not
        // count.
        for (int i = term + 1; i < m_AvailableTermCount; i++)       //Scan from the top
        {
            if (!m_TermLocks[i])
            {
                return false;
            }
        }

        return true;
    }


    // Update is called once per frame
    void Update()
    {
        // Only the arrow that currently holds UI selection reacts to the axis.
        GameObject sel = EventSystem.current.currentSelectedGameObject;

        if (sel == m_LeftArrow.gameObject)
        {
            // While the strafe-left keyboard control is held, the axis is not read this frame.
            if (KeyCodeInputManager.Instance.GetControlKeyboard(KeyCodeInputManager.GAME_CONTROLS.GC_STRAFE_LEFT))
            {
                return;
            }

            float xAxis = KeyCodeInputManager.Instance.GetAxis(KeyCodeInputManager.GAME_AXIS.GA_MOVE_X);
            
            // unlock if not delaying
            if (xAxis > -m_NavigationThreshold)
            {
                m_NavigationLocked = false;
                m_SliderMinDelayTimer = 0;
            }
            // dont trigger events if the slider is delaying
            else if (!m_NavigationLocked)
            {
                print(xAxis);
                // A plain selector fires one click per push and stays locked until the axis
                // returns. A slider instead repeats a click every 0.1 s of unscaled time for as
                // long as it is held, which keeps working when timeScale is 0.
                if (!m_ControlsSlider)
                {
                    // lock and fire off the event
                    m_NavigationLocked = true;
                    m_LeftArrow.onClick.Invoke();
                }
                else
                {
                    m_SliderMinDelayTimer += Time.unscaledDeltaTime;

                    if (m_SliderMinDelayTimer >= m_SliderMinDelayTime)
                    {
                        m_SliderMinDelayTimer = 0.0f;
                        m_LeftArrow.onClick.Invoke();
                    }
                }
            }
        }
        else if (sel == m_RightArrow.gameObject)
        {
            if (KeyCodeInputManager.Instance.GetControlKeyboard(KeyCodeInputManager.GAME_CONTROLS.GC_STRAFE_RIGHT))
            {
                return;
            }

            float xAxis = KeyCodeInputManager.Instance.GetAxis(KeyCodeInputManager.GAME_AXIS.GA_MOVE_X);
            // Mirrors the left arrow with the axis sign reversed.
            if (xAxis < m_NavigationThreshold)
            {
                m_NavigationLocked = false;
                m_SliderMinDelayTimer = 0;
            }
            else if (!m_NavigationLocked)
            {
                if (!m_ControlsSlider)
                {
                    m_NavigationLocked = true;
                    m_RightArrow.onClick.Invoke();
                }
                else
                {
                    m_SliderMinDelayTimer += Time.unscaledDeltaTime;

                    if (m_SliderMinDelayTimer >= m_SliderMinDelayTime)
                    {
                        m_SliderMinDelayTimer = 0.0f;
                        m_RightArrow.onClick.Invoke();
                    }
                }
            }
        }
    }
}
