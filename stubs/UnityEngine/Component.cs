// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity 5.x): the component lookups, enabled with OnEnable/OnDisable, and coroutines.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;
		internal bool mAwoken;
		internal bool mStarted;
		internal bool mEnableCalled;

		public GameObject gameObject
		{
			get { return mGameObject; }
		}

		public Transform transform
		{
			get { return mGameObject.transform; }
		}

		internal override string GetName() { return mGameObject != null ? mGameObject.name : ""; }
		internal override void SetName(string value) { if (mGameObject != null) { mGameObject.name = value; } }

		// Engine-side work a stand-in component does each frame (agents moving, sources playing); none by default.
		internal virtual void EngineUpdate() { }
		internal virtual bool IsEnabled { get { return true; } }

		// A component's enabled flag changed: on an active object it now wakes (OnEnable) or is disabled (OnDisable).
		internal void EnabledChanged()
		{
			if (mGameObject != null && mGameObject.activeInHierarchy)
			{
				if (IsEnabled) { Engine.Wake(this); }
				else { Engine.Disable(this); }
			}
		}

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }
		public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value)
				{
					return;
				}
				mEnabled = value;
				EnabledChanged();
			}
		}

		internal override bool IsEnabled { get { return mEnabled; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (mGameObject == null || !mGameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			for (Type type = GetType(); type != null; type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (method != null)
				{
					return StartCoroutine((IEnumerator)method.Invoke(this, null));
				}
			}
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine.mDone = true;
			}
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
