/*
 * Pushes a button model back along its forward axis, plays a click, disables its box collider and
 * reports its enum value to WickBUTTonManager; Start presses it at once when the saved flag is
 * already set.
 */
using UnityEngine;

public class WickBUTTon : MonoBehaviour
{
    public WickBUTTonManager.WICKBUTTON_NUM mEnum;
    private bool mPressed = false;

    public float mPressedDistance = 0.2f;

    // Use this for initialization
    void Start()
    {
        if (SaveGameController.Instance.GetReduceTextureQuality())
        {
            PressBUTTon();
        }
    }

    public void PressBUTTon()
    {
        transform.position -= transform.forward * mPressedDistance;
        SoundManager.Instance.PlayClipAtLocation(SoundBank.Instance.mButtonClick, transform.position, 1.0f, 30.0f);

        GetComponent<BoxCollider>().enabled = false;

        WickBUTTonManager.Instance.SetButtonPressed(mEnum);
    }

}
