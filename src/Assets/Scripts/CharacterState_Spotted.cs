/*
 * Plays a short reaction when the enemy is spotted, holds it in place, then moves on. OnEnter
 * chooses an animation by enemy ID, saves navmesh movement and sets speed to zero. OnUpdate waits
 * mStateLength seconds, after which BENNY chases and every other enemy disappears. OnLeave
 * restores the saved movement.
 */
using UnityEngine;

public class CharacterState_Spotted : CharacterStateBase
{
    private float mStateLength;
    private const float RUNAWAY_TARGET_DISTANCE = 40f;	
	
    private const float REACT_DISTANCE_FAR = 13.0f;
	private const float REACT_DISTANCE_MEDIUM = 8.0f;

	public override void OnEnter()
    {
		// Utils.Random(2) plus one is passed to the animator, but only for LILLIAN.
		int numVariant = Utils.Random(2) + 1;
        // Three seconds by default; only BENNY replaces it with the length of the roar clip.
        mStateLength = 3f;

        if (mEnemy.EnemyID == Enemy.EENEMYID.LILLIAN)
        {
            mEnemy.Animator.SetInteger("AnimVariant", numVariant);
            if (Utils.RandBool)
            {
                Debug.Log("SHRIEK!!! - " + numVariant);
                mEnemy.Animator.SetTrigger("Shriek");
            }
			else 
			{
				if (Utils.RandBool)
				{
                	mEnemy.Animator.SetTrigger("Burn");
				}
				else
				{
                	mEnemy.Animator.SetTrigger("Threaten");
				}
			}
        }
        else if (mEnemy.EnemyID == Enemy.EENEMYID.BENNY) {
            mEnemy.Animator.SetTrigger("Roar");
            mStateLength = mEnemy.GetAnimationLength("benny_roar_event");
        }
        else
        {
            mEnemy.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.SPOTTED);
            mEnemy.Animator.SetTrigger("Threaten");
        }
		Debug.Log(mStateLength);
		mStateTimer = 0f;
		SaveNavMeshMovement();
		mNavMeshAgent.speed = 0;
	}

	public override void OnUpdate(float timestep)
	{
		mStateTimer += timestep;
		if (mStateTimer >= mStateLength)
		{
            if (mEnemy.EnemyID == Enemy.EENEMYID.BENNY) {
                mEnemy.SetCharacterState(CharacterStates.CHASE);
            } else {
			    mEnemy.SetCharacterState(CharacterStates.DISAPPEAR);
            }
		}
	}

    public override void OnLeave()
    {
		RestoreNavMeshMovement();
    }
}
