using UnityEngine;

namespace ru.cyvomex.tanks.@event
{
	/// <summary>
	/// The same dispatch as MouseControl, driven by the first finger.
	/// </summary>
	public class TouchControl : MouseControl, ITouchControl
	{
		public void TouchHandler ()
		{
			if (Input.touchCount == 0) {
				return;
			}
			Touch touch = Input.GetTouch (0);
			if (touch.phase == TouchPhase.Began) {
				Press (touch.position);
			} else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				Release (touch.position);
			}
		}
	}
}
