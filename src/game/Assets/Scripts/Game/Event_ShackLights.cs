/// <summary>
/// Traps the player in the shack with orbiting lights. OnEnter forces the door open; if the player
/// is inside, or enters a location trigger, the door closes and the encounter starts. Otherwise the
/// event aborts after 10 seconds. Once the door reports closed, four lights circle the player's
/// position and fade in, and the event finishes 16 seconds later. OnLeave reopens the door and
/// turns the lights off, and leaving a trigger aborts.
/// </summary>
public class Event_ShackLights : EventBase
{
    public ShackDoor mShackDoor;
    public UnityEngine.Light[] mLights;

    private const float AVOID_TIME = 10f;
    private const float EVENT_TIMER = 16f;
    private const float LIGHT_DISTANCE = 15f;
    private const int NUM_LIGHTS = 4;

    private bool mEncountered;
    private bool mLightsStarted;
    private UnityEngine.Vector3 mLightPivotLocation;
    /// <summary>
    /// Both arrays are sized NUM_LIGHTS, so mLights must hold at least four entries.
    /// </summary>
    private float[] mLightRotationAngle = new float[NUM_LIGHTS];
    private float[] mLightSpeed = new float[NUM_LIGHTS];

    /// <summary>
    /// Intensity rises by a third per second until it reaches 5, which takes about 15 s from zero.
    /// The angle grows by mLightSpeed degrees each frame, and the light sits 15 units from the
    /// pivot at that yaw, aimed back at it.
    /// </summary>
    private void UpdateLightMovement()
    {
        for (int i = 0; i < NUM_LIGHTS; ++i)
        {
            if (mLights[i].intensity < 5f)
            {
                mLights[i].intensity += UnityEngine.Time.deltaTime / 3f;
            }

            mLightRotationAngle[i] += mLightSpeed[i];

            UnityEngine.Vector3 offsetVec = UnityEngine.Vector3.forward * LIGHT_DISTANCE;
            offsetVec = UnityEngine.Quaternion.Euler(0, mLightRotationAngle[i], 0) * offsetVec;

            mLights[i].transform.position = mLightPivotLocation + offsetVec;

            UnityEngine.Vector3 lightDir = mLightPivotLocation - mLights[i].transform.position;

            mLights[i].transform.rotation = UnityEngine.Quaternion.LookRotation(lightDir.normalized);
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();

        mEncountered = false;
        mLightsStarted = false;

        if (mShackDoor.IsClosed)
        {
            mShackDoor.SetOpen();
        }

        if (EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDESHACK))
        {
            mEncountered = true;

            mShackDoor.SetClosed();
        }
    }

    public override void OnUpdate()
    {
        mEventTimer += UnityEngine.Time.deltaTime;

        if (!mEncountered)
        {
            if (mEventTimer > AVOID_TIME)
            {
                EventManager.Instance.AbortEvent(this);
            }
        }
        else
        {
            // Lights wait until the door reports closed.
            if (!mShackDoor.IsClosed)
            {
                return;
            }

            if (!mLightsStarted)
            {
                SoundManager.Instance.PlayClip(SoundBank.Instance.mCabinLights, 1f, false);

                // Resetting here makes the 16-second limit count from the start of the lights.
                mEventTimer = 0f;

                mLightsStarted = true;

                for (int i = 0; i < NUM_LIGHTS; ++i)
                {
                    mLights[i].enabled = true;
                    mLights[i].intensity = 0f;

                    // Each light gets a random direction and a speed of 1 to 2 degrees per frame.
                    // Its start angle is a whole number from 0 to 359, since the integer
                    // Random.Range excludes its maximum.
                    float direction = Utils.RandBool ? -1f : 1f;

                    mLightSpeed[i] = UnityEngine.Random.Range(1f, 2f) * direction;
                    mLightRotationAngle[i] = UnityEngine.Random.Range(0, 360);
                }

                // The pivot is fixed at the player's position at this moment; the lights do not
                // follow later movement.
                mLightPivotLocation = GameManager.Instance.Player.transform.position;
            }
            else
            {
                UpdateLightMovement();

                if (mEventTimer >= EVENT_TIMER)
                {
                    EventManager.Instance.FinishEvent(this);
                }
            }
        }
    }

    public override void OnLeave()
    {
        mShackDoor.SetOpen();

        for (int i = 0; i < NUM_LIGHTS; ++i)
        {
            mLights[i].intensity = 0f;
            mLights[i].enabled = false;
        }
    }

    /// <summary>
    /// Entering any location trigger counts as the encounter.
    /// </summary>
    public override void OnEnterLocationTrigger(EventLocationType locationType)
    {
        mShackDoor.SetClosed();

        mEncountered = true;
    }

    public override void OnExitLocationTrigger(EventLocationType locationType)
    {
        EventManager.Instance.AbortEvent(this);
    }
}
