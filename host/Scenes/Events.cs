// The scare events under EventManager, shared by Main and MainPrequel: the places they know of (triggers the player walks into) and every event.
using System;
using System.Collections.Generic;
using UnityEngine;
using static Wick.Host.Build;

namespace Wick.Host
{
	public static class Events
	{
		// The scare events under EventManager (three that need no enemy: a noise, an owl, a rustling bush) and the places they
		// know of, triggers the player walks into
		public static EventManager Make(GameObject hud, Func<float, float, float, Vector3> ground)
		{
			EventManager events = Add<EventManager>("EventManager");
			UnityEngine.UI.Text debugMenu = Add<UnityEngine.UI.Text>(UI("DebugEventMenu", hud));
			debugMenu.enabled = false;
			events.mDebugMenu = debugMenu;

			Location(events, ground, EventLocationType.INSIDESHACK, 200, 200, new Vector3(6, 4, 6));
			Location(events, ground, EventLocationType.OUTSIDESHACK, 200, 200, new Vector3(20, 6, 20));
			Location(events, ground, EventLocationType.CAMPFIRE, 170, 170, new Vector3(10, 6, 10));
			Location(events, ground, EventLocationType.BUS, 265, 230, new Vector3(20, 6, 20));
			Location(events, ground, EventLocationType.INSIDEBUS, 265, 230, new Vector3(10, 4, 3));
			Location(events, ground, EventLocationType.ONBRIDGE, 150, 260, new Vector3(4, 4, 14));
			Location(events, ground, EventLocationType.UNDERBRIDGE, 150, 260, new Vector3(6, 2, 8), -2.5f);
			Location(events, ground, EventLocationType.AROUNDBRIDGE, 150, 260, new Vector3(30, 10, 30));
			Location(events, ground, EventLocationType.WELL, 230, 150, new Vector3(12, 6, 12));
			Location(events, ground, EventLocationType.ONTOPOFWELL, 230, 150, new Vector3(2, 2, 2), 1.0f);
			Location(events, ground, EventLocationType.LARGEROCK, 120, 200, new Vector3(12, 8, 12));
			Location(events, ground, EventLocationType.SMALLROCK, 280, 180, new Vector3(8, 6, 8));
			Location(events, ground, EventLocationType.SOFA, 240, 280, new Vector3(8, 6, 8));
			Location(events, ground, EventLocationType.RUINEDHOUSE, 200, 300, new Vector3(16, 8, 16));
			Location(events, ground, EventLocationType.GRAVESTONES, 300, 300, new Vector3(16, 6, 16));
			Location(events, ground, EventLocationType.NEARGRAVESTONES, 300, 300, new Vector3(40, 10, 40));

			// The prequel's events of the shared event set, switched off here: the forest asks whether one of them runs before each gust and candle
			GameObject prequel = Obj("PrequelEvents", events.gameObject, false);
			events.mPrequelGraveyardEvent = Add<Event_PrequelGraveyardIntro>(prequel);
			events.mPrequelOutroEvent = Add<Event_PrequelOutro>(prequel);

			Event<Event_ForestNoise>(events, 0, 100, 5);
			Event<Event_ForestOwl>(events, 0, 100, 2);
			Event<Event_ForestBushRustle>(events, 0, 100, 3);
			return events;
		}

		public static void Location(EventManager events, Func<float, float, float, Vector3> ground, EventLocationType type, float x, float z, Vector3 size, float up = 0.0f)
		{
			GameObject go = Obj("EventLocation_" + type, events.gameObject, ground(x, z, size.y * 0.5f + up));
			go.layer = LayerMask.NameToLayer("Ignore Raycast");
			EventLocation location = Add<EventLocation>(go);
			location.mEventLocation = type;
			BoxCollider box = Add<BoxCollider>(go);
			box.isTrigger = true;
			box.size = size;
		}

		public static T Event<T>(EventManager events, int minScare, int maxScare, int cost) where T : EventBase
		{
			T e = Add<T>(typeof(T).Name, events.gameObject);
			e.mMinScare = minScare;
			e.mMaxScare = maxScare;
			e.mScareCost = cost;
			return e;
		}
	}
}
