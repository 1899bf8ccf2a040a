/// <summary>
/// Waits for the player to come within 6 units of the rock with a dot value below -0.7. It then
/// spawns the enemy facing away beside the rock and starts the chase music once the player's dot
/// value to it falls below -0.8. The head then twists step by step, and the event finishes after 5
/// s or the enemy dashes. A 10-second timeout, reset at spawn and at encounter, aborts at any
/// stage.
/// </summary>
public class Event_ThomasLargeRock : EventBase
{
    private const float TIMEOUT_TIMER = 10f;
    private const float ROCK_ENCOUNTER_PROXIMITY = 6f;
    private const float ROCK_DOT = -0.7f;
    private const float THOMAS_SPAWN_DISTANCE = 2f;

    private Enemy mTom;

    public UnityEngine.Transform mRock;

    private bool mSpawned;
    private bool mEncountered;
    private bool mAttacked;

    private UnityEngine.Quaternion mInitialHeadRotation;
    private float mHeadTurnTimer;
    private float mHeadLerpAmount;

    private void SpawnThomas()
    {
        mSpawned = true;
        mEncountered = false;

        mTom.Spawn();

        // Example: player at (0,0,0) and rock at (10,0,0) give a unit dir of (1,0,0) and a spawn
        // of (8,0,0), 2 units from the rock on the player's side, before the terrain fix.
        UnityEngine.Vector3 dir = mRock.position - GameManager.Instance.Player.transform.position;
        UnityEngine.Vector3 pos = ForestManager.Instance.FixTerrainPosition(mRock.position - dir.normalized * THOMAS_SPAWN_DISTANCE, 30f);

        if (mTom.GetComponent<UnityEngine.NavMeshAgent>().Warp(pos))
        {
            mTom.SetCharacterState(CharacterStates.THOMAS_FACEAWAY, false);

            mInitialHeadRotation = mTom.mHeadTransform.localRotation;
            mHeadTurnTimer = 0f;
            mHeadLerpAmount = 0f;
        }
        else
        {
            // A failed warp aborts the event and despawns the enemy it just spawned.
            EventManager.Instance.AbortEvent(this);

            mTom.SetCharacterState(CharacterStates.DESPAWN, false);

            return;
        }

        mTom.Speech.PlaySpeech(EnemySpeech.SpeechLibrary.TAUNT, false);

        mTom.SetLight(true);

        // Restarts the 10-second timeout for the wait for the player to turn.
        mEventTimer = 0f;
    }

    public override void OnEnter()
    {
        base.OnEnter();

        mTom = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.THOMAS);

        mSpawned = false;
        mAttacked = false;
    }

    public override void OnUpdate()
    {
        mEventTimer += UnityEngine.Time.deltaTime;

        // After a dash, no later branch ends the event, so this timeout ends it with DISAPPEAR.
        if (mEventTimer > TIMEOUT_TIMER)
        {
            mTom.SetCharacterState(CharacterStates.DISAPPEAR, false);

            EventManager.Instance.AbortEvent(this);

            return;
        }

        if (!mSpawned)
        {
            if (Utils.PlayerDistToObject(mRock.position) < ROCK_ENCOUNTER_PROXIMITY && Utils.PlayerDotProductTo(mRock.position) < ROCK_DOT)
            {
                SpawnThomas();
            }
        }
        else if (!mEncountered)
        {
            if (Utils.PlayerDotProductTo(mTom) < -0.8f)
            {
                mEncountered = true;
                // The reset makes the 5-second turn window below count from the encounter.
                mEventTimer = 0f;

                SoundManager.Instance.SetChaseMusic(mTom.EnemyID, true, 0.1f);
            }
        }
        else if (!mAttacked)
        {
            if (Utils.PlayerDotProductTo(mTom) < -0.8f)
            {
                ScreenEffects.Instance.ActivateGlitch(0.5f);
            }

            mHeadTurnTimer += UnityEngine.Time.deltaTime;

            // Each second the head moves 0.2 further toward the fixed pose, with three bone
            // sounds.
            if (mHeadTurnTimer > 1f)
            {
                mHeadLerpAmount += 0.2f;

                mHeadTurnTimer = 0f;

                mTom.mHeadTransform.localRotation = UnityEngine.Quaternion.Lerp(mInitialHeadRotation, UnityEngine.Quaternion.Euler(36, 84, 221), mHeadLerpAmount);

                for (int i = 0; i < 3; ++i)
                {
                    SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mThomasCrackyBones, mTom.mHeadTransform.position, 0.5f);
                }
            }

            // The dash can start only between 4.5 and 5 seconds, and only if the dot value and
            // line of sight allow it; otherwise the event finishes at 5 s.
            if (mEventTimer > 5f)
            {
                EventManager.Instance.FinishEvent(this);
            }
            else if (mEventTimer > 4.5f && Utils.PlayerDotProductTo(mTom) < -0.5f && mTom.HasLineOfSightToPlayer())
            {
                mAttacked = true;

                mTom.SetCharacterState(CharacterStates.DASH, false);
            }
        }
    }

    /// <summary>
    /// Runs on finish or abort.
    /// </summary>
    public override void OnLeave()
    {
        mTom.SetCharacterState(CharacterStates.DISAPPEAR, false);
        mTom.SetLight(false);

        SoundManager.Instance.SetChaseMusic(mTom.EnemyID, false, 0.1f);
    }
}
