/*
 * Makes a spotted enemy flee. Entry plays the spotted line, raises speed and turn rate, and paths
 * to a point 50 units from the player, roughly on the far side. Most enemies switch to
 * disappearing after half a second, while Caleb and Benny keep running until 30 units away and
 * then burrow or sleep.
 */
using UnityEngine;

public class CharacterState_Runaway : CharacterStateBase {

    const float NAVAGENT_RECALCULATE_TIME = 2.0f;
    const float RUNAWAY_DISAPPEAR_TIME = 1.0f;
    const float RUN_SPEED = 7.0f;
    const float TURN_SPEED = 300.0f;
    const float DESPAWN_DISTANCE = 30.0f;
    const float RECALCULATE_TARGET_DISTANCE = 5.0f;
    const int RUNAWAY_TARGET_DISTANCE = 50;

    /// <summary>
    /// Takes the vector from the player to the enemy, applies a random RotateTowards step of up to
    /// arc degrees, flattens and normalizes it, and returns the terrain-snapped point 50 units
    /// along it from the player.
    /// </summary>
    private Vector3 FindTargetLocation(float arc = 30.0f)
    {
        // Pick a random angle from -arc to arc
        arc = Random.Range(-arc, arc);
        float angleTowardsPlayer = arc * Mathf.Deg2Rad;

        Vector3 awayDir = (mEnemy.transform.position - mPlayer.transform.position);
        awayDir = Vector3.RotateTowards(awayDir, -awayDir, angleTowardsPlayer, 1.0f);
        // Don't worry about y! We already know we're on the terrain navmesh!
        awayDir.y = 0;
        awayDir.Normalize();

        Vector3 pos = mPlayer.transform.position + (awayDir * RUNAWAY_TARGET_DISTANCE);
        pos = ForestManager.Instance.FixTerrainPosition(pos, DESPAWN_DISTANCE);
        return pos;
    }

    public override void OnEnter()
    {
        SaveNavMeshMovement();
        mEnemy.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.SPOTTED, false);
        mNavMeshAgent.speed = RUN_SPEED;
        mNavMeshAgent.angularSpeed = TURN_SPEED;
        // The arc passed in is 30, so the random angle lies between -30 and 30 degrees.
        CalculatePath(FindTargetLocation(DESPAWN_DISTANCE));
        // Starting at 0.5 means the 1-second disappear check fires after half a second of updates.
        mStateTimer = 0.5f;
    }

    public override void OnUpdate(float timestep)
    {
        mStateTimer += timestep;

        if (mStateTimer > RUNAWAY_DISAPPEAR_TIME && mEnemy.EnemyID != Enemy.EENEMYID.CALEB && mEnemy.EnemyID != Enemy.EENEMYID.BENNY)
        {
            mEnemy.SetCharacterState(CharacterStates.DISAPPEAR);
        }

        float distToPlayer = Vector3.Distance(mPlayer.transform.position, mEnemy.transform.position);

        if(distToPlayer > DESPAWN_DISTANCE)
        {
            if(mEnemy.EnemyID == Enemy.EENEMYID.CALEB)
            {
                mEnemy.SetCharacterState(CharacterStates.BURROW);
            }
            else if(mEnemy.EnemyID == Enemy.EENEMYID.BENNY)
            {
                mEnemy.SetCharacterState(CharacterStates.SLEEPING);
            }
            else
            {
                mEnemy.SetCharacterState(CharacterStates.DISAPPEAR);
            }
           
        }   
    }

    public override void OnLeave()
    {
        RestoreNavMeshMovement();
    }
}
