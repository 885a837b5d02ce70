// Stands in for Pixelplacement's Tween (Surge): Value, Position and Spline tweens with delay, ease curve, loop
// type, start and complete callbacks and scaled or unscaled time. A hidden runner object advances them each
// frame in its Update; a new Position or Spline tween of a transform stops the one already moving it.
using System;
using System.Collections.Generic;
using Pixelplacement.TweenSystem;
using UnityEngine;

namespace Pixelplacement
{
	public static class Tween
	{
		/// <summary>
		/// Only None and PingPong exist here, while Surge's LoopType also has Loop.
		/// </summary>
		public enum LoopType
		{
			None,
			PingPong
		}

		public enum TweenStatus
		{
			Delayed,
			Running,
			Stopped,
			Finished
		}

		public static AnimationCurve EaseLinear { get; } = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		public static AnimationCurve EaseInOut { get; } = SmoothStep();

		static Runner runner;
		static readonly List<TweenBase> active = new List<TweenBase>();

		public static TweenBase Value(float startValue, float endValue, Action<float> valueUpdatedCallback, float duration, float delay,
			AnimationCurve easeCurve = null, LoopType loop = LoopType.None, Action startCallback = null, Action completeCallback = null,
			bool obeyTimescale = true)
		{
			TweenBase tween = new TweenBase(null, duration, delay, easeCurve, loop, startCallback, completeCallback, obeyTimescale);
			tween.apply = t => valueUpdatedCallback(startValue + (endValue - startValue) * t);
			return Add(tween);
		}

		public static TweenBase Position(Transform target, Vector3 endValue, float duration, float delay,
			AnimationCurve easeCurve = null, LoopType loop = LoopType.None, Action startCallback = null, Action completeCallback = null,
			bool obeyTimescale = true)
		{
			TweenBase tween = new TweenBase(target, duration, delay, easeCurve, loop, startCallback, completeCallback, obeyTimescale);
			Vector3 startValue = Vector3.zero;
			tween.begin = () => startValue = target.position;
			tween.apply = t => target.position = Vector3.LerpUnclamped(startValue, endValue, t);
			return Add(tween);
		}

		public static TweenBase Spline(Spline spline, Transform target, float startPercentage, float endPercentage, bool faceDirection,
			float duration, float delay, AnimationCurve easeCurve = null, LoopType loop = LoopType.None, Action startCallback = null,
			Action completeCallback = null, bool obeyTimescale = true)
		{
			TweenBase tween = new TweenBase(target, duration, delay, easeCurve, loop, startCallback, completeCallback, obeyTimescale);
			// faceDirection is ignored, so the target only moves along the spline; in Surge,
			// setting it also turns the target to face along the path.
			tween.apply = t => target.position = spline.GetPosition(startPercentage + (endPercentage - startPercentage) * t);
			return Add(tween);
		}

		static TweenBase Add(TweenBase tween)
		{
			if (runner == null)
			{
				active.Clear();
				GameObject go = new GameObject("Tween Runner");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<Runner>();
			}
			if (tween.target != null)
				foreach (TweenBase other in active.ToArray())
					if (other.target == tween.target)
						other.Stop();
			active.Add(tween);
			return tween;
		}

		internal static void Resume(TweenBase tween)
		{
			if (!active.Contains(tween))
				active.Add(tween);
		}

		internal static void Remove(TweenBase tween)
		{
			active.Remove(tween);
		}

		static AnimationCurve SmoothStep()
		{
			Keyframe[] keys = new Keyframe[21];
			for (int i = 0; i < keys.Length; i++)
			{
				float t = i / 20f;
				keys[i] = new Keyframe(t, t * t * (3f - 2f * t));
			}
			return new AnimationCurve(keys);
		}

		sealed class Runner : MonoBehaviour
		{
			void Update()
			{
				foreach (TweenBase tween in active.ToArray())
					if (active.Contains(tween))
						tween.Tick();
			}
		}
	}
}

namespace Pixelplacement.TweenSystem
{
	// One running tween: the delay, then the duration; PingPong repeats the run and the complete callback (and,
	// where it has a delay, the delay and the start callback), every second pass running backwards.
	public class TweenBase
	{
		internal readonly Transform target;
		internal Action begin;
		internal Action<float> apply;
		readonly float duration;
		readonly float delay;
		readonly AnimationCurve easeCurve;
		readonly Tween.LoopType loop;
		readonly Action startCallback;
		readonly Action completeCallback;
		readonly bool obeyTimescale;
		float elapsed;
		bool begun;
		bool backwards;
		bool hasTarget;

		internal TweenBase(Transform target, float duration, float delay, AnimationCurve easeCurve, Tween.LoopType loop,
			Action startCallback, Action completeCallback, bool obeyTimescale)
		{
			this.target = target;
			hasTarget = target != null;
			this.duration = duration;
			this.delay = delay;
			this.easeCurve = easeCurve;
			this.loop = loop;
			this.startCallback = startCallback;
			this.completeCallback = completeCallback;
			this.obeyTimescale = obeyTimescale;
			Status = Tween.TweenStatus.Delayed;
		}

		public Tween.TweenStatus Status { get; private set; }
		public float Percentage { get; private set; }

		public void Stop()
		{
			if (Status == Tween.TweenStatus.Finished || Status == Tween.TweenStatus.Stopped)
				return;
			Status = Tween.TweenStatus.Stopped;
			Tween.Remove(this);
		}

		public void Resume()
		{
			if (Status != Tween.TweenStatus.Stopped)
				return;
			Status = begun ? Tween.TweenStatus.Running : Tween.TweenStatus.Delayed;
			Tween.Resume(this);
		}

		internal void Tick()
		{
			// A tween of a destroyed object ends with it.
			if (hasTarget && target == null)
			{
				Status = Tween.TweenStatus.Stopped;
				Tween.Remove(this);
				return;
			}
			elapsed += obeyTimescale ? Time.deltaTime : Time.unscaledDeltaTime;
			if (!begun)
			{
				if (elapsed < delay)
					return;
				elapsed -= delay;
				begun = true;
				Status = Tween.TweenStatus.Running;
				begin?.Invoke();
				startCallback?.Invoke();
				if (Status != Tween.TweenStatus.Running)
					return;
			}
			Percentage = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
			if (Percentage < 1f)
			{
				float eased = easeCurve != null ? easeCurve.Evaluate(Percentage) : Percentage;
				apply(backwards ? 1f - eased : eased);
				return;
			}
			apply(backwards ? 0f : 1f);
			if (loop == Tween.LoopType.None)
			{
				Status = Tween.TweenStatus.Finished;
				Tween.Remove(this);
			}
			else
			{
				elapsed = 0f;
				begun = delay <= 0f;
				Status = begun ? Tween.TweenStatus.Running : Tween.TweenStatus.Delayed;
				backwards = !backwards;
			}
			completeCallback?.Invoke();
		}
	}
}
