/// <summary>
/// Runs a state machine for an ambush at a location. OnEnter aborts if the location is occupied;
/// otherwise it enters THOMAS_WAIT, which spawns the enemy facing away and starts the chase music.
/// Entering the location or line of sight moves it to THOMAS_TURN. In that state the head twists
/// step by step until a finish or dash condition is met. Any state that lasts 10 seconds goes to
/// AVOIDED and aborts. OnLeave makes the enemy disappear and stops the music.
/// </summary>
public class Event_ThomasBus : EventBase
{
    public enum EVENT_STATE
    {
        UNENCOUNTERED,
        THOMAS_WAIT,
        THOMAS_TURN,
        THOMAS_ATTACK,
        FINISH_EVENT,
        AVOIDED,

        COUNT
    }

    private const float TIMEOUT_LENGTH = 10f;
    private const float THOMAS_SPAWNTIME = 5f;
    private const float THOMAS_WAITTIME = 8f;

    private EVENT_STATE mEventState;

    public UnityEngine.Transform mThomasTransform;

    private Enemy mThomas;
    private UnityEngine.Quaternion mInitialHeadRotation;
    private float mHeadTurnTimer;
    private float mHeadLerpAmount;
    private bool mWasInBus;

    /// <summary>
    /// Enter actions run only on a real change, so repeated calls with the current state do
    /// nothing. Every change resets mEventTimer, so each state's timeouts count from its own entry.
    /// </summary>
    private void SetState(EVENT_STATE state)
    {
        if (state != mEventState)
        {
            switch (state)
            {
                case EVENT_STATE.THOMAS_WAIT:
                    mThomas.Spawn();
                        
                    // The head's pose is captured after Spawn and is the start point for the Lerp
                    // in THOMAS_TURN.
                    mInitialHeadRotation = mThomas.mHeadTransform.localRotation;
                    mHeadTurnTimer = 0f;
                    mHeadLerpAmount = 0f;
                    mThomas.SetCharacterState(CharacterStates.THOMAS_FACEAWAY, false);

                    mThomas.GetComponent<UnityEngine.NavMeshAgent>().Warp(mThomasTransform.position);

                    SoundManager.Instance.SetChaseMusic(mThomas.EnemyID, true, 0.1f);

                    break;
                case EVENT_STATE.THOMAS_ATTACK:
                    mThomas.SetCharacterState(CharacterStates.DASH, false);
                    break;
                case EVENT_STATE.FINISH_EVENT:
                    mThomas.SetCharacterState(CharacterStates.DISAPPEAR, false);

                    EventManager.Instance.FinishEvent(this);
                    break;
                case EVENT_STATE.AVOIDED:
                    EventManager.Instance.AbortEvent(this);
                    break;
            }

            // This reset means the 10-second timeout applies per state, not to the whole event.
            mEventTimer = 0f;
            mEventState = state;

            UnityEngine.Debug.Log("Lillian Shack State : " + mEventState.ToString());
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();

        mThomas = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.THOMAS);

        mEventState = EVENT_STATE.UNENCOUNTERED;

        if (EventManager.Instance.IsLocationOccupied(mEncounterLocation))
        {
            EventManager.Instance.AbortEvent(this);
            
            return;
        }

        SetState(EVENT_STATE.THOMAS_WAIT);
    }

    public override void OnUpdate()
    {
        mEventTimer += UnityEngine.Time.deltaTime;

        // The check runs in every state, including THOMAS_ATTACK. Once in AVOIDED, further calls
        // match the current state and do nothing.
        if (mEventTimer >= TIMEOUT_LENGTH)
        {
            SetState(EVENT_STATE.AVOIDED);
        }

        switch (mEventState)
        {
            case EVENT_STATE.THOMAS_WAIT:
                if (EventManager.Instance.IsLocationOccupied(mEncounterLocation))
                {
                    SetState(EVENT_STATE.THOMAS_TURN);
                    // This is set after SetState so THOMAS_TURN can tell later whether the player
                    // began inside the location.
                    mWasInBus = true;
                }
                else if (mThomas.HasLineOfSightToPlayer())
                {
                    SetState(EVENT_STATE.THOMAS_TURN);
                    mWasInBus = false;
                }
                break;
            case EVENT_STATE.THOMAS_TURN:
                if (Utils.PlayerDotProductTo(mThomas) < -0.8f)
                {
                    ScreenEffects.Instance.ActivateGlitch(0.5f);
                }

                mHeadTurnTimer += UnityEngine.Time.deltaTime;

                // Each second adds 0.2 to the blend, so after 3 s the head is 60% of the way to
                // the fixed target pose and reaches it at 5 s.
                if (mHeadTurnTimer > 1f)
                {
                    mHeadLerpAmount += 0.2f;

                    mHeadTurnTimer = 0f;

                    mThomas.mHeadTransform.localRotation = UnityEngine.Quaternion.Lerp(mInitialHeadRotation, UnityEngine.Quaternion.Euler(36, 84, 221), mHeadLerpAmount);

                    for (int i = 0; i < 3; ++i)
                    {
                        SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mThomasCrackyBones, mThomas.mHeadTransform.position, 0.5f);
                    }
                }

                // && binds tighter than ||, so leaving the location ends the turn only when the
                // player was inside at the switch.
                if (mEventTimer > THOMAS_SPAWNTIME || Utils.PlayerDotProductTo(mThomas) > 0f || !EventManager.Instance.IsLocationOccupied(mEncounterLocation) && mWasInBus)
                {
                    SetState(EVENT_STATE.FINISH_EVENT);
                }
                else if (mEventTimer > THOMAS_SPAWNTIME - 1f && Utils.PlayerDotProductTo(mThomas) < -0.5f)
                {
                    // This branch is reached only between 4 and 5 seconds into the turn, when the
                    // dot value is below -0.5.
                    if (mThomas.HasLineOfSightToPlayer() || EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDEBUS))
                    {
                        SetState(EVENT_STATE.THOMAS_ATTACK);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Runs on finish or abort alike.
    /// </summary>
    public override void OnLeave()
    {
        mThomas.SetCharacterState(CharacterStates.DISAPPEAR, false);
        SoundManager.Instance.SetChaseMusic(mThomas.EnemyID, false, 0.1f);
    }
}
