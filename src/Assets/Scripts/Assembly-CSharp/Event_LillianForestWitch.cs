/*
 * Runs a Lillian chase encounter. OnEnter spawns her in a tease state, sets her floating and
 * starts chase music. OnUpdate does nothing until she reaches the witch state; it then waits for
 * the player to face her within 30 units with line of sight, and after a 3-second pause sends her
 * dashing once the player is inside a reach that grows over time. The event finishes if the player
 * moves past 25 units, if she drops to INVALID after reaching the witch state, or once the event
 * timer passes 15 seconds. OnLeave undoes the float, hides her and stops the music.
 */
using UnityEngine;

public class Event_LillianForestWitch : EventBase
{
    const float KILL_RANGE = 3.0f;
    const float AGGRO_RANGE = 5.0f;
    const float ENCOUNTER_RANGE = 30.0f;
    const float ABORT_ENCOUNTER_RANGE = 25.0f;

    Enemy mLillian;

    float mDetectionRange;

    bool mSpawned;

    public override void OnEnter()
    {
        base.OnEnter();

        mSpawned = false;

        mLillian = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.LILLIAN);
        mLillian.Spawn();
        mLillian.SetCharacterState(CharacterStates.LILLIAN_TEASE);
        mLillian.Animator.SetBool("IsFloating", true);

        SoundManager.Instance.SetChaseMusic(mLillian.EnemyID, true);

        // Grows by one unit per second once the encounter starts. For example, at the 3-second
        // gate it is about 3, so the dash triggers within 8 units when facing her and within 6
        // units otherwise.
        mDetectionRange = 0.0f;
    }

    public override void OnUpdate()
    {
        if (mLillian.CurrentState == CharacterStates.LILLIAN_WITCH)
        {
            mEventTimer += Time.deltaTime;

            float DistanceToLillian = Utils.PlayerDistToObject(mLillian);

            mSpawned = true;

            if (!mEventEncountered)
            {
                // The encounter only starts when distance, a dot product below -0.9 and line of
                // sight all hold in the same frame.
                if (DistanceToLillian < ENCOUNTER_RANGE && Utils.PlayerDotProductTo(mLillian) < -0.9f && mLillian.HasLineOfSightToPlayer())
                {
                    mEventEncountered = true;
                    mEventTimer = 0.0f;

                    mLillian.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.THREAT);
                }
                else if (DistanceToLillian > ABORT_ENCOUNTER_RANGE)
                {
                    // While the player is far away and has not met her, the witch state is set
                    // again and the timer is cleared, so the 15-second limit cannot run out
                    // unseen.
                    mLillian.SetCharacterState(CharacterStates.LILLIAN_WITCH, true);
                    mEventTimer = 0.0f;
                }
            }
            else
            {
                int hour = System.DateTime.UtcNow.Hour;

                mDetectionRange += Time.deltaTime;

                // For the first 3 seconds after the threat speech, no dash or abort check runs.
                if (mEventTimer < 3.0f)
                {
                    return;
                }

                if (Utils.PlayerDotProductTo(mLillian) < -0.9f && DistanceToLillian <= AGGRO_RANGE + mDetectionRange && mLillian.HasLineOfSightToPlayer())
                {
                    mLillian.SetCharacterState(CharacterStates.DASH);
                }
                else if (DistanceToLillian <= KILL_RANGE + mDetectionRange && mLillian.HasLineOfSightToPlayer())
                {
                    mLillian.SetCharacterState(CharacterStates.DASH);
                }
                else if (DistanceToLillian > ABORT_ENCOUNTER_RANGE)
                {
                    EventManager.Instance.FinishEvent(this);
                }
            }
        }
        else if (mLillian.CurrentState == CharacterStates.INVALID && mSpawned)
        {
            EventManager.Instance.FinishEvent(this);
            return;
        }

        // mEventTimer only advances in the witch state, so this limit counts witch-state time
        // only.
        if (mEventTimer > 15.0f)
        {
            mLillian.SetCharacterState(CharacterStates.DISAPPEAR);
            EventManager.Instance.FinishEvent(this);
        }
    }

    public override void OnLeave()
    {
        base.OnLeave();

        mLillian.Animator.SetBool("IsFloating", false);
        mLillian.SetCharacterState(CharacterStates.DISAPPEAR);

        SoundManager.Instance.SetChaseMusic(mLillian.EnemyID, false);
    }
}
