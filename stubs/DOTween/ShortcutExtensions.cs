// Stand-in for DOTween's shortcut extensions on Transform and CanvasGroup.
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOMove (this Transform target, Vector3 endValue, float duration)
		{
			Vector3 from = Vector3.zero;
			return DOTween.Add (new Tweener (target, duration, () => from = target.position, p => target.position = Vector3.Lerp (from, endValue, p)));
		}

		public static Tweener DOLocalMove (this Transform target, Vector3 endValue, float duration)
		{
			Vector3 from = Vector3.zero;
			return DOTween.Add (new Tweener (target, duration, () => from = target.localPosition, p => target.localPosition = Vector3.Lerp (from, endValue, p)));
		}

		/// <summary>
		/// This stub ignores pathType, pathMode, resolution and gizmoColor, so a CatmullRom path
		/// also runs as straight segments, unlike DOTween, which curves it.
		/// </summary>
		public static Tweener DOPath (this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution, Color? gizmoColor)
		{
			return PathTween (target, path, duration, false);
		}

		public static Tweener DOLocalPath (this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution, Color? gizmoColor)
		{
			return PathTween (target, path, duration, true);
		}

		// From the start position through the waypoints in straight lines, at an even speed.
		static Tweener PathTween (Transform target, Vector3[] path, float duration, bool local)
		{
			Vector3[] points = new Vector3[path.Length + 1];
			float[] lengths = new float[points.Length];
			path.CopyTo (points, 1);
			return DOTween.Add (new Tweener (target, duration, () => {
				points[0] = local ? target.localPosition : target.position;
				for (int i = 1; i < points.Length; i++)
					lengths[i] = lengths[i - 1] + Vector3.Distance (points[i - 1], points[i]);
			}, p => {
				if (points.Length < 2)
					return;
				float d = p * lengths[lengths.Length - 1];
				int i = 1;
				while (i < lengths.Length - 1 && lengths[i] < d)
					i++;
				float segment = lengths[i] - lengths[i - 1];
				Vector3 v = segment > 0 ? Vector3.Lerp (points[i - 1], points[i], (d - lengths[i - 1]) / segment) : points[i];
				if (local)
					target.localPosition = v;
				else
					target.position = v;
			}));
		}

		public static Tweener DOFade (this CanvasGroup target, float endValue, float duration)
		{
			float from = 0;
			return DOTween.Add (new Tweener (target, duration, () => from = target.alpha, p => target.alpha = from + (endValue - from) * p));
		}
	}
}
