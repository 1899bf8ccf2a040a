using UnityEngine;


/// <summary>
/// A dog yelps in the distance, making you uncertain if it was a dog and not something else
/// </summary>
public class Event_ForestDistantDog : EventBase
{
    private const float YELP_TIME = 8.5f;

    private UnityEngine.Vector3 mAudioLocation;

    public override void OnEnter()
    {
        base.OnEnter();

        // The yelp is a fixed 300 units away and audible up to 500.
        FindLocation(out mAudioLocation, GameManager.Instance.Player.transform, 300.0f, 300.0f, 0.0f, 359.0f);

        SoundManager.Instance.PlayClipAtLocation(SoundBank.Instance.mDogAgitated, mAudioLocation, 0.3f, 500.0f);
    }

    public override void OnUpdate()
    {
        mEventTimer += Time.deltaTime;

        if (mEventTimer > YELP_TIME)
        {
            // After 8.5 s a hurt yelp plays half the time, but only once the level has run over 60
            // s. The event finishes either way.
            if (Utils.RandBool && ForestManager.Instance.LevelTimer > 60.0f)
            {
				SoundManager.Instance.PlayClipAtLocation(SoundBank.Instance.mDogHurt, mAudioLocation, 0.05f, 500.0f);
            }

            EventManager.Instance.FinishEvent(null);
        }
    }
}
