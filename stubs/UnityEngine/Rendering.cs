// Stand-in for Unity's renderers, camera, canvas, legacy Animation, 2D physics and audio.
// Nothing is drawn: the state is kept, the camera maps screen to world, colliders are hit-tested.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;

		public virtual Bounds bounds {
			get { return new Bounds (transform.position, Vector3.zero); }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		public override Bounds bounds {
			get {
				Vector3 size = sprite == null ? Vector3.zero : Vector3.Scale (sprite.bounds.size, transform.lossyScale);
				return new Bounds (transform.position, new Vector3 (Math.Abs (size.x), Math.Abs (size.y), Math.Abs (size.z)));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	[RequireComponent (typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Canvas : Behaviour
	{
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public float scaleFactor = 1;
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	public class Animation : Behaviour
	{
		public bool Play ()
		{
			return true;
		}
	}

	public struct LayerMask
	{
		private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Hidden" };

		public static int NameToLayer (string layerName)
		{
			return Array.IndexOf (names, layerName);
		}
	}

	// An orthographic camera looking down +z; screen pixels map onto its view rectangle.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public int cullingMask = -1;

		public static Camera main {
			get {
				foreach (GameObject go in Engine.AllSceneObjects ()) {
					Camera c = go.GetComponent<Camera> ();
					if (c != null && go.tag == "MainCamera" && c.isActiveAndEnabled) {
						return c;
					}
				}
				return null;
			}
		}

		public float aspect {
			get { return (float)Screen.width / Screen.height; }
		}

		public Vector3 ScreenToWorldPoint (Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3 (c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint (Vector3 w)
		{
			Vector3 v = WorldToViewportPoint (w);
			return new Vector3 (v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 WorldToViewportPoint (Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3 (((w.x - c.x) / (orthographicSize * aspect) + 1) / 2, ((w.y - c.y) / orthographicSize + 1) / 2, w.z - c.z);
		}
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;

		internal virtual bool Contains (Vector2 p)
		{
			return false;
		}

		internal Vector2 Center {
			get {
				Vector3 s = transform.lossyScale;
				return (Vector2)transform.position + new Vector2 (offset.x * s.x, offset.y * s.y);
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override bool Contains (Vector2 p)
		{
			Vector3 s = transform.lossyScale;
			Vector2 c = Center;
			return Math.Abs (p.x - c.x) <= Math.Abs (size.x * s.x) / 2 && Math.Abs (p.y - c.y) <= Math.Abs (size.y * s.y) / 2;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
	}

	public static class Physics2D
	{
		// The enabled colliders of active objects that contain the point, nearest the camera first.
		public static RaycastHit2D[] RaycastAll (Vector2 origin, Vector2 direction)
		{
			return RaycastAll (origin, direction, float.PositiveInfinity, -1);
		}

		public static RaycastHit2D[] RaycastAll (Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			List<Collider2D> hits = new List<Collider2D> ();
			foreach (GameObject go in Engine.AllSceneObjects ()) {
				if (!go.activeInHierarchy || ((1 << go.layer) & layerMask) == 0) {
					continue;
				}
				foreach (Collider2D c in go.GetComponents<Collider2D> ()) {
					if (c.enabled && c.Contains (origin)) {
						hits.Add (c);
					}
				}
			}
			hits.Sort ((a, b) => a.transform.position.z.CompareTo (b.transform.position.z));
			RaycastHit2D[] result = new RaycastHit2D[hits.Count];
			for (int i = 0; i < hits.Count; i++) {
				result [i].collider = hits [i];
			}
			return result;
		}

		public static Collider2D OverlapPoint (Vector2 point, int layerMask)
		{
			RaycastHit2D[] hits = RaycastAll (point, Vector2.zero, 0, layerMask);
			return hits.Length > 0 ? hits [0].collider : null;
		}
	}

	// Plays for the clip's length on the stand-in clock.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		[NonSerialized] private float playedAt = -1;

		public bool isPlaying {
			get { return playedAt >= 0 && clip != null && (loop || Time.time < playedAt + clip.length); }
		}

		public void Play ()
		{
			playedAt = Time.time;
		}

		public void Stop ()
		{
			playedAt = -1;
		}
	}
}
