/// <summary>
/// Opens the shack door when the event starts and slams it shut on the first update where the door
/// reports open, then finishes. A door that is already open, or an occupied INSIDESHACK location,
/// aborts the event at either step.
/// </summary>
public class Event_ShackDoorSlam : EventBase
{
    public ShackDoor mShackDoor;

    public override void OnEnter()
    {
        base.OnEnter();

        if (!mShackDoor.IsClosed || EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDESHACK))
        {
            EventManager.Instance.AbortEvent(this);
            
            return;
        }

        mShackDoor.SetOpen();
    }

    public override void OnUpdate()
    {
        if (!mShackDoor.IsClosed)
        {
            if (EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDESHACK))
            {
                EventManager.Instance.AbortEvent(this);

                return;
            }

            mShackDoor.SetClosed();

            EventManager.Instance.FinishEvent(this);
        }
    }
}
