// Stand-in for UnityEngine.UI.Slider (Unity 5.x): the value clamped to [minValue, maxValue], normalizedValue, onValueChanged on a change; a left/right move with no neighbour steps it by a tenth.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		float mMinValue;
		float mMaxValue = 1.0f;
		float mValue;
		internal bool wholeNumbers;
		internal UnityEvent<float> onValueChanged = new UnityEvent<float>();

		public float minValue
		{
			get { return mMinValue; }
			set
			{
				if (mMinValue != value)
				{
					mMinValue = value;
					Set(mValue);
				}
			}
		}

		public float maxValue
		{
			get { return mMaxValue; }
			set
			{
				if (mMaxValue != value)
				{
					mMaxValue = value;
					Set(mValue);
				}
			}
		}

		public float value
		{
			get { return wholeNumbers ? Mathf.RoundToInt(mValue) : mValue; }
			set { Set(value); }
		}

		public float normalizedValue
		{
			get { return Mathf.Approximately(mMinValue, mMaxValue) ? 0.0f : Mathf.InverseLerp(mMinValue, mMaxValue, value); }
			set { this.value = Mathf.Lerp(mMinValue, mMaxValue, value); }
		}

		void Set(float input)
		{
			float clamped = Mathf.Clamp(input, mMinValue, mMaxValue);
			if (wholeNumbers)
			{
				clamped = Mathf.RoundToInt(clamped);
			}
			if (mValue == clamped)
			{
				return;
			}
			// Storing the new value moves no fill or handle rect here, unlike Unity's Slider,
			// which updates those visuals before it invokes onValueChanged.
			mValue = clamped;
			onValueChanged.Invoke(clamped);
		}

		internal override bool Move(MoveDirection direction)
		{
			if (!StepsValue(direction))
			{
				return base.Move(direction);
			}
			float before = value;
			float step = wholeNumbers ? 1.0f : (mMaxValue - mMinValue) * 0.1f;
			Set(direction == MoveDirection.Left ? value - step : value + step);
			return value != before;
		}
	}
}
