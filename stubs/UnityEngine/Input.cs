// Stand-in for UnityEngine.Input (Unity 5.x): keys, buttons, axes and the mouse, fed by the host's commands.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> sHeld = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> sDown = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> sAxes = new Dictionary<string, float>();
		static Vector2 sMouseDelta;

		internal static void Press(KeyCode key)
		{
			if (sHeld.Add(key))
			{
				sDown.Add(key);
			}
		}

		internal static void Release(KeyCode key)
		{
			sHeld.Remove(key);
		}

		// A stick or trigger axis held at a value until set again.
		internal static void SetAxis(string axis, float value)
		{
			sAxes[axis] = value;
		}

		internal static void MoveMouse(float dx, float dy)
		{
			sMouseDelta = new Vector2(dx, dy);
		}

		internal static void EndFrame()
		{
			sDown.Clear();
			sMouseDelta = Vector2.zero;
		}

		public static bool anyKey
		{
			get { return sHeld.Count > 0; }
		}

		public static bool GetKey(KeyCode key)
		{
			return sHeld.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return sDown.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return sHeld.Contains(KeyCode.Mouse0 + button);
		}

		public static float GetAxisRaw(string axisName)
		{
			switch (axisName)
			{
			case "Mouse X":
				return sMouseDelta.x;
			case "Mouse Y":
				return sMouseDelta.y;
			case "Horizontal":
				return Keys(KeyCode.D, KeyCode.RightArrow) - Keys(KeyCode.A, KeyCode.LeftArrow) + Axis(axisName);
			case "Vertical":
				return Keys(KeyCode.W, KeyCode.UpArrow) - Keys(KeyCode.S, KeyCode.DownArrow) + Axis(axisName);
			default:
				// An axis name that was never set gives 0 here, where Unity throws an
				// ArgumentException.
				return Axis(axisName);
			}
		}

		public static float GetAxis(string axisName)
		{
			float raw = GetAxisRaw(axisName);
			// Unlike Unity, no sensitivity or gravity smoothing is applied here; the raw value is
			// only clamped.
			return axisName.StartsWith("Mouse") ? raw : Mathf.Clamp(raw, -1.0f, 1.0f);
		}

		static float Keys(KeyCode a, KeyCode b)
		{
			return GetKey(a) || GetKey(b) ? 1.0f : 0.0f;
		}

		static float Axis(string axisName)
		{
			float value;
			return sAxes.TryGetValue(axisName, out value) ? value : 0.0f;
		}
	}
}
