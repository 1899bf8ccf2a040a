/*
 * Drops the enemy's model from 7 units above its root at 15 units per second, with the box
 * collider off and the rigidbody kinematic without gravity. It switches to LAND when the model is
 * within 0.5 units of the root, or to DISAPPEAR after 5 seconds. The physics settings are restored
 * by the LAND state, not on leaving this one.
 */
using UnityEngine;

public class CharacterState_Fall : CharacterStateBase
{
    const float STARTING_HEIGHT = 7.0f;
    const float FALLING_RATE = 15.0f;
    const float LANDING_HEIGHT = 0.5f;

    public override void OnEnter()
    {
        mEnemy.HasBeenSpotted = false;
        mEnemy.Animator.SetBool("IsFalling", true);

        mEnemy.GetComponent<BoxCollider>().enabled = false;
        mEnemy.GetComponentInChildren<Rigidbody>().useGravity = false;
        mEnemy.GetComponentInChildren<Rigidbody>().isKinematic = true;

        
        mEnemy.mModelTransform.localPosition = new Vector3(0.0f, STARTING_HEIGHT, 0.0f);

        mStateTimer = 0.0f;
    }

    public override void OnUpdate(float timestep)
    {
        mStateTimer += timestep;

        //If timeout then just disappear
        if(mStateTimer > 5.0f)
        {
            mEnemy.SetCharacterState(CharacterStates.DISAPPEAR);
        }

        //Fall
        float newYPos = mEnemy.mModelTransform.localPosition.y - (timestep * FALLING_RATE);
        mEnemy.mModelTransform.localPosition = new Vector3(0.0f, newYPos, 0.0f);

        if (mEnemy.mModelTransform.localPosition.y <= LANDING_HEIGHT)
        {
            mEnemy.SetCharacterState(CharacterStates.LAND);
        }
    }

    public override void OnLeave()
    {
        mEnemy.Animator.SetBool("IsFalling", false);
    }
}
