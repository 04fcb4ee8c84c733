// Stand-in for DOTween: tweens, tweeners, sequences and their settings. Every ease runs linear.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public abstract class Tween
	{
		internal UnityEngine.Object target;
		internal float delay, duration, elapsed;
		internal bool active = true, fresh = true, started, complete;
		internal Sequence parent;
		internal TweenCallback onComplete;

		internal bool TargetGone { get { return (object)target != null && target == null; } }

		internal virtual bool Has (object o)
		{
			return (object)target == o;
		}

		// t is the time since this tween was placed, its delay included.
		internal void Goto (float t)
		{
			if (complete || t < delay)
				return;
			if (!started) {
				started = true;
				Startup ();
			}
			float u = Math.Min (t - delay, duration);
			Apply (u);
			if (u >= duration) {
				complete = true;
				if (onComplete != null)
					onComplete ();
			}
		}

		internal virtual void Startup ()
		{
		}

		internal abstract void Apply (float u);

		public CustomYieldInstruction WaitForCompletion ()
		{
			return new Waiter (this);
		}

		class Waiter : CustomYieldInstruction
		{
			Tween tween;

			public Waiter (Tween tween)
			{
				this.tween = tween;
			}

			public override bool keepWaiting { get { return tween.active && !tween.complete; } }
		}
	}

	public class Tweener : Tween
	{
		Action startup;
		Action<float> setter;

		// startup reads the start value when the tween starts; setter writes progress 0..1.
		internal Tweener (UnityEngine.Object target, float duration, Action startup, Action<float> setter)
		{
			this.target = target;
			this.duration = duration;
			this.startup = startup;
			this.setter = setter;
		}

		internal override void Startup ()
		{
			if (startup != null)
				startup ();
		}

		internal override void Apply (float u)
		{
			setter (duration > 0 ? u / duration : 1);
		}
	}

	public class Sequence : Tween
	{
		class Part
		{
			public float at;
			public Tween tween;
			public TweenCallback callback;
			public bool done;
		}

		List<Part> parts = new List<Part> ();
		float lastAt;

		// Like DOTween, nothing can be added once the sequence has started or ended.
		bool Place (float at, Tween t, TweenCallback callback)
		{
			if (!active || started || t != null && (!t.active || t.parent != null || t == this))
				return false;
			if (t != null) {
				DOTween.tweens.Remove (t);
				t.parent = this;
				duration = Math.Max (duration, at + t.delay + t.duration);
			}
			Part p = new Part ();
			p.at = at;
			p.tween = t;
			p.callback = callback;
			parts.Add (p);
			return true;
		}

		public Sequence Append (Tween t)
		{
			float at = duration;
			if (Place (at, t, null))
				lastAt = at;
			return this;
		}

		public Sequence Join (Tween t)
		{
			Place (lastAt, t, null);
			return this;
		}

		public Sequence AppendInterval (float interval)
		{
			if (active && !started)
				duration += interval;
			return this;
		}

		public Sequence AppendCallback (TweenCallback callback)
		{
			Place (duration, null, callback);
			return this;
		}

		internal override bool Has (object o)
		{
			if (base.Has (o))
				return true;
			foreach (Part p in parts)
				if (p.tween != null && !p.done && p.tween.Has (o))
					return true;
			return false;
		}

		internal override void Apply (float u)
		{
			// At its end the sequence finishes every part, whatever the rounding of the times.
			bool end = u >= duration;
			foreach (Part p in parts) {
				if (p.done || u < p.at && !end)
					continue;
				if (p.tween == null) {
					p.done = true;
					if (p.callback != null)
						p.callback ();
				} else if (p.tween.TargetGone) {
					p.done = true;
				} else {
					p.tween.Goto (end ? float.MaxValue : u - p.at);
					p.done = p.tween.complete;
				}
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T> (this T t, Ease ease) where T : Tween
		{
			return t;
		}

		public static T SetDelay<T> (this T t, float delay) where T : Tween
		{
			if (!t.started)
				t.delay = delay;
			return t;
		}

		public static T OnComplete<T> (this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}
}
