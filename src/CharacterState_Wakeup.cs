/*
 * Plays an enemy's wake-up before it chases. OnEnter sets chase music, plays a grumble and a
 * taunt, and gives each present LILLIAN a random chance of a warning clip. After a fixed delay,
 * OnUpdate switches to CHASE.
 */
using UnityEngine;

public class CharacterState_Wakeup : CharacterStateBase {
	
    private const float WAKEUP_LENGTH = 6.0f;
	private const float ROAR_LENGTH = 1.9f;
	
	private float mAnimationLength;
	
	public override void OnEnter()
	{
		SoundManager.Instance.SetChaseMusic( mEnemy.EnemyID );
		
		// grumble
		SoundManager.Instance.PlayClipAtLocation(SoundBank.Instance.mBennyGrumble, mEnemy.transform.position);

		// Play Lilian warnings if she's here
		for( int i = 0; i < EnemyManager.Instance.mEnemyGOs.Length; i++ )
		{
			Enemy enemy = EnemyManager.Instance.mEnemyGOs[i];
			if(enemy.EnemyID == Enemy.EENEMYID.LILLIAN && enemy.IsPresent == true && Utils.RandBool)
			{
				SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mLilianTrouble, enemy.transform.position);
			}
		}
		
		mEnemy.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.TAUNT);
		
		mStateTimer = 0;
		mAnimationLength = WAKEUP_LENGTH;
		// Coming from SLEEPWALK stops the agent and plays the roar, shortening the delay from 6 to
		// 1.9 seconds.
		if(mEnemy.PreviousState == CharacterStates.SLEEPWALK)
		{
			mEnemy.NavAgent.speed = 0;
			mEnemy.Animator.SetTrigger("Roar");
			mAnimationLength = ROAR_LENGTH;
		}
	}
	
	public override void OnUpdate( float timestep )
	{
		mStateTimer += timestep;
		if(mStateTimer > mAnimationLength) {
			mEnemy.SetCharacterState(CharacterStates.CHASE);
		}
	}
}
