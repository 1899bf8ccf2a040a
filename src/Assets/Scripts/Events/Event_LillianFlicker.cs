/*
 * Flashes Lillian for an instant right in front of the player. Each frame OnUpdate pins her
 * animator values and model offset. Until she appears, it waits for the camera pitch to be near
 * level and aborts after 10 s. Once SpawnLillian has warped her in, it keeps her 2 units ahead for
 * FLICKER_LENGTH (0.1 s) before despawning her and finishing. OnLeave puts her colliders back and
 * sets her despawn state.
 */
using UnityEngine;

public class Event_LillianFlicker : EventBase {

    const float TIMEOUT_LENGTH = 10.0f;
    const float FLICKER_LENGTH = 0.1f;
    Enemy mLillian;
    bool mEncountered;

    CapsuleCollider mCapsuleCollider;
    BoxCollider mBoxCollider;

    /// <summary>
    /// Warps her nav agent 2 units ahead of the player rig and 1 unit below it, and aborts if the
    /// warp fails. She faces against the player's forward, turned by a random whole number of
    /// degrees from -5 to 4, since the int Random.Range excludes its maximum. Resetting mEventTimer
    /// makes the 0.1 s flicker count from the spawn.
    /// </summary>
    void SpawnLillian()
    {
        mEncountered = true;
        mLillian.Animator.SetFloat("Direction", 0.0f);
        mLillian.Animator.SetFloat("Speed", 0.0f);
        Transform pt = GameManager.Instance.Player.transform;

        // slightly randomise the Lillian away from the centre, so its not always straight ahead
        Vector3 pos = (Quaternion.Euler(0.0f, UnityEngine.Random.Range(-5, 5), 0.0f) * pt.forward);

        Vector3 worldPos = GameManager.Instance.Player.transform.parent.position + GameManager.Instance.Player.transform.parent.forward * 2.0f - new Vector3(0.0f, 1.0f, 0.0f);
        if (mLillian.GetComponent<NavMeshAgent>().Warp(worldPos))
        {
            mLillian.transform.rotation = Quaternion.LookRotation(-pos.normalized);
            mLillian.mModelTransform.localRotation = Quaternion.identity;
            mLillian.SetCharacterState(CharacterStates.IDLE);
            mLillian.SetVisible(true);
            mLillian.SetOpaque();
            mLillian.mModelTransform.localPosition = Vector3.zero;
            mLillian.GetComponentInChildren<CapsuleCollider>().enabled = false;
            mLillian.GetComponent<BoxCollider>().enabled = false;
            SoundManager.Instance.PlayClip(SoundBank.Instance.mScrape, 0.25f, false);
            ScreenEffects.Instance.SetDoubleVision(true, 1.0f);
        }
        else
        {
            EventManager.Instance.AbortEvent(this);
        }
        mEventTimer = 0f;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        mLillian = EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.LILLIAN);
        mEncountered = false;
        mBoxCollider = mLillian.GetComponent<BoxCollider>();
        mCapsuleCollider = mLillian.GetComponentInChildren<CapsuleCollider>();
    }

    public override void OnUpdate()
    {
        mLillian.Animator.SetFloat("Direction", 0.0f);
        mLillian.Animator.SetFloat("Speed", 0.0f);
        mLillian.Animator.SetTrigger("Flicker");
        mLillian.mModelTransform.localPosition = Vector3.zero;
        mLillian.mModelTransform.localRotation = Quaternion.identity;
        mEventTimer += Time.deltaTime;

        if (!mEncountered)
        {
            // If my position has timed out
            if (mEventTimer >= TIMEOUT_LENGTH)
            {
                // Exit state
                EventManager.Instance.AbortEvent(this);
            }
            // Check the player is not looking down
            else if (GameManager.Instance.Player.transform.rotation.eulerAngles.x < 20.0f || GameManager.Instance.Player.transform.rotation.eulerAngles.x > 350.0f)
            {
                // Reached only when eulerAngles.x, which runs 0 to 360 with small positive values
                // pitching down, is under 20 or over 350: from 10 degrees up to 20 degrees down.
                SpawnLillian();
            }
        }
        else
        {
            // Her colliders are forced off every frame and she follows the player rig, so she
            // stays in front of the player for the whole 0.1 s.
            mCapsuleCollider.enabled = false;
            mBoxCollider.enabled = false;
            mLillian.transform.position = GameManager.Instance.Player.transform.parent.position + GameManager.Instance.Player.transform.parent.forward * 2.0f - new Vector3(0.0f, 1.0f, 0.0f);
            if (mEventTimer > FLICKER_LENGTH)
            {
                mLillian.Despawn();
                EventManager.Instance.FinishEvent(this);
            }
        }
    }

    /// <summary>
    /// Re-enables the colliders that SpawnLillian and OnUpdate turned off.
    /// </summary>
    public override void OnLeave()
    {
        // We aren't spawned anymore!
        mLillian.GetComponentInChildren<CapsuleCollider>().enabled = true;
        mLillian.GetComponent<BoxCollider>().enabled = true;
        mLillian.SetCharacterState(CharacterStates.DESPAWN, false);
    }
}
