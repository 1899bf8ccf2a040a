/*
 * Holds a visible, lit enemy in place, crying at random intervals and tinting the player while
 * they are near. Entering halts the nav agent and leaving resumes it.
 */
using UnityEngine;

public class CharacterState_LillianFaceAway : CharacterStateBase
{
    const float SPEECH_DELAY_MIN = 4.5f;
    const float SPEECH_DELAY_MAX = 5.5f;

    float mSpeechDelay;
    bool mFoundLocation;
    AudioSource mAudioSource;

    public override void OnEnter()
    {
        if(mNavMeshAgent.isOnNavMesh)
        {
            mNavMeshAgent.Stop();
        }
        mEnemy.HasBeenSpotted = false;
        // Each gap between cries is drawn from 4.5 to 5.5 seconds, and the first cry plays
        // straight away.
        mSpeechDelay = Random.Range(SPEECH_DELAY_MIN, SPEECH_DELAY_MAX);
        mEnemy.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.CRYING, true);
        mEnemy.SetLight(true);
        mEnemy.SetVisible(true);
        mEnemy.SetOpaque();
        mStateTimer = 0.0f;
    }

    public override void OnUpdate(float timestep)
    {
        mStateTimer += timestep;
        if (mStateTimer > mSpeechDelay)
        {
            mEnemy.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.CRYING, true);
            mStateTimer = 0;
            mSpeechDelay = Random.Range(SPEECH_DELAY_MIN, SPEECH_DELAY_MAX);
        }
        // Within 30 units, the player's hue amount rises by 2 for every second of timestep.
        if(Utils.PlayerDistToObject(mEnemy) < 30.0f)
        {
            mPlayer.mLillianHueAmount+= (timestep * 2);
        }
    }

    public override void OnLeave()
    {
        mEnemy.SetLight(false);
        mNavMeshAgent.Resume();
    }
}
