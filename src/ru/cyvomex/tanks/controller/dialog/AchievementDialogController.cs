/*
 * Displays an achievement with its title, image and description, plus an optional share button.
 * The static Show instantiates the prefab under the scene canvas and reads the localized texts and
 * the image by achievement id. It sets share visibility, plays the opening sound and stores the
 * achievement for OnBtnShare. Closing, by button or back key, plays a click, starts the hide
 * animation and destroys the dialog after half a second.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;


using ru.cyvomex.tanks.utils;
using ru.cyvomex.tanks.audio;
using ru.cyvomex.tanks.achievement;

namespace ru.cyvomex.tanks.controller.dialog
{
	public class AchievementDialogController : MonoBehaviour, IDialogController, IHardBtnBack
	{
		private GameObject _goButtonShare;
		private bool isVisibleShare = true;
		public Achievement Achievement;

		/// <summary>
		/// Found on first use and cached, so later reads reuse it.
		/// </summary>
		public GameObject goButtonShare{
			get{
				if(_goButtonShare == null){
					_goButtonShare = transform.FindChild ("Panel/Buttons/Share").gameObject;
				}
				return _goButtonShare;
			}
		}

		private void Show()
		{
			AudioFxSound.Instance.Play( "Tank_Masters_11_1" );
		}

		public void HideThenDestroy()
		{
			AudioFxSound.Instance.Play( "menu_click" );
			Animator animator = GetComponent<Animator>();
			animator.SetTrigger("Hide");
			Destroy(this.gameObject, 0.5f);
		}

		public void SetCaption( string val )
		{
			Text cap = transform.FindChild("Panel/Caption").GetComponent<Text>();
			cap.text = val;
		}
		public void SetImage( Sprite sprite )
		{
			Image image = transform.FindChild("Panel/Image").GetComponent<Image>();
			image.sprite = sprite;
		}
		public void SetDescription( string val )
		{
			Text descr = transform.FindChild("Panel/Text").GetComponent<Text>();
			descr.text = val;
		}
		public void SetTitleButtonShare(string val)
		{
			Text descr = goButtonShare.transform.FindChild ("Text").GetComponent<Text> ();
			descr.text = val;		
		}
		/// <summary>
		/// Does nothing when the value matches the cached flag; because the flag starts true,
		/// setShowShare(true) on a new dialog leaves the button in its prefab state.
		/// </summary>
		public void setShowShare(bool value){
			if (isVisibleShare == value)
				return;
			isVisibleShare = value;
			goButtonShare.SetActive (value);
		}


		public static AchievementDialogController Show(Achievement achievement, bool isOpen)
		{
			GameObject dialogGO = (GameObject)Instantiate(HashPrefab.Instance.get("Prefabs/Dialog/Achievement Dialog"),
            Vector3.zero, Quaternion.identity);
        
			dialogGO.transform.SetParent(SceneController.Instance.Canvas.transform, false);
			
			LanguageManager languageManager = LanguageManager.Instance;

			AchievementDialogController controller = dialogGO.GetComponent<AchievementDialogController >();
			// Keys follow the id: an id of 5 reads "achievement.5.title", "achievement.5.about"
			// and the sprite at Images/Achievement/achievement.5.
			controller.SetCaption(
				languageManager.GetTextValue("achievement." + achievement.id + ".title")
			);
			controller.SetImage(
				Resources.Load<Sprite>("Images/Achievement/achievement." + achievement.id )
			);
			controller.SetDescription (
				languageManager.GetTextValue("achievement." + achievement.id + ".about")
			);
			controller.SetTitleButtonShare (
				languageManager.GetTextValue("screen.game.button.share")
			);
			controller.setShowShare (isOpen);
			controller.Show ();
			// Stored for OnBtnShare, which passes it to the share dialog.
			controller.Achievement = achievement;
			return controller;
		}



        public void OnBtnShare()
        {
            ShareDialogCtrlNew.Create(Achievement);
        }

		private void Awake () {

		}

		public void onHardBtnBack()
		{
			HideThenDestroy ();
		}
	}
}
