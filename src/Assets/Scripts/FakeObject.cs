/*
 * Runs a prop through a dissolve life cycle: it fades in, waits until the player is near and the
 * view test passes, then plays particles and a random sound while dissolving out, and is finally
 * destroyed. Update drives a state machine over HideState, with mFade as the one timer shared by
 * every phase. TakeOwnership and OrphanObject switch off or restore the self-destruction paths, so
 * a caller holding the object keeps it alive in Hidden.
 */
using UnityEngine;

public class FakeObject : MonoBehaviour {
    public GameObject mParticles;
    public AudioSource mAudioSource;
    public AudioClip[] mAudioClips;
    public float mMinimumDistance = 5f;
    public float mFadeTime = 1f;
    public float mDisableTime = 3f;
    private Material[] mDissolveMaterial;
    /// <summary>
    /// Timer for the current phase: it resets after Showing but keeps running from Hiding into
    /// Hidden, so destruction comes about mDisableTime after hiding starts (e.g. fade 1, disable 3
    /// gives about 2 s spent in Hidden).
    /// </summary>
    private float mFade;

    private enum HideState {
        Showing,
        Visible,
        Hiding,
        Hidden,

        Count
    }
    /// <summary>
    /// Defaults to Showing, the first enum value, so every object fades in from Start.
    /// </summary>
    private HideState mHideState;
    private bool mOwnedByEvent;

    public bool IsHiding {
        get {
            // True for Hiding and Hidden, false only while fading in or fully visible.
            return mHideState == HideState.Visible || mHideState == HideState.Showing ? false : true;
        }
    }

    public bool IsHidden {
        get {
            return mFade >= mDisableTime && mHideState == HideState.Hidden;
        }
    }

    // Use this for initialization
    public void Start()
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        mDissolveMaterial = new Material[renderers.Length];
        if (renderers != null)
        {
            for (int i = 0; i < renderers.Length; ++i)
            {
                // Renderer.material gives each renderer its own material instance, so setting the
                // dissolve value here touches only this object; 1 starts fully dissolved.
                mDissolveMaterial[i] = renderers[i].material;
                mDissolveMaterial[i].SetFloat("_DissolveAmount", 1.0f);
            }
        }
        mFade = 0f;
    }

    // Update is called once per frame
    public void Update()
    {
        switch(mHideState)
        {
            case HideState.Showing:
                mFade += Time.deltaTime;
                // Dissolve goes from 1 to 0 across mFadeTime; e.g. fade time 1 and mFade 0.25
                // gives 0.75.
                float showingAlpha = Mathf.Lerp(1.0f, 0.0f, mFade / mFadeTime);
                for (int i = 0; i < mDissolveMaterial.Length; ++i )
                {
                    mDissolveMaterial[i].SetFloat("_DissolveAmount", showingAlpha);
                }
                if (mFade > mFadeTime)
                {
                    mFade = 0.0f;
                    mHideState = HideState.Visible;
                }
            break;
             
            case HideState.Visible:
                bool isInCameraView = false;
                bool isNear = false;
                // The code treats a Utils dot value below -0.71 as in view; both this test and the
                // distance test must pass before hiding starts.
                if (Utils.PlayerDotProductTo(transform.position) < -0.71f )
                {
                    isInCameraView = true;
                }
                float objPlayerDist = Utils.PlayerDistToObject(transform.position);
                if ( objPlayerDist < mMinimumDistance )
                {
                    isNear = true;
                }
                if ( isInCameraView && isNear)
                {
                    mHideState = HideState.Hiding;
                    mParticles.gameObject.SetActive(true);
                    // Colliders and gravity are switched off so the dissolving object neither
                    // blocks nor falls.
                    Utils.DisableColliders(gameObject);
                    Utils.DisableGravity(gameObject);
                    mAudioSource.clip = GetRandomAudioClip();
                    SoundManager.Instance.PlaySFXAudioSource(mAudioSource);
                }
            break;

            case HideState.Hiding:
                mFade += Time.deltaTime;
                float hidingAlpha = Mathf.Lerp(0.0f, 1.0f, mFade / mFadeTime);
                for (int i = 0; i < mDissolveMaterial.Length; ++i )
                {
                    mDissolveMaterial[i].SetFloat( "_DissolveAmount", hidingAlpha );
                }
                if (mFade > mFadeTime)
                {
                    mHideState = HideState.Hidden;
                }
            break;

            case HideState.Hidden:
                mFade += Time.deltaTime;
                // An owned object stays in Hidden with mFade still growing, and is destroyed on
                // the first frame after OrphanObject once the time has passed.
                if (!mOwnedByEvent && IsHidden)
                {
                    Destroy(gameObject);
                }
            break;
        }

        // Applies only in Showing or Visible: a dot value above -0.5 sends the object straight to
        // Hidden, and adding mDisableTime makes IsHidden true, so the next frame destroys it with
        // no dissolve.
        if (!mOwnedByEvent && !IsHiding && !IsHidden )
        {
            float playerObjDot = Utils.PlayerDotProductTo(transform.position);
            if ( playerObjDot > -0.5f )
            {
                mHideState = HideState.Hidden;
                mFade += mDisableTime;
            }
        }
    }

    public void TakeOwnership()
    {
        mOwnedByEvent = true;
    }

    public void OrphanObject()
    {
        mOwnedByEvent = false;
    }

    private AudioClip GetRandomAudioClip()
    {
        if (mAudioClips != null && mAudioClips.Length > 0 )
        {
            return mAudioClips[Utils.Random( mAudioClips.Length )];
        }

        // With no clips the source gets a null clip before it is played.
        return null;
    }
}
