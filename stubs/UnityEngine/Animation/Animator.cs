// Stand-in for UnityEngine.Animator (Unity 5.x): parameters are kept; the host's states, transitions and animation events (see RuntimeAnimatorController) run in the frame's animation update.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		static readonly uint[] sCrcTable = BuildCrcTable();

		RuntimeAnimatorController mController;
		int mLayerCount = 1;
		List<float> mLayerWeights = new List<float> { 1f };
		List<string> mParamNames = new List<string>();
		List<float> mParamValues = new List<float>();
		List<string> mTriggers = new List<string>();
		List<PendingEvent> mPendingEvents = new List<PendingEvent>();
		string mState;
		float mStateTime;
		float mTime;
		internal float speed = 1f;

		public int layerCount
		{
			get { return mLayerCount; }
			internal set { mLayerCount = value; }
		}

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return mController; }
			internal set { mController = value; }
		}

		// Unity's hash of a state or parameter name: the CRC-32 of its UTF-8 bytes.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc = sCrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			}
			return (int)~crc;
		}

		static uint[] BuildCrcTable()
		{
			uint[] table = new uint[256];
			for (uint i = 0; i < 256; i++)
			{
				uint c = i;
				for (int k = 0; k < 8; k++)
				{
					c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				}
				table[i] = c;
			}
			return table;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			RuntimeAnimatorController.State state = CurrentStateInfo();
			if (layerIndex != 0 || state == null)
			{
				return new AnimatorStateInfo();
			}
			return new AnimatorStateInfo(state.mHash, state.mLength, NormalizedTime);
		}

		// The stand-in's transitions are instant: there is never a next state.
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo();
		}

		public float GetFloat(string name)
		{
			return GetParam(name);
		}

		internal bool GetBool(string name)
		{
			return GetParam(name) != 0f;
		}

		internal int GetInteger(string name)
		{
			return (int)GetParam(name);
		}

		public void SetFloat(string name, float value)
		{
			SetParam(name, value);
		}

		public void SetBool(string name, bool value)
		{
			SetParam(name, value ? 1f : 0f);
		}

		public void SetInteger(string name, int value)
		{
			SetParam(name, value);
		}

		public void SetTrigger(string name)
		{
			if (!mTriggers.Contains(name))
			{
				mTriggers.Add(name);
			}
		}

		public void ResetTrigger(string name)
		{
			mTriggers.Remove(name);
		}

		public void SetLayerWeight(int layerIndex, float weight)
		{
			while (mLayerWeights.Count <= layerIndex)
			{
				mLayerWeights.Add(0f);
			}
			mLayerWeights[layerIndex] = weight;
		}

		float GetParam(string name)
		{
			int index = mParamNames.IndexOf(name);
			return index >= 0 ? mParamValues[index] : 0f;
		}

		void SetParam(string name, float value)
		{
			int index = mParamNames.IndexOf(name);
			if (index >= 0)
			{
				mParamValues[index] = value;
			}
			else
			{
				mParamNames.Add(name);
				mParamValues.Add(value);
			}
		}

		// The host's set-up (shared by the animators that share the controller). The first state added is the default one; a state also adds a clip of its name and length.
		RuntimeAnimatorController Controller
		{
			get
			{
				if (mController == null)
				{
					mController = new RuntimeAnimatorController();
					mController.name = name;
				}
				return mController;
			}
		}

		internal void AddState(string name, float length)
		{
			RuntimeAnimatorController.State state = new RuntimeAnimatorController.State();
			state.mName = name;
			state.mLength = length;
			state.mHash = StringToHash(name);
			Controller.mStates.Add(state);
			if (!Controller.mClips.Exists(c => c.name == name))
			{
				Controller.AddClip(name, length);
			}
		}

		internal void AddClip(string name, float length)
		{
			Controller.AddClip(name, length);
		}

		// Setting the trigger moves any state to toState and consumes the trigger.
		internal void AddTransition(string trigger, string toState)
		{
			AddTransition(trigger, null, toState, null);
		}

		// Checked each frame from fromState (any state when null): e.g. a => a.GetInteger("State") == 2, or a => a.NormalizedTime >= 1f for an exit time.
		internal void AddTransition(string fromState, string toState, Func<Animator, bool> condition)
		{
			AddTransition(null, fromState, toState, condition);
		}

		void AddTransition(string trigger, string fromState, string toState, Func<Animator, bool> condition)
		{
			RuntimeAnimatorController.Transition transition = new RuntimeAnimatorController.Transition();
			transition.mTrigger = trigger;
			transition.mFrom = fromState;
			transition.mTo = toState;
			transition.mCondition = condition;
			Controller.mTransitions.Add(transition);
		}

		// When the trigger is set (and the condition, if any, holds then: a clip chosen by a parameter), after delay seconds of animation the method is called on the MonoBehaviours of the animator's object; the trigger is consumed.
		internal void AddEvent(string trigger, float delay, string method, object argument = null, Func<Animator, bool> condition = null)
		{
			RuntimeAnimatorController.AnimationEventInfo info = new RuntimeAnimatorController.AnimationEventInfo();
			info.mTrigger = trigger;
			info.mDelay = delay;
			info.mMethod = method;
			info.mArgument = argument;
			info.mCondition = condition;
			Controller.mEvents.Add(info);
		}

		// Jumps to a state, as Unity's Play(name).
		internal void Play(string stateName)
		{
			mState = stateName;
			mStateTime = 0f;
		}

		internal string CurrentState
		{
			get
			{
				RuntimeAnimatorController.State state = CurrentStateInfo();
				return state != null ? state.mName : null;
			}
		}

		internal float NormalizedTime
		{
			get
			{
				RuntimeAnimatorController.State state = CurrentStateInfo();
				return state == null ? 0f : state.mLength > 0f ? mStateTime / state.mLength : 1f;
			}
		}

		RuntimeAnimatorController.State CurrentStateInfo()
		{
			if (mController == null || mController.mStates.Count == 0)
			{
				return null;
			}
			return (mState != null ? mController.FindState(mState) : null) ?? mController.mStates[0];
		}

		// The frame's animation update (after Update, before LateUpdate, as in Unity): triggers and conditions move the state, time advances, due events are sent.
		internal override void EngineUpdate()
		{
			float dt = Time.deltaTime * speed;
			if (mController != null)
			{
				RunTransitions();
			}
			mStateTime += dt;
			mTime += dt;
			foreach (PendingEvent pending in mPendingEvents.ToArray())
			{
				if (pending.mDue <= mTime && mPendingEvents.Remove(pending))
				{
					int receivers = pending.mArgument != null ? Physics.SendToObject(gameObject, pending.mMethod, pending.mArgument) : Physics.SendToObject(gameObject, pending.mMethod);
					if (receivers == 0)
					{
						Debug.LogError("'" + name + "' AnimationEvent '" + pending.mMethod + "' has no receiver! Are you missing a component?");
					}
					if (mDestroyed || !gameObject.activeInHierarchy)
					{
						return;
					}
				}
			}
		}

		void RunTransitions()
		{
			foreach (string trigger in mTriggers.ToArray())
			{
				bool used = false;
				string current = CurrentState;
				foreach (RuntimeAnimatorController.Transition transition in mController.mTransitions)
				{
					if (transition.mTrigger == trigger && (transition.mFrom == null || transition.mFrom == current))
					{
						Play(transition.mTo);
						used = true;
						break;
					}
				}
				foreach (RuntimeAnimatorController.AnimationEventInfo info in mController.mEvents)
				{
					if (info.mTrigger == trigger && (info.mCondition == null || info.mCondition(this)))
					{
						PendingEvent pending = new PendingEvent();
						pending.mMethod = info.mMethod;
						pending.mArgument = info.mArgument;
						pending.mDue = mTime + info.mDelay;
						mPendingEvents.Add(pending);
						used = true;
					}
				}
				if (used)
				{
					mTriggers.Remove(trigger);
				}
			}
			string state = CurrentState;
			foreach (RuntimeAnimatorController.Transition transition in mController.mTransitions)
			{
				if (transition.mCondition != null && transition.mTo != state && (transition.mFrom == null || transition.mFrom == state) && transition.mCondition(this))
				{
					Play(transition.mTo);
					break;
				}
			}
		}

		internal sealed class PendingEvent
		{
			internal string mMethod;
			internal object mArgument;
			internal float mDue;
		}
	}
}
