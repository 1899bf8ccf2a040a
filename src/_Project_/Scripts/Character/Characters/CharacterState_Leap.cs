/*
 * Moves the enemy in an arc over half a second to a point just short of the player's parent
 * position, then switches to GRAPPLE; a player who is not ACTIVE on entry sends it to DISAPPEAR
 * instead. Entry plays sounds, triggers LeapAttack, focuses the player's camera on the enemy's
 * head, and makes the player discard an equipped match or candle. The navmesh agent is disabled
 * during the leap, warped along the arc each update, and re-enabled on leave.
 */
using UnityEngine;

public class CharacterState_Leap : CharacterStateBase
{
    const float LEAP_DISTANCE = 7.5f;
    const float LEAP_HEIGHT = 0.5f;
    const float LEAP_TIME = 0.5f;
    const float KNOCKDOWN_TIME = 0.4f;
    const float GRAPPLE_DISTANCE = 3.0f;

    Vector3 mStartLocation;
    Vector3 mTargetLocation;

    /// <summary>
    /// Adds a parabola to the straight interpolation: height is 0.5 * (1 - h^2) with h = |0.25 - t|
    /// / 0.25. This gives 0 at t = 0, 0.375 at t = 0.125 and 0.5 at t = 0.25; the point is then
    /// kept no lower than the terrain.
    /// </summary>
    Vector3 GetLeapLocation()
    {
        Vector3 result = Vector3.Lerp(mStartLocation, mTargetLocation, mStateTimer / LEAP_TIME);

        float leapApexTime = LEAP_TIME * 0.5f;
        float halfDist = Mathf.Abs(leapApexTime - mStateTimer) / leapApexTime;
        float yPos = LEAP_HEIGHT - (Mathf.Pow(halfDist, 2) * LEAP_HEIGHT);

        result.y = result.y + yPos;

        float checkedYPos = ForestManager.Instance.FixTerrainPosition(result).y;

        if (result.y < checkedYPos)
        {
            result.y = checkedYPos;
        }

        return result;
    }

    public override void OnEnter()
    {
        if (mPlayer.CurrentState != Player.PlayerState.ACTIVE)
        {
            mEnemy.SetCharacterState(CharacterStates.DISAPPEAR);
            return;
        }

        mEnemy.HasBeenSpotted = true;

        mEnemy.transform.rotation.SetLookRotation(mEnemy.transform.position - mPlayer.transform.position);

        SoundManager.Instance.PlayClip(SoundBank.Instance.mHighStab, 0.5f);
        SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mLilianSpotted, mEnemy.transform.position, 1.0f);

        mNavMeshAgent.enabled = false;

        mStartLocation = mEnemy.transform.position;
        Vector3 targetOffSet = mPlayer.transform.position - mEnemy.transform.position;
        targetOffSet.y = 0.0f;
        targetOffSet.Normalize();

        // LILLIAN stops 3 units from the player, and other enemies stop 2.366 units away.
        if (mEnemy.EnemyID == Enemy.EENEMYID.LILLIAN)
        {
            targetOffSet *= GRAPPLE_DISTANCE;
        }
        else
        {
            targetOffSet *= 2.366f;
        }
        
        mTargetLocation = ForestManager.Instance.FixTerrainPosition(mPlayer.transform.parent.position - targetOffSet);

        mEnemy.Animator.SetTrigger("LeapAttack");

        PlayerController pc = mPlayer.GetComponent<PlayerController>();
        pc.CameraFocusOnObject(mEnemy.mHeadTransform, 0.5f);

        if (mPlayer.EquippedMatch != null && !mPlayer.EquippedMatch.IsDiscarded)
        {
            mPlayer.EquippedMatch.IsDiscarded = true;
            mPlayer.mArmAnimator.SetTrigger("StartDiscardMatch");
        }
        if (mPlayer.EquippedCandle != null && !mPlayer.EquippedCandle.IsDiscarded)
        {
            mPlayer.EquippedCandle.IsDiscarded = true;
            mPlayer.mArmAnimator.SetTrigger("StartDiscardCandle");
        }

        mStateTimer = 0.0f;
    }

    public override void OnUpdate(float timestep)
    {
        mStateTimer += timestep;

        if (mStateTimer > LEAP_TIME)
        {
            mEnemy.SetCharacterState(CharacterStates.GRAPPLE);
        }

        mNavMeshAgent.Warp(GetLeapLocation());
    }

    public override void OnLeave()
    {
        mNavMeshAgent.enabled = true;
    }
}
