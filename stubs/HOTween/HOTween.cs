// Stand-in for HOTween (Holoville.HOTween) v1: HOTween.To tweens the target's named public fields and properties (float, Vector3, Color, Quaternion) for real, each frame of the player loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// Only ten ease types exist here, while HOTween's EaseType also has quart, quint, expo, circ,
	/// elastic, back, bounce and AnimationCurve values.
	/// </summary>
	public enum EaseType
	{
		Linear,
		EaseInSine,
		EaseOutSine,
		EaseInOutSine,
		EaseInQuad,
		EaseOutQuad,
		EaseInOutQuad,
		EaseInCubic,
		EaseOutCubic,
		EaseInOutCubic
	}

	/// <summary>
	/// HOTween's LoopType also has YoyoInverse and Incremental, which this stub lacks.
	/// </summary>
	public enum LoopType
	{
		Restart,
		Yoyo
	}

	public static class HOTween
	{
		internal static readonly List<ABSTweenComponent> Tweens = new List<ABSTweenComponent>();

		static HOTween()
		{
			Engine.FrameHooks += Update;
		}

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener tween = new Tweener(target, duration, parms);
			Tweens.Add(tween);
			return tween;
		}

		static void Update()
		{
			foreach (ABSTweenComponent tween in Tweens.ToArray())
			{
				if (!tween.mKilled)
				{
					tween.Update(Time.deltaTime);
				}
			}
			Tweens.RemoveAll(tween => tween.mKilled);
		}
	}

	/// <summary>
	/// Only props, auto-kill and loops can be set here, while the library's TweenParms also sets
	/// ease, delay, callbacks and more.
	/// </summary>
	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> mProps = new List<KeyValuePair<string, object>>();
		internal bool mAutoKill = true;
		internal int mLoops = 1;
		internal LoopType mLoopType = LoopType.Restart;

		public TweenParms Prop(string propName, object endVal)
		{
			mProps.Add(new KeyValuePair<string, object>(propName, endVal));
			return this;
		}

		public TweenParms AutoKill(bool active)
		{
			mAutoKill = active;
			return this;
		}

		public TweenParms Loops(int loops)
		{
			mLoops = loops;
			return this;
		}

		public TweenParms Loops(int loops, LoopType loopType)
		{
			mLoops = loops;
			mLoopType = loopType;
			return this;
		}
	}

	public class Tweener : ABSTweenComponent
	{
		sealed class PropTween
		{
			internal FieldInfo mField;
			internal PropertyInfo mProperty;
			internal object mStart;
			internal object mEnd;
		}

		readonly object mTarget;
		readonly List<PropTween> mProps = new List<PropTween>();
		bool mStarted;

		public EaseType easeType = EaseType.EaseOutQuad;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			mTarget = target;
			mDuration = duration;
			mLoops = parms.mLoops;
			mLoopType = parms.mLoopType;
			mAutoKill = parms.mAutoKill;
			foreach (KeyValuePair<string, object> prop in parms.mProps)
			{
				PropTween p = new PropTween();
				p.mField = target.GetType().GetField(prop.Key, BindingFlags.Instance | BindingFlags.Public);
				p.mProperty = p.mField == null ? target.GetType().GetProperty(prop.Key, BindingFlags.Instance | BindingFlags.Public) : null;
				Type type = p.mField != null ? p.mField.FieldType : p.mProperty != null && p.mProperty.CanRead && p.mProperty.CanWrite ? p.mProperty.PropertyType : null;
				// Only these four types tween in this stub, and any other member is skipped with a
				// warning, while HOTween also tweens types such as int, Vector2, Vector4, Rect and
				// string.
				if (type != typeof(float) && type != typeof(Vector3) && type != typeof(Color) && type != typeof(Quaternion))
				{
					Debug.LogWarning("HOTween: " + target.GetType().Name + " has no tweenable public field or property '" + prop.Key + "'");
					continue;
				}
				p.mEnd = type == typeof(float) ? Convert.ToSingle(prop.Value) : prop.Value;
				mProps.Add(p);
			}
		}

		internal override bool TargetDestroyed
		{
			get { return mTarget is UnityEngine.Object && UnityEngine.Object.IsNull((UnityEngine.Object)mTarget); }
		}

		internal override void Apply(float position)
		{
			float t = Ease(easeType, position);
			foreach (PropTween p in mProps)
			{
				if (!mStarted)
				{
					p.mStart = p.mField != null ? p.mField.GetValue(mTarget) : p.mProperty.GetValue(mTarget, null);
				}
				object value = Interpolate(p.mStart, p.mEnd, t);
				if (p.mField != null)
				{
					p.mField.SetValue(mTarget, value);
				}
				else
				{
					p.mProperty.SetValue(mTarget, value, null);
				}
			}
			mStarted = true;
		}

		static object Interpolate(object start, object end, float t)
		{
			if (start is float)
			{
				return (float)start + ((float)end - (float)start) * t;
			}
			if (start is Vector3)
			{
				return (Vector3)start + ((Vector3)end - (Vector3)start) * t;
			}
			if (start is Color)
			{
				return Color.Lerp((Color)start, (Color)end, t);
			}
			return Quaternion.Slerp((Quaternion)start, (Quaternion)end, t);
		}

		internal static float Ease(EaseType ease, float t)
		{
			switch (ease)
			{
				case EaseType.EaseInSine: return 1.0f - (float)Math.Cos(t * Math.PI * 0.5);
				case EaseType.EaseOutSine: return (float)Math.Sin(t * Math.PI * 0.5);
				case EaseType.EaseInOutSine: return 0.5f - 0.5f * (float)Math.Cos(t * Math.PI);
				case EaseType.EaseInQuad: return t * t;
				case EaseType.EaseOutQuad: return t * (2.0f - t);
				case EaseType.EaseInOutQuad: return t < 0.5f ? 2.0f * t * t : 1.0f - 2.0f * (1.0f - t) * (1.0f - t);
				case EaseType.EaseInCubic: return t * t * t;
				case EaseType.EaseOutCubic: return 1.0f - (1.0f - t) * (1.0f - t) * (1.0f - t);
				case EaseType.EaseInOutCubic: return t < 0.5f ? 4.0f * t * t * t : 1.0f - 4.0f * (1.0f - t) * (1.0f - t) * (1.0f - t);
				default: return t;
			}
		}
	}
}

namespace Holoville.HOTween.Core
{
	public abstract class ABSTweenComponent
	{
		internal float mDuration;
		internal int mLoops = 1;
		internal LoopType mLoopType;
		internal bool mAutoKill = true;
		internal float mElapsed;
		internal bool mPaused;
		internal bool mComplete;
		internal bool mKilled;

		public float fullDuration
		{
			get { return mLoops < 0 ? float.PositiveInfinity : mDuration * Math.Max(mLoops, 1); }
		}

		public void Kill()
		{
			mKilled = true;
		}

		public void Play()
		{
			mPaused = false;
		}

		internal abstract bool TargetDestroyed { get; }
		// Sets the tweened values at this point of one loop (0 = start, 1 = end), before easing.
		internal abstract void Apply(float position);

		internal void Update(float deltaTime)
		{
			if (TargetDestroyed)
			{
				mKilled = true;
				return;
			}
			if (mPaused || mComplete)
			{
				return;
			}
			mElapsed += deltaTime;
			float full = fullDuration;
			int loop;
			float position;
			if (mElapsed >= full || mDuration <= 0.0f)
			{
				mElapsed = full;
				mComplete = true;
				loop = Math.Max(mLoops, 1) - 1;
				position = 1.0f;
			}
			else
			{
				loop = (int)(mElapsed / mDuration);
				position = (mElapsed - loop * mDuration) / mDuration;
			}
			if (mLoopType == LoopType.Yoyo && loop % 2 == 1)
			{
				position = 1.0f - position;
			}
			Apply(position);
			if (mComplete && mAutoKill)
			{
				mKilled = true;
			}
		}
	}
}
