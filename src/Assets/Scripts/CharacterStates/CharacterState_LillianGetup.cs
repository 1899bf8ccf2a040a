/*
 * Turns the camera toward the enemy, clears the sitting animation flag, and after 2 seconds
 * switches the enemy to the dash state.
 */
using UnityEngine;

public class CharacterState_LillianGetup : CharacterStateBase {

    public override void OnEnter()
    {
        mPlayer.GetComponent<PlayerController>().CameraFocusOnObject(mEnemy.transform, 0.5f);
        mEnemy.Animator.SetBool("IsSitting", false);
        mStateTimer = 0.0f;
    }

    public override void OnUpdate(float timestep)
    {
        mStateTimer += timestep;
        if (mStateTimer > 2.0f)
        {
            mEnemy.SetCharacterState(CharacterStates.DASH);
        }
    }
}
