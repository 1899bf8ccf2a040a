// Stand-in for UnityEngine.GameObject (Unity 5.x): components, the active state with OnEnable/OnDisable, and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true;
		internal string mScene;
		internal bool mIsPrefab;
		int mLayer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Engine.Register(this);
			Transform t = new Transform();
			Engine.Attach(this, t);
		}

		public Transform transform
		{
			get { return (Transform)mComponents[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public int layer
		{
			get { return mLayer; }
			// Any value is kept here, where Unity accepts only layers 0 to 31 and reports an error
			// for any other.
			set { mLayer = value; }
		}

		public bool activeSelf
		{
			get { return mActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				return !mIsPrefab && ActiveChain;
			}
		}

		internal bool ActiveChain
		{
			get
			{
				if (mDestroyed || !mActiveSelf)
				{
					return false;
				}
				Transform parent = transform.parent;
				return parent == null || parent.gameObject.ActiveChain;
			}
		}

		public void SetActive(bool value)
		{
			if (mActiveSelf == value || mDestroyed)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			mActiveSelf = value;
			bool isActive = activeInHierarchy;
			if (wasActive && !isActive)
			{
				Engine.Deactivate(this);
			}
			else if (!wasActive && isActive)
			{
				Engine.Activate(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform))
			{
				return RectTransform.Make(this);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Engine.Attach(this, c);
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(required.mType) == null)
				{
					AddComponent(required.mType);
				}
			}
			if (activeInHierarchy)
			{
				Engine.Wake(c);
			}
			return c;
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in mComponents)
			{
				if (!c.mDestroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] found = GetComponentsInChildren<T>(includeInactive);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (t.gameObject.ActiveChain)
				{
					object c = t.gameObject.GetComponent(typeof(T));
					if (c != null)
					{
						return (T)c;
					}
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.ActiveChain)
			{
				return;
			}
			foreach (Component c in go.mComponents)
			{
				if (!c.mDestroyed && c is T)
				{
					found.Add((T)(object)c);
				}
			}
			foreach (Transform child in go.transform.mChildren)
			{
				Collect(child.gameObject, includeInactive, found);
			}
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.AllGameObjects())
			{
				// Only the whole name is compared here, where Unity also reads a name containing a
				// slash as a path down the hierarchy.
				if (go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}
	}
}
