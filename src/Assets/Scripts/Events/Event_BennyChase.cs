/*
 * Runs a chase in which the enemy Benny wakes and the event finishes after he completes five
 * point-of-interest visits. The shack door closes once the player is inside the shack and is
 * reopened when the event leaves.
 */
using UnityEngine;

public class Event_BennyChase : EventBase
{
	private const int NUM_POI_ENCOUNTERS = 5;

	private Enemy mBenny;
	public ShackDoor mShackDoor;

	private bool mActingAtPOI;
	private int mActAtPOICount;

	private bool mDoorClosed;

	public override void OnEnter()
	{
		base.OnEnter();

		if (mShackDoor.IsClosed)
		{
			mShackDoor.SetOpen();
		}

		mBenny = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.BENNY);
		mBenny.SetCharacterState(CharacterStates.WAKEUP);

		mActingAtPOI = false;
		mActAtPOICount = 0;

		mDoorClosed = false;

	}

	public override void OnUpdate()
	{
		// A visit is counted when Benny's state leaves ACTATPOI after having been in it.
		if (mBenny.CurrentState == CharacterStates.ACTATPOI && !mActingAtPOI)
		{
			mActingAtPOI = true;
		}
		if (mActingAtPOI && mBenny.CurrentState != CharacterStates.ACTATPOI)
		{
			mActingAtPOI = false;
			mActAtPOICount++;
			if (mActAtPOICount >= NUM_POI_ENCOUNTERS)
			{
				EventManager.Instance.FinishEvent();
				mBenny.SetCharacterState(CharacterStates.DISAPPEAR);
			}
		}

		if (!mDoorClosed && EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDESHACK))
		{
			mDoorClosed = true;
			mShackDoor.SetClosed();
		}
	}

	public override void OnLeave()
	{
		if (mDoorClosed)
		{
			mShackDoor.SetOpen();
		}
	}

	public override void OnEnterLocationTrigger( EventLocationType locationType )
	{
		base.OnEnterLocationTrigger(locationType);
	}

}
