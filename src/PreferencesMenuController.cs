/*
 * Preferences panel driven by the Animator "show" flag. Show raises the flag and makes the canvas
 * group opaque, OnClose lowers the flag, OnHide sets alpha to zero, and ResetData erases all
 * PlayerPrefs.
 */
using UnityEngine;

public class PreferencesMenuController : MonoBehaviour
{
		private Animator animator;
		private CanvasGroup canvasGroup;

		public void Show ()
		{
				animator.SetBool ("show", true);
				canvasGroup.alpha = 1;
		}

		public void OnShow ()
		{
		}

		public void OnHide ()
		{
				canvasGroup.alpha = 0;
		}

		public void OnClose ()
		{
				animator.SetBool ("show", false);
		}

		public void ResetData ()
		{
				PlayerPrefs.DeleteAll ();
		}

	
		void Start ()
		{
				animator = GetComponent<Animator> ();
				canvasGroup = GetComponent<CanvasGroup> ();
				animator.SetBool ("show", false);
		}

	

		void Update ()
		{
	}
}
