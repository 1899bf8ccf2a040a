/*
 * Spawns Lillian crying inside the bus with chase music, unless the bus is already occupied. If no
 * location trigger fires within 10 seconds, she disappears and the event aborts. The first trigger
 * restarts the timer. After 3 seconds, if the player is inside and PlayerDotProductTo(mLillian) is
 * negative, she gets up, once per spawn. Leaving the bus finishes the event, staying past 10
 * seconds aborts it, and OnLeave turns the chase music off.
 */
using UnityEngine;

public class Event_LillianBus : EventBase 
{
	const float TIMEOUT_TIMER = 10.0f;
    const float ATTACK_TIMER = 3f;

	public Transform mLillianPos;		
	
    Enemy mLillian;
    bool mEncounterStarted = false;
    bool mEnemyAttacked = false;

    void SpawnLillian()
    {
        // Warp puts the NavMeshAgent straight at the spawn point, so the agent does not try to
        // path there.
        mLillian.gameObject.GetComponent<NavMeshAgent>().Warp(mLillianPos.position);
        mLillian.gameObject.transform.rotation = mLillianPos.rotation;
        mLillian.Spawn();

        mLillian.SetCharacterState(CharacterStates.LILLIAN_CRYING, false);
        SoundManager.Instance.SetChaseMusic(mLillian.EnemyID, true, 0.1f);
        // Cleared on every spawn so that the get-up can happen once in each encounter.
        mEnemyAttacked = false;
    }

    

    public override void OnEnter()
	{
        base.OnEnter();

        mLillian = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.LILLIAN);

        mEncounterStarted = false;

        if (EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDEBUS))
        {
            EventManager.Instance.AbortEvent(this);
            return;
        }
        SpawnLillian();
	}

    public override void OnUpdate()
    {
        mEventTimer += Time.deltaTime;

        // This timeout only applies before the trigger; once the encounter starts, the timer is
        // reset and checked again below.
        if (!mEncounterStarted && mEventTimer > TIMEOUT_TIMER)
        {
            mLillian.SetCharacterState(CharacterStates.DISAPPEAR, false);
            EventManager.Instance.AbortEvent(this);
        }

        if (mEncounterStarted)
        {
            // mEnemyAttacked keeps the get-up from firing again on later frames while the same
            // conditions hold.
            if (mEventTimer > ATTACK_TIMER && EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDEBUS) && Utils.PlayerDotProductTo(mLillian) < 0 && !mEnemyAttacked)
            {
                mEnemyAttacked = true;
                mLillian.SetCharacterState(CharacterStates.LILLIAN_GETUP, false);
            }

            // end event if position is no longer occupied
            if (!EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDEBUS))
            {
                mLillian.SetCharacterState(CharacterStates.DISAPPEAR, false);
                EventManager.Instance.FinishEvent(this);
            }

            // abort event if it has gone on too long.
            if (mEventTimer > TIMEOUT_TIMER)
            {
                mLillian.SetCharacterState(CharacterStates.DISAPPEAR, false);
                EventManager.Instance.AbortEvent(this);
            }
        }
    }

    public override void OnLeave()
    {
        SoundManager.Instance.SetChaseMusic(mLillian.EnemyID, false, 0.1f);
    }

    public override void OnEnterLocationTrigger(EventLocationType locationType)
    {
        // Only the first trigger resets the timer, so entering again does not extend the timeout;
        // the locationType argument is not checked, so any trigger starts the encounter.
        if (!mEncounterStarted)
        {
            mEncounterStarted = true;
            mEventTimer = 0;
        }
    }
}
