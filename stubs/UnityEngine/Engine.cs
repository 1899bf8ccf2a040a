// The stand-in engine's runtime (no Unity counterpart of its own): the player loop, Unity's messages, coroutines, Instantiate's cloning, Destroy, and the scenes the host builds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Engine
	{
		internal const float FRAME_TIME = 0.02f;
		internal const string DONT_DESTROY_ON_LOAD = "DontDestroyOnLoad";

		static readonly List<GameObject> sObjects = new List<GameObject>();
		static readonly List<Component> sComponents = new List<Component>();
		static readonly List<Component> sStartQueue = new List<Component>();
		static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> sDestroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<KeyValuePair<Type, string>, KeyValuePair<MethodInfo, int>> sMessages = new Dictionary<KeyValuePair<Type, string>, KeyValuePair<MethodInfo, int>>();

		internal static string ActiveScene = "";
		// The host builds a scene by name; false when it has no such scene.
		internal static Func<string, bool> SceneBuilder;
		// Per-frame work of the other stand-ins (tweens, MEC coroutines).
		internal static event Action FrameHooks;
		internal static bool BuildingPrefab;
		internal static int ErrorCount;
		static int sDeferred;
		static string sPendingScene;
		static AsyncOperation sPendingOperation;

		internal static void Register(GameObject go)
		{
			if (BuildingPrefab)
			{
				go.mIsPrefab = true;
				return;
			}
			go.mScene = ActiveScene;
			sObjects.Add(go);
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.mGameObject = go;
			go.mComponents.Add(c);
			if (!go.mIsPrefab)
			{
				sComponents.Add(c);
			}
		}

		internal static IEnumerable<GameObject> AllGameObjects()
		{
			foreach (GameObject go in sObjects.ToArray())
			{
				if (!go.mDestroyed)
				{
					yield return go;
				}
			}
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			if (type == typeof(GameObject))
			{
				foreach (GameObject go in AllGameObjects())
				{
					if (go.activeInHierarchy)
					{
						yield return go;
					}
				}
				yield break;
			}
			foreach (Component c in sComponents.ToArray())
			{
				if (!c.mDestroyed && type.IsInstanceOfType(c) && c.mGameObject.activeInHierarchy)
				{
					yield return c;
				}
			}
		}

		// Unity's messages: the most derived method of that name, public or not.
		internal static object Send(Component c, string message, params object[] args)
		{
			MethodInfo method = FindMessage(c.GetType(), message, args.Length);
			if (method == null)
			{
				return null;
			}
			try
			{
				return method.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException, c);
				return null;
			}
		}

		internal static bool HasMessage(Component c, string message)
		{
			return FindMessage(c.GetType(), message, -1) != null;
		}

		// The method and its parameter count are found once a type and message, then kept.
		static MethodInfo FindMessage(Type type, string message, int argCount)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, message);
			KeyValuePair<MethodInfo, int> found;
			if (!sMessages.TryGetValue(key, out found))
			{
				MethodInfo method = null;
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == message)
						{
							method = m;
							break;
						}
					}
				}
				found = new KeyValuePair<MethodInfo, int>(method, method != null ? method.GetParameters().Length : 0);
				sMessages[key] = found;
			}
			if (found.Key != null && argCount >= 0 && found.Value != argCount)
			{
				return null;
			}
			return found.Key;
		}

		// A component comes alive: Awake once, then OnEnable and Start's turn when it is enabled.
		internal static void Wake(Component c)
		{
			if (sDeferred > 0 || c.mDestroyed || c.mGameObject.mIsPrefab || !c.mGameObject.activeInHierarchy)
			{
				return;
			}
			if (!c.mAwoken)
			{
				c.mAwoken = true;
				if (c is MonoBehaviour)
				{
					Send(c, "Awake");
				}
				if (c.mDestroyed || !c.mGameObject.activeInHierarchy)
				{
					return;
				}
			}
			if (c.IsEnabled && !c.mEnableCalled)
			{
				c.mEnableCalled = true;
				if (c is MonoBehaviour)
				{
					Send(c, "OnEnable");
					if (!c.mStarted && !sStartQueue.Contains(c))
					{
						sStartQueue.Add(c);
					}
				}
			}
		}

		internal static void Disable(Component c)
		{
			if (c.mEnableCalled)
			{
				c.mEnableCalled = false;
				if (c is MonoBehaviour)
				{
					Send(c, "OnDisable");
				}
			}
		}

		internal static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.mComponents.ToArray())
			{
				Wake(c);
			}
			foreach (Transform child in go.transform.mChildren.ToArray())
			{
				Activate(child.gameObject);
			}
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				Disable(c);
				if (c is MonoBehaviour)
				{
					StopCoroutines((MonoBehaviour)c);
				}
			}
			foreach (Transform child in go.transform.mChildren.ToArray())
			{
				Deactivate(child.gameObject);
			}
		}

		// The scene the host builds: its objects wake together once all of them and their fields are set.
		internal static void BuildScene(string name, Action build)
		{
			ActiveScene = name;
			sDeferred++;
			try
			{
				build();
			}
			finally
			{
				sDeferred--;
			}
			foreach (GameObject go in AllGameObjects())
			{
				if (go.mScene == name && go.transform.parent == null)
				{
					Activate(go);
				}
			}
		}

		internal static T BuildPrefab<T>(Func<T> build)
		{
			bool building = BuildingPrefab;
			BuildingPrefab = true;
			try
			{
				return build();
			}
			finally
			{
				BuildingPrefab = building;
			}
		}

		internal static AsyncOperation LoadScene(string name)
		{
			// The scene asked for loads at the end of the same Step, after LateUpdate and the
			// destroy queue, and the operation reports done then, unlike Unity, where an
			// asynchronous load finishes no sooner than a later frame.
			sPendingScene = name;
			sPendingOperation = new AsyncOperation();
			return sPendingOperation;
		}

		static void FinishSceneLoad()
		{
			string name = sPendingScene;
			AsyncOperation operation = sPendingOperation;
			sPendingScene = null;
			sPendingOperation = null;
			foreach (GameObject go in AllGameObjects())
			{
				if (go.transform.parent == null && go.mScene != DONT_DESTROY_ON_LOAD)
				{
					DestroyNow(go);
				}
			}
			bool built = false;
			BuildScene(name, delegate { built = SceneBuilder != null && SceneBuilder(name); });
			if (!built)
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: the host has no such scene.");
			}
			operation.mIsDone = true;
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null)
			{
				Transform root = go.transform;
				while (root.parent != null)
				{
					root = root.parent;
				}
				root.gameObject.mScene = DONT_DESTROY_ON_LOAD;
			}
		}

		// One frame of the player loop.
		internal static void Step()
		{
			Time.Advance(FRAME_TIME);
			RunStarts();
			// Each Step advances the clock by the fixed FRAME_TIME and runs FixedUpdate exactly
			// once, unlike Unity, where frame time varies and FixedUpdate may run zero, one or
			// several times in a frame.
			Broadcast("FixedUpdate");
			Physics.Step();
			RunStarts();
			Broadcast("Update");
			RunCoroutines(false);
			if (FrameHooks != null)
			{
				FrameHooks();
			}
			foreach (Component c in sComponents.ToArray())
			{
				if (!c.mDestroyed && !(c is MonoBehaviour) && c.mEnableCalled)
				{
					c.EngineUpdate();
				}
			}
			Broadcast("LateUpdate");
			RunCoroutines(true);
			RunDestroyQueue();
			if (sPendingScene != null)
			{
				FinishSceneLoad();
			}
			Input.EndFrame();
		}

		static void RunStarts()
		{
			while (sStartQueue.Count > 0)
			{
				Component[] queue = sStartQueue.ToArray();
				sStartQueue.Clear();
				foreach (Component c in queue)
				{
					if (!c.mDestroyed && !c.mStarted && c.mEnableCalled)
					{
						c.mStarted = true;
						Send(c, "Start");
					}
				}
			}
		}

		static void Broadcast(string message)
		{
			foreach (Component c in sComponents.ToArray())
			{
				if (c is MonoBehaviour && c.mStarted && c.mEnableCalled && !c.mDestroyed)
				{
					Send(c, message);
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			// Here a coroutine runs to its first yield even when the owner's object is inactive,
			// unlike Unity, which logs an error and doesn't start it. RunCoroutines then ends such
			// a coroutine at its next pass.
			Coroutine co = new Coroutine();
			co.mOwner = owner;
			co.mStack.Push(routine);
			Advance(co);
			if (!co.mDone)
			{
				sCoroutines.Add(co);
			}
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in sCoroutines)
			{
				if (co.mOwner == (object)owner)
				{
					co.mDone = true;
				}
			}
		}

		static void Advance(Coroutine co)
		{
			while (!co.mDone)
			{
				IEnumerator top = co.mStack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, co.mOwner);
					co.mDone = true;
					return;
				}
				if (co.mDone)
				{
					return;
				}
				if (!more)
				{
					co.mStack.Pop();
					if (co.mStack.Count == 0)
					{
						co.mDone = true;
					}
					continue;
				}
				object wait = top.Current;
				if (wait is IEnumerator)
				{
					co.mStack.Push((IEnumerator)wait);
					continue;
				}
				co.mWait = wait;
				co.mFrame = Time.frameCount;
				if (wait is WaitForSeconds)
				{
					co.mResumeTime = Time.time + ((WaitForSeconds)wait).mSeconds;
				}
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object wait = co.mWait;
			if (wait is WaitForEndOfFrame)
			{
				return endOfFrame;
			}
			if (endOfFrame || Time.frameCount <= co.mFrame)
			{
				return false;
			}
			if (wait is WaitForSeconds)
			{
				return Time.time >= co.mResumeTime;
			}
			if (wait is WaitUntil)
			{
				return ((WaitUntil)wait).mPredicate();
			}
			if (wait is Coroutine)
			{
				return ((Coroutine)wait).mDone;
			}
			if (wait is AsyncOperation)
			{
				return ((AsyncOperation)wait).isDone;
			}
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in sCoroutines.ToArray())
			{
				if (!co.mDone && (co.mOwner.mDestroyed || !co.mOwner.gameObject.activeInHierarchy))
				{
					co.mDone = true;
				}
				if (!co.mDone && Ready(co, endOfFrame))
				{
					Advance(co);
				}
			}
			sCoroutines.RemoveAll(co => co.mDone);
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (!Object.IsNull(obj))
			{
				sDestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
			}
		}

		static void RunDestroyQueue()
		{
			foreach (KeyValuePair<Object, float> entry in sDestroyQueue.ToArray())
			{
				if (entry.Value <= Time.time)
				{
					sDestroyQueue.Remove(entry);
					DestroyNow(entry.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj))
			{
				return;
			}
			// Destroying a Transform component does nothing here, without any log, unlike Unity,
			// which logs an error and keeps the Transform.
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null)
			{
				if (go.activeInHierarchy)
				{
					Deactivate(go);
				}
				DestroyTree(go);
				if (go.transform.mParent != null)
				{
					Forget(go.transform.mParent.mChildren, go.transform);
				}
			}
			else if (component != null && !(component is Transform))
			{
				Disable(component);
				if (component is MonoBehaviour)
				{
					StopCoroutines((MonoBehaviour)component);
					if (component.mAwoken)
					{
						Send(component, "OnDestroy");
					}
				}
				component.mDestroyed = true;
				Forget(component.mGameObject.mComponents, component);
				Forget(sComponents, component);
			}
			else if (component == null)
			{
				obj.mDestroyed = true;
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				if (c is MonoBehaviour && c.mAwoken)
				{
					Send(c, "OnDestroy");
				}
				c.mDestroyed = true;
				Forget(sComponents, c);
			}
			foreach (Transform child in go.transform.mChildren.ToArray())
			{
				DestroyTree(child.gameObject);
			}
			go.mDestroyed = true;
			Forget(sObjects, go);
		}

		// Taken out of a list by reference: once destroyed, an object equals no live one (as Unity's Object.Equals), so List.Remove wouldn't find it.
		static void Forget<T>(List<T> list, T item) where T : class
		{
			int index = list.FindIndex(x => ReferenceEquals(x, item));
			if (index >= 0)
			{
				list.RemoveAt(index);
			}
		}

		// Instantiate: the object tree cloned with its components and their serialized fields; references inside the tree point at the clones.
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (source == null)
			{
				Object copy = original.ShallowClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			bool building = BuildingPrefab;
			BuildingPrefab = false;
			GameObject clone;
			try
			{
				clone = CloneTree(source, map);
			}
			finally
			{
				BuildingPrefab = building;
			}
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
				}
			}
			clone.name = source.name + "(Clone)";
			clone.transform.position = position ?? source.transform.position;
			clone.transform.rotation = rotation ?? source.transform.rotation;
			Activate(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name);
			clone.mActiveSelf = source.mActiveSelf;
			clone.layer = source.layer;
			map[source] = clone;
			RectTransform rect = source.transform as RectTransform;
			if (rect != null)
			{
				RectTransform rectClone = RectTransform.Make(clone);
				rectClone.anchorMin = rect.anchorMin;
				rectClone.anchorMax = rect.anchorMax;
				rectClone.sizeDelta = rect.sizeDelta;
			}
			Transform t = clone.transform;
			map[source.transform] = t;
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			foreach (Component c in source.mComponents)
			{
				if (!(c is Transform) && !c.mDestroyed)
				{
					Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
					Attach(clone, copy);
					if (c is Behaviour)
					{
						((Behaviour)copy).mEnabled = ((Behaviour)c).mEnabled;
					}
					map[c] = copy;
				}
			}
			foreach (Transform child in source.transform.mChildren)
			{
				GameObject childClone = CloneTree(child.gameObject, map);
				childClone.transform.mParent = t;
				t.mChildren.Add(childClone.transform);
			}
			return clone;
		}

		static bool IsStandIn(Type type)
		{
			return type.Assembly == typeof(Engine).Assembly;
		}

		static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsNotSerialized || field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType))
					{
						continue;
					}
					if (!IsStandIn(t) && !field.IsPublic && field.GetCustomAttribute(typeof(SerializeField)) == null)
					{
						continue;
					}
					field.SetValue(target, CopyValue(field.GetValue(source), map, depth));
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}
			Object obj = value as Object;
			if (obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			if (depth > 7)
			{
				return null;
			}
			Type type = value.GetType();
			if (type.IsArray)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					copy.SetValue(CopyValue(source.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList source = (IList)value;
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in source)
				{
					copy.Add(CopyValue(item, map, depth + 1));
				}
				return copy;
			}
			if (type.IsSerializable || IsStandIn(type))
			{
				object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, copy, type, map, depth + 1);
				return copy;
			}
			// A field whose class is neither serializable nor one of these types keeps the very
			// same instance in the clone. Unity doesn't serialize such a field, so its clone gets
			// a fresh value from its initializer.
			return value;
		}

		sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			internal static readonly ReferenceComparer Instance = new ReferenceComparer();
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
		}
	}
}
