using UnityEngine;

// A trigger volume the enemies can't follow the player into: while the player is inside, Player.ShelteredBy is its type
// (SMALL: too small for Benny, who searches points of interest instead of chasing; FLOORED: a floor Caleb can't tunnel through; BOTH).
public class NavigationShelter : MonoBehaviour
{
	public enum ShelterType
	{
		NONE = 0,
		SMALL,
		FLOORED,
		BOTH
	}

	public ShelterType mShelterType = ShelterType.SMALL;

	private void OnTriggerEnter(Collider col)
	{
		if (col.GetComponent<CharacterController>() != null)
		{
			GameManager.Instance.Player.ShelteredBy = mShelterType;
		}
	}

	private void OnTriggerExit(Collider col)
	{
		if (col.GetComponent<CharacterController>() != null && GameManager.Instance.Player.ShelteredBy == mShelterType)
		{
			GameManager.Instance.Player.ShelteredBy = ShelterType.NONE;
		}
	}
}
