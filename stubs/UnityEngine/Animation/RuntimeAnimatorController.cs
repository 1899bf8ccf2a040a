// Stand-in for UnityEngine.RuntimeAnimatorController and AnimationClip (Unity 5.x): the host's controller asset: clips, states, transitions and the animation events its triggers start.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		internal readonly List<AnimationClip> mClips = new List<AnimationClip>();
		internal readonly List<State> mStates = new List<State>();
		internal readonly List<Transition> mTransitions = new List<Transition>();
		internal readonly List<AnimationEventInfo> mEvents = new List<AnimationEventInfo>();

		internal RuntimeAnimatorController()
		{
		}

		public AnimationClip[] animationClips
		{
			get { return mClips.ToArray(); }
		}

		internal AnimationClip AddClip(string name, float length)
		{
			AnimationClip clip = new AnimationClip(name, length);
			mClips.Add(clip);
			return clip;
		}

		internal State FindState(string name)
		{
			return mStates.Find(s => s.mName == name);
		}

		internal sealed class State
		{
			internal string mName;
			internal float mLength;
			internal int mHash;
		}

		// From any state when mFrom is null; taken when its trigger is set, or else when its condition holds.
		internal sealed class Transition
		{
			internal string mTrigger;
			internal string mFrom;
			internal string mTo;
			internal Func<Animator, bool> mCondition;
		}

		internal sealed class AnimationEventInfo
		{
			internal string mTrigger;
			internal float mDelay;
			internal string mMethod;
			internal object mArgument;
			internal Func<Animator, bool> mCondition;
		}
	}

	public class AnimationClip : Object
	{
		float mLength;

		internal AnimationClip(string name, float length)
		{
			this.name = name;
			mLength = length;
		}

		public float length
		{
			get { return mLength; }
			internal set { mLength = value; }
		}
	}
}
