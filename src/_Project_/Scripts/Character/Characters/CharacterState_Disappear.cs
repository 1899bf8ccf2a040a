/*
 * Fades an enemy out and then despawns it. When a fade effect is assigned, entry stops the agent
 * and shows the effect 1.25 units up. The fade-out starts after a per-enemy delay, and DESPAWN
 * follows 3 seconds after entry.
 */
using UnityEngine;


public class CharacterState_Disappear : CharacterStateBase
{
    const float START_FADEOUT_TIME_LILLIAN = 0.7f;
    const float START_FADEOUT_TIME_TWINS = 0.7f;
    const float DESPAWN_TIME = 3.0f;
    bool mFadingOut;

    /// <summary>
    /// For IDs not handled in OnEnter it keeps its previous value, which is 0 on first use, so the
    /// fade starts on the first update.
    /// </summary>
    float mStartFadeoutTime = 0.0f;

    public override void OnEnter()
    {
        mEnemy.HasBeenSpotted = true;

        mStateTimer = 0.0f;

        if (mEnemy.mFadeEffect != null)
        {
            if (mNavMeshAgent.isOnNavMesh)
            {
                mNavMeshAgent.Stop();
            }
            mEnemy.mFadeEffect.SetActive(true);
            mEnemy.mFadeEffect.transform.localPosition = new Vector3(0.0f, 1.25f, 0.0f);
        }
        
        if(mEnemy.EnemyID == Enemy.EENEMYID.TIMOTHY || mEnemy.EnemyID == Enemy.EENEMYID.THOMAS || mEnemy.EnemyID == Enemy.EENEMYID.BENNY)
        {
            mStartFadeoutTime = START_FADEOUT_TIME_TWINS;
        }
        else if(mEnemy.EnemyID == Enemy.EENEMYID.LILLIAN )
        {
            mStartFadeoutTime = START_FADEOUT_TIME_LILLIAN;
        }

        mFadingOut = false;
    }

    public override void OnUpdate(float timestep)
    {
        mStateTimer += timestep;

        // mFadingOut makes StartFadeOut run only once per entry.
        if (!mFadingOut && mStateTimer >= mStartFadeoutTime)
        {
            mEnemy.StartFadeOut();
            mFadingOut = true;
        }

        if (mStateTimer >= DESPAWN_TIME)
        {
            mEnemy.SetCharacterState(CharacterStates.DESPAWN);
        }
    }
}
