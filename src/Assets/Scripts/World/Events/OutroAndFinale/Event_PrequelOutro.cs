#define RAY_DEBUG

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Event_PrequelOutro : EventBase
{
	#region Constants

	// Duration values are accurate to NIS duration values
	private const float MIN_POPUP_TIME = 1.0f;
	private const float MAX_POPUP_TIME = 4.0f;
	private const float WAIT_TIME = 2.0f;
	private const float ANIM_DURATION = 10.0f;

	#endregion
	
	#region Inspector Values

	// Game Objects
	public GameObject				mShovelObject			= null;
	public GameObject				mDoorScratchings		= null;
	public GameObject				mDoor					= null;
	public GameObject				mBlockerGO				= null;

	// Transform
	public Transform				mWalkToPosition			= null;
	public Transform				mLookAtTransform		= null;
	public Transform				mBennySpawnPoint		= null;
	public Transform				mDoorStandTransform		= null;
	public Transform				mDoorLookAtTransform	= null;
	public Transform				mLillianDockKillTransform = null;
	public Transform				mNewCameraTransform		= null;
	
	// Fake Gameobject
	public GameObject				mCrowGO					= null;
	public GameObject				mLakeGO					= null;

	// Trigger for Gate
	public BoxCollider				mGateTrigger			= null;

	// Campgate for audio
	public CampGate					mCampGate				= null;

	// Walk towards point for shack
	public Transform				mGoal					= null;

	// Blackened GUI element
	public UnityEngine.UI.Image		mSmashedGoProImage		= null;

	// Audio
	public AudioClip				mFinaleAudioClip		= null;
	public AudioClip				mShovelSwing			= null;
	public AudioClip				mShovelSlam				= null;

	#endregion
	
	#region Variables
	
	private	Player							mPlayer					= null;
	private PlayerController				mPlayerController		= null;
	
	private EVENT_STATE						mState					= EVENT_STATE.PREPARATION;

	// Enemies
	private	Enemy							mBenny					= null;
	private Enemy							mTom					= null;
	private Enemy							mLillian				= null;
	private Enemy							mCaleb					= null;

	// State information
	private bool							mGameOver				= false;
	private bool							mIsPopupActive			= false;
	private float							mPopupCooldownTimer		= 0.0f;
	private float							mShackDoorTimer			= 0.0f;
	private Enemy							mLastPopupEnemy			= null;

	public string							mNowWayOutEvidenceUnlockedTerm	= null;
	#endregion

	#region Enums

	public enum EVENT_STATE
	{
		PREPARATION = 0,	// Remove all enemies and activate the gate
		OPEN_GATE,			// Gate opens
		APPROACH_GATE,
		NIS_WALK,			// Trigger for walking to gate and slamming it
		CLOSE_GATE,			// Gate slams down and benny approaches
		GO_TO_SHACK,		// take cameras off
		SHACK_DOOR_CLOSE,	// The shack door slams, then post-scare
		SHOVEL_FACE,		// Shovel in the face, a drop on the cabin floor
		BLACKOUT,			
		CROW_PECK,			// Close up of crow attacking smashed mobile
		FINALE,
		COUNT
	}

	#endregion

	#region Private Functions

	private void RemoveEnemies()
	{
		for (int i = 0; i < 5; ++i)
		{
			Enemy enemy		 = EnemyManager.Instance.GetEnemies()[ i ];
			enemy.IsPresent  = false;
			enemy.SetCharacterState(CharacterStates.DESPAWN);
		}
	}

	private void RemoveAllCandles()
	{
		List<Candle>		allCandles		= ForestManager.Instance.mCandles;

		for (int i = 0; i < allCandles.Count; ++i)
		{
			if (!allCandles[i].IsHeld)
				allCandles[i].SetCandleState(Candle.CandleState.REMOVED);
		}

		ForestManager.Instance.StopAmbience();
	}

	private IEnumerator SwingGateOpen()
	{
		yield return new WaitForSeconds(WAIT_TIME);

		mCampGate.SwingGateOpen();
		if (AudioBanksManager.Exists())
		{
			AudioBanksManager.Instance.PlayAudioBark(2.5f, AudioBank.Content.Misc, 
				AudioBank.Availability.Any, AudioBank.Location.ANY, "KidsOpenGate");
		}

		SetState(EVENT_STATE.APPROACH_GATE);
	}

	private IEnumerator TimedGateClose()
	{
		yield return new WaitForSeconds(3.0f);
		
		SetState(EVENT_STATE.CLOSE_GATE);
	}

	private IEnumerator DoShovelFace()
	{
		EnemyManager.Instance.DespawnAndRemoveAllEnemies();

		yield return new WaitForSeconds(1.0f);

		// Pop-out the shovel FX
		mShovelObject.SetActive(true);
		SkinnedMeshRenderer renderer= mShovelObject.GetComponentInChildren<SkinnedMeshRenderer>();
		if (renderer != null)
		{
			renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		}

		mShovelObject.transform.position 	= this.mPlayer.transform.parent.position + new Vector3(0,0.5f,0);
		mShovelObject.transform.rotation 	= this.mPlayer.transform.parent.rotation;
		
		yield return new WaitForSeconds(1.0f);

		// Scream and swing
		mShovelObject.GetComponent<Animator>().SetTrigger("Fire");

		yield return new WaitForSeconds(1.0f);

		SoundManager.Instance.PlayClip(mShovelSwing);

		yield return new WaitForSeconds(0.85f);

		SoundManager.Instance.PlayClip(mShovelSlam);
		SoundManager.Instance.StopAllChaseMusic();

		// Blackout
		SceneManager.Instance.SetFadeToBlack(true, 0.1f);

		yield return new WaitForSeconds(5.0f);

		SetState(EVENT_STATE.BLACKOUT);
	}

	private IEnumerator DoBlackOut()
	{
		yield return new WaitForSeconds(5.0f);

		SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mCabinDoorCreak, mDoor.transform.position);
		
		yield return new WaitForSeconds(2.0f);

		SetState(EVENT_STATE.CROW_PECK);
	}

	private IEnumerator DoCrowPeck()
	{
		mSmashedGoProImage.enabled 		= true;

		SceneManager.Instance.SetFadeToBlack(false, 3.0f);

		// lock player camera to a new location
		this.mPlayerController.SetControllerState(PlayerController.EControlState.INACTIVE);
		this.mPlayer.transform.parent		= mNewCameraTransform;
		this.mPlayer.transform.localRotation= Quaternion.identity;
		this.mPlayer.transform.localPosition= Vector3.zero;

		mCrowGO.SetActive(true);
		SoundManager.Instance.PlayClip(mFinaleAudioClip, 0.8f, false);

		yield return new WaitForSeconds(ANIM_DURATION);

		SceneManager.Instance.SetFadeToBlack(true, 3.0f);

		yield return new WaitForSeconds(5.0f);

		SetState(EVENT_STATE.FINALE);
	}

	private IEnumerator DoFinale()
	{
		Achievements.SetAchievement(ACHIEVEMENTS.NO_WAY_OUT);
		
		yield return new WaitForSeconds(5.0f);
		
		SceneManager.Instance.LoadScene(SceneManager.LoadingScene.CREDITS, -1, true);

	}

#region Shack sequence popup functions

	private float FindAngle()
	{
		Vector3		playerDir	= mPlayer.transform.forward;
		Vector3		goalDir		= (mGoal.position - mPlayer.transform.position).normalized;

		float 		angle 		= Mathf.Atan2(Vector3.Dot (Vector3.up, Vector3.Cross (playerDir, goalDir)), 
											  Vector3.Dot (playerDir, goalDir)) * Mathf.Rad2Deg;
		float 		tempAng 	= 0.0f;

		// if angle is from -20 to 20 set to rand 45
		if (angle > -20.0f && angle < 20.0f)
		{
			tempAng = (Utils.RandBool ? -45.0f : 45.0f);
		}
		else if (angle <= -20.0f && angle > -120.0f)	// if angle is from -20 to -120 ret 20
		{
			tempAng = 20.0f;
		}
		else if (angle >= 20.0f && angle < 120.0f)		// if angle is from 20 to 120 ret -20
		{
			tempAng = -20.0f;
		}
		else      										// else return 0
		{
			tempAng = 0.0f;
		}

		return tempAng;
	}

	private void SpawnBrutalLillian()
	{
		mLillian.NavAgent.Warp( mLillianDockKillTransform.transform.position );
		mLillian.Spawn();
		mLillian.SetCharacterState(CharacterStates.POPUP);
	}

	private void SpawnPopupEnemy()
	{
		// If player is close to the objective, do not spawn anyone
		if (Vector3.Distance(mPlayer.transform.position, mGoal.position) < 15.0f)
		{
			mPopupCooldownTimer = UnityEngine.Random.Range(MIN_POPUP_TIME, MAX_POPUP_TIME);
			return;
		}


		int 		popupType	= UnityEngine.Random.Range(0, 3);
		Enemy		localEnemy	= null;

		// Find another enemy to spawn instead of the last spawned enemy
		while (localEnemy == null || localEnemy == mLastPopupEnemy)
		{
			switch (popupType)
			{
			case 0:		localEnemy	= mLillian;		break;
			case 1:		localEnemy	= mTom;			break;
			case 2:		localEnemy	= mCaleb; 		break;
			}
			popupType = UnityEngine.Random.Range(0, 3);
		}


		mLastPopupEnemy	= localEnemy;
		
		// Store the position to try to spawn on
		Vector3		spawnPos	= Vector3.zero;
		
		// Find the angle of the spawn point relative to the player's watching position.
		float		angle		= FindAngle();
		
		// There is potential for no location to be found. Force a new spawn attempt.
		if (FindLocation(out spawnPos, this.mPlayer.transform.parent, mLastPopupEnemy, 15.0f, 16.0f, angle, angle))
		{
			NavMeshHit		hitPos;
			hitPos = new NavMeshHit();
			
			if (!NavMesh.SamplePosition(spawnPos, out hitPos, 0.5f, NavMesh.AllAreas))
			{
				mPopupCooldownTimer	   = MIN_POPUP_TIME;
			}
			else
			{
				// Check again incase player walked close to the position
				if (Vector3.Distance(mPlayer.transform.position, mGoal.position) < 15.0f)
				{
					// Bye bye
					mLastPopupEnemy.NavAgent.Warp(ForestManager.Instance.mEnemyDespawnPoint.position);
					mPopupCooldownTimer = UnityEngine.Random.Range(MIN_POPUP_TIME, MAX_POPUP_TIME);
					return;
				}
				
				mLastPopupEnemy.NavAgent.Warp(spawnPos);
				mLastPopupEnemy.Spawn();
				switch (mLastPopupEnemy.EnemyID)
				{
				case Enemy.EENEMYID.THOMAS:
				case Enemy.EENEMYID.LILLIAN:
					mLastPopupEnemy.SetCharacterState(CharacterStates.POPUP);
					break;
				case Enemy.EENEMYID.CALEB:
					mLastPopupEnemy.Animator.ResetTrigger("Burrow");
					mLastPopupEnemy.SetCharacterState(CharacterStates.SURFACE);
					break;
				}
			}
		}
	}
	
	private void DespawnPopupEnemy()
	{
		if (mLastPopupEnemy != null)
		{
			if (mLastPopupEnemy.EnemyID == Enemy.EENEMYID.CALEB)
				mLastPopupEnemy.Animator.SetTrigger("Burrow");
			
			mLastPopupEnemy.SetCharacterState(CharacterStates.DISAPPEAR);
		}
	}
#endregion

#region Post scare

	private IEnumerator TimedResumePlay()
	{
		yield return new WaitForSeconds(1.0f);

		mBenny.Animator.SetTrigger("Roar");
		GameManager.Instance.mLetterbox.ShowLetterbox(false);
		mLakeGO.SetActive(true);
		if (AudioBanksManager.Exists())
		{
			AudioBanksManager.Instance.PlayAudioBark(0.8f, AudioBank.Content.Story, 
				AudioBank.Availability.Finale, AudioBank.Location.ANY, "MeetsBenny");
		}

		yield return new WaitForSeconds(1.0f);

		SoundManager.Instance.SetChaseMusic(Enemy.EENEMYID.BENNY);
		this.mPlayerController.SetControllerState(PlayerController.EControlState.FULLCONTROL);

		yield return new WaitForSeconds(2.0f);

		mBenny.SetCharacterState(CharacterStates.PURSUE);
		
		SetState(EVENT_STATE.GO_TO_SHACK);
	}

	private IEnumerator CloseDoor()
	{
		SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mCabinDoorCreak, mDoor.transform.position);
		
		yield return new WaitForSeconds(1.0f);
		
		SoundManager.Instance.StopAllChaseMusic();
		SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mCabinDoorSlam, mDoor.transform.position);

		SetState(EVENT_STATE.SHOVEL_FACE);
	}

	#endregion

#endregion

	#region Overrides EventBase

	private void SetState(EVENT_STATE state)
	{ 
		mState = state;
#if RAY_DEBUG
		Debug.Log("PREQUEL OUTRO: " + state);
#endif
		switch (mState)
		{
		case EVENT_STATE.PREPARATION:
			RemoveAllCandles();
			RemoveEnemies();

			mShovelObject.SetActive(false);

			StartCoroutine(SwingGateOpen());
			break;
		case EVENT_STATE.APPROACH_GATE:
			// Waiting for player to walk close
			this.mGateTrigger.enabled		= true;
			break;
		case EVENT_STATE.NIS_WALK:		
			// Walking positions
			GameManager.Instance.mLetterbox.ShowLetterbox(true);
			this.mPlayerController.CameraFocusOnObject(mLookAtTransform, 1.0f);
		
			StartCoroutine(TimedGateClose());
			break;
		case EVENT_STATE.CLOSE_GATE:
			// Gate closes
			this.mBenny.IsPresent = true;
			this.mBenny.Spawn();
			this.mBenny.SetOpaque();
			this.mBenny.SetCharacterState(CharacterStates.IDLE);
			this.mBenny.NavAgent.Warp(mBennySpawnPoint.transform.position);
			this.mBenny.transform.LookAt(mPlayer.transform);

			mCampGate.SwingGateClosed();

			this.mPlayerController.SetControllerState(PlayerController.EControlState.FULLCONTROL);
			this.mPlayerController.CameraFocusOnObject(mCampGate.transform, 0.75f);
			
			mPlayer.FogOverride	=	true;

			StartCoroutine(TimedResumePlay());
			break;
		case EVENT_STATE.GO_TO_SHACK:

			this.mLillian.IsPresent = true;
			this.mTom.IsPresent = true;
			this.mCaleb.IsPresent = true;

			this.mPopupCooldownTimer	= UnityEngine.Random.Range(MIN_POPUP_TIME, MAX_POPUP_TIME);
		
			// Place a candle at the goal so the player can,hopefully see the goal
			GameObject		go		= UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Candle")) as GameObject;
			Candle			candle	= go.GetComponent<Candle>();
			
			candle.transform.position = mGoal.transform.position;
			candle.LifeTime = 100.0f;
			candle.SetCandleState(Candle.CandleState.FLAME_GROW);
			candle.UpdateCandleHeight();
			break;
		case EVENT_STATE.SHACK_DOOR_CLOSE:
			RemoveEnemies();
			mDoorScratchings.SetActive(true);

			GameManager.Instance.mLetterbox.ShowLetterbox(true);
			this.mPlayerController.CameraFocusOnObject(mDoorLookAtTransform, 0.75f);

			if(mPlayer.EquippedCandle != null)
			{
				mPlayer.DropEquippedCandle();
			}
			
			if(mPlayer.EquippedMatch != null)
			{
				mPlayer.DropEquippedMatch();
			}

			mPlayer.mArmAnimator.SetTrigger("Kill");

			if (AudioBanksManager.Exists())
			{
				AudioBanksManager.Instance.PlayAudioBark(1.0f, AudioBank.Content.Story, 
					AudioBank.Availability.Finale, AudioBank.Location.ANY, "NoWayOut");

				if(!SaveGameController.Instance.GetLostItem(LostItem.LOSTITEMTYPE.LOSTITEM_13))
				{
					LostItemsManager.Instance.DisplayUnlockedMessage(mNowWayOutEvidenceUnlockedTerm);
					SaveGameController.Instance.SaveLostItem(LostItem.LOSTITEMTYPE.LOSTITEM_13, true);
				}
			}
			StartCoroutine(CloseDoor());
			break;
		case EVENT_STATE.SHOVEL_FACE:
			StartCoroutine(DoShovelFace());
			break;
		case EVENT_STATE.BLACKOUT:
			StartCoroutine(DoBlackOut());
			break;
		case EVENT_STATE.CROW_PECK:
			StartCoroutine(DoCrowPeck ());
			break;
		case EVENT_STATE.FINALE:
			StartCoroutine(DoFinale());
			break;
		}
		
	}


	public override void OnEnter()
	{
		base.OnEnter();
		
		mBlockerGO.SetActive(false);

		// Initializations
		mPlayer				= GameManager.Instance.Player;			
		mPlayerController	= mPlayer.Controller;
			
		mBenny				= EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.BENNY);
		mTom				= EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.THOMAS);
		mLillian			= EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.LILLIAN);
		mCaleb				= EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.CALEB);
		SetState(EVENT_STATE.PREPARATION);
	}

	public override void OnUpdate()
	{
		switch(mState)
		{
		case EVENT_STATE.NIS_WALK:
			mPlayerController.OverrideMovement(mWalkToPosition.position, 3.0f);
			break;

		case EVENT_STATE.CLOSE_GATE:
			mEventTimer			+= Time.deltaTime;

		  	float		fogD	= Mathf.SmoothStep(22.0f, 30.0f, mEventTimer / 2.0f);
			fogD				= Mathf.Clamp(fogD, 22.0f, 30.0f);
						
			RenderSettings.fogEndDistance	= fogD;
			break;
		case EVENT_STATE.GO_TO_SHACK:

			if (Utils.PlayerDistToObject(mLillianDockKillTransform.transform.position) < 6.0f)
			{
				SetState(EVENT_STATE.COUNT);

				SpawnBrutalLillian();
				return;
			}

			// Popup activated
			if (!mIsPopupActive)
			{
				mPopupCooldownTimer	-= Time.deltaTime;
				
				// Timer is up
				if (mPopupCooldownTimer <= 0.0f)
				{
					SpawnPopupEnemy();
					mIsPopupActive		= true;
				}
			}
			else
			{
				if (mLastPopupEnemy == null || Vector3.Distance(mLastPopupEnemy.transform.position, mPlayer.transform.position) > 20.0f ||
				    Utils.PlayerDotProductTo(mLastPopupEnemy) > 0.0f)
				{
					mPopupCooldownTimer	= UnityEngine.Random.Range(MIN_POPUP_TIME, MAX_POPUP_TIME);
					mIsPopupActive		= false;
					DespawnPopupEnemy();
				}
			}

			if (Vector3.Distance(mPlayer.transform.position, mGoal.position) < 3.0f)
			{
				SetState(EVENT_STATE.SHACK_DOOR_CLOSE);

			}
			break;
		
		case EVENT_STATE.SHACK_DOOR_CLOSE:
			mShackDoorTimer		+= Time.deltaTime;
			mPlayerController.OverrideMovement(mDoorStandTransform.position, 3.0f);
			mDoor.transform.localRotation = Quaternion.Lerp(Quaternion.Euler(0, -166.8f, 0), Quaternion.identity, mShackDoorTimer);
			break;
		}
	}

	public override void OnLeave()
	{
	}

#endregion

#region Trigger

	private void OnTriggerEnter(Collider col)
	{
		if (col.GetComponent<CharacterController>() != null)
		{
			SetState(EVENT_STATE.NIS_WALK);
			this.mGateTrigger.enabled		= false;

			if (GuideRavenManager.Exists())
			{
				GuideRavenManager.Instance.SetState(GuideRavenManager.State.INVALID);
			}
		}
	}
#endregion
}
