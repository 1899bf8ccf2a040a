/*
 * Once the player stops running, SpawnToms places several static Thomas models and an optional
 * safe model on the navmesh around the player, and OnUpdate then watches the player's distance and
 * gaze. Walking near a deadly model after 2 s, or looking at one of their heads after 4.5 s, swaps
 * that model for the real Thomas enemy in DASH state. Reaching the safe model or outlasting 5 s
 * finishes the event, and running past 10 s aborts it. OnLeave hides every model and, with
 * mShowRealTom set, has the real Thomas appear where the safe model stood and then disappear.
 */
using UnityEngine;

public class Event_ThomasMulti : EventBase
{
	private Enemy mTom;
	private const int NUM_DEADLY_TOMS = 5;
	private const float TIMEOUT_TIMER = 10f;
	private const float SPAWN_COOLDOWN_TIMER = 0.2f;
	private const float SPAWN_TIMER = 2f;
	public bool mShowRealTom;

	public Transform[] mDeadlyLocations;
	public Transform mSafeLocation;
	public GameObject [] mDeadlyModels;
	public Transform [] mDeadlyHeads;
	public GameObject mSafeModel;
	public GameObject mPortalEffect;
	
	Player mPlayer;
	PlayerController mPlayerController;
	
	bool mNotRunning;
	bool mSpawned;
	bool mEncountered;
	bool mAttacked;
	float mHeadTurnTimer;
	float mHeadLerpAmount;
	float mSpawnCooldown;
	/// <summary>
	/// Sized by NUM_DEADLY_TOMS, while SpawnToms indexes it, mDeadlyLocations and mDeadlyHeads by
	/// model index, so each of those arrays must hold at least as many entries as mDeadlyModels.
	/// </summary>
	Quaternion[] mInitialHeadRotation = new Quaternion[NUM_DEADLY_TOMS];
	
	void SpawnRealTom(GameObject fakeTom)
	{
		// Before 2 s this returns without setting mAttacked, so the caller's return ends only that
		// frame and the check repeats on later frames.
		if (mEventTimer < SPAWN_TIMER)
			return;
		mAttacked = true;
		mTom.IsPresent = true;
		mTom.NavAgent.Warp(fakeTom.transform.position);
		mTom.Spawn();
		mTom.SetOpaque();
		mTom.SetCharacterState(CharacterStates.DASH);
		fakeTom.SetActive(false);
		Debug.Log("SPAWNING REAL TOM!");
	}
	
	void SpawnToms()
	{
		transform.position = mPlayer.transform.position;
		transform.rotation = mPlayer.transform.parent.rotation;
		// Integer Random.Range excludes its upper bound, so the yaw offset is one of -120, -60, 0
		// or 60 degrees.
		transform.Rotate(Vector3.up, 60 * Random.Range(-2, 2));
	
		bool validLoc = true;
		NavMeshHit hit = new NavMeshHit();
		// The location transforms are read after the move and turn above. If any terrain-snapped
		// location has no navmesh point within 0.5 units, the event aborts before any model is
		// shown.
		for (int i = 0; i < mDeadlyLocations.Length; i++)
		{
			Vector3 loc = ForestManager.Instance.FixTerrainPosition(mDeadlyLocations[i].transform.position);
			if (!NavMesh.SamplePosition(loc, out hit, 0.5f, -1))
			{
				validLoc = false;
			}
		}		
		Vector3 safeLoc = ForestManager.Instance.FixTerrainPosition(mSafeLocation.transform.position);
		if (!NavMesh.SamplePosition(safeLoc, out hit, 0.5f, -1))
			validLoc = false;
		
		if (!validLoc)
		{
			EventManager.Instance.AbortEvent(this);
			return;
		}
	
		for (int i = 0; i < mDeadlyModels.Length; i++)
		{
			mDeadlyModels[i].SetActive(true);
			mDeadlyModels[i].GetComponent<Animator>().SetTrigger("Spawn");
			mDeadlyModels[i].transform.position = ForestManager.Instance.FixTerrainPosition(mDeadlyLocations[i].transform.position);
			SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mThomasTaunt, mDeadlyModels[i].transform.position);
			GameObject obj = Instantiate(mPortalEffect, mDeadlyModels[i].transform.position, mDeadlyModels[i].transform.rotation) as GameObject;
			mDeadlyHeads[i].localRotation = Quaternion.identity;
			mInitialHeadRotation[i] = mDeadlyHeads[i].localRotation;
			Destroy(obj, 5);
		}
		mSafeModel.transform.position = ForestManager.Instance.FixTerrainPosition(mSafeLocation.transform.position);
		if (mShowRealTom)
		{
			mSafeModel.SetActive(true);
			mSafeModel.GetComponent<Animator>().SetTrigger("Spawn");
		}
		mSpawned = true;
		// Resetting here makes the 2 s, 4.5 s, 5 s and 10 s checks in OnUpdate count from the
		// spawn.
		mEventTimer = 0f;
		mHeadLerpAmount = 0;
		mHeadTurnTimer = 0;
	}
	
	public override void OnEnter ()
	{
		base.OnEnter();
		mPlayer = GameManager.Instance.Player;
		mPlayerController = mPlayer.GetComponent<PlayerController>();
		mTom = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.THOMAS);
	
		if (EventManager.Instance.IsLocationOccupied(EventLocationType.OUTSIDESHACK)
			|| EventManager.Instance.IsLocationOccupied(EventLocationType.UNDERBRIDGE)
			|| EventManager.Instance.IsLocationOccupied(EventLocationType.ONBRIDGE)
			|| EventManager.Instance.IsLocationOccupied(EventLocationType.BUS))
		{
			EventManager.Instance.AbortEvent(this);
		}
	
		mNotRunning = false;
		mSpawned = false;
		mAttacked = false;
	}	
	
	// Update is called once per frame
	public override void OnUpdate ()
	{
		mEventTimer += Time.deltaTime;
		if (mEventTimer > TIMEOUT_TIMER)
		{
			mTom.SetCharacterState(CharacterStates.DISAPPEAR);
			EventManager.Instance.AbortEvent(this);
			return;
		}
	
		// The phases run in order: wait for the player to stop running, spawn the models, then
		// watch. A cooldown at or below zero spawns at once, and a retry waits 0.2 s.
		if (!mNotRunning)
		{
			if (!mPlayerController.IsRunning)
				mNotRunning = true;
		}
		else if (!mSpawned)
		{
			mSpawnCooldown -= Time.deltaTime;
			if (mSpawnCooldown < 0f)
			{
				SpawnToms();
				mSpawnCooldown = SPAWN_COOLDOWN_TIMER;
			}
		}
		else if (!mAttacked)
		{
			// check if dist > and if we're looking at the remaining toms, spawn in a real tom somewhere else
			for (int i = 0; i < mDeadlyModels.Length; i++)
			{				
				if (Utils.PointOnScreen(mDeadlyHeads[i]))
				ScreenEffects.Instance.ActivateGlitch(0.1f);
			
				// transform.position holds the player's position at spawn time, so this branch
				// applies only after the player has moved more than 4 units away. The safe model
				// is tested first, so being near both finishes the event.
				if (Utils.PlayerDistToObject(transform.position) > 4)
				{
					if (Utils.PlayerDistToObject(mSafeModel.transform.position) < 3)
					{
						EventManager.Instance.FinishEvent(this);
						return;
					}
					
					Debug.Log(Utils.PlayerDistToObject(mDeadlyModels[i].transform.position));
					
					if (Utils.PlayerDistToObject(mDeadlyModels[i].transform.position) < 5)
					{	
						SpawnRealTom(mDeadlyModels[i]);
						return;
					}
				}
				
				// use alternate head look screen check
				if (mEventTimer > 4.5f && Utils.PointOnScreen(mDeadlyHeads[i]))
				{
					// This sets mAttacked itself, and past 4.5 s the 2 s guard in SpawnRealTom
					// always passes.
					mAttacked = true;
					SpawnRealTom(mDeadlyModels[i]);
					return;
				}
			}
			
			// Move Toms Head
			mHeadTurnTimer += Time.deltaTime;
			// Each second the heads turn another 0.2 toward the fixed pose. Because the event
			// finishes at 5 s, they get through roughly four steps, about 0.8 of the way.
			if (mHeadTurnTimer > 1f)
			{
				mHeadLerpAmount += 0.2f;
				mHeadTurnTimer = 0;
	
				for (int i = 0; i < mDeadlyHeads.Length; i++)
				{
					mDeadlyHeads[i].localRotation = Quaternion.Lerp(mInitialHeadRotation[i], Quaternion.Euler(36, 84, 221), mHeadLerpAmount);
					for (int j = 0; j < 2; j++)
						SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mThomasCrackyBones, mDeadlyHeads[i].position, 0.5f);
				}
			}
			
			// SPAWN_TIMER * 2.5 is 5 s, leaving a window of 4.5 to 5 s for the head-look attack
			// above.
			if (mEventTimer > (SPAWN_TIMER * 2.5f))
				EventManager.Instance.FinishEvent(this);
		}
	}
	
	public override void OnLeave ()
	{
		mTom.SetCharacterState(CharacterStates.DISAPPEAR);
		mTom.SetLight(false);
		SoundManager.Instance.SetChaseMusic(mTom.EnemyID, false);
		for (int i = 0; i < mDeadlyModels.Length; i++)
		{
			mDeadlyModels[i].SetActive(false);
		}
		if (mShowRealTom)
		{
			mTom.NavAgent.Warp(mSafeModel.transform.position);
			mTom.transform.rotation = mSafeModel.transform.rotation;
			mTom.Spawn();
			mTom.SetOpaque();
			mTom.SetCharacterState(CharacterStates.DISAPPEAR);
			mSafeModel.SetActive(false);
		}
	}
}
