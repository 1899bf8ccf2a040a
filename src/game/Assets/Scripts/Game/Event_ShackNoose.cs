/// <summary>
/// Spawns one random prefab at the target and takes ownership of its FakeObject. Each update
/// advances the event timer while the player dot value is above -0.5; otherwise it advances an
/// abort timer, and after 20 s of that the object is released and the event aborts. After 7 s the
/// event aborts unless the object is hiding, and it finishes once the object is hidden. OnLeave
/// destroys an object that is still held.
/// </summary>
public class Event_ShackNoose : EventBase
{
    [System.Serializable]
    public class SpawnablePrefab
    {
        public UnityEngine.GameObject mPrefab;

        public float mMinSpawnDistance = 18f;
        public float mMaxSpawnDistance = 25f;
    }

    private const float TIMEOUT_TIME = 7f;
    private const float ABORT_TIME = 20f;

    public SpawnablePrefab[] mPrefabs;
    public UnityEngine.Transform mTargetPosition;

    private FakeObject mFakeObject;

    private float mAbortTimer;

    public override void OnEnter()
    {
        EncounterCounter += 1000;

        bool spawned = false;

        base.OnEnter();

        SpawnablePrefab prefab = GetRandomPrefab();

        if (prefab != null)
        {
            spawned = true;

            UnityEngine.GameObject obj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(prefab.mPrefab, mTargetPosition.position, mTargetPosition.rotation);
            obj.name = "FakeObject";

            mFakeObject = obj.GetComponent<FakeObject>();

            if (mFakeObject != null)
            {
                mFakeObject.TakeOwnership();
            }
        }

        // A null or empty prefab list gives no spawn, so the event aborts.
        if (!spawned)
        {
            EventManager.Instance.AbortEvent(this);

            return;
        }

        mAbortTimer = 0f;
    }

    /// <summary>
    /// Returns null when mPrefabs is null or empty; otherwise it indexes the array with
    /// Utils.Random of its length.
    /// </summary>
    private SpawnablePrefab GetRandomPrefab()
    {
        if (mPrefabs != null && mPrefabs.Length > 0)
        {
            return mPrefabs[Utils.Random(mPrefabs.Length)]; 
        }

        return null;
    }

    public override void OnUpdate()
    {
        // Also covers a spawned prefab with no FakeObject component.
        if (mFakeObject == null)
        {
            EventManager.Instance.AbortEvent(this);

            return;
        }

        float playerDot = Utils.PlayerDotProductTo(mFakeObject.transform.position);

        if (playerDot > -0.5f)
        {
            mEventTimer += UnityEngine.Time.deltaTime;
        }
        else
        {
            mAbortTimer += UnityEngine.Time.deltaTime;

            if (mAbortTimer > ABORT_TIME)
            {
                // Nulling after orphaning stops OnLeave from destroying the released object.
                mFakeObject.OrphanObject();
                mFakeObject = null;

                EventManager.Instance.AbortEvent(this);

                return;
            }
        }

        // Past 7 s, the event only goes on while the object reports IsHiding.
        if (mEventTimer > TIMEOUT_TIME && !mFakeObject.IsHiding)
        {
            EventManager.Instance.AbortEvent(this);

            return;
        }

        if (mFakeObject.IsHidden)
        {
            EventManager.Instance.FinishEvent(this);

            return;
        }
    }

    public override void OnLeave()
    {
        if (mFakeObject != null)
        {
            UnityEngine.Object.Destroy(mFakeObject.gameObject);
        }
    }
}
