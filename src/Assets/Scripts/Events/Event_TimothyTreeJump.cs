/*
 * Runs a state machine that places the TIMOTHY enemy just beyond a tree ahead of the player and
 * jumps it out when the player passes. PREPARE_LOCATION waits a second, then sphere-casts forward
 * for capsule colliders with a radius between 1 and 1.5 units, 5 to 10 units away.
 * WAIT_FOR_PROXIMITY spawns at the first stored point 4 to 9 units off with PlayerDotProductTo
 * below -0.2. JUMP_OUT waits for line of sight, and then CHASE taunts and watches for the attack.
 * SetState zeroes both timers on every change, so the 10-second TIMEOUT_DURATION applies to each
 * state separately.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Event_TimothyTreeJump : EventBase
{
    private const float TIMEOUT_DURATION = 10.0f;
    private const float PREPARE_COOLDOWN = 1.0f;

    public enum EVENT_STATE
    {
        PREPARE_LOCATION,
        WAIT_FOR_PROXIMITY,
        JUMP_OUT,
        CHASE,
        END
    }

    public LayerMask mLayerMask;

    /// <summary>
    /// OnEnter sets this again through SetState, so each run starts with cleared timers and an
    /// empty point list.
    /// </summary>
    private EVENT_STATE mEventState = EVENT_STATE.PREPARE_LOCATION;
    private CapsuleCollider mTargetTreeCollider;
    private Enemy mTimothy;

    private List<Vector3> mTreePositions = new List<Vector3>();
    private float mStateTimer;
    private Player mPlayer;
    private bool mTaunted;
    private bool mAttacked;

    /// <summary>
    /// Raised each time WAIT_FOR_PROXIMITY is entered; after the fourth entry, the next fallback to
    /// PREPARE_LOCATION aborts the event.
    /// </summary>
    private int mAttemptNum;

    private void SearchForTree()
    {
	        mTreePositions.Clear();
	
	        Transform playerTransform = mPlayer.transform;
	        // Uses a 5-unit sphere along the player's forward with unlimited range, hitting only
	        // layers in mLayerMask.
	        RaycastHit[] rh = Physics.SphereCastAll(playerTransform.position, 5.0f, playerTransform.forward, Mathf.Infinity, mLayerMask);
		
	        for (int i = 0; i < rh.Length; i++)
	        {
	            CapsuleCollider collider = rh[i].collider.gameObject.GetComponent<CapsuleCollider>();
	
	            if (collider != null && collider.radius > 1.0f && collider.radius < 1.5f)
	            {
	                // A tree was found, keep the position.
	                Vector3 pos = rh[i].point;
	
	                // Check distance.
	                float dist = Vector3.Distance(playerTransform.position, pos);
	                if (dist > 5.0f && dist < 10.0f)
	                {
	                    Vector3 dir = pos - playerTransform.position;
	                    dir.Normalize();
	                    // Moves the point past the hit point, away from the player, by 3.1 times
	                    // the radius; a radius of 1.2 gives 3.72 units.
	                    dir = dir * (collider.radius * 3.1f);
	
	                    mTreePositions.Add(pos + dir);
	                }
	            }
	        }
		
        // With no qualifying hit, the state stays PREPARE_LOCATION with only its state timer
        // zeroed, so the next search comes a second later while mEventTimer keeps running toward
        // the timeout.
        mStateTimer = 0.0f;

        if (mTreePositions.Count > 0)
        {
			Debug.Log("YAY");
            SetState(EVENT_STATE.WAIT_FOR_PROXIMITY);
        }
    }

    private void SpawnEnemy(Vector3 pos)
    {
        pos = ForestManager.Instance.FixTerrainPosition(pos);

        mTimothy.NavAgent.Warp(pos);
        SetState(EVENT_STATE.JUMP_OUT);

        SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mBushRustles, pos);
    }

    private void CheckTreeProximity()
    {
        if (mTreePositions.Count == 0)
        {
            // We have been aborted. Prepare new location.
			Debug.Log("bail");
            SetState(EVENT_STATE.PREPARE_LOCATION);

            if (mAttemptNum > 3)
            {
                EventManager.Instance.AbortEvent(this);
            }

            return;
        }
        bool allTreesTooFar = true;
        for (int i = 0; i < mTreePositions.Count; i++)
        {
            Vector3 pos = mTreePositions[i];

            float dist = Vector3.Distance(pos, mPlayer.transform.position);
            float dotProduct = Utils.PlayerDotProductTo(pos);

            // Points are tested in sphere-cast order, so the first one that qualifies wins even if
            // a later one is closer.
            if (dist > 4 && dist < 9 && dotProduct < -0.2f)
            {
                SpawnEnemy(pos);
                return;
            }

            // A point counts as reachable while under 15 units away; when none is, the search
            // starts over.
            if (dist < 15.0f)
            {
                allTreesTooFar = false;
            }
        }


        if (allTreesTooFar)
        {
            SetState(EVENT_STATE.PREPARE_LOCATION);

            if (mAttemptNum > 3)
            {
                EventManager.Instance.AbortEvent(this);
            }

            return;
        }
    }

    private void DoJumpOut()
    {
        // Checks for spawn approach.
        if (!mTaunted && mStateTimer > 0.5f && mTimothy.HasLineOfSightToPlayer())
        {
            mTaunted = true;

            SetState(EVENT_STATE.CHASE);
        }
    }

    private void DoChase()
    {
        if (!mAttacked)
        {
            // Attack player if he hasn't observed timothy in 5 seconsd.
            if (mEventTimer > 5.0f && Utils.PlayerDotProductTo(mTimothy) > 0.0f)
            {
                EventManager.Instance.FinishEvent(this);
            }
            // The attack has started. End event.
            else if (mTimothy.CurrentState == CharacterStates.DASH)
            {
                mAttacked = true;
            }
        }

    }

    public override void OnEnter()
    {
        base.OnEnter();

        mEventTimer = 0.0f;
        mAttemptNum = 0;
        mAttacked = false;
        mTaunted = false;

        mPlayer = GameManager.Instance.Player;

        mTimothy = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.TIMOTHY);
        SetState(EVENT_STATE.PREPARE_LOCATION);
    }

    private void SetState(EVENT_STATE state)
    {
        // Both timers restart on every state change, END included.
        mStateTimer = 0.0f;
        mEventTimer = 0.0f;
		Debug.Log("STATE: " + state);
        switch (state)
        {
            case EVENT_STATE.PREPARE_LOCATION:
                {
                    mTreePositions.Clear();
                    break;
                }
            case EVENT_STATE.WAIT_FOR_PROXIMITY:
                {
                    mAttemptNum++;
                    break;
                }
            case EVENT_STATE.JUMP_OUT:
                {
                    mTimothy.SetCharacterState(CharacterStates.TIMOTHY_TREEJUMP);
                    break;
                }
            case EVENT_STATE.CHASE:
                {
                    mTimothy.SetCharacterState(CharacterStates.TIMOTHY_TAUNT);

                    break;
                }
            case EVENT_STATE.END:
                {
                    EventManager.Instance.AbortEvent(this);

                    break;
                }
        }

        mEventState = state;
    }

    public override void OnUpdate()
    {
        mStateTimer += Time.deltaTime;
        mEventTimer += Time.deltaTime;

        // Checked before the state switch, so any state that runs 10 seconds without changing goes
        // to END, which aborts.
        if (mEventTimer > TIMEOUT_DURATION)
        {
            SetState(EVENT_STATE.END);

            return;
        }

        switch (mEventState)
        {
            case EVENT_STATE.PREPARE_LOCATION:
                {
                    if (mStateTimer > PREPARE_COOLDOWN)
                    {
                        SearchForTree();
                    }
                    break;
                }
            case EVENT_STATE.WAIT_FOR_PROXIMITY:
                {
                    CheckTreeProximity();
                    break;
                }
            case EVENT_STATE.JUMP_OUT:
                {
                    DoJumpOut();
                    break;
                }
            case EVENT_STATE.CHASE:
                {
                    DoChase();
                    break;
                }
            case EVENT_STATE.END:
                {
                    break;
                }
        }
    }

    public override void OnLeave()
    {
        // Sent even when no tree was found and the enemy was never warped in this run.
        mTimothy.SetCharacterState(CharacterStates.DISAPPEAR);
    }

    void OnDrawGizmos()
    {
        // Draws the candidate points from the last search in the editor.
        for (int i = 0; i < mTreePositions.Count; i++)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(mTreePositions[i], 1.0f);
        }
    }
}
