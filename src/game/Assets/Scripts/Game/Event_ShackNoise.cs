/// <summary>
/// Plays a random creak at the shack at half volume and finishes in OnEnter.
/// </summary>
public class Event_ShackNoise : EventBase
{
    public UnityEngine.Transform mShackLocation;

    public override void OnEnter()
    {
        base.OnEnter();

        SoundManager.Instance.PlayRandomClipAtLocation(SoundBank.Instance.mCabinDoorCreak, mShackLocation.position, 0.5f);

        EventManager.Instance.FinishEvent(null);
    }
}
