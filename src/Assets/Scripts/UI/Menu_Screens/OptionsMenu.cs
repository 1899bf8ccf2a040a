using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tabbed options menu of the front end: one tab button and one screen per page (gameplay, controls, audio, graphics...).
/// The front end loop enters it while the camera pans to the options; a tab switches pages, and the final back press leaves it.
/// Changed settings are kept when the player confirms them (the screens save on Select, or on "Yes" when asked on leaving a page).
/// </summary>
public class OptionsMenu : MonoBehaviour
{
	//! The front end loop that shows this menu, told when the player leaves it.
	public FELoop m_FELoopRef;

	//! The tab buttons along the top of the menu, in the order of m_OptionsScreens (0 gameplay, 1 controls, 2 audio, 3 graphics).
	public Selectable[] m_TabButtons;
	//! The page shown for each tab button; the first one is shown when the menu is entered.
	public MenuScreen[] m_OptionsScreens;

	//! True while the camera pans to the options or a page moves between its sub screens; no page switch or leaving meanwhile.
	[HideInInspector]
	public bool m_InTransition = false;

	//! The page currently shown (-1 when none).
	private int m_CurrentScreenIndex = -1;
	//! The page asked for by the last tab press, entered once the current page was left.
	private int m_NextScreenIndex = -1;

	void Update()
	{
		if (m_InTransition || m_CurrentScreenIndex < 0)
		{
			return;
		}

		MenuScreen screen = m_OptionsScreens[m_CurrentScreenIndex];
		if (screen.m_StartSelection != null)
		{
			SelectionManager.Instance.OnHover(screen.m_StartSelection);
			screen.m_StartSelection = null;
		}
	}

	//! Shows the options menu on its first page, while the camera pans to it.
	public void Enter()
	{
		m_InTransition = true;

		InterfaceTransitionManager.Instance.InitializeSettingsForNormalBG();

		foreach (MenuScreen screen in m_OptionsScreens)
		{
			screen.gameObject.SetActive(false);
		}

		m_CurrentScreenIndex = -1;
		EnterScreen(0);
	}

	//! Called once the camera has reached the options: the menu can be used.
	public void TransitionToOptionsScreenComplete()
	{
		m_InTransition = false;

		m_FELoopRef.mOptionsBGCanvasGroup.interactable = true;
		m_FELoopRef.mOptionsBGCanvasGroup.blocksRaycasts = true;
		m_FELoopRef.mOptionsTextUICanvasGroup.interactable = true;
		m_FELoopRef.mOptionsTextUICanvasGroup.blocksRaycasts = true;
	}

	//! The back button's callback on a page's main screen: it leaves the options menu.
	public InterfaceTransitionManager.TransitionCallback GetFinalBackPressCallback()
	{
		return BackWasPressed;
	}

	//! Sets where the tab buttons lead when navigating up and down.
	public void SetupTabNavigations(Selectable up, Selectable down)
	{
		foreach (Selectable tab in m_TabButtons)
		{
			Navigation nav = tab.navigation;
			nav.selectOnUp = up;
			nav.selectOnDown = down;
			tab.navigation = nav;
		}
	}

	//! Called by a tab button: shows that tab's page, asking first whether to save the changes made on the current one.
	public void TabButtonWasPressed(int screenIndex)
	{
		if (m_InTransition || m_CurrentScreenIndex < 0 || screenIndex == m_CurrentScreenIndex)
		{
			return;
		}

		m_NextScreenIndex = screenIndex;

		InterfaceTransitionManager ITM = InterfaceTransitionManager.Instance;
		if (m_OptionsScreens[m_CurrentScreenIndex].CheckSettingsWereChanged())
		{
			ITM.SetConfirmMessageTerm(InterfaceTransitionManager.ConfirmMessageTerm.SAVE_SETTINGS);
			ITM.BeginConfirmationScreen(SwitchToNextScreen, SwitchToNextScreen);
		}
		else
		{
			SwitchToNextScreen();
		}
	}

	//! Leaves the current page (it saves or discards its changes by the confirmation's answer) and shows the asked one.
	private void SwitchToNextScreen()
	{
		ExitCurrentScreen();
		EnterScreen(m_NextScreenIndex);
	}

	private void EnterScreen(int screenIndex)
	{
		m_CurrentScreenIndex = screenIndex;
		MenuScreen screen = m_OptionsScreens[screenIndex];

		InterfaceTransitionManager ITM = InterfaceTransitionManager.Instance;
		ITM.m_BackButtonCallback = GetFinalBackPressCallback();

		screen.gameObject.SetActive(true);
		screen.Enter();

		Selectable backButton = ITM.m_BackButtonObject.GetComponent<Selectable>();
		Selectable firstSelectable = (screen.m_DefaultSelectedGameObject != null) ? screen.m_DefaultSelectedGameObject.GetComponentInChildren<Selectable>() : backButton;
		SetupTabNavigations(backButton, firstSelectable);
	}

	private void ExitCurrentScreen()
	{
		MenuScreen screen = m_OptionsScreens[m_CurrentScreenIndex];
		screen.Exit();
		screen.gameObject.SetActive(false);
		m_CurrentScreenIndex = -1;
	}

	//! The final back press: asks whether to save the current page's changes, then goes back to the main menu.
	private void BackWasPressed()
	{
		if (m_InTransition || m_CurrentScreenIndex < 0)
		{
			return;
		}

		InterfaceTransitionManager ITM = InterfaceTransitionManager.Instance;
		if (m_OptionsScreens[m_CurrentScreenIndex].CheckSettingsWereChanged())
		{
			ITM.SetConfirmMessageTerm(InterfaceTransitionManager.ConfirmMessageTerm.SAVE_SETTINGS);
			ITM.BeginConfirmationScreen(LeaveOptionsMenu, LeaveOptionsMenu);
		}
		else
		{
			LeaveOptionsMenu();
		}
	}

	private void LeaveOptionsMenu()
	{
		ExitCurrentScreen();
		m_FELoopRef.TransitionToMain();
	}
}
