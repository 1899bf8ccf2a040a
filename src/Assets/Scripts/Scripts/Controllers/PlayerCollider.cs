/*
 * Plays a sound when this trigger enters a tree-layer object or an object with a
 * PropCollisionSound, at most once per object until the trigger leaves it. mLastObject marks the
 * object already sounded, and OnTriggerExit clears it. Trees bark only while the player runs.
 * Props sound unless they are run-only and the player walks.
 */
using UnityEngine;

public class PlayerCollider : MonoBehaviour {

    /// <summary>
    /// The object last met; it is set even when no sound plays, so a tree met while walking stays
    /// silent until the player leaves it.
    /// </summary>
    private GameObject mLastObject;

    public string mTreeLayerName = "Tree";
    private int mTreeLayerInt = -1;

    void Awake()
    {
        mTreeLayerInt = LayerMask.NameToLayer(mTreeLayerName);
    }
	void OnTriggerEnter(Collider col)
    {
        if (mLastObject != col.gameObject)
        {
            if (col.gameObject.layer == mTreeLayerInt)
            {
                mLastObject = col.gameObject;

                if (!GameManager.Instance.mPlayerController.IsRunning)
                    return;

                if (AudioBanksManager.Exists())
                {
                    AudioBanksManager audios = AudioBanksManager.Instance;
                    audios.PlayAudioBark(AudioBank.Content.HitTree, audios.CurrentAvailability, AudioBank.Location.ANY);
                }
            }

            PropCollisionSound sound = col.gameObject.GetComponent<PropCollisionSound>();
            if (sound != null)
            {
                mLastObject = col.gameObject;

                // A prop with mRunOnly sounds only while running; any other prop sounds at either
                // pace.
                if (!GameManager.Instance.mPlayerController.IsRunning && sound.mRunOnly)
                    return;

                SoundManager.Instance.PlayRandomClip(sound.mCollisionAudioClips, 0.5f);
            }
        }
    }

    void OnTriggerExit(Collider col)
    {
        if(mLastObject != null && mLastObject == col.gameObject)
            mLastObject = null;
    }
}
