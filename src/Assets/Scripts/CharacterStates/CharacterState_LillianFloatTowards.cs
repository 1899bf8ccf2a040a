/*
 * Drives a floating pursuit. The nav path is re-aimed four times a second at the player's
 * terrain-snapped position, while the model eases vertically toward the player's ground height and
 * is never allowed below the terrain. Speed is zero for the first second, then grows with level
 * and time in state, and is lower when the dot test toward the player is positive. A Threaten
 * animation fires every 4 to 10 seconds, and the cry source is handed to SoundManager on entry and
 * stopped on leaving. Lillian leaps at an active player she can see within 10 units once 2 seconds
 * have passed.
 */
using UnityEngine;

public class CharacterState_LillianFloatTowards : CharacterStateBase
{
    const float NAVAGENT_RECALCULATE_TIME = 0.25f;
    const float RUN_SLOW_SPEED = 3;
    const float LILLIAN_FLOAT_SPEED = 5;
    const float RUN_LEVEL_MODIFIER = 0.2f;
    const float MAX_CANDLE_CHECK_RANGE = 10.0f;
    const float PLAYER_ATTACK_RANGE = 5.0f;
    const float LOSE_PLAYER_RANGE = 30.0f;
    const float BACK_TO_WALK_FEAR_RATING = 15.0f;
    const float LEAP_RANGE = 10.0f;
    const float LILLIAN_FLOAT_HEIGHT_MODIFIER = 0.25f;
    const float LILLIAN_TAUNT_TIMER = 1.0f;
    const float FLAVOR_MIN_TIME = 4.0f;
    const float FLAVOR_MAX_TIME = 10.0f;

    float mAttackTimer;
    Transform mPlayerTransform;
    float mPreviousHeight;
    float mFlavorTimer;
    bool mFirstPass;
    AudioSource mCryAudioSource;

    public override void OnEnter()
    {
        mPlayerTransform = GameManager.Instance.mPlayer.transform;

        Vector3 lillianPosition = mPlayerTransform.position;
        lillianPosition = ForestManager.Instance.FixTerrainPosition(lillianPosition, LOSE_PLAYER_RANGE);

        CalculatePath(mPlayerTransform.position);
        mStateTimer = 0.0f;
        mAttackTimer = 0.0f;
        mPreviousHeight = mEnemy.mModelTransform.position.y;
        mFirstPass = true;
        mEnemy.SetOpaque();
        mFlavorTimer = Random.Range(FLAVOR_MIN_TIME, FLAVOR_MAX_TIME);
        // The cry source is kept in a field so OnLeave can stop it.
        mCryAudioSource = mEnemy.GetComponent<AudioSource>();
        mCryAudioSource.volume = 1.0f;
        SoundManager.Instance.PlaySFXAudioSource(mCryAudioSource);
    }

    public override void OnUpdate(float timestep)
    {
        // The first update after entry only clears this flag; it does no timing, movement or
        // transitions.
        if (mFirstPass)
        {
            mFirstPass = false;
            return;
        }

        mStateTimer += timestep;
        mAttackTimer += timestep;
        mFlavorTimer -= timestep;

        Vector3 lillianPosition = mPlayerTransform.position;
        lillianPosition = ForestManager.Instance.FixTerrainPosition(lillianPosition, LOSE_PLAYER_RANGE);
        // Each frame the model covers a fraction Time.deltaTime * 0.25 of the height gap, about
        // 0.4% at 60 frames per second, so it trails the player's height slowly.
        float newY = Mathf.Lerp(mPreviousHeight, lillianPosition.y, Time.deltaTime * LILLIAN_FLOAT_HEIGHT_MODIFIER);

        mEnemy.mModelTransform.position =
            new Vector3(mEnemy.transform.position.x,
            newY, mEnemy.transform.position.z);

        float terrainHeight = ForestManager.Instance.FixTerrainPosition(mEnemy.transform.position, LOSE_PLAYER_RANGE).y;
        // The eased height is clamped to the terrain under the enemy so the model never dips below
        // ground.
        if(mEnemy.mModelTransform.position.y < terrainHeight)
        {
            mEnemy.mModelTransform.position = new Vector3(mEnemy.transform.position.x,
                terrainHeight, mEnemy.transform.position.z);
        }
        mPreviousHeight = mEnemy.mModelTransform.position.y;

        if (mStateTimer > NAVAGENT_RECALCULATE_TIME)
        {
            CalculatePath(lillianPosition);
            mStateTimer = 0.0f;
        }

        if (mFlavorTimer <= 0.0f)
        {
            mFlavorTimer = Random.Range(FLAVOR_MIN_TIME, FLAVOR_MAX_TIME);
            mEnemy.Animator.SetTrigger("Threaten");
        }

        if (mAttackTimer < LILLIAN_TAUNT_TIMER)
        {
            mNavMeshAgent.speed = 0.0f;
        }
        else if(Utils.PlayerDotProductTo(mEnemy) > 0.0f)
        {
            // Example: at level 5 after 4 seconds this gives 3 + 1 + 0.4 = 4.4, and the branch
            // below gives 5 + 1 + 0.4 = 6.4.
            mNavMeshAgent.speed = RUN_SLOW_SPEED + RUN_LEVEL_MODIFIER * GameManager.Instance.Level + (mAttackTimer * 0.1f);
        }
        else
        {
            mNavMeshAgent.speed = LILLIAN_FLOAT_SPEED + RUN_LEVEL_MODIFIER * GameManager.Instance.Level + (mAttackTimer * 0.1f);
        }
        
        // Player too close to enemy, we are in combat. Make her attack the player!
        if(DistToPlayer < LEAP_RANGE && 
            mEnemy.EnemyID == Enemy.EENEMYID.LILLIAN &&
           mEnemy.HasLineOfSightToPlayer() && mAttackTimer > 2.0f &&
            mPlayer.CurrentState == Player.PlayerState.ACTIVE && mEnemy.HasLineOfSightToPlayer())
        {
            mEnemy.SetCharacterState(CharacterStates.LEAP);
        }
        if (Utils.PlayerDistToObject(mEnemy) < LOSE_PLAYER_RANGE)
        {
            mPlayer.mLillianHueAmount += (timestep * 2);
        }
    }

    public override void OnLeave()
    {
        mCryAudioSource.Stop();
    }
}
