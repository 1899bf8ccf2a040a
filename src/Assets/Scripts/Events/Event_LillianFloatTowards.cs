/*
 * Brings Lillian in as a floating chaser 18 units from the player, unless a bridge or bus location
 * is already occupied. OnEnter picks a spawn point, warps her there, starts chase music and puts
 * her in the LILLIAN_FLOATTOWARDS state. OnUpdate ends the event once both the timeout and the
 * player-dot test pass, or when she drifts onto the bridge or into the bus; it stops checking once
 * she dashes or grapples. OnLeave makes her disappear and turns off her light and the music.
 */
using UnityEngine;

public class Event_LillianFloatTowards : EventBase {

    const float SPAWN_DISTANCE = 18.0f;
    Enemy mLillian;
    bool mEncounterStarted;
    bool mAttacking;
    /// <summary>
    /// The game level, added in seconds to the 7 s minimum; at level 3 the event can end after 10
    /// s.
    /// </summary>
    int mLevelModifier;

    public override void OnEnter() 
    {
        // Make sure the location is not occupied
        if (EventManager.Instance.IsLocationOccupied(EventLocationType.AROUNDBRIDGE) || 
            EventManager.Instance.IsLocationOccupied(EventLocationType.ONBRIDGE) || 
            EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDEBUS))
        {
            EventManager.Instance.AbortEvent(this);
            return;
        }

        bool found = false;
        Vector3 position;

        mEncounterStarted = false;
        mAttacking = false;
        mLevelModifier = GameManager.Instance.Level;

        // Grab the event parameters
        base.OnEnter();

        // Do anything with the event here when it starts
        mLillian = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.LILLIAN);
        mLillian.HasBeenSpotted = false;

        // Find a valid spawn location
        if (FindLocation(out position, GameManager.Instance.Player.transform.parent, mLillian, SPAWN_DISTANCE, SPAWN_DISTANCE) == true)
        {
            // A spawn counts only if FindLocation returns a point at 18 units and the nav agent
            // accepts the warp; either failure aborts.
            if (mLillian.NavAgent.Warp(position) == true)
            {
                found = true;
            }
        }

        // clean up and exit
        if (found == false)
        {
            EventManager.Instance.AbortEvent(this);
            return;
        }

        // Sweet, spawn Lillian!
        SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mBushRustles, position, 0.75f);

        // activate the music
        SoundManager.Instance.SetChaseMusic(mLillian.EnemyID, true, 0.1f);

        mLillian.Spawn();
        mLillian.Animator.SetBool("IsFloating", true);
        mLillian.Animator.SetTrigger("Spawn");
        mLillian.SetVisible(true);
        mLillian.SetLight(true);
        mLillian.mModelTransform.localPosition = Vector3.zero;
        mLillian.SetCharacterState(CharacterStates.LILLIAN_FLOATTOWARDS);
        mLillian.mModelTransform.localPosition = new Vector3(0.0f, -5.0f, 0.0f);
        mLillian.NavAgent.speed = 0.0f;

        // Set last, so OnLeave sends her to DISAPPEAR only when the whole spawn went through.
        mEncounterStarted = true;
    }

    public override void OnUpdate() 
    {
        if (mAttacking == false)
        {
            mEventTimer += Time.deltaTime;

            // Both conditions are needed: the time limit (7 s plus level) and a PlayerDotProductTo
            // value above -0.5. The timer advances only while she isn't attacking.
            if (mEventTimer > 7.0f + mLevelModifier && Utils.PlayerDotProductTo(mLillian) > -0.5f)
            {
                // Exit the state
                EventManager.Instance.FinishEvent(this);
            }

            // check if he should disappear.
            if (EventManager.Instance.PointInsideLocation(mLillian.transform.position, EventLocationType.ONBRIDGE) ||
                EventManager.Instance.PointInsideLocation(mLillian.transform.position, EventLocationType.INSIDEBUS))
            {
                // Exit the state
                EventManager.Instance.FinishEvent(this);
            }

            // Once she dashes or grapples, mAttacking stays true for the rest of the event and
            // none of these exit checks run again.
            if (mLillian.CurrentState == CharacterStates.DASH || mLillian.CurrentState == CharacterStates.GRAPPLE)
            {
                mAttacking = true;
            }
        }
    }

    public override void OnLeave()
    {
        // mLillian is null when an abort on the location check comes before she has ever been
        // looked up.
        if (mLillian != null)
        {

            if (mEncounterStarted)
            {
                mLillian.SetCharacterState(CharacterStates.DISAPPEAR);
            }
            mLillian.SetLight(false);

            // de-activate the music
            SoundManager.Instance.SetChaseMusic(mLillian.EnemyID, false, 0.1f);
        }
    }

}
