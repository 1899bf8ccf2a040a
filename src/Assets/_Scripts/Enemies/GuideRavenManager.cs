using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Leads the player through the prequel night with the GUIDE ravens.
/// The guide ravens wait, inactive, as children of this object: each one's m_GuideType says which part of the night
/// it guides (NIGHT_START, CAMP_MAP and BEGINNING_CAMPGATE while opening the campgrounds, DELIVER_DESTINATION while
/// delivering the items, ENDING_CAMPGATE and ENDING_INSIDE_CABIN at the end of the game), and a DELIVER_DESTINATION
/// raven's m_GuideCollectibleType says which item's destination it waits at.
/// A raven perches at its m_GuideSpawnPos and caws until the player comes to it, shoos it away or reaches the place it guides to.
/// </summary>
public class GuideRavenManager : MonoBehaviour
{
	public enum State
	{
		INVALID,
		OPENING_CAMPGROUNDS,
		DELIVERING_ITEMS,
		END_GAME,
	}

	static GuideRavenManager sInstance = null;
	static public GuideRavenManager Instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = FindObjectOfType<GuideRavenManager>();
			}
			return sInstance;
		}
	}

	static public bool Exists()
	{
		return sInstance != null;
	}

	private State mState = State.INVALID;

	private Collectible.COLLECTIBLETYPE mCurrentDeliveryType = Collectible.COLLECTIBLETYPE.INVALID;
	/// <summary>
	/// The item the player is carrying: its destination's raven guides while it's held, and goes once it's delivered (INVALID).
	/// </summary>
	public Collectible.COLLECTIBLETYPE CurrentDeliveryType
	{
		get { return mCurrentDeliveryType; }
		set
		{
			if (mCurrentDeliveryType != Collectible.COLLECTIBLETYPE.INVALID)
			{
				RemoveRaven(Raven.GuideType.DELIVER_DESTINATION, mCurrentDeliveryType);
			}

			mCurrentDeliveryType = value;

			if (mState == State.DELIVERING_ITEMS)
			{
				SpawnRavens(mState);
			}
		}
	}

	// Every guide raven not yet gone, waiting or guiding.
	private List<Raven> mGuideRavens = new List<Raven>();

	// The locations the player is in.
	private EventLocationType mCurrentLocation = EventLocationType.NONE;

	void Awake()
	{
		sInstance = this;

		Raven[] ravens = GetComponentsInChildren<Raven>(true);
		foreach (Raven raven in ravens)
		{
			raven.gameObject.SetActive(false);
			mGuideRavens.Add(raven);
		}
	}

	/// <summary>
	/// Moves the guiding on to a new part of the night: the ravens of the old part leave, those of the new part come.
	/// </summary>
	public void SetState(State state)
	{
		Debug.Log("GuideRavenManager: " + mState + " -> " + state);

		mState = state;

		for (int i = mGuideRavens.Count - 1; i >= 0; --i)
		{
			Raven raven = mGuideRavens[i];
			if (raven != null && raven.gameObject.activeSelf && GetGuideState(raven.m_GuideType) != mState)
			{
				mGuideRavens.RemoveAt(i);
				Destroy(raven.gameObject);
			}
		}

		SpawnRavens(mState);
	}

	/// <summary>
	/// Removes the guide ravens of this guide type (and item, for DELIVER_DESTINATION): they are no longer needed.
	/// </summary>
	public void RemoveRaven(Raven.GuideType guideType, Collectible.COLLECTIBLETYPE collectibleType)
	{
		for (int i = mGuideRavens.Count - 1; i >= 0; --i)
		{
			Raven raven = mGuideRavens[i];
			if (raven == null)
			{
				mGuideRavens.RemoveAt(i);
			}
			else if (raven.m_GuideType == guideType && raven.m_GuideCollectibleType == collectibleType)
			{
				mGuideRavens.RemoveAt(i);
				Destroy(raven.gameObject);
			}
		}
	}

	/// <summary>
	/// A guide raven that flew away (shooed, or escaped the player) tells us it's gone.
	/// </summary>
	public void RemoveRaven(Raven raven)
	{
		mGuideRavens.Remove(raven);
	}

	/// <summary>
	/// The player entered a location: the ravens guiding there have done their job (those the player has come upon are left to be shooed).
	/// </summary>
	public void EnteredLocation(EventLocationType eventLocation, Vector3 locPos)
	{
		mCurrentLocation |= eventLocation;

		for (int i = mGuideRavens.Count - 1; i >= 0; --i)
		{
			Raven raven = mGuideRavens[i];
			if (raven != null && raven.gameObject.activeSelf && IsUnseen(raven) && (GetGuideLocation(raven.m_GuideType) & eventLocation) != 0)
			{
				mGuideRavens.RemoveAt(i);
				Destroy(raven.gameObject);
			}
		}
	}

	/// <summary>
	/// The player left a location.
	/// </summary>
	public void ExitedLocation(EventLocationType eventLocation, Vector3 locPos)
	{
		mCurrentLocation &= ~eventLocation;
	}

	// Sends out the waiting ravens of this part of the night (for the items, only the carried item's), but none to where the player already is.
	private void SpawnRavens(State state)
	{
		for (int i = 0; i < mGuideRavens.Count; ++i)
		{
			Raven raven = mGuideRavens[i];
			if (raven == null || raven.gameObject.activeSelf)
			{
				continue;
			}

			if (GetGuideState(raven.m_GuideType) != state)
			{
				continue;
			}

			if (raven.m_GuideType == Raven.GuideType.DELIVER_DESTINATION && raven.m_GuideCollectibleType != mCurrentDeliveryType)
			{
				continue;
			}

			if ((GetGuideLocation(raven.m_GuideType) & mCurrentLocation) != 0)
			{
				continue;
			}

			Transform perchPos = raven.m_GuideSpawnPos != null ? raven.m_GuideSpawnPos : raven.transform;
			raven.transform.position = perchPos.position;
			raven.transform.rotation = perchPos.rotation;
			raven.m_RavenType = Raven.Type.GUIDE;
			raven.EncounterRaven(perchPos);
		}
	}

	// A guide raven still out of sight, cawing from its perch (not flown in, idling or flying off).
	private static bool IsUnseen(Raven raven)
	{
		return raven.CurrentState == Raven.State.WAIT
			|| raven.CurrentState == Raven.State.GUIDING_WAIT
			|| raven.CurrentState == Raven.State.GUIDING_ACTIVE;
	}

	// The part of the night a guide raven belongs to.
	private static State GetGuideState(Raven.GuideType guideType)
	{
		switch (guideType)
		{
			case Raven.GuideType.NIGHT_START:
			case Raven.GuideType.CAMP_MAP:
			case Raven.GuideType.BEGINNING_CAMPGATE:
				return State.OPENING_CAMPGROUNDS;

			case Raven.GuideType.DELIVER_DESTINATION:
				return State.DELIVERING_ITEMS;

			case Raven.GuideType.ENDING_CAMPGATE:
			case Raven.GuideType.ENDING_INSIDE_CABIN:
				return State.END_GAME;
		}

		return State.INVALID;
	}

	// The location a guide raven leads the player to (NONE when it's not a location of the camp).
	private static EventLocationType GetGuideLocation(Raven.GuideType guideType)
	{
		switch (guideType)
		{
			case Raven.GuideType.CAMP_MAP:
				return EventLocationType.CAMP_MAP;

			case Raven.GuideType.BEGINNING_CAMPGATE:
			case Raven.GuideType.ENDING_CAMPGATE:
				return EventLocationType.CAMP_GATE;

			case Raven.GuideType.ENDING_INSIDE_CABIN:
				return EventLocationType.CAMP_INDOORS;
		}

		return EventLocationType.NONE;
	}
}
