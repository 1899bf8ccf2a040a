/// <summary>
/// After one second, warps the enemy 3 units in front of the player within a random yaw offset. It
/// turns the enemy to face the player, makes it visible and plays a glitch and scrape. The enemy is
/// held still for just over 0.1 s, then despawned, and the event finishes. If the warp fails, the
/// event aborts.
/// </summary>
public class Event_ThomasIntro : EventBase
{
    private const float FLICKER_LENGTH = 0.1f;

    private Enemy mTom;

    private void DoFlicker()
    {
        UnityEngine.Transform playerTransform = GameManager.Instance.Player.transform;

        // The integer Random.Range gives an offset from -15 to 14 degrees off the player's forward
        // direction.
        UnityEngine.Vector3 dir = UnityEngine.Quaternion.Euler(0f, UnityEngine.Random.Range(-15, 15), 0f) * playerTransform.forward;
        UnityEngine.Vector3 pos = ForestManager.Instance.FixTerrainPosition(playerTransform.position + dir * 3f, 30f);

        if (mTom.GetComponent<UnityEngine.NavMeshAgent>().Warp(pos))
        {
            // Facing along -dir turns the enemy back toward the player.
            mTom.transform.rotation = UnityEngine.Quaternion.LookRotation(-dir.normalized);
            mTom.mModelTransform.localRotation = UnityEngine.Quaternion.identity;

            mTom.SetCharacterState(CharacterStates.IDLE, false);

            mTom.SetVisible(true);
            mTom.SetOpaque();

            ScreenEffects.Instance.ActivateGlitch(0.5f);

            SoundManager.Instance.PlayClip(SoundBank.Instance.mScrape, 0.25f, false);
        }
        else
        {
            EventManager.Instance.AbortEvent(this);
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();

        mTom = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.THOMAS);
        mEventEncountered = false;
    }

    public override void OnUpdate()
    {
        mEventTimer += UnityEngine.Time.deltaTime;

        if (mEventTimer > 1f && !mEventEncountered)
        {
            DoFlicker();

            mEventEncountered = true;

            mEventTimer = 0f;
        }
        else if (mEventEncountered)
        {
            // Zeroing the animator and model offsets every frame holds the enemy frozen in place
            // during the flicker.
            mTom.Animator.SetFloat("Direction", 0f);
            mTom.Animator.SetFloat("Speed", 0f);

            mTom.mModelTransform.localPosition = UnityEngine.Vector3.zero;
            mTom.mModelTransform.localRotation = UnityEngine.Quaternion.identity;

            // The timer was reset when the flicker ran, so this is the visible time.
            if (mEventTimer > FLICKER_LENGTH)
            {
                mTom.Despawn();

                EventManager.Instance.FinishEvent(this);
            }
        }
    }

    /// <summary>
    /// Runs on finish or abort.
    /// </summary>
    public override void OnLeave()
    {
        mTom.SetCharacterState(CharacterStates.DESPAWN, false);
    }
}
