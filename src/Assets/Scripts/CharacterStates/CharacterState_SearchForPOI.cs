/*
 * Sends the enemy at run speed to a point of interest near the player. It hands off to the
 * act-at-POI state within 1 unit, and to the chase state whenever the player is not in a SMALL or
 * BOTH shelter. The target is searched again each second and kept only if a path to it is found.
 */
using UnityEngine;

public class CharacterState_SearchForPOI : CharacterStateBase {
    const float SAFE_FEAR_RATING = 10.0f;
    const float RECALCULATE_TIME = 1.0f;
    const float TARGET_POI_ACT_DISTANCE = 1.0f;
    const float RUN_SPEED = 8.0f;

    Vector3 mTargetPos;
        
    int randIgnoreTarget;

    /// <summary>
    /// Picks the point nearest the player while skipping one randomly chosen index, so repeated
    /// searches can switch between the nearest and second-nearest points. If no point qualifies,
    /// the origin is returned.
    /// </summary>
    private Vector3 SearchForValidPOI()
    {
        Vector3 targetPos = new Vector3();
        float shortestDist = float.MaxValue;
        randIgnoreTarget = Utils.Random(ForestManager.Instance.mPointsOfInterest.Length);
        for (int i = 0; i < ForestManager.Instance.mPointsOfInterest.Length; i++)
        {
            GameObject go = ForestManager.Instance.mPointsOfInterest[i];
            float dist = Vector3.Distance(mPlayer.transform.position, go.transform.position);
            if (dist < shortestDist && i != randIgnoreTarget)
            {
                targetPos = go.transform.position;
                shortestDist = dist;
            }
        }
        return targetPos;
    }

    public override void OnEnter()
    {
        mTargetPos = SearchForValidPOI();
        CalculatePath(mTargetPos);
        mEnemy.NavAgent.speed = RUN_SPEED;
        mStateTimer = 0.0f;
    }

    public override void OnUpdate(float timestep)
    {
        if (Vector3.Distance(mEnemy.transform.position, mTargetPos) < TARGET_POI_ACT_DISTANCE)
        {
            mEnemy.SetCharacterState(CharacterStates.ACTATPOI);
        }

        if ((mPlayer.ShelteredBy != NavigationShelter.ShelterType.SMALL && mPlayer.ShelteredBy != NavigationShelter.ShelterType.BOTH))
        {
            mEnemy.SetCharacterState(CharacterStates.CHASE);
        }

        mStateTimer += timestep;
        if(mStateTimer > RECALCULATE_TIME)
        {
            Vector3 possibleTargetPos = SearchForValidPOI();
            if(CalculatePath(possibleTargetPos))
            {
                mTargetPos = possibleTargetPos;
            }
           
            mStateTimer = 0.0f;
        }
    }
}
