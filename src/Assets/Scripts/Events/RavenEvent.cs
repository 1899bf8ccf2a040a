/*
 * Spawns a raven at the perch nearest the player, turned toward the player's side, and takes
 * ownership of it; it aborts at once if any raven is already counted in the world. OnUpdate
 * finishes when the raven's state becomes INVALID. It aborts after 7 seconds spent above -0.5 on
 * PlayerDotProductTo, and after 5 seconds at or below that value it releases the raven with
 * OrphanObject. OnLeave destroys any raven the event still holds.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine;

public class RavenEvent : EventBase
{
    [System.Serializable]
    public class SpawnablePrefab
    {
        public GameObject mPrefab;
    }

    private const float TIMEOUT_TIME = 7.0f;
    private const float ABORT_TIME = 5.0f;

    public SpawnablePrefab mPrefab;

    private Raven mRaven;
    public Transform[] mPerchPositions;
    private float mAbortTimer;

    private void Start()
    {

    }

    public override void OnEnter()
    {
        base.OnEnter();

		// Abort if we have a raven already in the world & ingame
		if (Raven.msCurrentRavensInWorld > 0)
		{
            EventManager.Instance.AbortEvent(this);
            return;
        }

        int nPerchIndex = 0;
        float fLowestDistance = float.MaxValue;
        Transform playerTransform = GameManager.Instance.mPlayerController.transform;

        // Only a strictly smaller distance replaces the best, so on a tie the earlier perch is
        // kept.
        for (int i = 0; i < this.mPerchPositions.Length; ++i)
        {
            float fDistance = (mPerchPositions[i].position - playerTransform.position).magnitude;
            if (fDistance < fLowestDistance)
            {
                fLowestDistance = fDistance;
                nPerchIndex = i;
            }
        }

        Transform perchTransform = this.mPerchPositions[nPerchIndex];
        // Example: perch forward +Z with the player 3 units behind it gives -3, so the yaw is
        // flipped 180 degrees to face the player.
        float fDot = Vector3.Dot(playerTransform.position - perchTransform.position, perchTransform.forward);

        Vector3 rotationEulers = perchTransform.eulerAngles;
        if (fDot < 0)
        {
            rotationEulers.y += 180.0f;
        }
        Quaternion rotation = Quaternion.Euler(rotationEulers);

        GameObject obj = (GameObject)Instantiate(mPrefab.mPrefab, perchTransform.position, rotation);
        obj.name = "Raven";
        mRaven = obj.GetComponent<Raven>();
        mRaven.m_RavenType = Raven.Type.NORMAL;
        mRaven.EncounterRaven(perchTransform);
        mRaven.TakeOwnership();

        mAbortTimer = 0.0f;
    }

    public override void OnUpdate()
    {
        // Unity's overloaded null check is also true for a raven object destroyed elsewhere.
        if (mRaven == null)
        {
            EventManager.Instance.AbortEvent(this);
            return;
        }

        float fDot = Utils.PlayerDotProductTo(mRaven.transform.position);
        if (fDot > -0.5f)
        {
            mEventTimer += Time.deltaTime;
        }
        else
        {
            mAbortTimer += Time.deltaTime;
            if (mAbortTimer > ABORT_TIME)
            {
                mRaven.OrphanObject();
                // Cleared so that OnLeave, which destroys only a held raven, leaves the released
                // one alone.
                mRaven = null;
                EventManager.Instance.AbortEvent(this);
                return;
            }
        }

        if (mEventTimer > TIMEOUT_TIME)
        {
            EventManager.Instance.AbortEvent(this);
            return;
        }

        if (mRaven.CurrentState == Raven.State.INVALID)
        {
            EventManager.Instance.FinishEvent(this);
            return;
        }
    }

    public override void OnLeave()
    {
        if (mRaven != null)
        {
            Object.Destroy(mRaven.gameObject);
            mRaven = null;
        }
    }
}
