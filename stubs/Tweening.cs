// Stand-in for the DOTween tween library (DG.Tweening), which no registry here serves: a small
// working replacement with only the members that the game's scripts call. Tweens move on the
// engine stand-in's frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public enum LogBehaviour { Default, Verbose, ErrorsOnly }

	public enum LoopType { Restart, Yoyo }

	/// <summary>InSine eases in; every other ease runs at an even pace.</summary>
	public enum Ease { Unset, Linear, InSine }

	public delegate void TweenCallback();

	public class Tween
	{
		internal readonly int createdFrame = Time.frameCount;
		internal float duration, elapsed;
		internal int loops = 1;
		internal bool relative, started;
		LoopType loopType;
		Ease ease;

		internal Tween(float duration)
		{
			this.duration = duration;
			DOTween.Add(this);
		}

		/// <summary>The end becomes the start plus the value given.</summary>
		public Tween SetRelative()
		{
			relative = true;
			return this;
		}

		/// <summary>-1 loops for ever; Yoyo goes back and forth.</summary>
		public Tween SetLoops(int loops, LoopType loopType)
		{
			this.loops = loops;
			this.loopType = loopType;
			return this;
		}

		public Tween SetEase(Ease ease)
		{
			this.ease = ease;
			return this;
		}

		internal bool complete => loops >= 0 && elapsed >= duration * loops;

		/// <summary>Puts the tween at a time from its start, over all its loops; it takes its start value the first time.</summary>
		internal void Goto(float time)
		{
			if (!started)
			{
				started = true;
				Begin();
			}
			int loop = duration > 0 ? (int)(time / duration) : loops;
			float fraction = duration > 0 ? time / duration - loop : 1f;
			if (loops >= 0 && loop >= loops)
			{
				loop = loops - 1;
				fraction = 1f;
			}
			if (loopType == LoopType.Yoyo && loop % 2 == 1) fraction = 1f - fraction;
			Apply(ease == Ease.InSine ? 1f - Mathf.Cos(fraction * Mathf.PI / 2f) : fraction);
		}

		internal virtual void Begin() { }

		internal virtual void Apply(float fraction) { }
	}

	/// <summary>Moves a value from where it is when the tween starts to the end value.</summary>
	public class Tweener : Tween
	{
		readonly Func<Vector3> getter;
		readonly Action<Vector3> setter;
		readonly Vector3 endValue;
		Vector3 from, to;

		internal Tweener(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) : base(duration)
		{
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
		}

		internal override void Begin()
		{
			from = getter();
			to = relative ? from + endValue : endValue;
		}

		internal override void Apply(float fraction) => setter(from + (to - from) * fraction);
	}

	/// <summary>Tweens that play as the sequence's own time passes them.</summary>
	public sealed class Sequence : Tween
	{
		readonly List<(float start, Tween tween)> steps = new List<(float, Tween)>();
		float lastStart;

		internal Sequence() : base(0) { }

		public Sequence Append(Tween t)
		{
			lastStart = duration;
			return Insert(lastStart, t);
		}

		/// <summary>Starts the tween with the last step appended.</summary>
		public Sequence Join(Tween t) => Insert(lastStart, t);

		public Sequence Insert(float atPosition, Tween t)
		{
			DOTween.tweens.Remove(t);
			steps.Add((atPosition, t));
			duration = Math.Max(duration, atPosition + t.duration * t.loops);
			return this;
		}

		/// <summary>One loop's length.</summary>
		public float Duration() => duration;

		internal override void Apply(float fraction)
		{
			float time = fraction * duration;
			foreach (var (start, tween) in steps)
				if (time >= start || tween.started) tween.Goto(Mathf.Clamp(time - start, 0f, tween.duration * tween.loops));
		}
	}

	sealed class DelayedCall : Tween
	{
		readonly TweenCallback callback;
		bool called;

		internal DelayedCall(float delay, TweenCallback callback) : base(delay) { this.callback = callback; }

		internal override void Apply(float fraction)
		{
			if (fraction < 1f || called) return;
			called = true;
			callback();
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();
		static GameObject updater;

		/// <summary>The settings have no effect here.</summary>
		public static void Init(bool recycleAllByDefault = false, bool useSafeMode = true, LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly) { }

		public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) => new Tweener(getter, setter, endValue, duration);

		public static Sequence Sequence() => new Sequence();

		/// <summary>The updater lives through scene loads; its tweens go with it.</summary>
		internal static void Add(Tween tween)
		{
			if (updater == null || updater.destroyed)
			{
				tweens.Clear();
				updater = new GameObject("[DOTween]");
				updater.AddComponent<TweenUpdater>();
				UnityEngine.Object.DontDestroyOnLoad(updater);
			}
			tweens.Add(tween);
		}

		/// <summary>A tween starts on the frame after the one that made it.</summary>
		internal static void Update()
		{
			foreach (var tween in tweens.Where(t => t.createdFrame != Time.frameCount).ToList())
			{
				tween.Goto(tween.elapsed += Time.deltaTime);
				if (tween.complete) tweens.Remove(tween);
			}
		}
	}

	sealed class TweenUpdater : MonoBehaviour
	{
		void Update() => DOTween.Update();
	}

	public static class DOVirtual
	{
		public static Tween DelayedCall(float delay, TweenCallback callback) => new DelayedCall(delay, callback);
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
			DOTween.To(() => target.position, v => target.position = v, endValue, duration);

		public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
			DOTween.To(() => target.position, v => target.position = new Vector3(v.x, target.position.y, target.position.z), new Vector3(endValue, 0), duration);

		public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
			DOTween.To(() => target.position, v => target.position = new Vector3(target.position.x, v.y, target.position.z), new Vector3(0, endValue), duration);

		public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
			DOTween.To(() => target.localScale, v => target.localScale = new Vector3(target.localScale.x, v.y, target.localScale.z), new Vector3(0, endValue), duration);

		/// <summary>Turns from the rotation at the start to the given one; the tweened x is how far along it is.</summary>
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
		{
			Quaternion from = Quaternion.identity;
			return DOTween.To(() => { from = target.rotation; return Vector3.zero; }, v => target.rotation = Quaternion.Lerp(from, Quaternion.Euler(endValue), v.x), Vector3.right, duration);
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
			DOTween.To(() => new Vector3(target.color.a, 0), v => target.color = new Color(target.color.r, target.color.g, target.color.b, v.x), new Vector3(endValue, 0), duration);
	}
}
