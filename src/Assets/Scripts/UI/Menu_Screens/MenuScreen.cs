using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The base of every menu screen (the option tabs, the findings screens, the credits, the pause menu...).
/// Each screen shows and hides itself in Enter / Exit and keeps its own settings; the menu that owns it selects
/// m_StartSelection once the screen is entered.
/// </summary>
public abstract class MenuScreen : MonoBehaviour
{
	//! The object selected by default when this screen is entered.
	public GameObject m_DefaultSelectedGameObject;
	//! The object the owning menu selects once this screen has been entered (set by the screen, cleared once selected).
	[HideInInspector]
	public GameObject m_StartSelection;
	//! The bottom-most selectable of this screen, the one above the back and select buttons.
	public Selectable m_DefaultBottomSelection;

	//! Shows the screen.
	public abstract void Enter();

	//! Hides the screen.
	public abstract void Exit();

	//! Loads the screen's settings from the save profile.
	public abstract void LoadSettings();

	//! Saves the screen's settings into the save profile.
	public abstract void SaveSettings();

	//! Discards the changes made on this screen: back to what was last saved.
	public virtual void Reset()
	{
		LoadSettings();
	}

	//! Whether the screen's settings differ from what was last saved.
	public virtual bool CheckSettingsWereChanged()
	{
		return false;
	}
}
