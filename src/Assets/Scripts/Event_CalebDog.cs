/*
 * Spawns Caleb 35 units from the player, surfaces him in CALEB_DOG with his light on and turns him
 * toward the player. One second later OnUpdate switches him to CALEB_TAUNT, and from then on it
 * plays a taunt line every two seconds. The event burrows him and finishes once the post-taunt
 * timer passes 10 plus half the Level, the dot-product check passes and he is back in CALEB_DOG.
 * As soon as he reaches LEAP or GRAPPLE, mAttacking latches and OnUpdate stops taunting and no
 * longer finishes the event. OnLeave turns the light back off.
 */
using UnityEngine;

/// <summary>
/// caleb surfaces in the distance, then creepily bounds after the player,
/// taunting him. Burrows back down after a while unless he is attacking.
/// </summary>
public class Event_CalebDog : EventBase
{
    private Enemy mCaleb = null;
    private const float TAUNT_TIME = 2.0f;
    private const float SPAWN_DISTANCE = 35.0f;

    private bool mEncounterStarted = false;
    private bool mAttacking = false;
    private bool mTaunted;
    private float mTauntTimer;

    public override void OnEnter()
    {
        UnityEngine.Vector3 targetPos;
        bool foundPosition = false;
        mEncounterStarted = false;
        mAttacking = false;
        base.OnEnter();
        mCaleb = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.CALEB);

        mCaleb.HasBeenSpotted = false;

        // Both distance bounds are 35 and both angle bounds are zero, so the search asks for one
        // fixed offset from the player's parent transform.
        if (FindLocation(out targetPos, GameManager.Instance.Player.transform.parent, SPAWN_DISTANCE, SPAWN_DISTANCE, 0.0f, 0.0f))
        {
            UnityEngine.NavMeshHit tNavMeshHit = new UnityEngine.NavMeshHit();
            if (UnityEngine.NavMesh.SamplePosition(targetPos, out tNavMeshHit, 0.5f, UnityEngine.NavMesh.AllAreas))
            {
                if (mCaleb.NavAgent.Warp(targetPos))
                {
                    foundPosition = true;
                }
            }
        }

        if (!foundPosition)
        {
            EventManager.Instance.AbortEvent(this);
            return;
        }

        mCaleb.Spawn();
        mCaleb.Animator.SetTrigger("Surface");
        mCaleb.SetCharacterState(CharacterStates.CALEB_DOG);
        mCaleb.SetLight(true);
        mCaleb.transform.forward = (GameManager.Instance.Player.transform.position - mCaleb.transform.position).normalized;
        // Resets the model's local rotation so the model matches the root's new facing toward the
        // player.
        mCaleb.mModelTransform.localRotation = UnityEngine.Quaternion.identity;
        mEncounterStarted = false;
        mTaunted = false;
    }

    public override void OnUpdate()
    {
        mEventTimer += UnityEngine.Time.deltaTime;
        mTauntTimer += UnityEngine.Time.deltaTime;

        if(!mTaunted)
        {
            if(mEventTimer > 1.0f)
            {
                mTaunted = true;
                mCaleb.SetCharacterState(CharacterStates.CALEB_TAUNT);
                mEncounterStarted = true;
                // Resets the timer here, so the burrow deadline below counts from the start of the
                // taunt, not from the spawn.
                mEventTimer = 0.0f;
            }
            else if(mEventTimer > 7.5f)
            {
                EventManager.Instance.AbortEvent(this);
                return;
            }
        }

        if(mEncounterStarted && !mAttacking)
        {
            if(mTauntTimer > TAUNT_TIME)
            {
                mTauntTimer = 0.0f;
                mCaleb.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.TAUNT, true);
            }

            // A higher Level lengthens the taunt phase before Caleb may burrow. Requiring
            // CALEB_DOG means he only burrows while back in that state.
            if(mEventTimer > 10.0f + GameManager.Instance.Level / 2 && Utils.PlayerDotProductTo(mCaleb) > - 0.5f &&  mCaleb.CurrentState == CharacterStates.CALEB_DOG )
            {
                mCaleb.SetCharacterState(CharacterStates.BURROW);
                EventManager.Instance.FinishEvent(this);
            }

            // Once this latches, the block above stops running for the rest of the event.
            if(mCaleb.CurrentState == CharacterStates.LEAP || mCaleb.CurrentState == CharacterStates.GRAPPLE)
            {
                mAttacking = true;
            }
        }
    }

    public override void OnLeave()
    {
        mCaleb.SetLight(false);
    }
}
