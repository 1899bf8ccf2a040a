/*
 * Keeps the enemy seated, lit and fully visible, replaying a crying speech line every 4.5 to 5.5
 * seconds. While the player is within 30 units, it raises the player's mLillianHueAmount by 2 per
 * second. Leaving turns the light off and clears the sitting flag.
 */
using UnityEngine;

public class CharacterState_LillianCrying : CharacterStateBase
{
    const float SPEECH_DELAY_MIN = 4.5f;
    const float SPEECH_DELAY_MAX = 5.5f;

    float mSpeechDelay;
    bool mFoundLocation;

    AudioSource mAudioSource;

    public override void OnEnter()
    {
        if (mNavMeshAgent.isOnNavMesh)
        {
            mNavMeshAgent.Stop();
        }
        mEnemy.HasBeenSpotted = false;

        // Integer Random.Range excludes 3, so the variant is 0, 1 or 2.
        mEnemy.Animator.SetInteger("AnimVariant", Random.Range(0, 3));
        mEnemy.Animator.SetBool("IsSitting", true);

        mSpeechDelay = Random.Range(SPEECH_DELAY_MIN, SPEECH_DELAY_MAX);
        mEnemy.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.CRYING);

        mEnemy.SetLight(true);
        mEnemy.SetVisible(true);
        mEnemy.SetOpaque();

        mStateTimer = 0.0f;
    }
    public override void OnUpdate(float timestep)
    {
        mStateTimer += timestep;

        // The timer restarts and a fresh delay is drawn after each line, so the gaps vary.
        if (mStateTimer > mSpeechDelay)
        {
            mEnemy.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.CRYING);

            mStateTimer = 0.0f;
            mSpeechDelay = Random.Range(SPEECH_DELAY_MIN, SPEECH_DELAY_MAX);
        }

        if (Utils.PlayerDistToObject(mEnemy) < 30.0f)
        {
            mPlayer.mLillianHueAmount += timestep * 2.0f;
        }
    }

    public override void OnLeave()
    {
        mEnemy.SetLight(false);
        mEnemy.Animator.SetBool("IsSitting", false);
    }

}
