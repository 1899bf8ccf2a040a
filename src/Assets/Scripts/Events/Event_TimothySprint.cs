/*
 * Warps the TIMOTHY enemy to a point that FindLocation picks at SPAWN_DISTANCE around the player's
 * parent transform, then spawns it lit, facing the player, in APPROACH. It aborts if no point is
 * found or the warp fails. OnUpdate first waits for the player to come within 19 units, which
 * starts the taunt and resets the timer; if that takes more than 7.5 seconds, the event aborts.
 * After the taunt it finishes once a level-scaled time has passed, the enemy is in RUNTOWARDS and
 * PlayerDotProductTo exceeds -0.5, unless a DASH or GRAPPLE has been seen.
 */
using UnityEngine;

public class Event_TimothySprint : EventBase
{
    private const float TAUNT_TIME = 1.5f;
    private const float SPAWN_DISTANCE = 25.0f;
    private Enemy mTim;

    private bool mEncounterStarted;
    private bool mAttacking;
    private bool mTaunted;

    public override void OnEnter()
    {
        Vector3 position = Vector3.zero;
        bool found = false;

        mEncounterStarted = false;
        mAttacking = false;

        base.OnEnter();

        mTim = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.TIMOTHY);
        mTim.HasBeenSpotted = false;

        // The && short-circuits, so Warp is only tried on a point that FindLocation reported as
        // found.
        if (FindLocation(out position, GameManager.Instance.Player.transform.parent, mTim, SPAWN_DISTANCE, 
            SPAWN_DISTANCE, 0.0f, 0.0f) && mTim.NavAgent.Warp(position))
        {
            found = true;
        }

        // disable event if nowhere to spawn.
        if (!found)
        {
            EventManager.Instance.AbortEvent(this);

            return;
        }

        mTim.Spawn();
        mTim.Animator.SetTrigger("Spawn");
        mTim.SetLight(true);
        mTim.SetCharacterState(CharacterStates.APPROACH);

        // Set forward direction towards player
        mTim.transform.forward = (GameManager.Instance.Player.transform.position - mTim.transform.position).normalized;
        mTim.mModelTransform.localRotation = Quaternion.identity;

        mEncounterStarted = false;
        mTaunted = false;
    }

    public override void OnUpdate()
    {
        mEventTimer += Time.deltaTime;

        // ENCOUNTER BEGINNING
        if (!mTaunted)
        {
            if (Utils.PlayerDistToObject(mTim) < 19.0f)
            {
                mTaunted = true;
                mEncounterStarted = true;
                mTim.SetCharacterState(CharacterStates.TIMOTHY_TAUNT);
                mEventTimer = 0.0f;
            }
            else if (mEventTimer > 7.5f)
            {
                EventManager.Instance.AbortEvent(this);
                return; // cause we could have abort the event in this function
            }
        }

        // We wait for the approach to end before aborting the event
        if (mEncounterStarted && !mAttacking)
        {
            // The timer was zeroed when the taunt began, so this threshold counts from the taunt,
            // not from entry.
            if (mEventTimer > 10.0f + (GameManager.Instance.Level / 2) && Utils.PlayerDotProductTo(mTim) > -0.5f &&
                mTim.CurrentState == CharacterStates.RUNTOWARDS)
            {
                EventManager.Instance.FinishEvent(this);
            }

            if (mTim.CurrentState == CharacterStates.DASH || mTim.CurrentState == CharacterStates.GRAPPLE)
            {
                mAttacking = true;
            }
        }
    }

    public override void OnLeave()
    {
        // No started check here, so this also runs after an entry that aborted before Spawn.
        mTim.SetCharacterState(CharacterStates.DISAPPEAR);
        mTim.SetLight(false);
    }
}
