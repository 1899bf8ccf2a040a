/*
 * Keeps the enemy hidden and warps it to spots 25 to 30 units around the player's parent
 * transform, taunting at each one. Once its tease count is used up, it sends the enemy back to the
 * witch state.
 */
using UnityEngine;

public class CharacterState_LillianTease : CharacterStateBase
{
    const int NUM_TEASES_MIN = 0;
    const int NUM_TEASES_MAX = 3;
    const float TEASE_DELAY_MIN = 10.0f;
    const float TEASE_DELAY_MAX = 15.0f;
    const float TEASE_DISTANCE_MIN = 15.0f;
    const float TEASE_DISTANCE_MAX = 35.0f;

    int mTeasesLeft;
    float mTeaseDelay;

    public override void OnEnter()
    {
        // Unity's integer Random.Range excludes the upper bound, so this gives 0, 1 or 2 teases,
        // and 0 goes straight to the witch state.
        mTeasesLeft = Random.Range(NUM_TEASES_MIN, NUM_TEASES_MAX);
        mTeaseDelay = 0.0f;
        mEnemy.SetVisible(false);
        mEnemy.Speech.AutoSpeech = true;
    }

    public override void OnUpdate(float timestep)
    {
        mStateTimer += timestep;

        if(Utils.PlayerDistToObject(mEnemy) < 200.0f)
        {
            mPlayer.mLillianHueAmount += (timestep * 2);
        }

        if(mStateTimer >= mTeaseDelay)
        {
            if(mTeasesLeft <= 0)
            {
                // Time to bring Lillian back!
                mEnemy.SetCharacterState(CharacterStates.LILLIAN_WITCH);
            }
            else
            {
                // A failed placement keeps this new delay but does not reset the timer, so the
                // next try comes when the timer reaches that delay.
                mTeaseDelay = Random.Range(TEASE_DELAY_MIN, TEASE_DELAY_MAX);

                Vector3 teaseLoc;
                if (FindLocation(out teaseLoc, mPlayer.transform.parent, 25.0f, 30.0f, 0.0f, 360.0f) 
                && mNavMeshAgent.Warp(teaseLoc))
                {
                    mTeasesLeft--;
                    mEnemy.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.TAUNT, true);
                    mStateTimer = 0;
                }
            }
        }
        
    }
    public override void OnLeave() { }
}
