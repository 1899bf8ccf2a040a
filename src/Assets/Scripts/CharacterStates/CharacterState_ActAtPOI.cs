using UnityEngine;

// Benny has reached the point of interest he searched for while the player hid from him: he stops there and roars at the
// player (FACEPLAYER), then takes up the chase again, which sends him to the next point while the player stays hidden,
// after the player when he came out, or back to sleep when nothing is left in reach. Event_BennyChase counts these acts.
public class CharacterState_ActAtPOI : CharacterStateBase
{
	private float mStateLength;

	public override void OnEnter()
	{
		SaveNavMeshMovement();
		mNavMeshAgent.speed = 0.0f;

		mEnemy.Animator.SetTrigger("Roar");
		mEnemy.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.TAUNT);
		mStateLength = mEnemy.GetAnimationLength("benny_roar_event");
		mStateTimer = 0.0f;
	}

	public override void OnUpdate(float timestep)
	{
		mStateTimer += timestep;
		if (mStateTimer >= mStateLength)
		{
			mEnemy.SetCharacterState(CharacterStates.CHASE);
		}
	}

	public override void OnLeave()
	{
		RestoreNavMeshMovement();
	}
}
