/*
 * Makes a single brief appearance. One second after entry, DoFlicker places Tim about 3 units in
 * front of the player, facing them, with his collider off and a scrape sound. OnUpdate keeps his
 * pose neutral for FLICKER_LENGTH seconds, then despawns him and finishes. If the warp fails, the
 * event aborts. OnLeave turns the collider back on.
 */
using System;
using UnityEngine;

public class Event_TimothyIntro : EventBase
{
    const float FLICKER_LENGTH = 0.1f;

    Enemy mTim;

    void DoFlicker()
    {
        mTim.Animator.SetFloat("Direction", 0.0f);
        mTim.Animator.SetFloat("Speed", 0.0f);

        Transform playerTransform = GameManager.Instance.Player.transform;
        Vector3 playerFoward = playerTransform.forward;
        // The integer overload of Random.Range is used, so the yaw offset is a whole number of
        // degrees from -5 to 4.
        Vector3 spot = Quaternion.Euler(0.0f, UnityEngine.Random.Range(-5, 5), 0.0f) * playerFoward;

        Vector3 pos = ForestManager.Instance.FixTerrainPosition(playerTransform.position + spot * 3.0f, 30.0f);

        if (mTim.GetComponent<NavMeshAgent>().Warp(pos))
        {
            // Looking along the negated offset turns Tim back toward the player, who is 3 units
            // behind him.
            mTim.transform.rotation = Quaternion.LookRotation(-spot.normalized);
            mTim.mModelTransform.localRotation = Quaternion.identity;
            mTim.mModelTransform.localPosition = Vector3.zero;
            mTim.mModelTransform.localRotation = Quaternion.identity;
            mTim.SetCharacterState(CharacterStates.IDLE);
            mTim.SetVisible(true);
            mTim.SetOpaque();
            // The collider is off while Tim stands in the player's path, and OnLeave turns it back
            // on.
            mTim.GetComponentInChildren<CapsuleCollider>().enabled = false;
            SoundManager.Instance.PlayClip(SoundBank.Instance.mScrape, 0.25f, false);
        }
        else
        {
            EventManager.Instance.AbortEvent(this);
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        
        mTim = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.TIMOTHY);
        mEventEncountered = false;
    }

    public override void OnUpdate()
    {
        mEventTimer += Time.deltaTime;

        // Runs once after a 1 s delay. Resetting the timer here makes FLICKER_LENGTH count from
        // the moment he appears.
        if (!mEventEncountered && mEventTimer > 1.0f)
        {
            DoFlicker();
            mEventEncountered = true;
            mEventTimer = 0.0f;
        }
        else if (mEventEncountered)
        {
            mTim.Animator.SetFloat("Direction", 0.0f);
            mTim.Animator.SetFloat("Speed", 0.0f);
            mTim.mModelTransform.localPosition = Vector3.zero;
            mTim.mModelTransform.localRotation = Quaternion.identity;

            // At 0.1 s, Tim is visible for only a few frames.
            if (mEventTimer > FLICKER_LENGTH)
            {
                mTim.Despawn();
                EventManager.Instance.FinishEvent(this);
            }
        }
    }

    public override void OnLeave()
    {
        // Restores the collider that DoFlicker disabled, whether the event finished or aborted.
        mTim.GetComponentInChildren<CapsuleCollider>().enabled = true;
        mTim.SetCharacterState(CharacterStates.DESPAWN);
    }
}
