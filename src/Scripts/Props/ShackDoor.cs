/*
 * Animates a door that swings about its local Y axis between 0 and 150 degrees, driven by outside
 * calls to SetOpen and SetClosed. Those two methods only arm a motion, reset the shared timer and
 * play a creak. Update then advances the timer each frame and lerps the rotation until the
 * motion's duration is over, and only then flips mIsClosed. Opening takes 3 seconds and closing a
 * quarter second, and a finished close also plays a slam.
 */
using UnityEngine;

/// <summary>
/// This class simply operates the shackdoor upon
/// gameaudioevent triggers
/// </summary>
public class ShackDoor : MonoBehaviour
{

    private const float CLOSING_TIME = 0.25f;
    private const float OPENING_TIME = 3.0f;
    private const float OPEN_ROTATION = 150.0f;
    private const float CLOSED_ROTATION = 0.0f;

    private float mTimer = 0.0f;

    private bool mIsOpening;
    private bool mIsClosing;
    /// <summary>
    /// Changes only when a motion finishes in Update, so while the door is opening it still reports
    /// closed and SetClosed is ignored.
    /// </summary>
    private bool mIsClosed = true;

    public bool IsClosed
    {
        get { return mIsClosed; }
    }

    public bool mStartClosed = false;

    public void SetOpen()
    {
        // Calling this again while the door is still opening passes the check, so the timer and
        // the creak start over.
        if (mIsClosed)
        {
            mIsOpening = true;
            mTimer = 0.0f;
            SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mCabinDoorCreak, transform.position, 1.0f, 15.0f);
        }
    }

    public void SetClosed()
    {
        if (!mIsClosed)
        {
            mIsClosing = true;
            mTimer = 0.0f;
            SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mCabinDoorCreak, transform.position, 1.0f, 15.0f);
        }
    }

    // Use this for initialization
    void Start()
    {
        // When mStartClosed is false, the rotation is left as it was placed in the scene.
        mIsClosed = mStartClosed;
        if (mIsClosed)
        {
            transform.localRotation = Quaternion.Euler(0.0f, CLOSED_ROTATION, 0.0f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (mIsOpening)
        {
            mTimer += Time.deltaTime;

            // Quaternion.Lerp clamps its factor, so at 1.5 s the factor is 0.5 and the door is
            // about halfway open, and past 3 s it stays at 150.
            transform.localRotation = Quaternion.Lerp(Quaternion.Euler(0.0f, CLOSED_ROTATION, 0.0f), Quaternion.Euler(0.0f, OPEN_ROTATION, 0.0f), mTimer / OPENING_TIME);

            if (mTimer >= OPENING_TIME)
            {
                mIsOpening = false;
                mIsClosed = false;
            }
        }
        else if (mIsClosing)
        {
            mTimer += Time.deltaTime;

            transform.localRotation = Quaternion.Lerp(Quaternion.Euler(0.0f, OPEN_ROTATION, 0.0f), Quaternion.Euler(0.0f, CLOSED_ROTATION, 0.0f), mTimer / CLOSING_TIME);

            if (mTimer >= CLOSING_TIME)
            {
                mIsClosing = false;
                mIsClosed = true;
                SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mCabinDoorSlam, transform.position, 1.0f, 15.0f);
            }
        }
    }
}
