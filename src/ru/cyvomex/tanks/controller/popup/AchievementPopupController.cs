/*
 * Popup that shows one achievement's localized title, description and image over the Canvas. The
 * static Show builds it from a prefab, fills the child objects Caption, Text and Image, plays a
 * sound, sets the Animator's isShow flag, and schedules HideThenDestroy after timeLife seconds.
 * Clicking the popup hides it early and opens the achievement dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using ru.cyvomex.tanks.achievement;
using ru.cyvomex.tanks.audio;
using ru.cyvomex.tanks.utils;
using ru.cyvomex.tanks.controller.dialog;

namespace ru.cyvomex.tanks.controller.popup
{
	public class AchievementPopupController:MonoBehaviour
	{
		/// <summary>
		/// Lifetime in seconds; Show takes its lifetime as a parameter, so this value applies only
		/// where a caller passes it.
		/// </summary>
		public static readonly float DEFAULT_TIME_LIFE=3f;

		private void Show ()
		{
	        AudioFxSound.Instance.Play("Tank_Masters_8_2");

			Animator animator = GetComponent<Animator> ();
			animator.SetBool ("isShow", true);
		}

		public void HideThenDestroy ()
		{
        
			Animator animator = GetComponent<Animator> ();
			animator.SetBool ("isShow", false);
			// Destroy is delayed 0.5 s so the isShow=false animation can play first.
			Destroy (gameObject, 0.5f);
		}

		public void SetCaption (string val)
		{
			Text text = transform.FindChild ("Caption").GetComponent<Text> ();
			text.text = val;
		}

		public void SetImage (Sprite sprite)
		{
			Image img = transform.FindChild ("Image").GetComponent<Image> ();
			img.sprite = sprite;
		}

		public void SetDescription (string val)
		{
			Text text = transform.FindChild ("Text").GetComponent<Text> ();
			text.text = val;
		}

		public static AchievementPopupController Show (Achievement achievement, float timeLife)
		{	
			GameObject gameObjectPopup = (GameObject)GameObject.Instantiate (HashPrefab.Instance.get ("Prefabs/PopUp/Achievement PopUp"), Vector3.zero, Quaternion.identity);
		
			gameObjectPopup.transform.SetParent (SceneController.Instance.Canvas.transform, false);
		
			LanguageManager lm = LanguageManager.Instance;
			AchievementPopupController apc = gameObjectPopup.GetComponent<AchievementPopupController> ();
            
			// Text keys are built from the achievement id; for example, id N gives
			// achievement.N.title and achievement.N.about.
			apc.SetCaption (lm.GetTextValue ("achievement." + achievement.id + ".title"));
			apc.SetImage (achievement.Image);
			apc.SetDescription (lm.GetTextValue ("achievement." + achievement.id + ".about"));
		
			apc.Show ();

			Button button=gameObjectPopup.AddComponent<Button>();
			button.transition = Selectable.Transition.None;
			
			button.onClick.AddListener (() => {
				apc.HideThenDestroy ();
				// The dialog gets true as its second argument, the same flag the achievement
				// screen passes for an open achievement.
				AchievementDialogController.Show (achievement, true);
			});

	        // The timed hide does not depend on the click; whichever comes first starts the 0.5 s
	        // destroy.
	        apc.Invoke ("HideThenDestroy", timeLife);

	        return apc;
		}

	}
}
