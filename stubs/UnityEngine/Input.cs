// Stand-in for UnityEngine.Input: one finger (also seen as the mouse) and keys, fed by the
// stand-in-only helpers PointerDown/PointerMove/PointerUp/PressKey, one queued event a frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None,
		Escape
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		private static readonly Queue<KeyValuePair<TouchPhase, Vector2>> pointer = new Queue<KeyValuePair<TouchPhase, Vector2>> ();
		private static readonly Queue<KeyCode> keys = new Queue<KeyCode> ();
		private static bool pressed;
		private static bool down, up;
		private static Touch touch;
		private static KeyCode keyDown;

		/// <summary>
		/// Only stored: the stub has one finger whatever is set.
		/// </summary>
		public static bool multiTouchEnabled { get; set; }

		public static Vector3 mousePosition { get; private set; }

		public static int touchCount {
			get { return pressed || up ? 1 : 0; }
		}

		public static Touch GetTouch (int index)
		{
			// The index is ignored, so every index gives the one touch, even when touchCount is 0.
			// Unity throws for an index out of range.
			return touch;
		}

		public static bool GetMouseButtonDown (int button)
		{
			return button == 0 && down;
		}

		public static bool GetMouseButtonUp (int button)
		{
			return button == 0 && up;
		}

		public static bool GetKeyDown (KeyCode key)
		{
			return key == keyDown;
		}

		// ---- stand-in-only helpers (the host and the tests are the finger) ----

		public static void PointerDown (Vector2 screen)
		{
			pointer.Enqueue (new KeyValuePair<TouchPhase, Vector2> (TouchPhase.Began, screen));
		}

		public static void PointerMove (Vector2 screen)
		{
			pointer.Enqueue (new KeyValuePair<TouchPhase, Vector2> (TouchPhase.Moved, screen));
		}

		public static void PointerUp (Vector2 screen)
		{
			pointer.Enqueue (new KeyValuePair<TouchPhase, Vector2> (TouchPhase.Ended, screen));
		}

		public static void PressKey (KeyCode key)
		{
			keys.Enqueue (key);
		}

		public static bool Pending {
			get { return pointer.Count > 0 || keys.Count > 0; }
		}

		internal static void NextFrame ()
		{
			down = up = false;
			keyDown = keys.Count > 0 ? keys.Dequeue () : KeyCode.None;
			if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved) {
				touch.phase = TouchPhase.Stationary;
			}
			if (pointer.Count == 0) {
				return;
			}
			KeyValuePair<TouchPhase, Vector2> e = pointer.Dequeue ();
			touch.position = e.Value;
			touch.phase = e.Key;
			mousePosition = e.Value;
			pressed = e.Key != TouchPhase.Ended;
			down = e.Key == TouchPhase.Began;
			up = e.Key == TouchPhase.Ended;
		}

		internal static void Reset ()
		{
			pointer.Clear ();
			keys.Clear ();
			pressed = down = up = false;
			touch = new Touch ();
			keyDown = KeyCode.None;
		}
	}
}
