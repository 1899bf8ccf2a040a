/*
 * Base class for scripted events. It holds the conditions under which an event may start, plus
 * helpers that pick a spot near an origin. IsAvailable checks the required enemies, the event
 * location, the level timer, a scare window and single-use limits in that order, returning false
 * at the first check that fails. Subclasses override the OnInit, OnEnter, OnUpdate, OnLeave and
 * trigger hooks; the base OnEnter clears mEventTimer and mEventEncountered. The FindLocation
 * methods project a point ahead of the origin at a random distance, turn it by a random yaw and
 * pass it through ForestManager.FixTerrainPosition.
 */
using UnityEngine;

public abstract class EventBase : MonoBehaviour 
{
	const float SPAWN_ELEVATION_TEST_HEIGHT = 20.0f;

	/// <summary>
	/// NONE means no enemy is required.
	/// </summary>
	public Enemy.EENEMYID mRequiredPrimaryEnemy;
	public Enemy.EENEMYID mRequiredSecondaryEnemy;
	public EventLocationType mEventLocation;

	public EventLocationType mEncounterLocation; //Location where this event will be encountered
	public EventLocationType mAbandonLocation;

	public float mSpawnsAfterSeconds;

	public int mMinScare;
	/// <summary>
	/// The scare window is inclusive at both ends; with the defaults, any total from 0 to 100
	/// passes.
	/// </summary>
	public int mMaxScare = 100;
	public int mScareCost;

	public bool mDualEvent; //Defines whether the other event must occur at the same time
	/// <summary>
	/// Together with HasOccured this makes HasLimitedOccurrence true, and IsAvailable then rejects
	/// the event.
	/// </summary>
	public bool mMayOnlyOccurOnce;

	protected int mMovementEncouragement;	//Desire to go to this location
	int mEncounterCounter;

	protected float mEscapeRange;
	protected float mEventTimer;

	protected bool mEventEncountered;
	protected bool mHasOccurred;

	public EventLocationType EventLocation
	{
		get
		{
			return mEventLocation;
		}
	}

	public int ScareCost
	{
		get
		{ return mScareCost; }
	}

	public int EncounterCounter
	{
		get
		{ return mEncounterCounter; }
		set
		{ mEncounterCounter = value; }
	}

	public bool HasLimitedOccurrence
	{
		get
		{
			return mHasOccurred && mMayOnlyOccurOnce;
		}
	}

	public bool HasOccured
	{
		get
		{ return mHasOccurred; }
		set
		{ mHasOccurred = value; }
	}

	/// <summary>
	/// Angles are Euler degrees. FindLocation passes only a yaw, so points turn around the pivot's
	/// vertical axis.
	/// </summary>
	Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles) {
		Vector3 dir = point - pivot; // get point direction relative to pivot

		dir = Quaternion.Euler(angles) * dir; // rotate it

		point = dir + pivot; // calculate rotated point

		return point; // return it
	}

	bool TestTerrainLocation(Vector3 location, out Vector3 target)
	{
		target = ForestManager.Instance.FixTerrainPosition(location, 30.0f);

		return true;
	}

	/// <summary>
	/// This overload also moves the enemy's NavAgent to the point. loc is set only when Warp
	/// succeeds; otherwise it stays at zero and the method returns false.
	/// </summary>
	protected bool FindLocation (out Vector3 loc, Transform origin, Enemy enemy, float startDistance = 60, float endDistance = 100, float startAngle = 0, float endAngle = 0)
	{
		loc = Vector3.zero;

		Vector3 targetLocation = new Vector3();

		PlayerController playerController = origin.GetComponent<PlayerController>();


		if(playerController != null)
		{
			Vector3 moveDirection = playerController.MoveDirection;
			moveDirection.y = 0;
			// Blends facing with horizontal movement, weighting facing by 1.1. For example, facing
			// +z while moving +x gives (1, 0, 1.1) before normalizing. With no movement the
			// normalized move vector is zero, so facing alone is used.
			Vector3 targetForward = origin.forward * 1.1f + moveDirection.normalized;
			targetForward.Normalize();

			targetLocation = origin.position + targetForward * Random.Range(startDistance, endDistance);
		}
		else
		{
			// Origins without a PlayerController use their facing alone.
			targetLocation = origin.position + (origin.forward) * Random.Range(startDistance, endDistance);
		}

		// A yaw in degrees picked between startAngle and endAngle; with the defaults of 0, the
		// point stays straight ahead.
		Vector3 rotateAngle = new Vector3 (0, UnityEngine.Random.Range (startAngle, endAngle), 0);
		targetLocation = RotatePointAroundPivot (targetLocation, origin.position, rotateAngle);
		targetLocation = ForestManager.Instance.FixTerrainPosition(targetLocation, 30.0f);

		if (enemy.NavAgent.Warp (targetLocation)) 
		{
			loc = targetLocation;
			return true;
		}

		return false;
	}

	protected bool FindLocation(out Vector3 loc, Transform origin, float startDistance = 60, float endDistance = 100, float startAngle = 0, float endAngle = 0)
	{
		loc = Vector3.zero;

		// Same calculation with no enemy warp, so the result is accepted as it is.
		return FindLocation_RefVersion (ref loc, origin, startDistance, endDistance, startAngle, endAngle);
	}

	protected bool FindLocation_RefVersion(ref Vector3 loc, Transform origin, float startDistance = 60, float endDistance = 100, float startAngle = 0, float endAngle = 0)
	{
		loc = Vector3.zero;

		Vector3 targetLocation = new Vector3();

		PlayerController playerController = origin.GetComponent<PlayerController>();


		if(playerController != null)
		{
			Vector3 moveDirection = playerController.MoveDirection;
			moveDirection.y = 0;
			Vector3 targetForward = origin.forward * 1.1f + moveDirection.normalized;
			targetForward.Normalize();

			targetLocation = origin.position + targetForward * Random.Range(startDistance, endDistance);
		}
		else
		{
			targetLocation = origin.position + (origin.forward) * Random.Range(startDistance, endDistance);
		}

		Vector3 rotateAngle = new Vector3 (0, UnityEngine.Random.Range (startAngle, endAngle), 0);
		targetLocation = RotatePointAroundPivot (targetLocation, origin.position, rotateAngle);
		loc = ForestManager.Instance.FixTerrainPosition(targetLocation, 30.0f);

		// Returns true in every case, as does the vector version below.
		return true;
	}

	protected bool FindLocation(out Vector3 loc, Vector3 origin, Vector3 forward, float startDistance = 60, float endDistance = 100, float startAngle = 0, float endAngle = 0)
	{
		loc = Vector3.zero;

		return FindLocation_RefVersion ( ref loc, origin,  forward,startDistance, endDistance, startAngle, endAngle);
	}

	protected bool FindLocation_RefVersion(ref Vector3 loc, Vector3 originPos, Vector3 originForward, float startDistance = 60, float endDistance = 100, float startAngle = 0, float endAngle = 0)
	{
		loc = Vector3.zero;

		Vector3 targetLocation = new Vector3();

		// Only the given forward is used, with no movement bias. It is not flattened, so a tilted
		// forward raises or lowers the point before FixTerrainPosition.
		originForward.Normalize();
		targetLocation = originPos + (originForward) * Random.Range(startDistance, endDistance);

		Vector3 rotateAngle = new Vector3 (0, UnityEngine.Random.Range (startAngle, endAngle), 0);
		targetLocation = RotatePointAroundPivot (targetLocation, originPos, rotateAngle);
		loc = ForestManager.Instance.FixTerrainPosition(targetLocation, 30.0f);

		return true;
	}

	public bool IsAvailable(int scareTotal)
	{
		if (mRequiredPrimaryEnemy != Enemy.EENEMYID.NONE && !EnemyManager.Instance.GetEnemy(mRequiredPrimaryEnemy).IsPresent)
			return false;

		if (mRequiredSecondaryEnemy != Enemy.EENEMYID.NONE && !EnemyManager.Instance.GetEnemy(mRequiredSecondaryEnemy).IsPresent)
			return false;

		if (mRequiredPrimaryEnemy != Enemy.EENEMYID.NONE && EventManager.Instance.IsRepeatEnemyEvent(mRequiredPrimaryEnemy)) 
		{
			return false;
		}

		// The event's location must currently be occupied, as reported by EventManager; INVALID
		// skips this check.
		if (mEventLocation != EventLocationType.INVALID && !EventManager.Instance.IsLocationOccupied(mEventLocation))
			return false;

		// A positive mSpawnsAfterSeconds holds the event back until the level timer reaches it.
		if (mSpawnsAfterSeconds > 0.0f && ForestManager.Instance.LevelTimer < mSpawnsAfterSeconds)
			return false;

		if (scareTotal < mMinScare || scareTotal > mMaxScare)
			return false;

		if (HasLimitedOccurrence)
			return false;

		return true;
	}

	public virtual void OnInit()
	{	
	}

	/// <summary>
	/// Overrides that skip base.OnEnter keep the timer and encounter flag from the previous run.
	/// </summary>
	public virtual void OnEnter()
	{
		mEventTimer = 0;
		mEventEncountered = false;
	}

	public virtual void OnUpdate()
	{
	}

	public virtual void OnLeave()
	{
	}

	public virtual void OnEnterLocationTrigger(EventLocationType locationType)
	{
	}

	public virtual void OnExitLocationTrigger(EventLocationType locationType)
	{
	}
}
