/*
 * Persistent singleton that holds the per-level lost-item table and drives the on-screen unlock
 * message. DisplayUnlockedMessage looks up the localized text and starts a state machine that
 * Update advances. The message types one letter at a time at random intervals, stays for three
 * seconds, fades out over two seconds, then hides. A failed translation logs an error and turns
 * the message off.
 */
using UnityEngine;

public class LostItemsManager : MonoBehaviour 
{
	/// <summary>
	/// Sizes the level table, so the level indices used to read it must lie in 0 to 5.
	/// </summary>
	public const int MAXLEVELS = 6;

	private const float TYPE_LETTER_MIN_TIME = 0.1f;
	private const float TYPE_LETTER_MAX_TIME = 0.15f;
	private const float TYPE_DISPLAY_TIME = 3.0f;
	private const float TYPE_FADEOUT_TIME = 2.0f;

	public struct LostItemData
	{
		public LostItem.LOSTITEMTYPE m_LostItem;
	}

	private enum UnlockedMessageState
	{
		INVALID = -1,
		OFF,
		TYPING,
		IDLE,
		FADING_OUT,
		COUNT
	}

	public TMPro.TextMeshProUGUI m_UnlockedMessage;
	private string m_TranslatedTerm = string.Empty;
	private float m_Timer = 0;
	private int m_LetterCount = 0;
	/// <summary>
	/// Starts as INVALID until Start sets OFF; Update's default branch does nothing for both.
	/// </summary>
	private UnlockedMessageState m_UnlockedMessageState = UnlockedMessageState.INVALID;
	public float m_TypeSpeed = 1.0f;

	public Color m_BackingsLockedColor;
	public Color m_BackingsUnLockedColor;

	private static LostItemsManager sInstance;
	public LostItemData[] m_NormalLevelData;

	public static LostItemsManager Instance
	{
		get {
			return sInstance;
		}
	}

	void Awake()
	{ 
		// The first instance survives scene loads and builds the table once; any later copy
		// destroys itself.
		if(sInstance == null) 
		{
			sInstance = this;
			DontDestroyOnLoad(gameObject);
			AssignPresetLevelData();
		}
		else
		{
			Destroy (gameObject);
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		HideUnlockedMessage();
	}

	void AssignPresetLevelData()
	{
		// Every entry is first cleared to INVALID, then levels 0 to 2 get a lost item, and levels
		// 3 to 5 are left with none.
		m_NormalLevelData = new LostItemData[MAXLEVELS];
		for (int i = 0; i < MAXLEVELS; ++i)
		{
			m_NormalLevelData[i].m_LostItem = LostItem.LOSTITEMTYPE.INVALID;
		}
		
		// NORMAL LEVEL LOST ITEMS
		m_NormalLevelData[0].m_LostItem = LostItem.LOSTITEMTYPE.LOSTITEM_01;
		m_NormalLevelData[1].m_LostItem = LostItem.LOSTITEMTYPE.LOSTITEM_02;
		m_NormalLevelData[2].m_LostItem = LostItem.LOSTITEMTYPE.LOSTITEM_03;
		m_NormalLevelData[3].m_LostItem = LostItem.LOSTITEMTYPE.INVALID;
		m_NormalLevelData[4].m_LostItem = LostItem.LOSTITEMTYPE.INVALID;
		m_NormalLevelData[5].m_LostItem = LostItem.LOSTITEMTYPE.INVALID;
	}

	public void HideUnlockedMessage()
	{
		m_UnlockedMessageState = UnlockedMessageState.OFF;
		
		if (m_UnlockedMessage != null)
		{
			m_UnlockedMessage.gameObject.SetActive(false);
		}
	}

	public void DisplayUnlockedMessage(string term)
	{
		string translation = "";
		if (I2.Loc.LocalizationManager.TryGetTermTranslation (term, out translation))
		{
			m_UnlockedMessageState = UnlockedMessageState.TYPING;
			m_TranslatedTerm = translation;
			m_UnlockedMessage.text = string.Empty;
			
			m_UnlockedMessage.gameObject.SetActive(true);
			// The first letter appears after a random 0.1 to 0.15 second delay.
			m_Timer = UnityEngine.Random.RandomRange(TYPE_LETTER_MIN_TIME, TYPE_LETTER_MAX_TIME);
			m_LetterCount = 0;
			
			Color c = m_UnlockedMessage.color;
			c.a = 1.0f;
			m_UnlockedMessage.color = c;
		}
		else
		{
			Debug.LogError("Could not translate " + term);

			m_UnlockedMessageState = UnlockedMessageState.OFF;
			m_TranslatedTerm = null;
			m_UnlockedMessage.text = null;
			m_UnlockedMessage.gameObject.SetActive(false);
		}
	}

	// Update is called once per frame
	void Update () 
	{
		switch (m_UnlockedMessageState)
		{
		case UnlockedMessageState.TYPING:
			{
				// Only typing is scaled by m_TypeSpeed; a value of 2 halves each letter delay. At
				// most one letter is added per frame, even if the timer falls far below zero.
				if ((m_Timer-=Time.deltaTime * m_TypeSpeed) <= 0)
				{
					// Shows one more letter each time the timer runs out; a five-letter text moves
					// to IDLE on its fifth reveal.
					m_UnlockedMessage.text = m_TranslatedTerm.Substring(0, ++m_LetterCount);	
					if (m_LetterCount >= m_TranslatedTerm.Length)
					{
						m_UnlockedMessageState = UnlockedMessageState.IDLE;
						m_LetterCount = m_TranslatedTerm.Length;
						m_Timer = TYPE_DISPLAY_TIME;
					}
					else
					{
						m_Timer = UnityEngine.Random.RandomRange(TYPE_LETTER_MIN_TIME, TYPE_LETTER_MAX_TIME);
					}
				}
			}
			break;
		case UnlockedMessageState.IDLE:
			{
				if ((m_Timer-=Time.deltaTime) <= 0)
				{
					m_UnlockedMessageState = UnlockedMessageState.FADING_OUT;
					m_Timer = TYPE_FADEOUT_TIME;
				}
			}
			break;
		case UnlockedMessageState.FADING_OUT:
			{
				if ((m_Timer-=Time.deltaTime) <= 0)
				{
					m_UnlockedMessageState = UnlockedMessageState.OFF;
					m_Timer = 0.0f;
					m_UnlockedMessage.gameObject.SetActive(false);
				}
				// Alpha is the remaining fraction of the two-second fade; with one second left it
				// is 0.5. On the final frame the timer is reset to 0, so alpha ends at exactly 0.
				float normalised = m_Timer / TYPE_FADEOUT_TIME;
				Color c = m_UnlockedMessage.color;
				c.a = normalised;
				m_UnlockedMessage.color = c;
			}
			break;
		default:
			break;
		}
	}
}
