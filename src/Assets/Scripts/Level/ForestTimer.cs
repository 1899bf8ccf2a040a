/*
 * Counts time during GAMEPLAY and treats each second as one clock minute after midnight: mTime 125
 * reads "2:05 AM", and 0 reads "12:00 AM".
 */
using UnityEngine;

public class ForestTimer : MonoBehaviour
{
    const float MORNING_HOUR = 6.0f;
	float mTime;

	//--Getters
	public float ForestTime 
	{
		get { return mTime; }
	}

	public string ForestTimeAsString
	{
		get
		{
			int hours = (int)(mTime / 60);
			int minutes = (int)(mTime % 60);

			// Hour correction
			if (hours == 0)
				hours = 12;

			// Return as a string
			return hours.ToString() + ":" + minutes.ToString("00") + " AM";
		}
	}

	public bool IsTimeFinished
	{
		get
		{
			bool result = false;

			// Turns true once the whole hours reach 6, that is, from mTime 360.
			if ((int)(mTime/ 60) >= MORNING_HOUR)
			{
				result = true;
			}

			return result;
		}
	}

	//-- Functions
	public void ResetTime()
	{
		mTime = 0;
	}

	void Update()
	{
		if (GameManager.Instance.GameState == GameManager.EGameState.GAMEPLAY)
		{
			mTime += Time.deltaTime;
		}
	}

}
