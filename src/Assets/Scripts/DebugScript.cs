using UnityEngine;

// The in-game debug options of developer mode (DeveloperModeScreen's prefs): no HUD ("NoHUD"), and with "InGameDebugMenu"
// the enemies' labels and EventManager's debug event menu, driven from the keyboard:
//   ~ (BackQuote)   open the menu / back from an event list to the main menu / close the menu
//   main menu:      1 Misc, 2 Timothy, 3 Lillian, 4 Thomas, 5 Caleb (their event lists), 6 event system on/off
//   event list:     1-8 force that event, 9 previous page, 0 next page
public class DebugScript : MonoBehaviour
{
	private const int EVENTS_PER_PAGE = 8;
	private const int NUM_SUBMENUS = 5;

	public bool mDebugShowEnemies;
	public bool mDebugNOHud;

	private bool mInGameDebugMenu;

	static DebugScript sInstance;

	public static DebugScript Instance
	{
		get { return sInstance; }
	}

	private void Awake()
	{
		sInstance = this;

		mDebugNOHud = SaveGameController.Instance.GetBool("NoHUD");
		mInGameDebugMenu = SaveGameController.Instance.GetBool("InGameDebugMenu");
		mDebugShowEnemies = mInGameDebugMenu;
	}

	private void Update()
	{
		EventManager eventManager = EventManager.Instance;
		if (eventManager == null)
		{
			return;
		}

		if (mInGameDebugMenu)
		{
			UpdateDebugEventMenuKeys(eventManager);
		}

		eventManager.UpdateDebugEventMenu();
	}

	private void UpdateDebugEventMenuKeys(EventManager eventManager)
	{
		if (Input.GetKeyDown(KeyCode.BackQuote))
		{
			if (!eventManager.mDebugEventMenu)
			{
				eventManager.mDebugEventMenu = true;
				eventManager.mDebugEventsMainMenu = true;
			}
			else if (!eventManager.mDebugEventsMainMenu)
			{
				eventManager.mDebugEventsMainMenu = true;
			}
			else
			{
				eventManager.mDebugEventMenu = false;
			}
			return;
		}

		if (!eventManager.mDebugEventMenu)
		{
			return;
		}

		int number = GetNumberKeyDown();
		if (number < 0)
		{
			return;
		}

		if (eventManager.mDebugEventsMainMenu)
		{
			if (number >= 1 && number <= NUM_SUBMENUS)
			{
				eventManager.mDebugEventsSubMenu = number - 1;
				eventManager.mDebugEventsStartIndex = 0;
				eventManager.mDebugEventsMainMenu = false;
			}
			else if (number == NUM_SUBMENUS + 1)
			{
				eventManager.mDebugEventsOff = !eventManager.mDebugEventsOff;
				eventManager.SetFreezeEvents(eventManager.mDebugEventsOff);
				Debug.Log("[DEBUG] Event System: " + (eventManager.mDebugEventsOff ? "OFF" : "ON"));
			}
		}
		else if (number >= 1 && number <= EVENTS_PER_PAGE)
		{
			eventManager.ForceStartEvent(number - 1);
		}
		else if (number == 9)
		{
			eventManager.mDebugEventsStartIndex = Mathf.Max(0, eventManager.mDebugEventsStartIndex - EVENTS_PER_PAGE);
		}
		else if (number == 0)
		{
			eventManager.mDebugEventsStartIndex += EVENTS_PER_PAGE;
		}
	}

	// The digit whose key went down this frame (Alpha0-Alpha9), or -1
	private int GetNumberKeyDown()
	{
		for (int i = 0; i <= 9; i++)
		{
			if (Input.GetKeyDown(KeyCode.Alpha0 + i))
			{
				return i;
			}
		}
		return -1;
	}
}
