/*
 * Shows a grayscale overlay with images and fades it out. EnableGoBro turns the effect fully on,
 * and DisableGoBro starts a fade over mTransitionTime seconds. Update lowers the grayscale amount
 * and image alpha each frame, blinks mRedDot, and destroys the GameObject once the fade reaches
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;
using Colorful;

public class GoBroHud : MonoBehaviour
{
    public Grayscale mGrayScale;
    public Image[] mImages;
    public Image mRedDot;
    public float mTransitionTime;


    private bool mFading;
    private float mTimer;
    private bool mFinished;

    public void EnableGoBro()
    {
        mGrayScale.enabled = true;
        mGrayScale.Amount = 1;
        for (int i = 0; i < mImages.Length; ++i)
        {
            mImages[i].enabled = true;
            mImages[i].color = new Color(1, 1, 1, 1);
        }
    }

    public void DisableGoBro(bool instant = false)
    {
        if (instant)
        {
            // A time of zero makes Update compute an amount of 0, so the fade ends and the object
            // is destroyed on the next frame.
            mTransitionTime = 0;
        }
        mFading = true;
        mGrayScale.enabled = true;
        mGrayScale.Amount = 1;
        for (int i = 0; i < mImages.Length; ++i)
        {
            mImages[i].enabled = true;
            mImages[i].color = new Color(1, 1, 1, 1);
        }
        mTimer = 0;
    }

    private void Update()
    {
        // The amount is taken before the timer advances. For example, a 2 second transition at 0.5
        // seconds gives 0.75. Before any fade starts, mTimer is 0, so the amount stays 1.
        float amt = mTransitionTime > 0 ? 1- (mTimer/mTransitionTime) : 0;
        if (mFading)
        {
            mTimer += Time.deltaTime;
            mGrayScale.Amount = amt;

            for (int i = 0; i < mImages.Length; ++i)
            {
                mImages[i].color = new Color(1, 1, 1, amt);
            }

            if (amt <= 0)
            {
                mGrayScale.enabled = false;
                for (int i = 0; i < mImages.Length; ++i)
                {
                    mImages[i].enabled = false;
                }
                mFading = false;
                mFinished = true;
            }
        }
        // The red dot is visible in the second half of each second, at two thirds of the current
        // amount, which is about 0.67 when no fade is running.
        if ((Time.time % 1) > .5f)
            mRedDot.color = new Color(1, 1, 1, amt / 1.5f);
        else
            mRedDot.color = new Color(1, 1, 1, 0);
        
        if (mFinished)
            Destroy(gameObject);
    }


}
