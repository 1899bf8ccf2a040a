// Stand-in for the Time of Day asset (TOD_Sky and its parameter classes): the sky's values are kept and read back; time does not move.
using System;
using UnityEngine;

public class TOD_Sky : MonoBehaviour
{
	public TOD_CycleParameters Cycle = new TOD_CycleParameters();
	public TOD_AmbientParameters Ambient = new TOD_AmbientParameters();
	public TOD_Components Components = new TOD_Components();

	public static TOD_Sky Instance { get; private set; }

	void OnEnable()
	{
		Instance = this;
	}

	void OnDisable()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}
}

[Serializable]
public class TOD_CycleParameters
{
	public float Hour = 12.0f;
}

[Serializable]
public class TOD_AmbientParameters
{
	public float UpdateInterval = 1.0f;
}

[Serializable]
public class TOD_Components
{
	public TOD_Time Time = new TOD_Time();
}

[Serializable]
public class TOD_Time
{
	public float DayLengthInMinutes = 30.0f;
	public bool FreezeTime;
}
