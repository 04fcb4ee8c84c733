/*
 * Builds a scrollable list of past element combinations inside the child ScrollPanel, grouped
 * under day headers. Show loads the history queue once and builds five entries at once, and Update
 * then adds one entry per frame until the queue is empty. After the last entry a transparent
 * spacer is added, and onOptimization runs one second later. It turns off the layout components,
 * then activates ScrollRectOptimization if the controller is still in HISTORY mode, or hides the
 * panel otherwise. The panel and sprites are looked up on first use and cached in their backing
 * fields.
 */
using System;
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;
using DG.Tweening;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.controller;
using ru.cyvomex.tanks.controller.screen;
using ru.cyvomex.tanks.component;
using ru.cyvomex.tanks.datahelpers;
using UnityEngine.UI;
using UnityEngine.Events;
using ru.cyvomex.tanks.audio;
using SmartLocalization;
using System.Globalization;
using ru.cyvomex.tanks.utils;

public class HistoryScreenItem : MonoBehaviour
{
	/// <summary>
	/// Set by Show and used by every builder and by onOptimization to read the mode, so Show must
	/// run before any loading happens.
	/// </summary>
	GlossaryScreenController glossaryScreenController;
	/// <summary>
	/// Becomes true as soon as loading starts and is never reset here, so the history is built at
	/// most once per instance.
	/// </summary>
	bool isLoadedHistory;

	GameObject _scrollPanel;
	Sprite _spriteLine;
	Sprite _spriteStandardBlock;
	Sprite _spriteBigBlock;

	/// <summary>
	/// Resolved on first access; if there is no child named ScrollPanel, FindChild returns null and
	/// .gameObject throws a NullReferenceException.
	/// </summary>
	public GameObject ScrollPanel {
		get{
			if(_scrollPanel == null){
				_scrollPanel = gameObject.transform.FindChild("ScrollPanel").gameObject;
			}
			return _scrollPanel; 
		}
	}
	public Sprite SpriteLine{
		get{
			if(_spriteLine == null){
				_spriteLine = Resources.Load<Sprite>("Images/History/history_line");
			}
			return _spriteLine; 
		}
	}
	public Sprite SpriteStandardBlock{
		get{
			if(_spriteStandardBlock == null){
				_spriteStandardBlock = Resources.Load<Sprite>("Images/History/history_standard_block");
			}
			return _spriteStandardBlock; 
		}
	}
	public Sprite SpriteBigBlock{
		get{
			if(_spriteBigBlock == null){
				_spriteBigBlock = Resources.Load<Sprite>("Images/History/history_big_block");
			}
			return _spriteBigBlock; 
		}
	}

	/// <summary>
	/// The first call turns rendering on but keeps the optimizer inactive, so the layout group can
	/// place new items, and then starts loading. Later calls turn the optimizer back on only after
	/// onOptimization has run, so reopening while loading is still going on changes nothing.
	/// </summary>
	public void Show(GlossaryScreenController glossaryScreenController)
	{		
		this.glossaryScreenController = glossaryScreenController;

		ScrollRectOptimization scrollOptimization = ScrollPanel.GetComponent<ScrollRectOptimization>();
		if(isLoaded()){
			if(isOnOptimization){
				scrollOptimization.setRender(true);
				scrollOptimization.setActive(true);
			}
		}else{
			scrollOptimization.setRender(true);
			scrollOptimization.setActive(false); 
			LoadingHistory();
		}
	}

	/// <summary>
	/// Set only by onOptimization; until then DisableRender does nothing.
	/// </summary>
	bool isOnOptimization;
	public void DisableRender(){
		if(!isOnOptimization) return;
		ScrollRectOptimization scrollOptimization = ScrollPanel.GetComponent<ScrollRectOptimization>();
		scrollOptimization.setActive(false);
		scrollOptimization.setRender(false);
	}

	public bool isLoaded(){
		return (isLoadedHistory);
	}

	/// <summary>
	/// Queue of history entries, consumed from the front: index 0 is a day number, and indexes 1
	/// and 2 are the ids of the left and right elements.
	/// </summary>
	List<int[]> lazyLoad;
	void LoadingHistory ()
	{
		if(isLoadedHistory) return;
		isLoadedHistory = true;

		lazyLoadComplete = false;

		lazyLoad = GameHistory.Instance.getUnpackHistory();
		// Integer division gives whole days since the epoch, e.g. 200,000,000 ms / 86,400,000 =
		// day 2; entry days are compared against this value.
		nowDay = (int)(CurrentMillis.Millis / 86400000L); //millis

		// Five entries are built right away; the rest arrive one per frame through Update.
		lazyLoadHistory(5);
	}

	/// <summary>
	/// Starts at int.MinValue so the first entry always gets a day header.
	/// </summary>
	int lazyLastDay = int.MinValue;
	int nowDay;
	/// <summary>
	/// True until LoadingHistory clears it, so Update does nothing before loading starts.
	/// </summary>
	bool lazyLoadComplete = true;

	/// <summary>
	/// Builds up to max entries from the front of the queue, adding a day header whenever an
	/// entry's day differs from the previous entry's. Only adjacent entries share a header.
	/// </summary>
	void lazyLoadHistory(int max)
	{
		if(lazyLoadComplete) return;
		int count = max;
		while(count-- > 0)	
		{
			if(lazyLoad.Count > 0){
				int[] element = lazyLoad[0];
				lazyLoad.RemoveAt(0);

				int entryDay = element[0];

				if(entryDay != lazyLastDay){					
					lazyLastDay = entryDay; 

					string strDay;
					// Equal to nowDay shows the today label and one less shows yesterday. Any
					// other day is AddDays(entryDay) from the epoch, formatted with the current
					// culture's short date pattern.
					if(nowDay == entryDay){
						strDay = LanguageManager.Instance.GetTextValue("screen.glossary.history.today");
					}else if(nowDay == entryDay + 1){
						strDay = LanguageManager.Instance.GetTextValue("screen.glossary.history.yesterday");
					}else{
						DateTime date = CurrentMillis.Jan1St1970.AddDays(entryDay);
						strDay = date.ToString("d",CultureInfo.CurrentCulture);
					}

					// A fully transparent copy of the line sprite goes in before each visible
					// header line as vertical spacing.
					Image emptyLine = glossaryScreenController.addImage(this.ScrollPanel,"EmplyLine",this.SpriteLine);
					emptyLine.preserveAspect = true;
					emptyLine.color = new Color(1,1,1,0);

					Image screenLine = glossaryScreenController.addImage(this.ScrollPanel,"Line",this.SpriteLine);
					screenLine.preserveAspect = true;

					this.addTextDay(screenLine.gameObject,strDay);
				}

				Element elementLeft = GameData.Instance.findElements(element[1]);
				Element elementRight = GameData.Instance.findElements(element[2]);

				ElementCombination validCombination = GameData.Instance.FindValidCombination (elementLeft, elementRight);

				// A pair with no valid combination draws nothing, though its day header may
				// already have been added.
				if(validCombination != null){
					List<Element> elementResult = validCombination.result;

					Image resultBlock = null;

					// One result uses the standard block; several results use the big block, with
					// one row per result.
					if(elementResult.Count == 1){
						resultBlock = glossaryScreenController.addImage(this.ScrollPanel,"standard_block",this.SpriteStandardBlock);
					}else{
						resultBlock = glossaryScreenController.addImage(this.ScrollPanel,"big_block",this.SpriteBigBlock);
					}
					resultBlock.preserveAspect = true;

					// Each row repeats both inputs and one result. Example: for row i=1, the
					// result sits at (438.7-221.9, -164.1-74.3) = (216.8, -238.4) from the block's
					// top centre.
					for(int i=0;i<elementResult.Count;i++){
						Element e = elementResult[i];
						this.addHistoryItemElement(resultBlock.gameObject,elementLeft,new Vector2(0,i *-164.1f));
						this.addHistoryItemElement(resultBlock.gameObject,elementRight,new Vector2(212.7f,i *-164.1f));
						this.addHistoryItemElement(resultBlock.gameObject,e,new Vector2(438.7f,i *-164.1f));
					}						
				}
			}else{					
				// Queue exhausted: add a transparent trailing block and stop the frame loading.
				// onOptimization is invoked by name after one second, so renaming that method
				// would silently break this call.
				Image emptyBlock = glossaryScreenController.addImage(this.ScrollPanel,"EmptyBlock",this.SpriteStandardBlock);
				emptyBlock.color = new Color(1,1,1,0); 

				count = 0;

				lazyLoadComplete = true;
				Invoke("onOptimization",1.0f);
				break;	
			}
		}
	}

	/// <summary>
	/// Adds a tappable element picture anchored to the parent's top centre, with its caption along
	/// the bottom; the caption shrinks from size 18 down to 10 to fit. Tapping opens the dialog for
	/// the element captured by the lambda.
	/// </summary>
	void addHistoryItemElement(GameObject parent, Element element, Vector2 shiftPosition){
		Sprite elementSprite = ImagesController.Instance.GetSpriteByName(element.PictureName);
		Image elementImage = glossaryScreenController.addImage(parent,"Image",elementSprite);
		elementImage.preserveAspect = true;

		RectTransform elementImageRT = (RectTransform)elementImage.gameObject.transform;

		elementImageRT.anchorMin = new Vector2(0.5f,1f);
		elementImageRT.anchorMax = new Vector2(0.5f,1f);

		elementImageRT.sizeDelta = new Vector2(134.4f,109.3f);
		elementImageRT.anchoredPosition = shiftPosition + new Vector2(-221.9f,-74.3f);

		Text elementText = glossaryScreenController.addText(elementImage.gameObject,UtilFonts.UBUNTU_CONDENSED,element.Caption);

		elementText.fontSize = 18;
		elementText.fontStyle = FontStyle.Bold;
		elementText.alignment = TextAnchor.LowerCenter;

		RectTransform textElementRT = (RectTransform)elementText.gameObject.transform;

		textElementRT.anchorMin = new Vector2(0.5f,0);
		textElementRT.anchorMax = new Vector2(0.5f,0);

		textElementRT.sizeDelta = new Vector2(154,44);
		textElementRT.anchoredPosition = new Vector2(0,10);

		elementText.resizeTextForBestFit = true;
		elementText.resizeTextMinSize = 10;
		elementText.resizeTextMaxSize = 18;

		elementImageRT.gameObject.AddComponent<Button>().onClick.AddListener(()=>{
			ElementDialogController.Show(element);});
	}

	/// <summary>
	/// Creates a text object named after the day string, parented to the header line and offset
	/// from that line's centre.
	/// </summary>
	public Text addTextDay(GameObject parent, string value){
		GameObject textGameObject = new GameObject(value); 
		textGameObject.transform.parent = parent.transform;
		textGameObject.transform.localScale = Vector3.one;
		textGameObject.transform.localPosition = Vector3.zero;

		Text text = textGameObject.AddComponent<Text>();
		text.text = value;
		text.font = UtilFonts.UBUNTU_BOLD;
		text.fontSize = 32;
		text.fontStyle = FontStyle.Normal;
		text.alignment = TextAnchor.UpperLeft;
		text.color = new Color32(81,81,81,255);

		RectTransform textRT = (RectTransform)textGameObject.transform;

		textRT.anchorMin = new Vector2(0.5f,0.5f);
		textRT.anchorMax = new Vector2(0.5f,0.5f);

		textRT.sizeDelta = new Vector2(173,57);
		textRT.anchoredPosition = new Vector2(-393,-35);

		return text;
	}

	/// <summary>
	/// Layout components are turned off once everything is built, so the positions they last
	/// computed stay as they are. The optimizer becomes active only if history is still the visible
	/// mode; otherwise the panel stops rendering.
	/// </summary>
	public void onOptimization()
	{
		isOnOptimization = true;
		ScrollPanel.GetComponent<VerticalLayoutGroup>().enabled = false;
		ScrollPanel.GetComponent<ContentSizeFitter>().enabled = false;

		if(glossaryScreenController.mode == GlossaryScreenMode.HISTORY){
			ScrollRectOptimization scrollOptimization = ScrollPanel.GetComponent<ScrollRectOptimization>();
			scrollOptimization.setActive(true);
		}else{
			DisableRender();
		}
	}

	/// <summary>
	/// Builds one entry per frame while loading is unfinished.
	/// </summary>
	void Update()
	{
		if(lazyLoadComplete) return;
		lazyLoadHistory(1);
	}

}
