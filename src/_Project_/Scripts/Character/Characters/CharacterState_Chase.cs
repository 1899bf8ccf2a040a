/*
 * Steers the enemy toward the nearest lit candle within 125 units, or toward the player's last
 * safe position when that is closer and under 20 units. A lit candle within 2 units switches to
 * POUND_CANDLE. Having no target sends the enemy to SLEEPING and sets an achievement. A player
 * sheltered by a SMALL or BOTH shelter sends it to SEARCHFORPOI. Paths are recalculated every
 * quarter second, with a sideways detour when the enemy has barely moved. Coming within 5 units of
 * the player in line of sight starts GRAPPLE.
 */
using System.Collections.Generic;
using UnityEngine;


public class CharacterState_Chase : CharacterStateBase
{
    const float NAVAGENT_RECALCULATE_TIME = 0.25f;
    const float MAX_CANDLE_CHECK_RANGE = 10.0f;
    const float PLAYER_ATTACK_RANGE = 5.0f;
    const float CHASE_PLAYER_RANGE = 25.0f;
    const float BACK_TO_WALK_FEAR_RATING = 15.0f;
    const float CANDLE_DISTANCE_CHECK = 125.0f;
    const float REDIRECT_COOLDOWN = 2.0f;

    /// <summary>
    /// List shared with ForestManager and taken in Init, so Init must run before the first update.
    /// </summary>
    List<Candle> mCandles;

    /// <summary>
    /// Enemy position at the last normal path recalculation, used to detect being stuck; it is
    /// reset to zero on entry.
    /// </summary>
    Vector3 mLastPosition;
    float mDistanceTravelled;
    /// <summary>
    /// Seconds before another stuck detour may be planned; while it is positive, no path
    /// recalculation of any kind happens.
    /// </summary>
    float mRedirectCooldown;

    /// <summary>
    /// Maps target distance to agent speed: the distance is clamped to 10..50, the speed is 16 * (1
    /// - d / 50), and the result is floored at 10. For example, d = 10 gives 12.8, while any d
    /// above 18.75 gives the floor of 10.
    /// </summary>
    void SetSpeed(float dist)
    {
        dist = Mathf.Clamp(dist, 10.0f, 50.0f);

        float interpVal = 1.0f - (dist / 50.0f);
        mNavMeshAgent.speed = Mathf.Max(10.0f, interpVal * 16.0f);
    }

    //Move towards the nearest thing that's making noise aka player/candle/match/etc.
    public override void Init(Enemy enemy)
    {
        base.Init(enemy);

        mCandles = ForestManager.Instance.mCandles;
    }

    public override void OnEnter()
    {
        mLastPosition = Vector3.zero;
        mStateTimer = 0.0f;
        mRedirectCooldown = 0.0f;
    }
    public override void OnUpdate(float timestep)
    {
        mStateTimer += timestep;
        mRedirectCooldown -= timestep;

        if (mPlayer.ShelteredBy == NavigationShelter.ShelterType.SMALL ||
            mPlayer.ShelteredBy == NavigationShelter.ShelterType.BOTH)
        {
            mEnemy.SetCharacterState(CharacterStates.SEARCHFORPOI);
            return;
        }

        // Starting the target at the enemy's own position means "nothing found"; the check below
        // relies on it staying unchanged.
        Vector3 closestTarget = mEnemy.transform.position;
        // Candles farther than this are ignored; the value shrinks to the best distance so far, so
        // the loop keeps the nearest lit candle.
        float dist = CANDLE_DISTANCE_CHECK;

        //Check if candles are within distance
        for (int i = 0; i < mCandles.Count; i++)
        {
            float newDist = Vector3.Distance(mCandles[i].transform.position, mEnemy.transform.position);

            if (newDist < dist && mCandles[i].IsLit)
            {
                closestTarget = mCandles[i].transform.position;
                dist = newDist;

                // Switches as soon as a nearer lit candle within 2 units is met, without looking
                // at the remaining candles.
                if ( newDist < 2.0f)
                {
                    mEnemy.SetCharacterState(CharacterStates.POUND_CANDLE);
                    return;
                }
            }
        }

        //Check if player is within distance
        float playerDist = Vector3.Distance(mPlayer.GetLastSafePosition, mEnemy.transform.position);
        // The player is chosen only when nearer than the chosen candle and within 20 units.
        if (playerDist < dist && playerDist < 20.0f)
        {
            closestTarget = (mPlayer.GetLastSafePosition);
            dist = playerDist;
        }

        //Spawned far away
        if(closestTarget == mEnemy.transform.position)
        {
            mEnemy.SetCharacterState(CharacterStates.SLEEPING);
            Achievements.SetAchievement(ACHIEVEMENTS.GO_BACK_TO_SLEEP);
            return;
        }

        SetSpeed(dist);

        // Both the quarter-second timer and the detour cooldown must allow it, so after a detour
        // no path is recalculated for 2 seconds.
        if (mStateTimer > NAVAGENT_RECALCULATE_TIME && mRedirectCooldown <= 0.0f)
        {
            //If we're stuck just randomly walk around
            if (Vector3.Distance(mLastPosition, mEnemy.transform.position) < NAVAGENT_RECALCULATE_TIME)
            {
                // The detour target is 5 units to the enemy's left or right, picked at random and
                // snapped to the terrain.
                Vector3 offset = mEnemy.transform.position;

                if (Utils.RandBool)
                {
                    offset += mEnemy.transform.right * 5.0f;
                }
                else
                {
                    offset -= mEnemy.transform.right * 5.0f;
                }
                
                offset = ForestManager.Instance.FixTerrainPosition(offset);

                CalculatePath(offset);
                mRedirectCooldown = REDIRECT_COOLDOWN;
            }
            else
            {
                mLastPosition = mEnemy.transform.position;

                // When no path to the target can be calculated, one retry aims at a random point
                // up to 3 units off on each horizontal axis.
                if (!CalculatePath(closestTarget))
                {
                    //Calc from random position near closest
                    Vector3 randOffset = new Vector3(Random.Range(-3.0f, 3.0f), 0.0f, Random.Range(-3.0f, 3.0f));
                    closestTarget += randOffset;
                    
                    closestTarget = ForestManager.Instance.FixTerrainPosition(closestTarget);

                    CalculatePath(closestTarget);
                }
            }

            mStateTimer = 0.0f;
        }

        //Close enough to player to attack
        float disToPlayer = Vector3.Distance(mPlayer.transform.position, mEnemy.transform.position);
        if (disToPlayer < PLAYER_ATTACK_RANGE && mEnemy.HasLineOfSightToPlayer())
        {
            //if we're close enough vertically
            if (Mathf.Abs(mEnemy.transform.position.y - mPlayer.transform.position.y) < PLAYER_ATTACK_RANGE)
            {
                mEnemy.SetCharacterState(CharacterStates.GRAPPLE);
            }
        }
    }

    public override void OnLeave()
    {
    }
}
