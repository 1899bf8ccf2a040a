// The UI that several scenes share: the InterfaceTransitionManager with its back and select buttons and its confirmation screen.
using UnityEngine;
using UnityEngine.UI;
using static Wick.Host.Build;

namespace Wick.Host
{
	public static class Interface
	{
		/// <summary>
		/// Builds the manager on a new root UI object and returns it. The Back, Select, Yes and No
		/// buttons call the manager's own handlers, and the confirmation screen is a child of that
		/// root.
		/// </summary>
		public static InterfaceTransitionManager TransitionManager(bool withCanvases)
		{
			GameObject root = UI("InterfaceTransitionManager", null);
			InterfaceTransitionManager manager = Add<InterfaceTransitionManager>(root);
			manager.m_InterfaceTransitionManager_CanvasGroup = Add<CanvasGroup>(root);
			manager.m_BackButtonObject = Button("BackButton", root, manager.BackButtonPressed, "UI/Back").gameObject;
			manager.m_SelectButtonObject = Button("SelectButton", root, manager.SelectButtonPressed, "UI/Select").gameObject;
			// These are the three labels the Select button can carry, and the manager starts from
			// SELECT.
			manager.m_SelectButtonTerms = Terms("UI/Select", "UI/Continue", "UI/Save");
			manager.m_BeginningSelectTerm = InterfaceTransitionManager.SelectTerm.SELECT;

			GameObject confirmation = UI("ConfirmationScreen", root);
			manager.m_ConfirmationScreen = confirmation;
			manager.m_SaveConfirmation_CanvasGroup = Add<CanvasGroup>(confirmation);
			// Shown while the manager's own group is hidden and not interactable.
			manager.m_SaveConfirmation_CanvasGroup.ignoreParentGroups = true;
			manager.m_ConfirmMessageObject = UI("ConfirmMessage", confirmation);
			// The message starts on the SAVE_SETTINGS term, the same entry set as the manager's
			// beginning confirm term below.
			Text("ConfirmMessageText", manager.m_ConfirmMessageObject, "", "Confirm/SAVE_SETTINGS");
			manager.m_YesButton = Button("YesButton", confirmation, manager.Confirmation_YesPressed, "UI/Yes");
			manager.m_NoButton = Button("NoButton", confirmation, manager.Confirmation_NoPressed, "UI/No");
			// Yes and No point only at each other, so controller focus moves between the two
			// answers.
			Navigate(manager.m_YesButton, null, null, null, manager.m_NoButton);
			Navigate(manager.m_NoButton, null, null, manager.m_YesButton, null);
			manager.m_ConfirmationTerms = Terms("Confirm/SAVE_SETTINGS", "Confirm/QUIT_GAME", "Confirm/DELETE_PROFILE", "Confirm/RESET_KEYBINDINGS", "Confirm/PROLOGUE_WARNING");
			manager.m_BeginningConfirmMessageTerm = InterfaceTransitionManager.ConfirmMessageTerm.SAVE_SETTINGS;
			// With canvases, two more root-level canvases each get a CanvasGroup and a raycaster
			// that the manager keeps. Without them, this method leaves those raycaster fields
			// unset.
			if (withCanvases)
			{
				manager.m_3DUICanvas_Raycaster = Add<GraphicRaycaster>(UI("Canvas_3DUI", null));
				Add<CanvasGroup>(manager.m_3DUICanvas_Raycaster.gameObject);
				manager.m_CamSSCanvas_Raycaster = Add<GraphicRaycaster>(UI("Canvas_CamSS", null));
				Add<CanvasGroup>(manager.m_CamSSCanvas_Raycaster.gameObject);
			}
			return manager;
		}
	}
}
