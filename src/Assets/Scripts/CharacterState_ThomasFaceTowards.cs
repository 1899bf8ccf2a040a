/*
 * Stops the enemy, lights it and makes it visible, then glitches the screen while the player's dot
 * product toward it is below -0.8. It taunts at random intervals of 3.5 to 4.5 seconds. OnLeave
 * turns the light off and returns the head transform to identity rotation.
 */
using UnityEngine;

public class CharacterState_ThomasFaceTowards : CharacterStateBase
{
	private const float SPEECH_DELAY_MIN = 3.5f;
	private const float SPEECH_DELAY_MAX = 4.5f;
	private float mSpeechDelay = 0;
	private AudioSource mAudioSource;

    public override void OnEnter()
    {
        if (mNavMeshAgent.isOnNavMesh)
        {
    	    mNavMeshAgent.Stop();
        }
		mEnemy.HasBeenSpotted = false;
		mSpeechDelay = Random.Range(SPEECH_DELAY_MIN, SPEECH_DELAY_MAX);
		mEnemy.SetLight(true);
		mEnemy.SetVisible(true);
		mStateTimer = 0;

		if (mEnemy.AnimationTwitch != null)
		{
		    mEnemy.AnimationTwitch.EnableTwitching(true, false);
		}
    }

    public override void OnUpdate(float timestep)
    {
        mStateTimer += timestep;

        float dotProductPlayer = Utils.PlayerDotProductTo(mEnemy);
		if (dotProductPlayer < -0.8f)
		{
			ScreenEffects.Instance.ActivateGlitch(0.5f);
		}
		
		if (mStateTimer > mSpeechDelay)
		{
			mEnemy.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.TAUNT);
			mStateTimer 	= 0;
			mSpeechDelay = Random.Range(SPEECH_DELAY_MIN, SPEECH_DELAY_MAX);
		}
    }

    public override void OnLeave()
    {
		mEnemy.SetLight(false);
		mEnemy.mHeadTransform.localRotation = Quaternion.identity;
    }
}
