// Stand-in for UnityEngine.Events.UnityEvent and UnityEvent<T0> (Unity 5.x): the listeners (Unity's inspector-assigned calls, wired by the host) run on Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] List<Action> mCalls = new List<Action>();

		public void Invoke()
		{
			foreach (Action call in mCalls.ToArray())
			{
				call();
			}
		}

		// A persistent call, as Unity's inspector would assign it; an Instantiate'd copy starts without listeners.
		internal void AddPersistent(Action call)
		{
			mCalls.Add(call);
		}
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		[NonSerialized] List<Action<T0>> mCalls = new List<Action<T0>>();

		public void Invoke(T0 arg0)
		{
			foreach (Action<T0> call in mCalls.ToArray())
			{
				call(arg0);
			}
		}

		internal void AddPersistent(Action<T0> call)
		{
			mCalls.Add(call);
		}
	}
}
