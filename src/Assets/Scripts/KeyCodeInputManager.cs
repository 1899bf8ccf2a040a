using UnityEngine;

/// <summary>
/// Maps the game's controls to the keyboard (bindings saved under each control's name, see KeyCodeInput) and to the gamepad,
/// and tells whether the player is using the gamepad or the keyboard and mouse.
/// </summary>
public class KeyCodeInputManager : MonoBehaviour
{
	public enum GAME_CONTROLS
	{
		GC_MOVE_FORWARD = 0,
		GC_MOVE_BACKWARD,
		GC_STRAFE_LEFT,
		GC_STRAFE_RIGHT,
		GC_RUN,
		GC_LIGHT_MATCH_OR_CANDLE,
		GC_PICKUP_OR_DROP,
		GC_PAUSE,
		GC_SUBMIT,
		GC_BACK,
		GC_EXIT,
		COUNT
	};

	public enum GAME_AXIS
	{
		GA_MOVE_X = 0,
		GA_MOVE_Y,
		GA_LOOK_X,
		GA_LOOK_Y,
		COUNT
	};

	// The controls the player can bind to a key (the indices of m_KeyboardControls)
	public enum ControlType
	{
		FORWARD = 0,
		BACKWARD,
		LEFT,
		RIGHT,
		RUN,
		INTERACT,
		PICKUP,
		COUNT
	};

	// The gamepad's axes (Unity input axes): sticks pushed right and up are positive
	public const string AXIS_LEFT_STICK_X = "Gamepad_LeftStickX";
	public const string AXIS_LEFT_STICK_Y = "Gamepad_LeftStickY";
	public const string AXIS_RIGHT_STICK_X = "Gamepad_RightStickX";
	public const string AXIS_RIGHT_STICK_Y = "Gamepad_RightStickY";

	private const int GAMEPAD_BUTTON_COUNT = 20;

	// The game control of each ControlType
	private static readonly GAME_CONTROLS[] CONTROL_TYPE_CONTROLS =
	{
		GAME_CONTROLS.GC_MOVE_FORWARD,
		GAME_CONTROLS.GC_MOVE_BACKWARD,
		GAME_CONTROLS.GC_STRAFE_LEFT,
		GAME_CONTROLS.GC_STRAFE_RIGHT,
		GAME_CONTROLS.GC_RUN,
		GAME_CONTROLS.GC_LIGHT_MATCH_OR_CANDLE,
		GAME_CONTROLS.GC_PICKUP_OR_DROP,
	};

	// The keys of the controls that cannot be bound, by GAME_CONTROLS
	private static readonly KeyCode[][] FIXED_KEYS =
	{
		new KeyCode[0],
		new KeyCode[0],
		new KeyCode[0],
		new KeyCode[0],
		new KeyCode[0],
		new KeyCode[0],
		new KeyCode[0],
		new KeyCode[] { KeyCode.Escape },
		new KeyCode[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space },
		new KeyCode[] { KeyCode.Escape, KeyCode.Backspace },
		new KeyCode[] { KeyCode.Backspace },
	};

	// The gamepad buttons of each control, by GAME_CONTROLS (A = 0, B = 1, X = 2, Y = 3, LB = 4, RB = 5, Back = 6, Start = 7)
	private static readonly KeyCode[][] GAMEPAD_BUTTONS =
	{
		new KeyCode[0],
		new KeyCode[0],
		new KeyCode[0],
		new KeyCode[0],
		new KeyCode[] { KeyCode.JoystickButton4 },
		new KeyCode[] { KeyCode.JoystickButton2 },
		new KeyCode[] { KeyCode.JoystickButton0 },
		new KeyCode[] { KeyCode.JoystickButton7 },
		new KeyCode[] { KeyCode.JoystickButton0 },
		new KeyCode[] { KeyCode.JoystickButton1 },
		new KeyCode[] { KeyCode.JoystickButton1 },
	};

	private static KeyCodeInputManager sInstance = null;
	public static KeyCodeInputManager Instance { get { return sInstance; } }

	// The default keys, by ControlType
	public KeyCode[] m_DefaultKeyboardControls =
	{
		KeyCode.W,
		KeyCode.S,
		KeyCode.A,
		KeyCode.D,
		KeyCode.LeftShift,
		KeyCode.F,
		KeyCode.E,
	};

	// Stick values below this count as zero
	public float m_AxisDeadZone = 0.2f;

	// The bound keys, by ControlType
	[HideInInspector]
	public KeyCode[] m_KeyboardControls = new KeyCode[(int)ControlType.COUNT];

	private bool m_GamepadMode = false;

	public bool GamepadMode { get { return m_GamepadMode; } }

	private void Awake()
	{
		if (sInstance == null)
		{
			sInstance = this;

			// The controls are needed in every scene
			DontDestroyOnLoad(gameObject);

			LoadKeyboardControls();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Reads the key bindings saved under each control's name, or the defaults.
	/// </summary>
	public void LoadKeyboardControls()
	{
		SaveGameController SGC = SaveGameController.Instance;

		for (int i = 0; i < (int)ControlType.COUNT; ++i)
		{
			m_KeyboardControls[i] = (KeyCode)SGC.GetInt(CONTROL_TYPE_CONTROLS[i].ToString(), (int)m_DefaultKeyboardControls[i]);
		}
	}

	/// <summary>
	/// Whether the control is held, on the keyboard or the gamepad.
	/// </summary>
	public bool GetControl(GAME_CONTROLS control)
	{
		if (GetControlKeyboard(control))
		{
			return true;
		}

		KeyCode[] buttons = GAMEPAD_BUTTONS[(int)control];
		for (int i = 0; i < buttons.Length; ++i)
		{
			if (Input.GetKey(buttons[i]))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Whether the control was pressed this frame, on the keyboard or the gamepad.
	/// </summary>
	public bool GetControlDown(GAME_CONTROLS control)
	{
		int controlType = GetControlType(control);
		if (controlType >= 0 && Input.GetKeyDown(m_KeyboardControls[controlType]))
		{
			return true;
		}

		KeyCode[] keys = FIXED_KEYS[(int)control];
		for (int i = 0; i < keys.Length; ++i)
		{
			if (Input.GetKeyDown(keys[i]))
			{
				return true;
			}
		}

		KeyCode[] buttons = GAMEPAD_BUTTONS[(int)control];
		for (int i = 0; i < buttons.Length; ++i)
		{
			if (Input.GetKeyDown(buttons[i]))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Whether the control's key is held on the keyboard.
	/// </summary>
	public bool GetControlKeyboard(GAME_CONTROLS control)
	{
		int controlType = GetControlType(control);
		if (controlType >= 0 && Input.GetKey(m_KeyboardControls[controlType]))
		{
			return true;
		}

		KeyCode[] keys = FIXED_KEYS[(int)control];
		for (int i = 0; i < keys.Length; ++i)
		{
			if (Input.GetKey(keys[i]))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The axis from -1 to 1: moving from the movement keys and the left stick, looking from the right stick.
	/// </summary>
	public float GetAxis(GAME_AXIS axis)
	{
		switch (axis)
		{
			case GAME_AXIS.GA_MOVE_X:
				return Mathf.Clamp(GetGamepadAxis(AXIS_LEFT_STICK_X) + GetKeyAxis(ControlType.RIGHT, ControlType.LEFT), -1.0f, 1.0f);
			case GAME_AXIS.GA_MOVE_Y:
				return Mathf.Clamp(GetGamepadAxis(AXIS_LEFT_STICK_Y) + GetKeyAxis(ControlType.FORWARD, ControlType.BACKWARD), -1.0f, 1.0f);
			case GAME_AXIS.GA_LOOK_X:
				return GetGamepadAxis(AXIS_RIGHT_STICK_X);
			case GAME_AXIS.GA_LOOK_Y:
				return GetGamepadAxis(AXIS_RIGHT_STICK_Y);
			default:
				return 0.0f;
		}
	}

	/// <summary>
	/// Whether a gamepad button is held or a stick is pushed this frame.
	/// </summary>
	public bool IsControllerInput()
	{
		return IsGamepadButtonHeld() ||
			GetGamepadAxis(AXIS_LEFT_STICK_X) != 0.0f || GetGamepadAxis(AXIS_LEFT_STICK_Y) != 0.0f ||
			GetGamepadAxis(AXIS_RIGHT_STICK_X) != 0.0f || GetGamepadAxis(AXIS_RIGHT_STICK_Y) != 0.0f;
	}

	/// <summary>
	/// Whether a mouse button is held.
	/// </summary>
	public bool IsMouseAnyButton()
	{
		return Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2);
	}

	private int GetControlType(GAME_CONTROLS control)
	{
		return System.Array.IndexOf(CONTROL_TYPE_CONTROLS, control);
	}

	private float GetKeyAxis(ControlType positive, ControlType negative)
	{
		float value = 0.0f;

		if (Input.GetKey(m_KeyboardControls[(int)positive]))
		{
			value += 1.0f;
		}
		if (Input.GetKey(m_KeyboardControls[(int)negative]))
		{
			value -= 1.0f;
		}

		return value;
	}

	private float GetGamepadAxis(string axisName)
	{
		float value = Input.GetAxis(axisName);
		return Mathf.Abs(value) < m_AxisDeadZone ? 0.0f : value;
	}

	private bool IsGamepadButtonHeld()
	{
		for (int i = 0; i < GAMEPAD_BUTTON_COUNT; ++i)
		{
			if (Input.GetKey(KeyCode.JoystickButton0 + i))
			{
				return true;
			}
		}

		return false;
	}

	private void Update()
	{
		// The last device used decides the mode
		if (IsControllerInput())
		{
			m_GamepadMode = true;
		}
		else if (Input.anyKey || Input.GetAxis("Mouse X") != 0.0f || Input.GetAxis("Mouse Y") != 0.0f)
		{
			m_GamepadMode = false;
		}
	}
}
