/*
 * Builds an alphabetical glossary of a nation's opened elements in the child ScrollPanel, with a
 * letter index split across two side columns. LoadingGlossary sorts the elements into lists per
 * alphabet by the first character of their caption, or into a '#' list when no alphabet contains
 * that character. It records every letter that will appear in hashGlossaryChar and builds the
 * index buttons. Seven items are built at once, then Update adds one per frame, and each new
 * letter opens a section whose header line is stored for the index to scroll to. When the lists
 * run out, onOptimization runs one second later to turn off the layout components and activate
 * ScrollRectOptimization.
 */
using System;
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;
using DG.Tweening;
using ru.cyvomex.tanks.component;
using ru.cyvomex.tanks.datahelpers;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Events;
using ru.cyvomex.tanks.audio;
using System.Text.RegularExpressions;
using ru.cyvomex.tanks.utils;

namespace ru.cyvomex.tanks.controller.screen.glossaryscreenitems
{
	public class GlossaryScreenItem : MonoBehaviour
	{
		GlossaryScreenController glossaryScreenController;
		/// <summary>
		/// The nation currently built; null means nothing has been loaded yet.
		/// </summary>
		Nation nation;
		/// <summary>
		/// True until LoadingGlossary clears it, so Update does nothing before loading starts.
		/// </summary>
		bool lazyLoadComplete = true;
		/// <summary>
		/// Maps each letter shown in the index to its section header line. Entries start as null
		/// and are filled by createAndChar as sections are built lazily.
		/// </summary>
		public Dictionary<char,Image> hashGlossaryChar;
		GameObject _scrollPanel;
		GameObject _abcPanelMain;
		GameObject _abcPanelMinor;
		Sprite _spriteLine;
		Sprite _spriteItemTop;
		Sprite _spriteItem;
		Sprite _spriteItemDown;
		Sprite _spriteAbcChar;

		public GameObject ScrollPanel {
			get{
				if(_scrollPanel == null){
					_scrollPanel = gameObject.transform.FindChild("ScrollPanel").gameObject;
				}
				return _scrollPanel; 
			}
		}

		public GameObject abcPanelMain{
			get{
				if(_abcPanelMain == null){
					_abcPanelMain = gameObject.transform.FindChild("ABCPanelMain").gameObject;
				}
				return _abcPanelMain; 
			}
		}

		public GameObject abcPanelMinor{
			get{
				if(_abcPanelMinor == null){
					_abcPanelMinor = gameObject.transform.FindChild("ABCPanelMinor").gameObject;
				}
				return _abcPanelMinor; 
			}
		}

		public Sprite spriteLine{
			get{
				if(_spriteLine == null)
					_spriteLine = Resources.Load<Sprite>("Images/Glossary/glossary_line");
				return _spriteLine; 
			}
		}

		public Sprite SpriteItemTop{
			get{
				if(_spriteItemTop == null)
					_spriteItemTop = Resources.Load<Sprite>("Images/Glossary/glossary_item_top");
				return _spriteItemTop; 
			}
		}

		public Sprite SpriteItem{
			get{
				if(_spriteItem == null)
					_spriteItem = Resources.Load<Sprite>("Images/Glossary/glossary_item");
				return _spriteItem; 
			}
		}

		public Sprite SpriteItemDown{
			get{
				if(_spriteItemDown == null)
					_spriteItemDown = Resources.Load<Sprite>("Images/Glossary/glossary_item_down");
				return _spriteItemDown; 
			}
		}

		public Sprite spriteAbcChar{
			get{
				if(_spriteAbcChar == null)
					_spriteAbcChar = Resources.Load<Sprite>("Images/Glossary/glossary_abc_char");
				return _spriteAbcChar; 
			}
		}

		/// <summary>
		/// Loading starts only when the requested nation differs from the loaded one, with the
		/// optimizer kept inactive so the layout group can place items. For the same nation, the
		/// optimizer is turned back on only after onOptimization has run.
		/// </summary>
		public void Show(GlossaryScreenController glossaryScreenController, Nation nation)
		{		
			this.glossaryScreenController = glossaryScreenController;

			ScrollRectOptimization scrollOptimization = ScrollPanel.GetComponent<ScrollRectOptimization>();
			if(isLoaded(nation)){
				if(isOnOptimization){
					scrollOptimization.setRender(true);
					scrollOptimization.setActive(true);
				}
			}else{
				scrollOptimization.setRender(true);
				scrollOptimization.setActive(false);
				LoadingGlossary (nation);
			}
		}

		bool isOnOptimization;
		public void DisableRender(){
			if(!isOnOptimization) return;
			ScrollRectOptimization scrollOptimization = ScrollPanel.GetComponent<ScrollRectOptimization>();
			scrollOptimization.setActive(false);
			scrollOptimization.setRender(false);
		}

		public bool isLoaded(){
			return (nation != null);
		}

		/// <summary>
		/// Compares with ==, so loading again with the same nation returns early.
		/// </summary>
		public bool isLoaded(Nation nation){
			return (this.nation != null && this.nation == nation);
		}

		void LoadingGlossary (Nation nation)
		{
			if(isLoaded(nation)) return;

			this.nation = nation;

			hashGlossaryChar = new Dictionary<char,Image>();

			lazyLoadElementsToSharpChar = new List<Element>();
			lazyLoadElementsToABCChar = new Dictionary<string, List<Element>>();
			// The first alphabet that contains an element's first caption character claims it, in
			// the dictionary's enumeration order; Caption[0] needs a non-empty caption.
			Dictionary<string,char[]> alphabets = glossaryScreenController.getABC();
			foreach (KeyValuePair<int, GroupElements> pairGroup in nation.Groups) {
				GroupElements group = pairGroup.Value;
				// Only elements for which IsOpen() returns true are listed.
				foreach (Element element in group.Elements.Where(e=>e.IsOpen())) {
					bool isInAlphabet = false;
					foreach(KeyValuePair<string,char[]> alphabetPair in alphabets){
						string languageKey = alphabetPair.Key;
						char[] languageChars = alphabetPair.Value;
						foreach(char c in languageChars){
							if(c == element.Caption[0]){
								if(lazyLoadElementsToABCChar.ContainsKey(languageKey)){
									lazyLoadElementsToABCChar[languageKey].Add(element);
								}else{
									List<Element> languageList = new List<Element>();
									languageList.Add(element);
									lazyLoadElementsToABCChar.Add(languageKey,languageList);
								}
								isInAlphabet = true;
								break;
							}
						}
						if(isInAlphabet) break;
					}
					// An element whose first character is in no alphabet goes to the '#' section.
					if(!isInAlphabet){
						lazyLoadElementsToSharpChar.Add(element);
					}
				}
			}

			// Captions are sorted with string.CompareTo, which uses the current culture's
			// ordering.
			lazyLoadElementsToSharpChar.Sort((Element x, Element y) => x.Caption.CompareTo(y.Caption));

			// The '#' index entry exists only if at least one element falls outside every
			// alphabet.
			if(lazyLoadElementsToSharpChar.Count > 0){
				hashGlossaryChar.Add('#',null);
			}

			// Each alphabet list is sorted, and every distinct first letter is registered with a
			// null header until its section is built.
			foreach (KeyValuePair<string, List<Element>> param in lazyLoadElementsToABCChar) {
				param.Value.Sort((Element x, Element y) => x.Caption.CompareTo(y.Caption));
				foreach(Element element in param.Value){
					char charElement = element.Caption[0];
					if(!hashGlossaryChar.ContainsKey(charElement))
						hashGlossaryChar.Add(charElement,null);
				}
			}

			// Needs hashGlossaryChar fully populated, because only letters registered there get
			// index buttons.
			createCharsABC();
			lazyLoadComplete = false;
			// Seven items are built right away; the rest arrive one per frame through Update.
			lazyLoadElements(7);
		}

		/// <summary>
		/// The index order is '#' first, then each alphabet's letters in that alphabet's own order,
		/// keeping only letters that have elements.
		/// </summary>
		void createCharsABC(){
			RectTransform rtGlosaryPanel = gameObject.transform.FindChild("ScrollPanel").gameObject.GetComponent<RectTransform>();

			Font font = UtilFonts.UBUNTU_BOLD;

			List<char> listAbc = new List<char>();
			if(hashGlossaryChar.ContainsKey('#')){
				listAbc.Add('#');
			}
			foreach(KeyValuePair<string,char[]> alphabetPair in glossaryScreenController.getABC()){
				foreach(char charElement in alphabetPair.Value){
					if(hashGlossaryChar.ContainsKey(charElement))
						listAbc.Add(charElement);
				}
			}

			bool isMinorColumn = false;
			// Letters alternate between the two columns: with five letters, the main column gets
			// the 1st, 3rd and 5th and the minor column the 2nd and 4th.
			foreach(char charElement in listAbc){
				GameObject abcPanel; 
				if(isMinorColumn){
					abcPanel = this.abcPanelMinor;
				}else{
					abcPanel = this.abcPanelMain;
				}

				addCharABC(rtGlosaryPanel,abcPanel,charElement,font);
				isMinorColumn = !isMinorColumn;
			}

			// An odd letter count moves both columns and gives them fixed heights, with the main
			// column taller than the minor one.
			if(listAbc.Count % 2 != 0){
				RectTransform rtAbcPanelMain = (RectTransform)this.abcPanelMain.transform;
				// 54.7 467
				rtAbcPanelMain.anchoredPosition = new Vector2(rtAbcPanelMain.anchoredPosition.x,54.7f);
				rtAbcPanelMain.sizeDelta = new Vector2(rtAbcPanelMain.sizeDelta.x,467);

				RectTransform rtAbcPanelMinor = (RectTransform)this.abcPanelMinor.transform;
				rtAbcPanelMinor.anchoredPosition = new Vector2(rtAbcPanelMinor.anchoredPosition.x,54.7f);
				rtAbcPanelMinor.sizeDelta = new Vector2(rtAbcPanelMinor.sizeDelta.x,430);
			}

		}

		/// <summary>
		/// Each index button captures its own letter. Clicking scrolls the panel so the header's
		/// offset is cancelled: a header at y -1200 sets the panel to y 1200. If the section isn't
		/// built yet, the panel moves to its own height instead. Either way the click sound plays.
		/// </summary>
		void addCharABC(RectTransform rtGlosaryPanel, GameObject abcPanel, char c, Font font){
			Image glossaryChar = glossaryScreenController.addImage(abcPanel,c.ToString(),this.spriteAbcChar);
			glossaryChar.preserveAspect = true;

			Text textChar = glossaryScreenController.addText(glossaryChar.gameObject,font,c.ToString());

			textChar.fontSize = 22;
			textChar.fontStyle = FontStyle.Bold;
			textChar.color = new Color32(81,81,81,255);
			textChar.rectTransform.sizeDelta = new Vector2(30,37.2f);
			textChar.rectTransform.anchoredPosition = new Vector2(-3.6f,1);

			glossaryChar.gameObject.AddComponent<Button>().onClick.AddListener(()=>{					
				Image lineChar = this.hashGlossaryChar[c];

				if(lineChar != null)
				{
					Debug.Log("y: " + ((RectTransform)lineChar.transform).anchoredPosition.y);
					rtGlosaryPanel.anchoredPosition = new Vector2(0,-1 * ((RectTransform)lineChar.transform).anchoredPosition.y);
				}else
				{
					rtGlosaryPanel.anchoredPosition = new Vector2(0,rtGlosaryPanel.sizeDelta.y);
				}
				AudioFxSound.Instance.Play("menu_click");
			});
		}

		/// <summary>
		/// Items built so far; zero marks the very first header. lazyLoadLastChar starts as '\0',
		/// meaning no section is open yet.
		/// </summary>
		int lazyLoadCountElements;
		char lazyLoadLastChar;
		List<Element> lazyLoadElementsToSharpChar;
		Dictionary<string, List<Element>> lazyLoadElementsToABCChar;

		/// <summary>
		/// Builds up to max items, taking the '#' list first, then "ru", then "en". A language key
		/// is removed once its list empties, so the next branch takes over.
		/// </summary>
		void lazyLoadElements(int max)
		{
			if(lazyLoadComplete) return;
			int count = max;
			while(count-- > 0)	
			{
				if(lazyLoadElementsToSharpChar.Count > 0){
					Element element = lazyLoadElementsToSharpChar[0];
					lazyLoadElementsToSharpChar.RemoveAt(0);
					char charElement = '#';

					// A new letter gets a header (createAndChar updates lazyLoadLastChar), then
					// the element.
					if(lazyLoadLastChar != charElement){					
						this.createAndChar(charElement,lazyLoadCountElements == 0);
						this.createAndElements(charElement,element,true);
					}else{
						this.createAndElements(charElement,element,false);
					}
					lazyLoadCountElements++;
				}else
				if(lazyLoadElementsToABCChar.ContainsKey("ru"))
				{
					List<Element> lazyLoadElementToRu = lazyLoadElementsToABCChar["ru"];
					Element element = lazyLoadElementToRu[0];
					lazyLoadElementToRu.RemoveAt(0);
					if(lazyLoadElementToRu.Count == 0){
						lazyLoadElementsToABCChar.Remove("ru");						
					}

					char charElement = element.Caption[0];

					if(lazyLoadLastChar != charElement){					
						this.createAndChar(charElement,lazyLoadCountElements == 0);
						this.createAndElements(charElement,element,true);
					}else{
						this.createAndElements(charElement,element,false);
					}
					lazyLoadCountElements++;
				}else 
				if(lazyLoadElementsToABCChar.ContainsKey("en"))
				{
					List<Element> lazyLoadElementToEn = lazyLoadElementsToABCChar["en"];
					Element element = lazyLoadElementToEn[0];
					lazyLoadElementToEn.RemoveAt(0);
					if(lazyLoadElementToEn.Count == 0){
						lazyLoadElementsToABCChar.Remove("en");	
					}

					char charElement = element.Caption[0];
					if(lazyLoadLastChar != charElement){					
						// createAndChar closes the previous letter's section and sets
						// lazyLoadLastChar.
						this.createAndChar(charElement,lazyLoadCountElements == 0);
					}
					this.createAndElements(charElement,element,false);
					lazyLoadCountElements++;
				}else{

					// Everything built: close the last section with its bottom border, add a
					// transparent spacer, and stop frame loading. onOptimization is then invoked
					// by name after one second.
					Image borderDown = glossaryScreenController.addImage(this.ScrollPanel,"BorderDown " + lazyLoadLastChar,this.SpriteItemDown);
					borderDown.preserveAspect = true;

					Image emptyBlock = glossaryScreenController.addImage(this.ScrollPanel,"EmptyBlock",this.SpriteItem);
					emptyBlock.color = new Color(1,1,1,0); 

					lazyLoadComplete = true;

					count = 0;
					Invoke("onOptimization",1.0f);
					break;	
				}
			}
		}

		/// <summary>
		/// The order matters for the vertical layout: the previous section's bottom border, then
		/// this letter's header line with its text, then the top border. Storing the line in
		/// hashGlossaryChar makes the index button for this letter scroll here instead of jumping
		/// by the panel height.
		/// </summary>
		void createAndChar(char charElement, bool isFirstChar){
			string strChar = charElement.ToString();

			if(lazyLoadLastChar != '\0'){
				Image borderDown = glossaryScreenController.addImage(this.ScrollPanel,"BorderDown " + lazyLoadLastChar,this.SpriteItemDown);
				borderDown.preserveAspect = true;
			}

			lazyLoadLastChar = charElement;

			Image screenLine = glossaryScreenController.addImage(this.ScrollPanel,"Line",this.spriteLine);
			screenLine.preserveAspect = true;

			Text lineChar = glossaryScreenController.addText(screenLine.gameObject,UtilFonts.UBUNTU_BOLD,strChar);
			lineChar.color = new Color32(81,81,81,255);
			lineChar.fontSize = 32;
			lineChar.fontStyle = FontStyle.Bold;

			RectTransform charRT = (RectTransform)lineChar.gameObject.transform;
			charRT.anchoredPosition = new Vector2(-449,-28);

			Image borderUp = glossaryScreenController.addImage(this.ScrollPanel,"BorderUp " + strChar,this.SpriteItemTop);
			borderUp.preserveAspect = true;
			hashGlossaryChar[charElement] = screenLine;
		}

		/// <summary>
		/// Adds one row: the element picture on the left, the caption, and a flavor line if the
		/// element has one.
		/// </summary>
		void createAndElements(char charElement, Element element, bool isFirstElementToChar){
			Image border = glossaryScreenController.addImage(this.ScrollPanel,"Element: " + element.Caption,this.SpriteItem);
			border.preserveAspect = true;

			Sprite elementSprite = ImagesController.Instance.GetSpriteByName(element.PictureName);
			Image elementImage = glossaryScreenController.addImage(border.gameObject,"Image",elementSprite);
			elementImage.preserveAspect = true;

			RectTransform elementImageRT = (RectTransform)elementImage.gameObject.transform;

			elementImageRT.anchorMin = new Vector2(0.5f,0.5f);
			elementImageRT.anchorMax = new Vector2(0.5f,0.5f);

			elementImageRT.sizeDelta = new Vector2(134.4f,109.3f);
			elementImageRT.anchoredPosition = new Vector2(-238.4f,1.4f);

			// Tapping the picture puts the element in the active game. If its group is already
			// selected on a side, it becomes that side's element; otherwise the group fills an
			// empty side, or replaces the left one. Then the game screen opens.
			elementImageRT.gameObject.AddComponent<Button>().onClick.AddListener(()=>{

				ActiveGame activeGame = GameData.Instance.ActiveGame;
				if (activeGame.SelectedLeftGroup == element.Group)
				{
					activeGame.SelectedLeftElement = element;
					Debug.Log ("activeGame.SelectedLeftGroup == element.Group");
				}
				else if (activeGame.SelectedRightGroup == element.Group)
				{
					activeGame.SelectedRightElement = element;
				}
				else if (activeGame.SelectedLeftGroup == null)
				{
					activeGame.SelectedLeftGroup = element.Group;
				}
				else if (activeGame.SelectedRightGroup == null)
				{
					activeGame.SelectedRightGroup = element.Group;
				}
				else {
					// SetActiveGroup also drops the replaced group's selected element.
					activeGame.SetActiveGroup(RegionSide.Left, element.Group);
				}
				SceneController.Instance.ShowGameScreen(null);
			});

			// Using the row border as the target graphic makes the whole row show the button's
			// press tint.
			elementImageRT.gameObject.GetComponent<Button>().targetGraphic = border.gameObject.GetComponent<Image>();

			Text elementText = glossaryScreenController.addText(border.gameObject,UtilFonts.UBUNTU_BOLD,element.Caption);

			elementText.fontSize = 26;
			elementText.fontStyle = FontStyle.Normal;
			elementText.alignment = TextAnchor.UpperLeft;

			RectTransform textElementRT = (RectTransform)elementText.gameObject.transform;

			textElementRT.anchorMin = new Vector2(0.5f,0.5f);
			textElementRT.anchorMax = new Vector2(0.5f,0.5f);

			textElementRT.sizeDelta = new Vector2(442,112);
			textElementRT.anchoredPosition = new Vector2(68,0);			

			textElementRT.gameObject.AddComponent<Button>().onClick.AddListener(()=>{
				ElementDialogController.Show(element);});

			textElementRT.gameObject.GetComponent<Button>().targetGraphic = border.gameObject.GetComponent<Image>();

			if(element.Flavor != null && element.Flavor.Length > 0){
				// Replacing "\r\n" before "\n" turns a Windows line break into one space rather
				// than two.
				string strFlavor = element.Flavor.Replace("\r\n"," ").Replace("\n"," ");

				Text textFlavor = glossaryScreenController.addText(border.gameObject,UtilFonts.UBUNTU_REGULAR,strFlavor);

				textFlavor.fontSize = 22;
				textFlavor.alignment = TextAnchor.UpperLeft;
				// The flavor text shrinks from size 22 down to 8 to fit its 442x75 box.
				textFlavor.resizeTextForBestFit = true;
				textFlavor.resizeTextMinSize = 8;
				textFlavor.resizeTextMaxSize = 22;

				RectTransform textFlavorRT = (RectTransform)textFlavor.gameObject.transform;

				textFlavorRT.anchorMin = new Vector2(0.5f,0.5f);
				textFlavorRT.anchorMax = new Vector2(0.5f,0.5f);

				textFlavorRT.sizeDelta = new Vector2(442,75);
				textFlavorRT.anchoredPosition = new Vector2(68,-18.5f);			

				textFlavorRT.gameObject.AddComponent<Button>().onClick.AddListener(()=>{
					ElementDialogController.Show(element);});

				textFlavorRT.gameObject.GetComponent<Button>().targetGraphic = border.gameObject.GetComponent<Image>();
			}
		}

		/// <summary>
		/// Layout components are turned off once everything is built, so the positions they last
		/// computed stay as they are. The optimizer becomes active only if the glossary is still
		/// the visible mode; otherwise the panel stops rendering.
		/// </summary>
		public void onOptimization()
		{
			isOnOptimization = true;
			ScrollPanel.GetComponent<VerticalLayoutGroup>().enabled = false;
			ScrollPanel.GetComponent<ContentSizeFitter>().enabled = false;

			if(glossaryScreenController.mode == GlossaryScreenMode.GLOSSARY){
				ScrollRectOptimization scrollOptimization = ScrollPanel.GetComponent<ScrollRectOptimization>();
				scrollOptimization.setActive(true);
			}else{
				DisableRender();
			}
		}

		/// <summary>
		/// Builds one item per frame while loading is unfinished.
		/// </summary>
		void Update()
		{
			if(lazyLoadComplete) return;
			lazyLoadElements(1);
		}

	}	
}
