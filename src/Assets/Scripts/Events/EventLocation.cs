/*
 * Trigger volume that reports when the player enters or leaves a named location. It sets that
 * location's occupied flag in EventManager and forwards the change to the audio bank and guide
 * raven managers when they exist. On entry it also records the visit toward a camp-wide
 * achievement. Only colliders on the Player layer count.
 */
using UnityEngine;

public class EventLocation : MonoBehaviour 
{
	public EventLocationType mEventLocation;
	/// <summary>
	/// Static, so visits collected by every EventLocation add up in one set of flags.
	/// </summary>
	static EventLocationType mVisitedCampLocations;
	int mPlayerLayer;

	void Awake()
	{
		mPlayerLayer = LayerMask.NameToLayer ("Player");
	}

	public bool PointInsideBound(Vector3 point)
	{
		// Uses the world-space, axis-aligned bounds of a BoxCollider that must be on this object.
		return GetComponent<BoxCollider> ().bounds.Contains (point);
	}

	static void CheckCampAchievement(EventLocationType location)
	{
		if (SteamManager.Initialized == true)
		{
			// Visits are recorded only while Steam is initialized. The achievement is set once all
			// ten camp flags have been seen.
			mVisitedCampLocations |= location;

			if (((mVisitedCampLocations & EventLocationType.CAMP_CABINS) != 0) && 
				((mVisitedCampLocations & EventLocationType.CAMP_CANOE) != 0) &&
				((mVisitedCampLocations & EventLocationType.CAMP_COUNSELLOR) != 0) &&
				((mVisitedCampLocations & EventLocationType.CAMP_DOCK) != 0) &&
				((mVisitedCampLocations & EventLocationType.CAMP_FIREPIT) != 0) &&
				((mVisitedCampLocations & EventLocationType.CAMP_FLAGPOLE) != 0) &&
				((mVisitedCampLocations & EventLocationType.CAMP_GATE) != 0) &&
				((mVisitedCampLocations & EventLocationType.CAMP_INDOORS) != 0) &&
				((mVisitedCampLocations & EventLocationType.CAMP_MAP) != 0) &&
				((mVisitedCampLocations & EventLocationType.CAMP_SHITTER) != 0))
			{
				Achievements.SetAchievement (ACHIEVEMENTS.THIS_ONE_TIME);
			}
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.layer == mPlayerLayer) 
		{
			EventManager.Instance.SetLocationOccupied (mEventLocation, true);

			if (AudioBanksManager.Exists ()) 
			{
				AudioBanksManager.Instance.EnteredLocation (mEventLocation, this.transform.position);
			}
			if ( GuideRavenManager.Exists() )
			{
				GuideRavenManager.Instance.EnteredLocation(mEventLocation, transform.position);
			}

			CheckCampAchievement(mEventLocation);
		}
	}

	void OnTriggerExit(Collider col)
	{
		if (col.gameObject.layer == mPlayerLayer) 
		{
			EventManager.Instance.SetLocationOccupied (mEventLocation, false);

			if (AudioBanksManager.Exists ()) 
			{
				AudioBanksManager.Instance.ExitedLocation (mEventLocation, this.transform.position);
			}

			if ( GuideRavenManager.Exists() )
			{
				GuideRavenManager.Instance.ExitedLocation(mEventLocation, transform.position);
			}
		}
	}
}
