/*
 * Runs the enemy toward the player on the navmesh. On entry it aims the agent at the player's
 * terrain-snapped position. Each update re-aims at the player's last safe position every quarter
 * second, sets the speed, and switches to LEAP once the player is within 5 units and in line of
 * sight. Speed rises with the game level and with time spent in the state, and is lower while
 * Utils.PlayerDotProductTo returns a positive value. A taunt line plays every 1.25 to 1.5 seconds.
 * Leaving turns the chase music off unless the next state is CALEB_TAUNT.
 */
using UnityEngine;

public class CharacterState_CalebDog : CharacterStateBase
{
    const float NAVAGENT_RECALCULATE_TIME = 0.25f;
    const float RUN_SLOW_SPEED = 5.0f;
    const float RUN_MOVEMENT_SPEED = 8.0f;
    const float LILLIAN_FLOAT_SPEED = 5.0f;
    const float RUN_LEVEL_MODIFIER = 0.2f;
    const float PLAYER_ATTACK_RANGE = 5.0f;
    const float LEAP_RANGE = 10.0f;
    const float LILLIAN_FLOAT_HEIGHT_MODIFIER = 0.01f;
    const float SPEECH_TIMER_MIN = 1.25f;
    const float SPEECH_TIMER_MAX = 1.5f;
    /// <summary>
    /// Seconds until the next taunt line; it counts down and is redrawn from the min/max range each
    /// time a line plays.
    /// </summary>
    float mSpeechTimer;
    /// <summary>
    /// Seconds spent in this state, kept apart from mStateTimer because that timer resets on every
    /// path recalculation; it adds 0.1 speed per second.
    /// </summary>
    float mAdditionalRunSpeed;

    Transform mPlayerTransform;


    public override void OnEnter()
    {
        mPlayerTransform = GameManager.Instance.mPlayer.transform;
        // Starting speed; at level 3 this is 8 + 0.2 * 3 = 8.6.
        mNavMeshAgent.speed = RUN_MOVEMENT_SPEED + (RUN_LEVEL_MODIFIER * GameManager.Instance.Level);

        Vector3 lastPosition = mPlayerTransform.position;
        lastPosition = ForestManager.Instance.FixTerrainPosition(lastPosition);

        CalculatePath(lastPosition);

        mStateTimer = 0.0f;
        mAdditionalRunSpeed = 0.0f;
        mSpeechTimer = Random.Range(SPEECH_TIMER_MIN, SPEECH_TIMER_MAX);
    }

    public override void OnUpdate(float timestep)
    {
        mStateTimer += timestep;
        mAdditionalRunSpeed += timestep;
        mSpeechTimer -= timestep;

        // Snapped to the terrain and used only when the recalculation timer fires.
        Vector3 lastPosition = mPlayer.GetLastSafePosition;
        
        if (mStateTimer > NAVAGENT_RECALCULATE_TIME)
        {
            lastPosition = ForestManager.Instance.FixTerrainPosition(lastPosition);

            CalculatePath(lastPosition);
            mStateTimer = 0.0f;
        }

        if (mSpeechTimer <= 0.0f)
        {
            mEnemy.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.TAUNT);
            mSpeechTimer = Random.Range(SPEECH_TIMER_MIN, SPEECH_TIMER_MAX);
        }

        if (Utils.PlayerDotProductTo(mEnemy) > 0.0f)
        {
            // At level 2 after 10 seconds this gives 5 + 0.4 + 1 = 6.4, against 8 + 0.4 + 1 = 9.4
            // in the other branch.
            mNavMeshAgent.speed = (RUN_SLOW_SPEED + RUN_LEVEL_MODIFIER * GameManager.Instance.Level + (mAdditionalRunSpeed * 0.1f) );
        }
        else
        {
            mNavMeshAgent.speed = (RUN_MOVEMENT_SPEED + RUN_LEVEL_MODIFIER * GameManager.Instance.Level + (mAdditionalRunSpeed * 0.1f) );
        }

        if(DistToPlayer < PLAYER_ATTACK_RANGE && mEnemy.HasLineOfSightToPlayer())
        {
            mEnemy.SetCharacterState(CharacterStates.LEAP);
        }
    }

    public override void OnLeave()
    {
        // The taunt state turns the chase music on itself, so the music is left running when going
        // there.
        if (mEnemy.NextState != CharacterStates.CALEB_TAUNT)
        {
            SoundManager.Instance.SetChaseMusic(mEnemy.EnemyID, false, 0.1f);
        }
    }
}
