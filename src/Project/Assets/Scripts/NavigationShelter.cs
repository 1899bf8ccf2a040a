using UnityEngine;

public class NavigationShelter : MonoBehaviour
{
	public enum ShelterType
	{
		NONE = 0,
		SMALL,
		FLOORED,
		BOTH
	}
}
