/*
 * Moves the enemy in a straight line over 0.3 seconds to a point 2 units short of the player's
 * parent position, on the side it comes from, then hands off to GRAPPLE. Entry turns the enemy to
 * face the player horizontally, plays sounds, focuses the player's camera on the enemy's head, and
 * makes the player discard an equipped match or candle. The navmesh agent is disabled for the dash
 * and re-enabled on leave. Each update warps the agent along the line, keeping it no lower than
 * the terrain.
 */
using UnityEngine;


public class CharacterState_Dash : CharacterStateBase
{
    const float DASH_TIME = 0.3f;

    Vector3 mStartLocation;
    Vector3 mTargetLocation;

    /// <summary>
    /// Interpolates from start to target by mStateTimer / DASH_TIME, so at 0.15 s the point is
    /// halfway; it is then raised to terrain height if it has sunk below it.
    /// </summary>
    Vector3 GetDashLocation()
    {
        Vector3 result = Vector3.Lerp(mStartLocation, mTargetLocation, mStateTimer / DASH_TIME);

        float checkedYPos = ForestManager.Instance.FixTerrainPosition(result).y;

        if (result.y < checkedYPos)
        {
            result.y = checkedYPos;
        }

        return result;
    }

    public override void OnEnter()
    {
        mEnemy.HasBeenSpotted = true;

        Vector3 lookVec = mPlayer.transform.position - mEnemy.transform.position;
        lookVec.y = 0.0f;
        lookVec.Normalize();

        mEnemy.transform.forward = lookVec;
        mEnemy.mModelTransform.forward = lookVec;

        mEnemy.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.TAUNT);
        SoundManager.Instance.PlayClip(SoundBank.Instance.mHighStab, 0.5f);

        mStateTimer = 0.0f;

        mNavMeshAgent.enabled = false;

        mStartLocation = mEnemy.transform.position;
        // The flat direction to the player is scaled to 2 units and subtracted from the player
        // position, so the enemy stops short of the player.
        Vector3 targetOffSet = mPlayer.transform.position - mEnemy.transform.position;
        targetOffSet.y = 0.0f;
        targetOffSet.Normalize();
        targetOffSet *= 2.0f;

        mTargetLocation = ForestManager.Instance.FixTerrainPosition(mPlayer.transform.parent.position - targetOffSet);

        PlayerController pc = mPlayer.GetComponent<PlayerController>();
        pc.CameraFocusOnObject(mEnemy.mHeadTransform, 0.5f);

        mEnemy.Animator.SetTrigger("LeapAttack");

        // IsDiscarded keeps the discard animation from being triggered twice for the same item.
        if(mPlayer.EquippedMatch != null && !mPlayer.EquippedMatch.IsDiscarded)
        {
            mPlayer.EquippedMatch.IsDiscarded = true;
            mPlayer.mArmAnimator.SetTrigger("StartDiscardMatch");
        }
        if (mPlayer.EquippedCandle != null && !mPlayer.EquippedCandle.IsDiscarded)
        {
            mPlayer.EquippedCandle.IsDiscarded = true;
            mPlayer.mArmAnimator.SetTrigger("StartDiscardCandle");
        }
    }

    public override void OnUpdate(float timestep)
    {
        mStateTimer += timestep;

        if(mEnemy.EnemyID == Enemy.EENEMYID.THOMAS)
        {
            ScreenEffects.Instance.ActivateGlitch(0.5f);
        }

        // The timer is clamped so the last warp lands exactly on the target before GRAPPLE.
        if (mStateTimer >= DASH_TIME)
        {
            mStateTimer = DASH_TIME;
            mNavMeshAgent.Warp(GetDashLocation());

            mEnemy.SetCharacterState(CharacterStates.GRAPPLE);
        }
        else
        {
            mNavMeshAgent.Warp(GetDashLocation());
        }
    }

    public override void OnLeave()
    {
        mNavMeshAgent.enabled = true;
    }
}
