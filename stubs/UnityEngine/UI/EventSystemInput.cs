// Stand-in for Unity's input module, ExecuteEvents, EventTrigger and MoveDirection (UnityEngine.EventSystems, Unity 5.x): how the host's pointer and keys reach the UI; internal, for the host and tests.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	internal enum MoveDirection
	{
		Left,
		Up,
		Right,
		Down,
		None
	}

	// Unity's EventTrigger: the inspector-assigned calls for pointer and selection events on one object (the host wires them).
	internal class EventTrigger : MonoBehaviour
	{
		/// <summary>
		/// Unity's EventTrigger is public and keeps a triggers list of entries by EventTriggerType;
		/// here each event is a fixed field.
		/// </summary>
		internal UnityEvent pointerEnter = new UnityEvent();
		internal UnityEvent pointerExit = new UnityEvent();
		internal UnityEvent pointerClick = new UnityEvent();
		internal UnityEvent select = new UnityEvent();
		internal UnityEvent deselect = new UnityEvent();
		internal UnityEvent submit = new UnityEvent();
	}

	internal static class EventSystemInput
	{
		// Whether the host's pointer is over a UI object (EventSystem.IsPointerOverGameObject); Hover sets it.
		internal static bool PointerOver;
		static GameObject sHovered;

		// A left click on the object: pointer down (selects the Selectable that takes it, or clears the selection), then pointer click (Button.onClick, Toggle, EventTrigger) on the first object up the hierarchy that handles it.
		internal static bool Click(GameObject go)
		{
			EventSystem system = EventSystem.current;
			if (system == null)
			{
				Debug.LogWarning("No EventSystem: the click on " + go + " reaches nothing.");
				return false;
			}
			if (go == null || !go.activeInHierarchy)
			{
				system.SetSelectedGameObject(null);
				return false;
			}
			if (FindHandler(go, IsSelectHandler) != system.currentSelectedGameObject)
			{
				system.SetSelectedGameObject(null);
			}
			GameObject down = FindHandler(go, IsDownHandler);
			if (down != null)
			{
				foreach (Selectable s in ComponentsOf<Selectable>(down))
				{
					if (s.IsActive() && s.IsInteractable())
					{
						system.SetSelectedGameObject(down);
					}
				}
			}
			GameObject click = FindHandler(go, IsClickHandler);
			if (click == null || (down != null && down != click))
			{
				return false;
			}
			foreach (Component c in ComponentsOf<Component>(click))
			{
				Selectable s = c as Selectable;
				if (s != null && Live(s) && s.IsClickHandler)
				{
					Run(s.Press, s);
				}
				else if (c is EventTrigger && Live((Behaviour)c))
				{
					Run(((EventTrigger)c).pointerClick.Invoke, c);
				}
			}
			return true;
		}

		// The pointer moves onto the object (null: onto nothing): pointer exit up the old object's hierarchy, pointer enter up the new one's, below their common parent.
		internal static void Hover(GameObject go)
		{
			if (go != null && !go.activeInHierarchy)
			{
				go = null;
			}
			PointerOver = go != null;
			if (ReferenceEquals(go, sHovered))
			{
				return;
			}
			List<GameObject> oldChain = Chain(sHovered);
			List<GameObject> newChain = Chain(go);
			GameObject common = null;
			foreach (GameObject g in newChain)
			{
				if (oldChain.Contains(g))
				{
					common = g;
					break;
				}
			}
			foreach (GameObject g in oldChain)
			{
				if (ReferenceEquals(g, common))
				{
					break;
				}
				SendTrigger(g, t => t.pointerExit);
			}
			sHovered = go;
			foreach (GameObject g in newChain)
			{
				if (ReferenceEquals(g, common))
				{
					break;
				}
				SendTrigger(g, t => t.pointerEnter);
			}
		}

		internal static bool Select(GameObject go)
		{
			EventSystem system = EventSystem.current;
			if (system == null)
			{
				return false;
			}
			system.SetSelectedGameObject(go);
			return true;
		}

		// The submit key on the selected object (Button.onClick, Toggle, EventTrigger).
		internal static bool Submit()
		{
			EventSystem system = EventSystem.current;
			GameObject selected = system != null ? system.currentSelectedGameObject : null;
			if (selected == null)
			{
				return false;
			}
			bool handled = false;
			foreach (Component c in ComponentsOf<Component>(selected))
			{
				Selectable s = c as Selectable;
				if (s != null && Live(s) && s.IsClickHandler)
				{
					handled = true;
					Run(s.Press, s);
				}
				else if (c is EventTrigger && Live((Behaviour)c))
				{
					handled = true;
					Run(((EventTrigger)c).submit.Invoke, c);
				}
			}
			return handled;
		}

		// A move key on the selected object: along its Selectable's navigation (a slider or scrollbar with no neighbour that way steps its value); true when the selection or a value changed.
		internal static bool Navigate(MoveDirection direction)
		{
			EventSystem system = EventSystem.current;
			GameObject selected = system != null ? system.currentSelectedGameObject : null;
			if (selected == null)
			{
				return false;
			}
			bool changed = false;
			foreach (Selectable s in ComponentsOf<Selectable>(selected))
			{
				if (Live(s))
				{
					Selectable target = s;
					Run(delegate { changed |= target.Move(direction); }, s);
				}
			}
			return changed;
		}

		internal static void SendSelect(GameObject go, bool select)
		{
			SendTrigger(go, t => select ? t.select : t.deselect);
		}

		static void SendTrigger(GameObject go, Func<EventTrigger, UnityEvent> pick)
		{
			if (go == null)
			{
				return;
			}
			foreach (EventTrigger trigger in ComponentsOf<EventTrigger>(go))
			{
				if (Live(trigger))
				{
					Run(pick(trigger).Invoke, trigger);
				}
			}
		}

		internal static List<T> ComponentsOf<T>(GameObject go) where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in go.mComponents.ToArray())
			{
				if (!c.mDestroyed && c is T)
				{
					found.Add((T)c);
				}
			}
			return found;
		}

		static List<GameObject> Chain(GameObject go)
		{
			List<GameObject> chain = new List<GameObject>();
			for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
			{
				chain.Add(t.gameObject);
			}
			return chain;
		}

		static GameObject FindHandler(GameObject go, Func<Behaviour, bool> handles)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				foreach (Behaviour b in ComponentsOf<Behaviour>(t.gameObject))
				{
					if (Live(b) && handles(b))
					{
						return t.gameObject;
					}
				}
			}
			return null;
		}

		static bool IsSelectHandler(Behaviour b) { return b is Selectable || b is EventTrigger; }
		static bool IsDownHandler(Behaviour b) { return b is Selectable || b is EventTrigger; }
		static bool IsClickHandler(Behaviour b) { return (b is Selectable && ((Selectable)b).IsClickHandler) || b is EventTrigger; }

		static bool Live(Behaviour b)
		{
			return b.enabled && b.gameObject.activeInHierarchy;
		}

		static void Run(Action action, Object context)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e, context);
			}
		}
	}
}
