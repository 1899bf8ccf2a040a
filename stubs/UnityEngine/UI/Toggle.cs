// Stand-in for UnityEngine.UI.Toggle (Unity 5.x): isOn kept; a click or submit flips it; a change calls onValueChanged (the host's wired calls).
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Toggle : Selectable
	{
		bool mIsOn;
		internal UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		public bool isOn
		{
			get { return mIsOn; }
			set
			{
				if (mIsOn == value)
				{
					return;
				}
				mIsOn = value;
				onValueChanged.Invoke(value);
			}
		}

		internal override bool IsClickHandler
		{
			get { return true; }
		}

		internal override void Press()
		{
			if (IsActive() && IsInteractable())
			{
				isOn = !isOn;
			}
		}
	}
}
