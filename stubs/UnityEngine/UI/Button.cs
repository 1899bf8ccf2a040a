// Stand-in for UnityEngine.UI.Button (Unity 5.x): a click or submit invokes onClick when it is active and interactable.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		ButtonClickedEvent mOnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return mOnClick; }
			set { mOnClick = value; }
		}

		internal override bool IsClickHandler
		{
			get { return true; }
		}

		internal override void Press()
		{
			if (IsActive() && IsInteractable())
			{
				mOnClick.Invoke();
			}
		}
	}
}
