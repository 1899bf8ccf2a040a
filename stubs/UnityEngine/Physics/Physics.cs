// Stand-in for UnityEngine.Physics and RaycastHit (Unity 5.x): ray and sphere casts against the colliders' world bounds, and the trigger messages of each step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		internal const int IgnoreRaycastLayer = 1 << 2;
		internal const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		static Vector3 sGravity = new Vector3(0f, -9.81f, 0f);
		// Unity 5's "Queries Hit Triggers" setting.
		internal static bool queriesHitTriggers = true;
		// Every collider ever made (prefabs too); the destroyed ones are pruned each step.
		internal static readonly List<Collider> sColliders = new List<Collider>();
		// The trigger contacts of the last step, by the pair of collider ids.
		static readonly Dictionary<long, KeyValuePair<Collider, Collider>> sContacts = new Dictionary<long, KeyValuePair<Collider, Collider>>();

		public static Vector3 gravity
		{
			get { return sGravity; }
			set { sGravity = value; }
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = Cast(origin, direction, 0f, maxDistance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
		{
			return Cast(origin, direction, radius, maxDistance, layerMask).ToArray();
		}

		// The hits along the ray, nearest first. A ray starting inside a collider does not hit it; a sphere overlapping one at the start hits it at distance 0 with point zero, as in Unity.
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			if (direction.sqrMagnitude == 0f)
			{
				return hits;
			}
			Ray ray = new Ray(origin, direction);
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers))
				{
					continue;
				}
				// Hits are tested against the axis-aligned world bounds grown by the radius, not
				// the true shape, so the corners of spheres, capsules and rotated boxes can be
				// hit, unlike in Unity.
				Bounds bounds = c.WorldBounds();
				Bounds swept = bounds;
				swept.extents += new Vector3(radius, radius, radius);
				float distance;
				if (!swept.IntersectRay(ray, out distance) || distance > maxDistance)
				{
					continue;
				}
				RaycastHit hit = new RaycastHit();
				hit.mCollider = c;
				if (distance < 0f)
				{
					if (radius <= 0f)
					{
						continue;
					}
					hit.mDistance = 0f;
					hit.mPoint = Vector3.zero;
				}
				else
				{
					hit.mDistance = distance;
					hit.mPoint = radius > 0f ? bounds.ClosestPoint(ray.GetPoint(distance)) : ray.GetPoint(distance);
				}
				hits.Add(hit);
			}
			hits.Sort((a, b) => a.mDistance.CompareTo(b.mDistance));
			return hits;
		}

		// Enabled colliders on active objects.
		internal static List<Collider> LiveColliders()
		{
			List<Collider> live = new List<Collider>();
			foreach (Collider c in sColliders)
			{
				if (c.IsLive)
				{
					live.Add(c);
				}
			}
			return live;
		}

		// After FixedUpdate: OnTriggerEnter/OnTriggerExit for the pairs of a trigger and a collider whose bounds start or stop overlapping, when either has a Rigidbody or a CharacterController.
		internal static void Step()
		{
			// This step sends only enter and exit messages; it sends no OnTriggerStay, which Unity
			// sends every step while a pair overlaps.
			sColliders.RemoveAll(c => c.mDestroyed);
			List<Collider> live = LiveColliders();
			if (sContacts.Count == 0 && !live.Exists(c => c.isTrigger))
			{
				return;
			}
			int count = live.Count;
			Bounds[] bounds = new Bounds[count];
			bool[] bodies = new bool[count];
			Rigidbody[] rigidbodies = new Rigidbody[count];
			for (int i = 0; i < count; i++)
			{
				bounds[i] = live[i].WorldBounds();
				rigidbodies[i] = live[i].attachedRigidbody;
				bodies[i] = rigidbodies[i] != null || live[i] is CharacterController || live[i].GetComponent<CharacterController>() != null;
			}
			HashSet<long> touching = new HashSet<long>();
			List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < count; i++)
			{
				if (!live[i].isTrigger)
				{
					continue;
				}
				for (int j = 0; j < count; j++)
				{
					if (j == i || (j < i && live[j].isTrigger) || !(bodies[i] || bodies[j]) || live[i].gameObject == live[j].gameObject)
					{
						continue;
					}
					// Overlap is judged by world bounds, not by the exact shapes Unity uses.
					if ((rigidbodies[i] != null && rigidbodies[i] == rigidbodies[j]) || !bounds[i].Intersects(bounds[j]))
					{
						continue;
					}
					long key = Key(live[i], live[j]);
					touching.Add(key);
					if (!sContacts.ContainsKey(key))
					{
						KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(live[i], live[j]);
						sContacts[key] = pair;
						entered.Add(pair);
					}
				}
			}
			List<KeyValuePair<Collider, Collider>> exited = new List<KeyValuePair<Collider, Collider>>();
			foreach (long key in new List<long>(sContacts.Keys))
			{
				if (!touching.Contains(key))
				{
					KeyValuePair<Collider, Collider> pair = sContacts[key];
					sContacts.Remove(key);
					if (pair.Key.IsLive && pair.Value.IsLive)
					{
						exited.Add(pair);
					}
				}
			}
			foreach (KeyValuePair<Collider, Collider> pair in exited)
			{
				SendPair(pair, "OnTriggerExit");
			}
			foreach (KeyValuePair<Collider, Collider> pair in entered)
			{
				SendPair(pair, "OnTriggerEnter");
			}
		}

		static long Key(Collider a, Collider b)
		{
			return a.mId < b.mId ? ((long)a.mId << 32) | (uint)b.mId : ((long)b.mId << 32) | (uint)a.mId;
		}

		static void SendPair(KeyValuePair<Collider, Collider> pair, string message)
		{
			if (pair.Key.IsLive && pair.Value.IsLive)
			{
				SendToObject(pair.Key.gameObject, message, pair.Value);
			}
			if (pair.Key.IsLive && pair.Value.IsLive)
			{
				SendToObject(pair.Value.gameObject, message, pair.Key);
			}
		}

		// A message to every MonoBehaviour of the object that has it (disabled ones too, as Unity does for physics and animation messages); the number of receivers.
		internal static int SendToObject(GameObject go, string message, params object[] args)
		{
			int receivers = 0;
			foreach (Component c in go.mComponents.ToArray())
			{
				if (c is MonoBehaviour && !c.mDestroyed && Engine.HasMessage(c, message))
				{
					receivers++;
					Engine.Send(c, message, args);
				}
			}
			return receivers;
		}
	}

	public struct RaycastHit
	{
		internal Collider mCollider;
		internal Vector3 mPoint;
		internal float mDistance;

		public Collider collider
		{
			get { return mCollider; }
		}

		public Vector3 point
		{
			get { return mPoint; }
		}
	}
}
