// Stand-in for UnityEngine.UI.Scrollbar (Unity 5.x): the value clamped to [0, 1] and read snapped to numberOfSteps; onValueChanged on a change; a left/right move with no neighbour steps it.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
		float mValue;
		int mNumberOfSteps;
		internal UnityEvent<float> onValueChanged = new UnityEvent<float>();

		public float value
		{
			get
			{
				if (mNumberOfSteps > 1)
				{
					return Mathf.RoundToInt(mValue * (mNumberOfSteps - 1)) / (float)(mNumberOfSteps - 1);
				}
				return mValue;
			}
			set { Set(value); }
		}

		public int numberOfSteps
		{
			get { return mNumberOfSteps; }
			set
			{
				if (mNumberOfSteps != value)
				{
					mNumberOfSteps = value;
					Set(mValue);
				}
			}
		}

		void Set(float input)
		{
			float before = value;
			mValue = Mathf.Clamp01(input);
			if (before != value)
			{
				onValueChanged.Invoke(value);
			}
		}

		internal override bool Move(MoveDirection direction)
		{
			if (!StepsValue(direction))
			{
				return base.Move(direction);
			}
			float before = value;
			float step = mNumberOfSteps > 1 ? 1.0f / (mNumberOfSteps - 1) : 0.1f;
			Set(direction == MoveDirection.Left ? value - step : value + step);
			return value != before;
		}
	}
}
