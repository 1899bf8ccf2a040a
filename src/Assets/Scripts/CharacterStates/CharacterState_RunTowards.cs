/*
 * Runs the enemy at the player's last safe position, re-pathing to its terrain-snapped spot four
 * times a second and taunting every 1.5 to 2.5 seconds. Each update sets the speed from a base
 * chosen by the dot test and the enemy ID, plus a level term and a bonus that grows with time in
 * state. Lillian leaps at an active player she can see within 10 units, and Timothy dashes at a
 * player he can see within 5 units.
 */
using UnityEngine;

public class CharacterState_RunTowards : CharacterStateBase
{
    const float NAVAGENT_RECALCULATE_TIME = 0.25f;
    const float RUN_SLOW_SPEED = 5;
    const float RUN_MOVEMENT_SPEED = 8.0f;
    const float LILLIAN_FLOAT_SPEED = 5;
    const float RUN_LEVEL_MODIFIER = 0.2f;
    const float PLAYER_ATTACK_RANGE = 5.0f;
    const float LEAP_RANGE = 10.0f;
    const float LILLIAN_FLOAT_HEIGHT_MODIFIER = 0.01f;
    const float SPEECH_TIMER_MIN = 1.5f;
    const float SPEECH_TIMER_MAX = 2.5f;
    
    float mSpeechTimer;
    float mAdditionalRunSpeed;
    Transform mPlayerTransform;

    public override void OnEnter()
    {
        mPlayerTransform = GameManager.Instance.mPlayer.transform;
        
        // Example: at level 5 the run starts at 8 + 0.2 * 5 = 9.
        mNavMeshAgent.speed = RUN_MOVEMENT_SPEED + RUN_LEVEL_MODIFIER * GameManager.Instance.Level;
        Vector3 lillianPosition = mPlayerTransform.position;
        lillianPosition = ForestManager.Instance.FixTerrainPosition(lillianPosition, 30.0f);
        CalculatePath(lillianPosition);
        mStateTimer = 0.0f;
        mAdditionalRunSpeed = 0.0f;
        mSpeechTimer = Random.Range(SPEECH_TIMER_MIN, SPEECH_TIMER_MAX);
    }

    public override void OnUpdate(float timestep)
    {
        mStateTimer += timestep;
        // This grows by one per second, so the speed bonus adds 0.1 for each second in this state.
        mAdditionalRunSpeed += timestep;
        mSpeechTimer -= timestep;
        Vector3 lastSafePos = mPlayer.GetLastSafePosition;
        // The path is refreshed only after 0.25 seconds, and then the timer restarts.
        if (mStateTimer > NAVAGENT_RECALCULATE_TIME)
        {
            lastSafePos = ForestManager.Instance.FixTerrainPosition(lastSafePos, 30.0f);
            CalculatePath(lastSafePos);
            mStateTimer = 0.0f;
        }
        if (mSpeechTimer <= 0.0f)
        {
            mEnemy.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.TAUNT, true);
            mSpeechTimer = Random.Range(SPEECH_TIMER_MIN, SPEECH_TIMER_MAX);
        }

        // Player is behind Lillian, slow her down 
        
        if (Utils.PlayerDotProductTo(mEnemy) > 0.0f)
        {
            mNavMeshAgent.speed = RUN_SLOW_SPEED + RUN_LEVEL_MODIFIER * GameManager.Instance.Level + (mAdditionalRunSpeed * 0.1f);
        }
        else if(mEnemy.EnemyID == Enemy.EENEMYID.LILLIAN)
        {
            mNavMeshAgent.speed = LILLIAN_FLOAT_SPEED + RUN_LEVEL_MODIFIER * GameManager.Instance.Level + (mAdditionalRunSpeed * 0.1f);
        }
        else
        {
            // Example: at level 5 after 10 seconds this gives 8 + 1 + 1 = 10, against 5 + 1 + 1 =
            // 7 in the two branches above.
            mNavMeshAgent.speed = RUN_MOVEMENT_SPEED + RUN_LEVEL_MODIFIER * GameManager.Instance.Level + (mAdditionalRunSpeed * 0.1f);
        }


        // Player too close to enemy, we are in combat. Make her attack the player!
        if(DistToPlayer < LEAP_RANGE && mEnemy.EnemyID == Enemy.EENEMYID.LILLIAN)
        {
            if (mPlayer.CurrentState == Player.PlayerState.ACTIVE && mEnemy.HasLineOfSightToPlayer())
            {
                mEnemy.SetCharacterState(CharacterStates.LEAP);
            }
        }
        else if(DistToPlayer < PLAYER_ATTACK_RANGE && mEnemy.EnemyID == Enemy.EENEMYID.TIMOTHY && mEnemy.HasLineOfSightToPlayer())
        {
            mEnemy.SetCharacterState(CharacterStates.DASH);
        }
    }

    public override void OnLeave()
    {
        // Chase music keeps running when the next state is TIMOTHY_TAUNT and is switched off on
        // any other exit.
        if (mEnemy.NextState != CharacterStates.TIMOTHY_TAUNT)
        {
            SoundManager.Instance.SetChaseMusic(mEnemy.EnemyID, false, 0.1f);
        }
    }
}
