using UnityEngine;

namespace ru.cyvomex.tanks.@event
{
	/// <summary>
	/// Sends OnTouchDown to the object whose 2D collider is under the pressed pointer, then on release
	/// OnTouchUp to that same object and, when released over it again, OnTouchRelease (a tap).
	/// </summary>
	public class MouseControl : IMouseControl
	{
		private GameObject pressed;

		public void MouseHandler ()
		{
			if (Input.GetMouseButtonDown (0)) {
				Press (Input.mousePosition);
			}
			if (Input.GetMouseButtonUp (0)) {
				Release (Input.mousePosition);
			}
		}

		protected void Press (Vector3 screenPosition)
		{
			pressed = ObjectAt (screenPosition);
			if (pressed != null) {
				pressed.SendMessage ("OnTouchDown", SendMessageOptions.DontRequireReceiver);
			}
		}

		protected void Release (Vector3 screenPosition)
		{
			GameObject target = pressed;
			pressed = null;
			if (target == null) {
				return;
			}
			target.SendMessage ("OnTouchUp", SendMessageOptions.DontRequireReceiver);
			if (target != null && ObjectAt (screenPosition) == target) {
				target.SendMessage ("OnTouchRelease", SendMessageOptions.DontRequireReceiver);
			}
		}

		// Only what the camera shows can be touched: objects on a culled layer are skipped.
		private static GameObject ObjectAt (Vector3 screenPosition)
		{
			Camera camera = Camera.main;
			Collider2D hit = camera != null ? Physics2D.OverlapPoint (camera.ScreenToWorldPoint (screenPosition), camera.cullingMask) : null;
			return hit != null ? hit.gameObject : null;
		}
	}
}
