// Stand-in for UnityEngine's coroutine types (Unity 5.x): Coroutine, WaitForSeconds, WaitUntil, WaitForEndOfFrame and AsyncOperation; the player loop in Engine.cs runs them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal object mWait;
		internal float mResumeTime;
		internal int mFrame;
		internal bool mDone;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float mSeconds;

		public WaitForSeconds(float seconds)
		{
			mSeconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// Unlike Unity's, this WaitUntil is not a CustomYieldInstruction.
	/// </summary>
	public sealed class WaitUntil
	{
		internal readonly Func<bool> mPredicate;

		public WaitUntil(Func<bool> predicate)
		{
			mPredicate = predicate;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool mIsDone;

		public bool isDone
		{
			get { return mIsDone; }
		}
	}
}
