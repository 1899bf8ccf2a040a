/*
 * Spawns a random fake-object prefab near the player and finishes once that object reports it is
 * hidden. OnEnter aborts if the bus or bridge location is occupied, or if no prefab or spawn point
 * is found. OnUpdate splits time by the dot-product value. Time above -0.5 counts toward a
 * 7-second limit that aborts unless the object is hiding. Time below it counts toward a 20-second
 * limit that orphans the object and aborts. OnLeave destroys whatever object is still held.
 */
using UnityEngine;

/// <summary>
/// Spawns a fake object near the player. Finishes once the object has hidden.
/// </summary>
public class Event_ForestFakeObject : EventBase
{
	// Prefabs
	[System.Serializable]
	public class SpawnablePrefab
	{
		public GameObject mPrefab;
		public float mMinSpawnDistance = 18.0f;
		public float mMaxSpawnDistance = 25.0f;
	}
	public SpawnablePrefab[] mPrefabs;

	/// <summary>
	/// The fake object that has been spawned
	/// </summary>
	private FakeObject mFakeObject = null;

	private float mAbortTimer;

	private const float TIMEOUT_TIME = 7.0f;
	private const float ABORT_TIME = 20.0f;

	public override void OnEnter()
	{
		if (EventManager.Instance.IsLocationOccupied(EventLocationType.BUS) ||
			EventManager.Instance.IsLocationOccupied(EventLocationType.ONBRIDGE))
		{
			EventManager.Instance.AbortEvent(this);
			return;
		}

		Vector3 tSpawnPoint;
		bool foundSpawnpoint = false;
		base.OnEnter();

		SpawnablePrefab tPrefab = GetRandomPrefab();
		if (tPrefab != null && FindLocation(out tSpawnPoint, GameManager.Instance.Player.transform.parent, tPrefab.mMinSpawnDistance, tPrefab.mMaxSpawnDistance, -5.0f, 5.0f))
		{
			foundSpawnpoint = true;
			Quaternion tSpawnRotation = Quaternion.Euler(0.0f, Utils.Random(360), 0.0f);
			GameObject tSpawned = Object.Instantiate(tPrefab.mPrefab, tSpawnPoint, tSpawnRotation) as GameObject;
			tSpawned.name = "FakeObject";

			mFakeObject = tSpawned.GetComponent<FakeObject>();
			// If the prefab has no FakeObject, mFakeObject stays null and the next OnUpdate
			// aborts.
			if (mFakeObject != null)
			{
				mFakeObject.TakeOwnership();
			}
		}

		if (!foundSpawnpoint)
		{
			EventManager.Instance.AbortEvent(this);
			return;
		}

		mAbortTimer = 0.0f;
	}

	private SpawnablePrefab GetRandomPrefab()
	{
		if (mPrefabs != null && mPrefabs.Length > 0)
		{
			return mPrefabs[Utils.Random(mPrefabs.Length)];
		}
		return null;
	}

	public override void OnUpdate()
	{
		if (mFakeObject == null)
		{
			EventManager.Instance.AbortEvent(this);
			return;
		}

		float tDot = Utils.PlayerDotProductTo(mFakeObject.transform.position);
		if (tDot > -0.5f)
		{
			mEventTimer += Time.deltaTime;
		}
		else
		{
			mAbortTimer += Time.deltaTime;
			if (mAbortTimer > ABORT_TIME)
			{
				mFakeObject.OrphanObject();
				// Cleared after orphaning so OnLeave does not destroy the released object.
				mFakeObject = null;
				EventManager.Instance.AbortEvent(this);
				return;
			}
		}

		// The 7-second limit is forgiven once the object has started hiding, so a hide already
		// under way can still finish.
		if (mEventTimer > TIMEOUT_TIME && !mFakeObject.IsHiding)
		{
			EventManager.Instance.AbortEvent(this);
			return;
		}

		if (mFakeObject.IsHidden)
		{
			EventManager.Instance.FinishEvent(this);
			return;
		}
	}

	public override void OnLeave()
	{
		if (mFakeObject != null)
		{
			Object.Destroy(mFakeObject.gameObject);
		}
	}
}
