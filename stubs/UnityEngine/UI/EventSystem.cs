// Stand-in for UnityEngine.EventSystems.EventSystem (Unity 5.x): the current event system and its selected object; the host's pointer and keys reach it through EventSystemInput.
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
