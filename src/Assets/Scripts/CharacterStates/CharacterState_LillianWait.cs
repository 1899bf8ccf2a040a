/*
 * Hides the enemy and tries to place it 15 to 20 units from the player's parent transform, within
 * a narrow -10 to 10 range. It retries every half second until one warp succeeds, then shows the
 * enemy lit and crying. Too many failures despawn it instead.
 */
using UnityEngine;

public class CharacterState_LillianWait : CharacterStateBase
{
    const int MAX_SPAWN_ATTEMPTS = 10;

    bool mFoundLocation;
    AudioSource mCryAudioSource;
    float mSpawnTimer;
    int mSpawnAttempts;

    public override void OnEnter()
    {
        mFoundLocation = false;
        mSpawnAttempts = 0;
        mEnemy.SetVisible(false);
        Spawn();
    }

    void Spawn()
    {
        mSpawnAttempts++;
        // The count is raised before the check, so nine placements are tried and the tenth call
        // despawns.
        if(mSpawnAttempts >= MAX_SPAWN_ATTEMPTS)
        {
            mEnemy.SetCharacterState(CharacterStates.DESPAWN);
            return;
        }

        Vector3 teleportLoc = Vector3.zero;
        if (FindLocation(out teleportLoc, mPlayer.transform.parent, 15.0f, 20.0f,-10.0f, 10.0f) && mNavMeshAgent.Warp(teleportLoc))
        {
            mFoundLocation = true;
            mEnemy.Animator.SetTrigger("Spawn");
            mEnemy.Animator.SetTrigger("Threaten");
            mEnemy.SetLight(true);
            mEnemy.SetVisible(true);
            mCryAudioSource = mEnemy.GetComponent<AudioSource>();
            mCryAudioSource.volume = 1.0f;
            SoundManager.Instance.PlaySFXAudioSource(mCryAudioSource);
        }
    }

    public override void OnUpdate(float timestep)
    {
        mStateTimer += timestep;
        if(!mFoundLocation && mStateTimer >= 0.5f)
        {
            Spawn();
            mStateTimer = 0;
        }

        if (Utils.PlayerDistToObject(mEnemy) < 30.0f)
        {
            mPlayer.mLillianHueAmount += (timestep * 2);
        }
    }

    public override void OnLeave()
    {
        mEnemy.SetLight(false);
        // The source is only fetched on a successful spawn, so it can still be null here.
        if(mCryAudioSource != null)
        {
            mCryAudioSource.Stop();
        }
    }

}
