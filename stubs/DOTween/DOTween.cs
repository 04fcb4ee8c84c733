// Stand-in for DOTween: the DOTween entry points, enums and delegates, with the tweens run on the stand-in clock.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { Linear, InSine, InBack }
	public enum PathType { Linear, CatmullRom }
	public enum PathMode { Full3D }
	public enum LogBehaviour { Default, Verbose, ErrorsOnly }

	public delegate void TweenCallback ();
	public delegate void DOSetter<in T> (T pNewValue);

	public interface IDOTweenInit
	{
		IDOTweenInit SetCapacity (int tweenersCapacity, int sequencesCapacity);
	}

	public static class DOTween
	{
		class Settings : IDOTweenInit
		{
			public IDOTweenInit SetCapacity (int tweenersCapacity, int sequencesCapacity)
			{
				tweens.Capacity = Math.Max (tweens.Capacity, tweenersCapacity + sequencesCapacity);
				return this;
			}
		}

		// The running tweens; a tween put into a sequence leaves this list and is run by it.
		internal static readonly List<Tween> tweens = new List<Tween> ();
		static readonly Action tick = Tick;
		static readonly Action reset = Reset;

		static void Register ()
		{
			if (!Engine.Tickers.Contains (tick))
				Engine.Tickers.Add (tick);
			if (!Engine.Resetters.Contains (reset))
				Engine.Resetters.Add (reset);
		}

		public static IDOTweenInit Init (bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
		{
			Register ();
			if (logBehaviour == LogBehaviour.Verbose)
				Debug.Log ("DOTween initialised");
			return new Settings ();
		}

		internal static T Add<T> (T t) where T : Tween
		{
			Register ();
			tweens.Add (t);
			return t;
		}

		public static Tweener To (DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			return Add (new Tweener (null, duration, null, p => setter (startValue + (endValue - startValue) * p)));
		}

		public static Sequence Sequence ()
		{
			return Add (new Sequence ());
		}

		public static bool IsTweening (object target)
		{
			foreach (Tween t in tweens)
				if (t.active && !t.complete && t.Has (target))
					return true;
			return false;
		}

		internal static void Kill (Tween t)
		{
			t.active = false;
			tweens.Remove (t);
		}

		// Once a frame, after the behaviours' updates. A tween made before this frame's tick
		// waits for the next one, so it starts on the frame after it was made.
		static void Tick ()
		{
			float dt = Time.deltaTime;
			foreach (Tween t in tweens.ToArray ()) {
				if (!t.active || t.fresh || t.parent != null)
					continue;
				if (t.TargetGone) {
					Kill (t);
					continue;
				}
				try {
					t.elapsed += dt;
					t.Goto (t.elapsed);
				} catch (Exception e) {
					Debug.LogWarning ("DOTween: a tween or its callback failed and was killed: " + e);
					Kill (t);
				}
				if (t.complete)
					Kill (t);
			}
			foreach (Tween t in tweens)
				t.fresh = false;
		}

		static void Reset ()
		{
			foreach (Tween t in tweens)
				t.active = false;
			tweens.Clear ();
		}
	}
}
