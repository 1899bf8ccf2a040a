/*
 * Runs two child events together under one event. Each child gets its own start delay, handled by
 * a coroutine that calls the child's OnEnter and then marks it active. OnUpdate forwards to a
 * child only once it is active and only while EventManager's dual-event slot still holds that same
 * child. Clearing or replacing a slot elsewhere therefore stops this wrapper from driving that
 * child.
 */
using UnityEngine;

/// <summary>
/// Top-level manager for two events forced by designer to play together
/// </summary>
public class Event_DualEvent : EventBase
{
    public EventBase mFirstEvent = null;
    public float mFirstEventStartTime = 0.0f;
    public EventBase mSecondEvent = null;
    public float mSecondEventStartTime = 0.0f;

    /// <summary>
    /// These stay false until each delay has elapsed and the child's OnEnter has run, so no child
    /// is updated before it has entered.
    /// </summary>
    bool mFirstEventActive = false;
    bool mSecondEventActive = false;

    private System.Collections.IEnumerator StartFirstEvent()
    {
        yield return new WaitForSeconds(mFirstEventStartTime);
        mFirstEvent.OnEnter();
        mFirstEventActive = true;
    }

    private System.Collections.IEnumerator StartSecondEvent()
    {
        yield return new WaitForSeconds(mSecondEventStartTime);
        mSecondEvent.OnEnter();
        mSecondEventActive = true;
    }

    public override void OnEnter()
    {
        mFirstEventActive = false;
        mSecondEventActive = false;
        // Registered before the coroutines start, so the reference checks in OnUpdate match from
        // the first forwarded update.
        EventManager.Instance.mFirstDualEvent = mFirstEvent;
        EventManager.Instance.mSecondDualEvent = mSecondEvent;

        base.OnEnter();
        StartCoroutine(StartFirstEvent());
        StartCoroutine(StartSecondEvent());
    }

	public override void OnUpdate()
	{
		base.OnUpdate();

        if (mFirstEventActive && mFirstEvent != null && mFirstEvent == EventManager.Instance.mFirstDualEvent)
        {
            mFirstEvent.OnUpdate();
        }

        if (mSecondEventActive && mSecondEvent != null && mSecondEvent == EventManager.Instance.mSecondDualEvent)
        {
            mSecondEvent.OnUpdate();
        }
	}

	public override void OnLeave()
	{
        base.OnLeave();
    }
}
