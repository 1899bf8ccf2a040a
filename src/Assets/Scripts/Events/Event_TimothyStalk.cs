/*
 * Keeps the TIMOTHY enemy SPAWN_DISTANCE units behind the direction the player's parent faced on
 * entry. It is warped back there each time more than a second has passed while PlayerDotProductTo
 * is above 0. A value below -0.8 starts the encounter with a taunt. After that the event finishes
 * after 7 seconds at a value above -0.5, or aborts after 10 seconds, unless a DASH or GRAPPLE has
 * begun. mSubCounter carries across runs and raises EncounterCounter on every second counted
 * timeout.
 */
using UnityEngine;

public class Event_TimothyStalk : EventBase
{
    private const int SPAWN_TIMEOUTS = 10;
    private const float SPAWN_DISTANCE = 7.0f;

    private Player mPlayer;
    private Vector3 mDirection;
    private Enemy mTim;

    private bool mEncounterStarted;
    private bool mAttacking;

    private int mSpawnAttempts = 0;
    private int mSubCounter;

    public override void OnEnter()
    {
        mPlayer = GameManager.Instance.Player;

        // Captured once, so every later re-warp uses this same direction even after the player
        // turns.
        mDirection = mPlayer.transform.parent.forward;

        base.OnEnter();

        mTim = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.TIMOTHY);

        // Example: player at (0,0,0) facing (0,0,1) gives a destination of (0,0,-7).
        Vector3 destination = mPlayer.transform.position - (mDirection * SPAWN_DISTANCE);

        if (!mTim.NavAgent.Warp(ForestManager.Instance.FixTerrainPosition(destination)))
        {
            EventManager.Instance.AbortEvent(this);

            return;
        }

        mTim.Spawn();
        mTim.SetLight(true);
        mTim.SetCharacterState(CharacterStates.IDLE);
        mTim.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.TAUNT, true);

        mSpawnAttempts = 0;
        mEncounterStarted = false;
    }

    public override void OnUpdate()
    {
        mEventTimer += Time.deltaTime;

        if (!mEncounterStarted)
        {
            // Every second, we check if the player is looking behind.
            if (mEventTimer > 1.0f && Utils.PlayerDotProductTo(mTim) > 0.0f)
            {
                // Failsafe: check for number of attempts.
                mSpawnAttempts++;
                // A failed NavMesh sample below gives the attempt back, so only successful samples
                // count. On the 11th one the stalk ends: with a dash if MoveYourButtTotalCount is
                // over 5, otherwise with an abort.
                if (mSpawnAttempts > SPAWN_TIMEOUTS)
                {
                    if (EventManager.Instance.MoveYourButtTotalCount > 5)
                    {
                        mEncounterStarted = true;
                        mAttacking = true;
                        mTim.SetCharacterState(CharacterStates.DASH);
                    }
                    else
                    {
                        mSubCounter++;
                        if (mSubCounter >= 2)
                        {
                            mSubCounter = 0;
                            EncounterCounter++;
                        }
                        EventManager.Instance.AbortEvent(this);
                        return;
                    }
                }

                Vector3 destination = mPlayer.transform.parent.position - (mDirection * SPAWN_DISTANCE);
                NavMeshHit nav = new NavMeshHit();
                // On a failed sample within 0.5 units the timer is not reset, so the same check
                // runs again next frame.
                if (!NavMesh.SamplePosition(ForestManager.Instance.FixTerrainPosition(destination), out nav, 0.5f, -1))
                {
                    mSpawnAttempts--;
                }
                else
                {
                    mEventTimer = 0.0f;

                    mTim.NavAgent.Warp(ForestManager.Instance.FixTerrainPosition(destination));
                }
            }

            if (Utils.PlayerDotProductTo(mTim) < -0.8f)
            {
                mEventTimer = 0.0f;

                mEncounterStarted = true;
                mTim.SetCharacterState(CharacterStates.TIMOTHY_TAUNT);
            }
        }
        else if (!mAttacking)
        {
            if (mEventTimer > 7.0f && Utils.PlayerDotProductTo(mTim) > -0.5f)
            {
                EventManager.Instance.FinishEvent(this);
            }

            // mSubCounter is never reset in OnEnter, so, for example, two runs that each time out
            // here raise EncounterCounter by one.
            if (mEventTimer > 10.0f)
            {
                mSubCounter++;
                if (mSubCounter >= 2)
                {
                    mSubCounter = 0;
                    EncounterCounter++;
                }
                EventManager.Instance.AbortEvent(this);
            }

            if (mTim.CurrentState == CharacterStates.DASH || mTim.CurrentState == CharacterStates.GRAPPLE)
            {
                mAttacking = true;
            }
        }
    }

    /// <summary>
    /// A started encounter leaves through DISAPPEAR; one still in the stalking phase is put into
    /// DESPAWN.
    /// </summary>
    public override void OnLeave()
    {
        if (mEncounterStarted)
        {
            mTim.SetCharacterState(CharacterStates.DISAPPEAR);
        }
        else
        {
            mTim.SetCharacterState(CharacterStates.DESPAWN);
        }

        mTim.SetLight(false);
    }
}
