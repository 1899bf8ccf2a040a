// Stand-in for UnityEngine.UI.Selectable with its ColorBlock and Navigation (Unity 5.x): interactable (with the parents' CanvasGroups), selection in the EventSystem and explicit navigation.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		internal Color normalColor;
		internal Color highlightedColor;
		internal Color pressedColor;
		internal Color disabledColor;
		internal float colorMultiplier;
		internal float fadeDuration;

		internal static ColorBlock defaultColorBlock
		{
			get
			{
				ColorBlock block = new ColorBlock();
				block.normalColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				block.highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1.0f);
				block.pressedColor = new Color(0.78f, 0.78f, 0.78f, 1.0f);
				block.disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f);
				block.colorMultiplier = 1.0f;
				block.fadeDuration = 0.1f;
				return block;
			}
		}
	}

	[Serializable]
	public struct Navigation
	{
		Selectable mSelectOnUp;
		Selectable mSelectOnDown;
		Selectable mSelectOnLeft;
		Selectable mSelectOnRight;

		public Selectable selectOnUp
		{
			get { return mSelectOnUp; }
			set { mSelectOnUp = value; }
		}

		public Selectable selectOnDown
		{
			get { return mSelectOnDown; }
			set { mSelectOnDown = value; }
		}

		public Selectable selectOnLeft
		{
			get { return mSelectOnLeft; }
			set { mSelectOnLeft = value; }
		}

		public Selectable selectOnRight
		{
			get { return mSelectOnRight; }
			set { mSelectOnRight = value; }
		}
	}

	public class Selectable : UIBehaviour
	{
		ColorBlock mColors = ColorBlock.defaultColorBlock;
		Navigation mNavigation;
		bool mInteractable = true;

		public ColorBlock colors
		{
			get { return mColors; }
			set { mColors = value; }
		}

		public Navigation navigation
		{
			get { return mNavigation; }
			set { mNavigation = value; }
		}

		public bool interactable
		{
			get { return mInteractable; }
			set
			{
				if (mInteractable == value)
				{
					return;
				}
				mInteractable = value;
				EventSystem system = EventSystem.current;
				if (!value && system != null && system.currentSelectedGameObject == gameObject)
				{
					system.SetSelectedGameObject(null);
				}
			}
		}

		public void Select()
		{
			EventSystem system = EventSystem.current;
			if (system == null || system.alreadySelecting)
			{
				return;
			}
			system.SetSelectedGameObject(gameObject);
		}

		// Interactable, and every CanvasGroup up the hierarchy lets it (up to one that ignores its parents).
		internal bool IsInteractable()
		{
			if (!mInteractable)
			{
				return false;
			}
			for (Transform t = transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup group in EventSystemInput.ComponentsOf<CanvasGroup>(t.gameObject))
				{
					if (!group.interactable)
					{
						return false;
					}
					if (group.ignoreParentGroups)
					{
						return true;
					}
				}
			}
			return true;
		}

		// A pointer click or submit on it (Button, Toggle).
		internal virtual bool IsClickHandler
		{
			get { return false; }
		}

		internal virtual void Press()
		{
		}

		internal Selectable FindSelectableOn(MoveDirection direction)
		{
			switch (direction)
			{
				case MoveDirection.Up: return mNavigation.selectOnUp;
				case MoveDirection.Down: return mNavigation.selectOnDown;
				case MoveDirection.Left: return mNavigation.selectOnLeft;
				case MoveDirection.Right: return mNavigation.selectOnRight;
			}
			return null;
		}

		// A move key while selected: on to the neighbour that way when there is an active one; true when the selection changed.
		internal virtual bool Move(MoveDirection direction)
		{
			Selectable target = FindSelectableOn(direction);
			if (target == null || !target.IsActive())
			{
				return false;
			}
			EventSystem system = EventSystem.current;
			if (system == null || system.currentSelectedGameObject == target.gameObject)
			{
				return false;
			}
			system.SetSelectedGameObject(target.gameObject);
			return true;
		}

		// Sliders and scrollbars step their value on a horizontal move with no neighbour that way.
		internal bool StepsValue(MoveDirection direction)
		{
			return (direction == MoveDirection.Left || direction == MoveDirection.Right) && FindSelectableOn(direction) == null && IsActive() && IsInteractable();
		}
	}
}
