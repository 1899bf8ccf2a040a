using System;
using UnityEngine;
using TMPro;

/// <summary>
/// One control's key binding in the controls options screen: shows the bound key, and once its button is pressed takes the next key pressed
/// (a key bound to another control is refused). The binding is saved under the control's name.
/// </summary>
public class KeyCodeInput : MonoBehaviour
{
	private static readonly KeyCode[] ALL_KEYS = (KeyCode[])Enum.GetValues(typeof(KeyCode));

	public KeyCodeInputManager.GAME_CONTROLS m_GameControl;
	public KeyCode m_DefaultKeyCode = KeyCode.None;

	// Shown in place of the key while waiting for the new one
	public string m_WaitingForKeyText = "...";

	[HideInInspector]
	public KeyCode LastKeyCodePressed = KeyCode.None;

	private TextMeshProUGUI m_KeyText;
	private bool m_WaitingForKey = false;
	// The frame the button was pressed: the key that pressed it (submit) is not the new key
	private int m_WaitingSinceFrame = -1;
	private Func<KeyCode, bool> m_IsKeyAvailable;
	private Action m_Changed;

	private void Awake()
	{
		m_KeyText = GetComponentInChildren<TextMeshProUGUI>(true);

		// The binding may have been loaded while the screen was hidden
		UpdateKeyText();
	}

	/// <summary>
	/// Shows the saved key (or the default one); isKeyAvailable says whether a key is free to bind, changed is called when the key changes.
	/// </summary>
	public void Load(Func<KeyCode, bool> isKeyAvailable, Action changed)
	{
		m_IsKeyAvailable = isKeyAvailable;
		m_Changed = changed;
		m_WaitingForKey = false;

		LastKeyCodePressed = (KeyCode)SaveGameController.Instance.GetInt(m_GameControl.ToString(), (int)m_DefaultKeyCode);
		UpdateKeyText();
	}

	/// <summary>
	/// Saves the key under the control's name; the game uses it from now on.
	/// </summary>
	public void Save()
	{
		m_WaitingForKey = false;

		SaveGameController.Instance.SetInt(m_GameControl.ToString(), (int)LastKeyCodePressed);
		KeyCodeInputManager.Instance.LoadKeyboardControls();

		UpdateKeyText();
	}

	public void ResetToDefault()
	{
		m_WaitingForKey = false;

		LastKeyCodePressed = m_DefaultKeyCode;
		UpdateKeyText();
	}

	/// <summary>
	/// Called by the binding's button: the next key pressed becomes the control's key.
	/// </summary>
	public void WaitForKey()
	{
		m_WaitingForKey = true;
		m_WaitingSinceFrame = Time.frameCount;

		if (m_KeyText != null)
		{
			m_KeyText.text = m_WaitingForKeyText;
		}
	}

	private void UpdateKeyText()
	{
		if (m_KeyText != null)
		{
			m_KeyText.text = LastKeyCodePressed.ToString();
		}
	}

	// Escape goes back, the mouse clicks the menus and the gamepad has its own layout
	private bool IsBindableKey(KeyCode key)
	{
		return key != KeyCode.None && key != KeyCode.Escape && key < KeyCode.Mouse0;
	}

	private void OnDisable()
	{
		if (m_WaitingForKey)
		{
			m_WaitingForKey = false;
			UpdateKeyText();
		}
	}

	private void Update()
	{
		if (!m_WaitingForKey || Time.frameCount == m_WaitingSinceFrame)
		{
			return;
		}

		for (int i = 0; i < ALL_KEYS.Length; ++i)
		{
			KeyCode key = ALL_KEYS[i];
			if (!IsBindableKey(key) || !Input.GetKeyDown(key))
			{
				continue;
			}

			if (key == LastKeyCodePressed)
			{
				m_WaitingForKey = false;
				UpdateKeyText();
			}
			else if (m_IsKeyAvailable(key))
			{
				m_WaitingForKey = false;
				LastKeyCodePressed = key;
				UpdateKeyText();

				m_Changed();
			}
			else
			{
				Debug.Log("Key " + key + " is already bound to another control");
			}

			return;
		}
	}
}
