// Stand-in for UnityEngine.EventSystems.EventSystem with its standalone input module (Unity 5.x): the current event system and its selected object; keys move and submit the selection, and the host's pointer reaches it through EventSystemInput.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> sSystems = new List<EventSystem>();
		GameObject mSelected;
		bool mSelecting;

		public static EventSystem current
		{
			get { return sSystems.Count > 0 ? sSystems[0] : null; }
		}

		public GameObject currentSelectedGameObject
		{
			get { return mSelected; }
		}

		internal bool alreadySelecting
		{
			get { return mSelecting; }
		}

		public bool IsPointerOverGameObject()
		{
			return EventSystemInput.PointerOver;
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			if (mSelecting)
			{
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}
			mSelecting = true;
			try
			{
				if (selected == mSelected)
				{
					return;
				}
				EventSystemInput.SendSelect(mSelected, false);
				mSelected = selected;
				EventSystemInput.SendSelect(selected, true);
			}
			finally
			{
				mSelecting = false;
			}
		}

		// Unity's standalone input module: the "Horizontal"/"Vertical" keys move the selection, "Submit" submits it.
		void Update()
		{
			if (current != this)
			{
				return;
			}
			if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A)) { EventSystemInput.Navigate(MoveDirection.Left); }
			if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D)) { EventSystemInput.Navigate(MoveDirection.Right); }
			if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W)) { EventSystemInput.Navigate(MoveDirection.Up); }
			if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S)) { EventSystemInput.Navigate(MoveDirection.Down); }
			if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.JoystickButton0)) { EventSystemInput.Submit(); }
		}

		void OnEnable()
		{
			if (!sSystems.Contains(this))
			{
				sSystems.Add(this);
			}
		}

		void OnDisable()
		{
			sSystems.Remove(this);
		}

		void OnDestroy()
		{
			sSystems.Remove(this);
		}
	}
}
