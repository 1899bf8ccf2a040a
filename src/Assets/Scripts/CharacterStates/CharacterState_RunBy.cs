/*
 * Runs the enemy past the player at high speed and acceleration, then despawns it. On entry it
 * picks two points 8 units from the player's parent transform at mirrored angles, paths to one of
 * them and faces along the line between them. The nav settings saved on entry and the original
 * acceleration are restored on leaving.
 */
using UnityEngine;

public class CharacterState_RunBy : CharacterStateBase {
    const float RUNBY_SPEED = 25.0f;

    float mOriginalAcceleration;
    bool mHasBeenSeen;

    public override void OnEnter()
    {
        SaveNavMeshMovement();
        mOriginalAcceleration = mNavMeshAgent.acceleration;
        mEnemy.HasBeenSpotted = false;
        mNavMeshAgent.acceleration = 100;
        mNavMeshAgent.speed = RUNBY_SPEED;

        // Start runby on one side behind the player and run to the opposite side

        Vector3 runByPos;
        Vector3 runToPos;
        int attempts = 0;
        bool setNavMeshDestination = false;

        while(attempts < 10 && !setNavMeshDestination)
        {
            attempts++;
            float moveRand = Utils.RandBool ? -1 : 1;
            
            // With moveRand at -1 the angles are 40 and 320 degrees, and at 1 they are 320 and 40;
            // up to 10 tries are made.
            if(FindLocation(out runByPos, mPlayer.transform.parent, 8, 8, 180.0f + 140.0f * moveRand, 180.0f + 140.0f * moveRand) && 
                FindLocation(out runToPos, mPlayer.transform.parent, 8, 8, 180.0f + 140.0f * -moveRand, 180.0f + 140.0f * -moveRand) &&
                CalculatePath(runByPos))
            {
                setNavMeshDestination = true;
                mEnemy.transform.rotation = Quaternion.LookRotation((runByPos - runToPos).normalized, Vector3.up);
                mEnemy.mModelTransform.localRotation = Quaternion.identity;
            }
        }
        // After 10 failed tries the state despawns, though the rest of OnEnter still runs.
        if(!setNavMeshDestination)
        {
            mEnemy.SetCharacterState(CharacterStates.DESPAWN);
        }
        
        mHasBeenSeen = false;
        mStateTimer = 0.0f;
    }

    public override void OnUpdate(float timestep)
    {
        mStateTimer += timestep;
        float distToPlayer = Vector3.Distance(mPlayer.transform.position, mEnemy.transform.position);

        if (!mHasBeenSeen)
        {
            if (Utils.PlayerDotProductTo(mEnemy) < -0.8f)
            {
                mHasBeenSeen = true;
            }
            // Before being seen, the run ends after 2 seconds or beyond 35 units. This check also
            // runs on the frame the seen flag is set.
            if (mStateTimer > 2.0f || distToPlayer > 35.0f)
            {
                mEnemy.SetCharacterState(CharacterStates.DESPAWN);
            }
        }
        else if (Vector3.Distance(mEnemy.transform.position, mNavMeshAgent.destination) < 1.0f ||
            Utils.PlayerDotProductTo(mEnemy) > -0.7f)
        {
            mEnemy.SetCharacterState(CharacterStates.DESPAWN);
        }


    }

    public override void OnLeave()
    {
        RestoreNavMeshMovement();
        mNavMeshAgent.acceleration = mOriginalAcceleration;
    }

}
