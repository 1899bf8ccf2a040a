/*
 * Places the enemy fetched as TIMOTHY at the fixed mTimLocation marker and puts it in its taunt
 * state. It aborts before spawning if INSIDESHACK is occupied or the player is within 5 units of
 * the marker. OnUpdate finishes the event after 7 seconds once PlayerDotProductTo exceeds -0.5,
 * unless a DASH or GRAPPLE has been seen. OnLeave sends the enemy to DISAPPEAR only when OnEnter
 * reached the taunt.
 */
using UnityEngine;

public class Event_TimothyShack : EventBase
{
    private const float TIMEOUT_TIME = 10.0f;
    private const float ATTACK_DISTANCE = 10.0f;

    private Enemy mTim;

    public ShackDoor mShackDoor;
    public Transform mTimLocation;

    private bool mEncounterStarted;
    private bool mAttacking;

    public override void OnEnter()
    {
        base.OnEnter();

        mEncounterStarted = false;
        mAttacking = false;

        if (EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDESHACK) ||
            Utils.PlayerDistToObject(mTimLocation.position) < 5.0f)
        {
            EventManager.Instance.AbortEvent(this);
            return;
        }

        mTim = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.TIMOTHY);

        mTim.Spawn();
        // Spawn has already run, so a failed warp puts the enemy back into DESPAWN before
        // aborting.
        if (!mTim.GetComponent<UnityEngine.NavMeshAgent>().Warp(mTimLocation.position))
        {
            mTim.SetCharacterState(CharacterStates.DESPAWN);

            EventManager.Instance.AbortEvent(this);
            return;
        }

        mTim.transform.rotation = mTimLocation.rotation;

        mTim.SetCharacterState(CharacterStates.TIMOTHY_TAUNT, true);

        mEncounterStarted = true;
    }

    public override void OnUpdate()
    {
        if (!mAttacking)
        {
            mEventTimer += Time.deltaTime;

            if (mEventTimer > 7.0f && Utils.PlayerDotProductTo(mTim) > -0.5f)
            {
                EventManager.Instance.FinishEvent(this);
            }

            // Once an attack state is seen, the timer stops and this method never finishes the
            // event itself.
            if (mTim.CurrentState == CharacterStates.DASH || mTim.CurrentState == CharacterStates.GRAPPLE)
            {
                mAttacking = true;
            }
        }
    }

    public override void OnLeave()
    {
        if (mEncounterStarted)
        {
            mTim.SetCharacterState(CharacterStates.DISAPPEAR);
        }
    }
}
