/*
 * Chases the player's last safe position with a nav agent whose speed scales with distance,
 * recomputing the path four times a second. If the enemy has barely moved since the last check, it
 * sidesteps five units left or right and keeps that detour for two seconds. When it is close, in
 * sight and at a similar height, it switches to grapple.
 */
using UnityEngine;

public class CharacterState_Pursue : CharacterStateBase {
    const float NAVAGENT_RECALCULATE_TIME = 0.25f;
    const float MAX_CANDLE_CHECK_RANGE = 10.0f;
    const float PLAYER_ATTACK_RANGE = 5.0f;
    const float CHASE_PLAYER_RANGE = 25.0f;
    const float BACK_TO_WALK_FEAR_RATING = 15.0f;
    const float CANDLE_DISTANCE_CHECK = 125.0f;
    const float REDIRECT_COOLDOWN = 2.0f;

    Vector3 mLastPosition;
    float mDistanceTravelled;
    float mRedirectCooldown;

    public override void Init(Enemy enemy)
    {
        base.Init(enemy);
    }

    public override void OnEnter()
    {
        mLastPosition = Vector3.zero;
        mStateTimer = 0.0f;
        mRedirectCooldown = 0.0f;
        mNavMeshAgent.speed = 2.0f;
        mNavMeshAgent.Resume();
    }

    public override void OnUpdate(float timestep)
    {
        mStateTimer += timestep;
        mRedirectCooldown -= timestep;
        Vector3 lastSafePos = mPlayer.GetLastSafePosition;
        float dist = Vector3.Distance(mEnemy.transform.position, lastSafePos);

        // Player is far away, increase navmesh agent speed...
        mNavMeshAgent.speed = Mathf.Clamp(dist / 4.0f, 3.5f, 8.0f);

        if (mStateTimer > NAVAGENT_RECALCULATE_TIME && mRedirectCooldown <= 0.0f)
        {
            // Hasn't moved yet, try changing position
            if((Vector3.Distance(mLastPosition, mEnemy.transform.position) < NAVAGENT_RECALCULATE_TIME))
            {
                Vector3 redirectPos = mEnemy.transform.position;
                if(Utils.RandBool)
                {
                    redirectPos += mEnemy.transform.right * 5;
                }
                else
                {
                    redirectPos -= mEnemy.transform.right * 5;
                }
                redirectPos = ForestManager.Instance.FixTerrainPosition(redirectPos, 30.0f);
                CalculatePath(redirectPos);
                mRedirectCooldown = REDIRECT_COOLDOWN;
            }
            // Actually moving, recalculate path to target
            else
            {
                mLastPosition = mEnemy.transform.position;
                if(!CalculatePath(lastSafePos))
                {
                    // If no path to the safe position is found, one retry aims at a point up to 3
                    // units off on x and z, snapped to the terrain.
                    lastSafePos = lastSafePos + new Vector3(Random.Range(-3.0f, 3.0f), 0, Random.Range(-3.0f, 3.0f));
                    lastSafePos = ForestManager.Instance.FixTerrainPosition(lastSafePos, 30.0f);
                    CalculatePath(lastSafePos);
                }
                
            }

            mStateTimer = 0.0f;
        }

        // Too close, attack the player directly
        float distToPlayer = Vector3.Distance(mPlayer.transform.position, mEnemy.transform.position);
        if (distToPlayer< PLAYER_ATTACK_RANGE && mEnemy.HasLineOfSightToPlayer())
        {
            // The grapple also needs the two heights to differ by less than 5 units.
            if(Mathf.Abs(mEnemy.transform.position.y - mPlayer.transform.position.y) < 5.0f)
            {
                mEnemy.SetCharacterState(CharacterStates.GRAPPLE);
            }
        }
    }
    public override void OnLeave() { }
}
