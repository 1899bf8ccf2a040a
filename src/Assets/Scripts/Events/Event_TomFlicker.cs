/*
 * Flashes the THOMAS enemy in front of the player. It waits up to 10 seconds for the player's
 * Euler pitch to read below 20, then warps the enemy 3 units ahead, within 15 degrees of the
 * player's forward and facing the player, with a glitch and a scrape sound. About 0.1 seconds
 * later it despawns the enemy and finishes. Every frame, OnUpdate forces the animator's Direction
 * and Speed to 0 and the model's local position to the origin.
 */
using System;
using UnityEngine;

public class Event_TomFlicker : EventBase
{
    private const float TIMEOUT_LENGTH = 10.0f;
    private const float FLICKER_LENGTH = 0.1f;

    private Enemy mTom;

    private bool mEncountered = false;

    private void SpawnTom()
    {
        Transform playerTransform = GameManager.Instance.Player.transform;

        // Pick spot in front of player
        Vector3 dir = Quaternion.Euler(0.0f, UnityEngine.Random.Range(-15, 15), 0.0f) * playerTransform.forward;

        ScreenEffects.Instance.ActivateGlitch(0.5f);

        Vector3 pos = ForestManager.Instance.FixTerrainPosition(playerTransform.position + (dir * 3.0f));
        if (mTom.GetComponent<UnityEngine.NavMeshAgent>().Warp(pos))
        {
            mTom.transform.rotation = Quaternion.LookRotation(-dir.normalized);
            mTom.mModelTransform.localRotation = Quaternion.identity;
            mTom.SetCharacterState(CharacterStates.IDLE);

            mTom.SetVisible(true);
            mTom.SetOpaque();

            SoundManager.Instance.PlayClip(SoundBank.Instance.mScrape, 0.25f, false);
        }
        else
        {
            EventManager.Instance.AbortEvent(this);
        }

        mEncountered = true;
        mEventTimer = 0.0f;
    }

    public override void OnEnter()
    {
        base.OnEnter();

        mEncountered = false;

        mTom = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.THOMAS);
    }

    public override void OnUpdate()
    {
        mTom.Animator.SetFloat("Direction", 0.0f);
        mTom.Animator.SetFloat("Speed", 0.0f);

        mTom.mModelTransform.localPosition = Vector3.zero;

        mEventTimer += Time.deltaTime;
        if (!mEncountered)
        {
            if (mEventTimer >= TIMEOUT_LENGTH)
            {
                EventManager.Instance.AbortEvent(this);
                return;
            }
            else if (GameManager.Instance.Player.transform.rotation.eulerAngles.x < 20.0f)
            {
                SpawnTom();
            }
        }
        else if (mEventTimer > FLICKER_LENGTH)
        {
            mTom.Despawn();

            EventManager.Instance.FinishEvent(this);
        }
    }

    public override void OnLeave()
    {
        mTom.SetCharacterState(CharacterStates.DESPAWN);
    }
}
