/*
 * Declares an event type that adds nothing to EventBase.
 */
using UnityEngine;

public class Event_LillianOnBridge : EventBase
{

}
