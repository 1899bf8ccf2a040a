/*
 * Plays out the landing after a fall. The drop sound plays at the enemy's position, the model
 * keeps sinking at 15 units per second until it reaches its root, and once the animation's length
 * has passed the enemy moves to TIMOTHY_TAUNT. Leaving turns the box collider, gravity and the
 * non-kinematic rigidbody back on.
 */
using UnityEngine;

public class CharacterState_Land : CharacterStateBase
{
    const float FALLING_RATE = 15.0f;
    float mStateLength = 0.0f;

    public override void OnEnter()
    {
        // Read once on entry, so the length is that of the clip playing at that moment.
        mStateLength = mEnemy.GetCurrentAnimationLength();
        mStateTimer = 0.0f;
        
        SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mTimothyDrop, mEnemy.transform.position);
    }

    public override void OnUpdate(float timestep)
    {
        mStateTimer += timestep;

        // Any overshoot below zero is snapped back to zero on the next update.
        if (mEnemy.mModelTransform.localPosition.y > 0.0f)
        {
            //Fall
            float newYPos = mEnemy.mModelTransform.localPosition.y - (timestep * FALLING_RATE);
            mEnemy.mModelTransform.localPosition = new Vector3(0.0f, newYPos, 0.0f);
        }
        else
        {
            mEnemy.mModelTransform.localPosition = Vector3.zero;
        }

        if (mStateTimer >= mStateLength)
        {
            mEnemy.SetCharacterState(CharacterStates.TIMOTHY_TAUNT);
        }
    }

    public override void OnLeave()
    {
        mEnemy.GetComponent<BoxCollider>().enabled = true;
        mEnemy.GetComponentInChildren<Rigidbody>().useGravity = true;
        mEnemy.GetComponentInChildren<Rigidbody>().isKinematic = false;
    }
}
