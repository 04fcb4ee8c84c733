/*
 * Controls the glossary screen, which switches between a glossary panel and a history panel. Show
 * localizes the two menu button labels, opens the glossary for the active nation and sets the
 * animator visible; Hide clears that flag and destroys the object after 0.25 seconds. Each mode
 * switch sets mode, shows the matching panel and passes mode to the animator as an integer. After
 * 0.5 seconds it disables rendering of the other panel if that panel has loaded. Switches come
 * from the buttons or from a horizontal swipe that starts near the bottom of the screen.
 */
using System.Collections.Generic;
using ru.cyvomex.tanks.controller.screen.glossaryscreenitems;
using ru.cyvomex.tanks;
using UnityEngine;
using System;
using SmartLocalization;
using ru.cyvomex.tanks.utils;
using ru.cyvomex.tanks.audio;
using ru.cyvomex.tanks.datahelpers;

namespace ru.cyvomex.tanks.controller.screen {
	public class GlossaryScreenController : MonoBehaviour,IScreenController  {

		public GlossaryScreenMode mode{
			get;
			private set;
		}


		/// <summary>
		/// Found at a child path on first access and then cached; the history getter works the same
		/// way.
		/// </summary>
		private GlossaryScreenItem _glossaryScreenItem;
		public GlossaryScreenItem GlossaryScreenItem{
			get{
				if(_glossaryScreenItem == null){
					_glossaryScreenItem = this.gameObject.transform.FindChild ("Main/GlosaryPanel").gameObject.GetComponent<GlossaryScreenItem> ();
				}
				return _glossaryScreenItem;
			}
		}

		private HistoryScreenItem _historyScreenItem;
		public HistoryScreenItem HistoryScreenItem{
			get{
				if(_historyScreenItem == null){
					_historyScreenItem = this.gameObject.transform.FindChild ("Main/HistoryPanel").gameObject.GetComponent<HistoryScreenItem> ();
				}
				return _historyScreenItem;
			}
		}

		//==================================================================
		private char[] ruABC = new char[] {'А', 'Б', 'В', 'Г', 'Д', 'Е', 'Ж', 'З', 'И', 'К', 'Л', 'М', 'Н', 'О', 'П', 'Р', 'С', 'Т', 'У', 'Ф', 'Х', 'Ц', 'Ч', 'Ш', 'Щ', 'Э', 'Ю', 'Я'};
		private char[] enABC = new char[] {'A','B','C','D','E','F','G','H','I','J','K','L','M','N','O','P','Q','R','S','T','U','V','W','X','Y','Z'};

		 /// <summary>
		 /// isSwap marks a press in progress, and mousePositionDownToSwap records where that press
		 /// began.
		 /// </summary>
		 private bool isSwap = false;
		private Vector3 mousePositionDownToSwap = Vector3.zero;
		
		public void Show(){
			LanguageManager lm = LanguageManager.Instance;

			GameObject objectBtnGlossary = transform.FindChild ("Menu/Panel/PanelSelectBtn/TextGlossary").gameObject;
			GameObject objectBtnHistory = transform.FindChild ("Menu/Panel/PanelSelectBtn/TextHistory").gameObject;
			UnityEngine.UI.Text textComponentBtnGlossary = objectBtnGlossary.GetComponent<UnityEngine.UI.Text>();
			textComponentBtnGlossary.text = lm.GetTextValue ("screen.glossary.menu.glossary");
			UnityEngine.UI.Text textComponentBtnHistory = objectBtnHistory.GetComponent<UnityEngine.UI.Text>();
			textComponentBtnHistory.text = lm.GetTextValue ("screen.glossary.menu.history");

			ShowGlossary ();

			Animator an = GetComponent<Animator> ();
			an.SetBool ("isVisible"	, true);
			
		}
		
		public void Hide(){
			Animator an = GetComponent<Animator> ();
			an.SetBool ("isVisible"	, false);
			
			Destroy (this.gameObject, 0.25f);
		}

		private void ShowHistory(){
			mode = GlossaryScreenMode.HISTORY;
			HistoryScreenItem.Show (this);
			
			GetComponent<Animator> ().SetInteger ("mode", (int)mode);
			// Invoked by name after 0.5 seconds. If the user switches back within that time,
			// disableOtherRender checks the mode current at that moment, so the panel just shown
			// is not disabled.
			Invoke ("disableOtherRender" , 0.5f);
		}

		private void ShowGlossary(){
			mode = GlossaryScreenMode.GLOSSARY;

			Nation nation = GameData.Instance.ActiveGame.ActiveNation;
			
			GlossaryScreenItem.Show (this,nation);

			GetComponent<Animator>().SetInteger("mode", (int)mode);
			Invoke ("disableOtherRender" , 0.5f);
		}
		
		private void disableOtherRender(){
			// A panel is disabled only if it has loaded and is not the panel for the current mode.
			if (GlossaryScreenItem.isLoaded () && mode != GlossaryScreenMode.GLOSSARY) {
				GlossaryScreenItem.DisableRender();
			}
			if (HistoryScreenItem.isLoaded () && mode != GlossaryScreenMode.HISTORY) {
				HistoryScreenItem.DisableRender();
			}
		}

		/// <summary>
		/// The hardware back button behaves like the on-screen back button: it plays a click sound
		/// and returns to the game screen.
		/// </summary>
		public void onHardBtnBack(){
			BtnBackClick ();
		}

		public void BtnBackClick(){
			AudioFxSound.Instance.Play ("menu_click");
			SceneController.Instance.ShowGameScreen ();
		}

		public void BtnShowHistoryClick(){

			AudioFxSound.Instance.Play ("menu_click");
			ShowHistory ();
		}
		public void BtnShowGlossaryClick(){
			AudioFxSound.Instance.Play ("menu_click");
			ShowGlossary ();
		}

		void Update(){
			if (Input.GetMouseButtonDown (0)) {
				Vector3 mousePosition = Input.mousePosition;
				// Only presses with y at most 90 pixels start a swipe. Any other press returns
				// early, skipping the rest of Update for this frame.
				if(mousePosition.y > 90){
					return;
				}
				isSwap = true;
				mousePositionDownToSwap = mousePosition;
			}
			if (Input.GetMouseButtonUp (0)) {
				isSwap = false;
			}
			if (isSwap) {
				// difX is the start x minus the current x, so it goes negative when the pointer is
				// dragged right. For example, starting at x 100 and now at 200 gives -100, which
				// is below -80 and switches glossary to history. Dragging left by more than 80
				// switches history back to glossary.
				float difX = mousePositionDownToSwap.x - Input.mousePosition.x;
				if (mode == GlossaryScreenMode.GLOSSARY && difX < -80) {
					// Clearing isSwap makes one drag cause only one switch.
					isSwap = false;
					ShowHistory();
				}else if(mode == GlossaryScreenMode.HISTORY && difX > 80){
					isSwap = false;
					ShowGlossary();
				}
			}
		}

		//HELPERS

		///ABC
		public Dictionary<string, char[]> getABC(){
			// Always contains the "en" alphabet. The "ru" alphabet is added first, and only when
			// the locale is "ru".
			Dictionary<string, char[]> alphabet = new Dictionary<string, char[]> ();
			if (UtilLocale.Instance.GetLocale ().Equals ("ru")) {
				alphabet.Add("ru",ruABC);
			}
			alphabet.Add ("en", enABC);

			return alphabet;
			
		}
		///UI

		public UnityEngine.UI.Image addImage(GameObject parent , string nameGo,Sprite sprite){
			// The new object is named after nameGo and placed at the parent's local origin with
			// unit scale.
			GameObject goImage = new GameObject (nameGo);
			goImage.transform.parent = parent.transform;
			goImage.transform.localScale = Vector3.one;
			goImage.transform.localPosition = Vector3.zero;
			
			goImage.AddComponent<RectTransform> ();
			UnityEngine.UI.Image imageComponent = goImage.AddComponent<UnityEngine.UI.Image>();
			imageComponent.sprite = sprite;
			// SetNativeSize sizes the image to the sprite's own pixel dimensions.
			imageComponent.SetNativeSize ();
			return imageComponent;
		}

		public UnityEngine.UI.Text addText(GameObject parent,Font font,String value){
			// The object is named after the text value itself, and the text is centered and black.
			GameObject goText = new GameObject (value);
			goText.transform.parent = parent.transform;
			goText.transform.localScale = Vector3.one;
			goText.transform.localPosition = Vector3.zero;
			
			
			UnityEngine.UI.Text textComponent = goText.AddComponent<UnityEngine.UI.Text> ();
			textComponent.text = value;
			textComponent.font = font;
			textComponent.alignment = TextAnchor.MiddleCenter;
			textComponent.color = new Color(0,0,0);
			return textComponent;
		}

	}
}
