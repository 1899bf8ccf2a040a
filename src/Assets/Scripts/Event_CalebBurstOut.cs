/*
 * Surfaces Caleb a short distance in front of the player and finishes once he settles back to
 * idle. OnEnter aborts at once if any of the five listed locations is occupied; otherwise it
 * starts in FIND_LOCATION. After one second there, SetLocation picks a navmesh point ahead of the
 * player, warps and spawns Caleb facing the player, and switches to SURFACE. OnUpdate then waits
 * for Caleb's own state to reach IDLE. A ten-second limit on the inherited timer aborts the event
 * in any state.
 */
using UnityEngine;

/// <summary>
/// caleb unburrows gracefully right in front of you, won't get very close.
/// </summary>
public class Event_CalebBurstOut : EventBase
{
    public enum EVENT_STATE
    {
        FIND_LOCATION,
        SURFACE,
        TRACKING,
        SUBMERGING,
        ATTACKING
    }
    private Enemy mCaleb = null;
    private EVENT_STATE mEventState;
    private float mStateTime = 0.0f;
    /// <summary>
    /// Checked against mEventTimer rather than mStateTime, so the limit covers the whole event,
    /// including the one-second placement delay.
    /// </summary>
    private const float TIMEOUT_TIMER = 10.0f;

    public override void OnEnter()
    {
        base.OnEnter();
        mCaleb = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.CALEB);

        if (EventManager.Instance.IsLocationOccupied(EventLocationType.AROUNDBRIDGE) ||
            EventManager.Instance.IsLocationOccupied(EventLocationType.ONBRIDGE) ||
            EventManager.Instance.IsLocationOccupied(EventLocationType.BUS) ||
			EventManager.Instance.IsLocationOccupied(EventLocationType.OUTSIDESHACK) ||
            EventManager.Instance.IsLocationOccupied(EventLocationType.RUINEDHOUSE))
        {
            EventManager.Instance.AbortEvent(this);
        }
        else
        {
            mEventState = EVENT_STATE.FIND_LOCATION;
            mStateTime = 0.0f;
        }
    }

    public override void OnUpdate()
    {
        mStateTime += Time.deltaTime;
        mEventTimer += Time.deltaTime;

        if (mEventTimer > TIMEOUT_TIMER)
        {
            EventManager.Instance.AbortEvent(this);
            return;
        }

        switch (mEventState)
        {
            case EVENT_STATE.FIND_LOCATION:
                // mStateTime is only reset in OnEnter, so this delay counts from entry.
                // SetLocation either moves the state to SURFACE or aborts, so it runs at most
                // once.
                if (mStateTime > 1.0f)
                {
                    SetLocation();
                }
                break;

            case EVENT_STATE.SURFACE:
                // The finish depends on Caleb's own state machine going from SURFACE back to IDLE;
                // if that never happens, the ten-second timeout aborts instead.
                if (mCaleb.CurrentState == CharacterStates.IDLE)
                {
                    EventManager.Instance.FinishEvent(this);
                }
                break;
        }
    }

    private void SetLocation()
    {
        UnityEngine.Vector3 targetPos = UnityEngine.Vector3.zero;
        SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mCalebNoise, 0.5f);

        Player player = GameManager.Instance.Player;
        PlayerController fpc = player.GetComponent<PlayerController>();

        // Minimum and maximum distance are the same value, so only the -20 to 20 range gives any
        // spread. For example, a running player gets Caleb placed 15 units out instead of 13.
        float zDist = fpc.IsRunning ? 15.0f : 13.0f;
        bool foundPosition = false;
        if (FindLocation(out targetPos, player.transform.parent, zDist, zDist, -20.0f, 20.0f))
        {
            UnityEngine.NavMeshHit tNavMeshHit = new UnityEngine.NavMeshHit();
            // This only confirms there is navmesh within 0.5 units. The warp below still uses
            // targetPos itself, not the sampled hit position.
            if (UnityEngine.NavMesh.SamplePosition(targetPos, out tNavMeshHit, 0.5f, UnityEngine.NavMesh.AllAreas))
            {
                if (mCaleb.NavAgent.Warp(targetPos))
                {
                    mEventState = EVENT_STATE.SURFACE;
                    // Set after the warp so the facing is taken from the final spawn point toward
                    // the player.
                    mCaleb.transform.forward = (player.transform.position - targetPos).normalized;
                    mCaleb.Spawn();
                    mCaleb.SetCharacterState(CharacterStates.SURFACE);
                    foundPosition = true;
                }
            }
        }

        // If the search, the navmesh sample or the warp fails, the event aborts.
        if (!foundPosition)
        {
			EventManager.Instance.AbortEvent(this);
		}
    }

    public override void OnLeave()
    {
    }
}
