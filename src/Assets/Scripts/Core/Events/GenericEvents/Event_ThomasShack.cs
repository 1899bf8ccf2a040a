/*
 * Runs a state machine for the shack. If the player is inside, the door closes and chase music
 * starts. After 5 s, Thomas is spawned facing away at mThomasTransform once the player's facing
 * reading toward that spot exceeds 0.5. SetState runs each state's entry action, resets
 * mEventTimer and acts only on a real change, so every wait in OnUpdate counts from the start of
 * the current state. OnLeave reopens the door and stops the music.
 */
using UnityEngine;

public class Event_ThomasShack : EventBase
{
	public enum EVENT_STATE
	{
		UNENCOUNTERED = 0,
		DOOR_CLOSE,
		THOMAS_SPAWN,
		THOMAS_WAIT,
		THOMAS_TURN,
		THOMAS_ATTACK,
		FINISH_EVENT,
		AVOIDED,
		COUNT
	}
	private const float TIMEOUT_LENGTH = 10.0f;
	private const float THOMAS_SPAWNTIME = 5.0f;
	private const float THOMAS_WAITTIME = 8.0f;
	Enemy mThomas;
	EVENT_STATE mEventState;
    public ShackDoor mShackDoor;
    public Transform mThomasTransform;
	Quaternion mInitialHeadRotation;
	float mHeadTurnTimer;
	float mHeadLerpAmount;
	
	void SetState(EVENT_STATE state)
	{
		if (state != mEventState)
		{
			switch (state)
			{
			case EVENT_STATE.DOOR_CLOSE:
				mShackDoor.SetClosed();
				SoundManager.Instance.SetChaseMusic(mThomas.EnemyID, true);
				break;
			case EVENT_STATE.THOMAS_SPAWN:
				break;
			case EVENT_STATE.THOMAS_WAIT:
				mThomas.Spawn();
				mThomas.SetLight(true);
				mThomas.SetCharacterState(CharacterStates.THOMAS_FACEAWAY);
				mThomas.GetComponent<NavMeshAgent>().Warp(mThomasTransform.position);
				break;
			case EVENT_STATE.THOMAS_ATTACK:
				mThomas.SetCharacterState(CharacterStates.DASH);
				break;
			case EVENT_STATE.THOMAS_TURN:
				mInitialHeadRotation = mThomas.mHeadTransform.localRotation;
				mHeadTurnTimer = 0;
				mHeadLerpAmount = 0;
				break;
			case EVENT_STATE.FINISH_EVENT:
				mThomas.SetCharacterState(CharacterStates.DISAPPEAR);
				EventManager.Instance.FinishEvent(this);
				break;
			case EVENT_STATE.AVOIDED:
				EventManager.Instance.AbortEvent(this);
				break;
			default:
				break;
			}
			mEventTimer = 0;
			mEventState = state;
			Debug.Log("Lillian Shack State : " + mEventState.ToString());
		}
	}
	
	public override void OnEnter ()
	{		
		base.OnEnter();
		mThomas = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.THOMAS);
		
		// This is set directly rather than through SetState, so the DOOR_CLOSE change below counts
		// as a change and runs its entry action.
		mEventState = EVENT_STATE.UNENCOUNTERED;
		if (EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDESHACK))
			SetState(EVENT_STATE.DOOR_CLOSE);
		else
			EventManager.Instance.AbortEvent(this);
	}	
	
	// Update is called once per frame
	public override void OnUpdate ()
	{
		mEventTimer += Time.deltaTime;
		
		switch (mEventState)
		{
		case EVENT_STATE.UNENCOUNTERED:
			if (mEventTimer >= TIMEOUT_LENGTH)
			{
				SetState(EVENT_STATE.AVOIDED);
			}	
			break;
		case EVENT_STATE.DOOR_CLOSE:
			if (mShackDoor.IsClosed)
				SetState(EVENT_STATE.THOMAS_SPAWN);
			break;
		case EVENT_STATE.THOMAS_SPAWN:
			if ((mEventTimer > THOMAS_SPAWNTIME))
			{
				// If the player never turns toward the spot within 10 s in this state, the event
				// finishes without Thomas appearing.
				if (Utils.PlayerDotProductTo(mThomasTransform.position) > 0.5f)
					SetState(EVENT_STATE.THOMAS_WAIT);
				else if (mEventTimer > TIMEOUT_LENGTH)
					SetState(EVENT_STATE.FINISH_EVENT);
			}
			break;
		case EVENT_STATE.THOMAS_WAIT:
			// Either a facing reading below -0.8 or 5 s of waiting starts the head turn.
			if (Utils.PlayerDotProductTo(mThomas) < -0.8f || mEventTimer > 5.0f)
				SetState(EVENT_STATE.THOMAS_TURN);
			break;
		case EVENT_STATE.THOMAS_TURN:
			if (Utils.PlayerDotProductTo(mThomas) < -0.8f)
				ScreenEffects.Instance.ActivateGlitch(0.5f);
			
			mHeadTurnTimer += Time.deltaTime;
			// Once per second the head lerps another 0.2 toward the fixed pose, with three bone
			// sounds. Since the state ends at 5 s, it gets about four steps, roughly 0.8 of the
			// way.
			if (mHeadTurnTimer > 1)
			{
				mHeadLerpAmount += 0.2f;
				mHeadTurnTimer = 0;
				mThomas.mHeadTransform.localRotation = Quaternion.Lerp(mInitialHeadRotation, Quaternion.Euler(36, 84, 221), mHeadLerpAmount);
				for (int i = 0; i < 3; i++)
					SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mThomasCrackyBones, mThomas.mHeadTransform.position, 0.5f);
			}
			
			// Lasting 5 s finishes the event and grants the achievement. Between 4 and 5 s, a
			// reading under -0.5 sends Thomas to DASH instead, and no OnUpdate case handles
			// THOMAS_ATTACK.
			if (mEventTimer > 5.0f)
			{
				SetState(EVENT_STATE.FINISH_EVENT);
				Achievements.SetAchievement(ACHIEVEMENTS.CLAUSTROPHOBIA);
			}
			else if (mEventTimer > 4.0f && Utils.PlayerDotProductTo(mThomas) < -0.5f)
				SetState(EVENT_STATE.THOMAS_ATTACK);
			break;
		}
	}
	
	public override void OnLeave ()
	{
		mThomas.SetLight(false);
		if (mShackDoor.IsClosed)
			mShackDoor.SetOpen();
		SoundManager.Instance.SetChaseMusic(mThomas.EnemyID, false);
	}
}
