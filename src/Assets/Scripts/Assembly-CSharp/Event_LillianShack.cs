/*
 * Runs a state machine around the shack. SetState performs each state's entry action only when the
 * state changes, then resets the event timer and logs the new state. Entering the shack area, or
 * being inside it at OnEnter, closes the door. Once the door reports closed, and after 5 seconds
 * while the player faces Lillian's spot, she spawns crying there. After 8 more seconds she turns,
 * and the player then has 2 seconds in which facing her makes her get up and attack; otherwise she
 * disappears and the event finishes. If the player does not enter within 10 seconds, the event
 * aborts. OnLeave reopens the door if it was closed by this event.
 */
using UnityEngine;

public class Event_LillianShack : EventBase
{
	const float TIMEOUT_LENGTH = 10.0f;

	const float LILLIAN_SPAWNTIME = 5.0f;
	const float LILLIAN_WAITTIME = 8.0f;

	public ShackDoor mShackDoor;

	public Transform mLillianTransform;

	public enum EVENT_STATE
	{
		UNENCOUNTERED,
		DOOR_CLOSE,
		LILLIAN_SPAWN,
		LILLIAN_WAIT,
		LILLIAN_TURN,
		LILLIAN_ATTACK,
		COMPLETE_EVENT,
        AVOIDED,
        COUNT
	}
    EVENT_STATE mEventState;

    Enemy mLillian;

    //---------------------------------

    void SetState(EVENT_STATE state)
    {
        // Asking for the current state again does nothing, not even a timer reset.
        if(state != mEventState)
        {
            switch(state)
            {
                case EVENT_STATE.DOOR_CLOSE:
                    {
                        mShackDoor.SetClosed();
                        mEventEncountered = true;
                        break;
                    }

                // Lillian is spawned on entering WAIT, not SPAWN. SPAWN has no entry action and
                // only waits for its condition.
                case EVENT_STATE.LILLIAN_WAIT:
                    {
                        mLillian.Spawn();
                        mLillian.SetCharacterState(CharacterStates.LILLIAN_CRYING);
                        mLillian.GetComponent<UnityEngine.NavMeshAgent>().Warp(mLillianTransform.position);
                        break;
                    }

                case EVENT_STATE.LILLIAN_ATTACK:
                    {
                        mLillian.SetCharacterState(CharacterStates.LILLIAN_GETUP);
                        break;
                    }

                case EVENT_STATE.COMPLETE_EVENT:
                    {
                        mLillian.SetCharacterState(CharacterStates.DISAPPEAR);
                        EventManager.Instance.FinishEvent(this);
                        break;
                    }
                case EVENT_STATE.AVOIDED:
                    {
                        EventManager.Instance.AbortEvent(this);
                        break;
                    }
            }

            // The timer resets on every change, so each timeout in OnUpdate counts from the start
            // of its own state.
            mEventTimer = 0.0f;
            mEventState = state;
            Debug.Log("Lillian Shack State : " + mEventState.ToString());
        }
    }
	
	public override void OnEnter()
	{
        base.OnEnter();

        // Any door closed earlier is opened so the event can close it again itself.
        if(mShackDoor.IsClosed)
        {
            mShackDoor.SetOpen();
        }

        mLillian = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.LILLIAN);

        // The state is set before the occupancy check so that SetState sees DOOR_CLOSE as a
        // change.
        mEventState = EVENT_STATE.UNENCOUNTERED;
        if (EventManager.Instance.IsLocationOccupied(mEncounterLocation))
        {
            SetState(EVENT_STATE.DOOR_CLOSE);
        }
	}
	
	public override void OnUpdate()
	{
		mEventTimer += Time.deltaTime;

        // ATTACK, COMPLETE_EVENT and AVOIDED have no case here, so once entered they stay until
        // the event is left.
        switch(mEventState)
        {
            case EVENT_STATE.UNENCOUNTERED:
                {
                    if(mEventTimer >= TIMEOUT_LENGTH)
                    {
                        SetState(EVENT_STATE.AVOIDED);
                    }
                    break;
                }

            case EVENT_STATE.DOOR_CLOSE:
                {
                    if(mShackDoor.IsClosed)
                    {
                        SetState(EVENT_STATE.LILLIAN_SPAWN);
                    }
                    break;
                }

            case EVENT_STATE.LILLIAN_SPAWN:
                {
                    if (mEventTimer > LILLIAN_SPAWNTIME  && Utils.PlayerDotProductTo(mLillianTransform.position) > 0.5f)
                    {
                        SetState(EVENT_STATE.LILLIAN_WAIT);
                    }
                    break;
                }

            case EVENT_STATE.LILLIAN_WAIT:
                {
                    if(mEventTimer > LILLIAN_WAITTIME)
                    {
                        SetState(EVENT_STATE.LILLIAN_TURN);
                    }
                    break;
                }

            case EVENT_STATE.LILLIAN_TURN:
                {
                    // The timeout is tested first, so after 2 seconds facing her no longer leads
                    // to an attack.
                    if(mEventTimer > 2.0f)
                    {
                        SetState(EVENT_STATE.COMPLETE_EVENT);
                    }
                    else if(Utils.PlayerDotProductTo(mLillian) < -0.8f)
                    {
                        SetState(EVENT_STATE.LILLIAN_ATTACK);
                    }
                    break;
                }
        }

	}

	public override void OnLeave()
	{
		// mEventEncountered is set only in DOOR_CLOSE, so a door the event never closed is left as
		// it is.
		if (mEventEncountered && mShackDoor.IsClosed)
		{
			mShackDoor.SetOpen();
		}
	}

	public override void OnEnterLocationTrigger(EventLocationType locationType)
	{
        // Only the first trigger while unencountered counts; later entries cannot restart the
        // sequence.
        if(mEventState == EVENT_STATE.UNENCOUNTERED)
        {
            SetState(EVENT_STATE.DOOR_CLOSE);
        }
	}
}
