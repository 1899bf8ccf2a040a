// Stand-in for More Effective Coroutines (MovementEffects.Timing): IEnumerator<float> coroutines run on the player loop; a yielded float is the Time.time to resume at (0 or less: the next frame).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
	public static class Timing
	{
		sealed class Running
		{
			internal IEnumerator<float> mRoutine;
			internal int mFrame;
		}

		static readonly List<Running> sRunning = new List<Running>();

		static Timing()
		{
			Engine.FrameHooks += Update;
		}

		public static IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine)
		{
			Running running = new Running();
			running.mRoutine = coroutine;
			running.mFrame = Time.frameCount;
			if (Step(running))
			{
				sRunning.Add(running);
			}
			return coroutine;
		}

		// False once the coroutine has finished or thrown.
		static bool Step(Running running)
		{
			try
			{
				return running.mRoutine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e, null);
				return false;
			}
		}

		static void Update()
		{
			foreach (Running running in sRunning.ToArray())
			{
				if (running.mFrame < Time.frameCount && running.mRoutine.Current <= Time.time)
				{
					running.mFrame = Time.frameCount;
					if (!Step(running))
					{
						sRunning.Remove(running);
					}
				}
			}
		}
	}
}
