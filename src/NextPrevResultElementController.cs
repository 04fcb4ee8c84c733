/*
 * Raises OnPageChange, if anything subscribed, when the OnTouchRelease message reaches this
 * object.
 */
using UnityEngine;

public delegate void PageChangedHandler ();

public class NextPrevResultElementController : MonoBehaviour
{	
		public event PageChangedHandler OnPageChange;

		void OnTouchRelease ()
		{
				if (OnPageChange != null) {
						OnPageChange ();
				}
		}

	
		void Start ()
		{
		}

		void Update ()
		{
		}
}
