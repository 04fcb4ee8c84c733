/*
 * Runs a step-by-step onboarding on top of the nations and game screens. Each step places an arrow
 * popup on the UI canvas, raises a numbered input blocker, and subscribes a one-shot handler to a
 * game event; when that event fires, the handler removes the popup and starts the next step.
 * Progress lives in GameData flags, so on entering the game screen with the USSR nation the first
 * unfinished stage is resumed. Leaving a screen unsubscribes the handlers attached for it.
 * Separately, it counts unproductive combinations and shows hints after long failure streaks or
 * multi-result combinations.
 */
using UnityEngine;
using System.Collections.Generic;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.audio;
using ru.cyvomex.tanks.datahelpers;
using ru.cyvomex.tanks.utils;
using ru.cyvomex.tanks.controller.screen;
using SmartLocalization;


public class TutorialController : MonoBehaviour {

	/// <summary>
	/// Used both as the show delay of the two-element hint and as the wait before the wrong-streak
	/// hint is cleared after its blocker is clicked.
	/// </summary>
	private const float FADEOUT_HINT_TIMEOUT = 1.5f;

	/// <summary>
	/// wrongCombination shows its hint once wrongCombinationsInSeries reaches this value.
	/// </summary>
	private const int WRONG_ACTS_HINT_AFTER = 20;

	private ElementsBlocker elementsBlocker;
	
	/// <summary>
	/// Filled once in Awake. createPopup indexes it directly, so a DialogType without an entry here
	/// throws KeyNotFoundException.
	/// </summary>
	Dictionary<DialogType,GameObject> popupPrefabs;

	/// <summary>
	/// Each popup from createPopup stays here until clearAllPopups or clearPopup removes it and
	/// starts its hide-then-destroy.
	/// </summary>
	List<TutorialDialogController> tutorialPopups;

	public static TutorialController Instance { private set; get; }

	/// <summary>
	/// Reset by a new element or by a shown hint; raised by wrong combinations and by successes
	/// that produce nothing new.
	/// </summary>
	private int wrongCombinationsInSeries;


	// Use this for initialization
	void Awake () {
		// Keeps the controller, its blocker and its popup list alive across scene loads.
		DontDestroyOnLoad(this);
		Instance = this;
		tutorialPopups = new List<TutorialDialogController>();
		elementsBlocker = GetComponent<ElementsBlocker>();
		popupPrefabs = new Dictionary<DialogType, GameObject>();
		// Resources.Load returns null for a wrong path; the failure only appears later, when
		// createPopup tries to instantiate it.
		popupPrefabs[ DialogType.RightTopArrow ] = Resources.Load( "Prefabs/PopUp/Tutorial Popup TR Arrow" ) as GameObject;
		popupPrefabs[ DialogType.CenterBottom ] = Resources.Load( "Prefabs/PopUp/Tutorial Popup BC Arrow" ) as GameObject;
		popupPrefabs[ DialogType.CenterBottomToRight ] = Resources.Load( "Prefabs/PopUp/Tutorial Popup BC2 Arrow" ) as GameObject;
		popupPrefabs[ DialogType.FooterLeft ] = Resources.Load( "Prefabs/PopUp/Tutorial Popup FL Arrow" ) as GameObject;
		popupPrefabs[ DialogType.LeftTopArrow ] = Resources.Load( "Prefabs/PopUp/Tutorial Popup TL Arrow" ) as GameObject;
	}
	
	void Start () {
		// This handler is subscribed before any step handler, so on a switch from the nations to
		// the game screen it runs first. handleGameScreenEnter therefore attaches the combination
		// listeners before the nations exit handler calls enterOnGameScreen.
		SceneController.Instance.OnScreenChanged += delegate(IScreenController scrnController) {
			if(scrnController is NationsScreenController) {
				enterOnNationsScreen();
			}
			else if(scrnController is GameScreenController) {
				handleGameScreenEnter();
			}
		};
	}


	private void clearAllPopups() {
	foreach(var popup in tutorialPopups) {
		// HideThenDestroy destroys the object one second later, so the popups still exist right
		// after this loop.
		popup.HideThenDestroy();
	}
	tutorialPopups.Clear();
	}

	private void clearPopup(TutorialDialogController popupCtrl) {
		tutorialPopups.Remove(popupCtrl);
		popupCtrl.HideThenDestroy();
	}


	private TutorialDialogController createPopup(DialogType type, Vector2 position, string text) {
		GameObject popupObject = Instantiate( popupPrefabs[type], position, Quaternion.identity ) as GameObject;
		// With worldPositionStays false, the position given to Instantiate becomes the popup's
		// local position under the canvas.
		popupObject.transform.SetParent( SceneController.Instance.Canvas.transform, false);
		
		TutorialDialogController tutorialPopup = popupObject.GetComponent<TutorialDialogController>();
		tutorialPopup.SetText( text );
		
		// Registering here is what lets clearAllPopups remove the popup when the screen changes or
		// the tips menu opens.
		tutorialPopups.Add( tutorialPopup );
		return tutorialPopup;
	}

	/// <summary>
	/// The start reaction counts as done once the USSR nation has more than 4 opened elements.
	/// </summary>
	bool startReactionIsCompleted() {
		return GameData.Instance.USSR.GetElementsCount(onlyOpened: true) > 4; 
	}

	private void showElementDetailsDialog() {
		GameScreenController gameScreen = (GameScreenController)SceneController.Instance.ActiveScreenController;
		OpenElementDialogHandler openElementHandler = null;
		var tdc = createPopup(DialogType.CenterBottomToRight, new Vector2(-256, 244), LanguageManager.Instance.GetTextValue("tutorial.doubletapelement"));
		tdc.Show(0.3f);
		
		elementsBlocker.ShowBlocker(6);
		
		openElementHandler = delegate(ElementDialogController edc) {
			// Unity's overloaded equality makes this true once the popup's object has been
			// destroyed, so events arriving after that are ignored.
			if(tdc == null) { return; }
			gameScreen.OpenElementDialog -= openElementHandler;
			clearAllPopups();
			elementsBlocker.ClearBlockers();
			// Clearing this flag keeps enterOnGameScreen from restarting this stage on later
			// visits.
			GameData.Instance.SetTutorialElementDetailsDisabled();
			CloseElementDialogHandler closeElementHandler = null;
			// The next stage waits until that same details dialog closes, then moves on to the tip
			// stage.
			closeElementHandler = (ElementDialogController edc2) => {
				edc.CloseElementDialog -= closeElementHandler;
				onActivatedTipToTutorial();
			};
			edc.CloseElementDialog += closeElementHandler;
		};
		gameScreen.OpenElementDialog += openElementHandler;
	}
	
	private void onResultElementsClosed() {
		Debug.Log("onResultElementsClosed.");
		GameScreenController gmScrnCtrl = (GameScreenController)SceneController.Instance.ActiveScreenController;
		GroupsClickedHandler onLeftGroupClicked = null;
		var tdc = createPopup( DialogType.CenterBottom, Vector2.zero, LanguageManager.Instance.GetTextValue("tutorial.tapongroupfirst")  );
		RectTransform rt = (RectTransform)tdc.transform;
		// Centre anchors make the anchoredPosition below an offset from the canvas centre; the
		// Vector2.zero passed to createPopup is overwritten.
		rt.anchorMin = rt.anchorMax = new Vector2(0.5f,0.5f);
		rt.anchoredPosition = new Vector2(-73,184);
		tdc.Show( 0.5f );

		elementsBlocker.ShowBlocker(2);

		onLeftGroupClicked = delegate (GroupElementController groupCtrl) {
			gmScrnCtrl.GameHolder.LeftRegion.OnSelectGroup -= onLeftGroupClicked;
			clearAllPopups();
			// Until more than four USSR elements are open, the group taps go round again through
			// onLeftGroupOpen. After that, the chain moves on to the element-details step.
			if(!startReactionIsCompleted()) {
				onLeftGroupOpen();
			} else {
				showElementDetailsDialog();
			}
		};
		gmScrnCtrl.GameHolder.LeftRegion.OnSelectGroup += onLeftGroupClicked;
	}

	private void onActivatedTipToTutorial() {
		GameScreenController gmScrnCtrl = (GameScreenController)SceneController.Instance.ActiveScreenController;
		// The stage runs only when the balance is exactly 10. Any other balance, such as 9 after a
		// tip was spent, skips straight to marking the tutorial complete.
		if( ShopInventoryWrapper.GetItemBalance( "tip.combination.item" ) != 10 ) {
			GameData.Instance.SetTutorialIsActiveTipDisabled();
			GameData.Instance.SetTutorialCompleted( true );
			return;
		  }
		var tdc1 = createPopup(DialogType.CenterBottomToRight, new Vector2(-177, 213), LanguageManager.Instance.GetTextValue("tutorial.activatedtip.1"));
		((RectTransform)tdc1.transform).anchorMin = new Vector2(0.5f,0f);
		((RectTransform)tdc1.transform).anchorMax = new Vector2(0.5f,0f);
		// The prefab needs a child named Panel holding a child Text; otherwise the cast yields
		// null and setting sizeDelta throws.
		RectTransform textBlock = (RectTransform)tdc1.transform.FindChild("Panel");
		textBlock.sizeDelta = new Vector2(824,335);
		RectTransform textVal = (RectTransform)textBlock.FindChild("Text");
		textVal.sizeDelta = new Vector2(721,153);
		tdc1.Show(0.5f);
		
		elementsBlocker.ShowBlocker(8);
		
		ShowTipsMenuHandler onShowTipsMenu = null;
		onShowTipsMenu = delegate() {
			if(tdc1 == null) { return; }
			gmScrnCtrl.GameMenuController.OnShowTips -= onShowTipsMenu;
			// Only the first popup is removed, and then the footer popup pointing at the tip
			// combination is shown.
			clearPopup(tdc1);
			elementsBlocker.ClearBlockers();
			var tdc = createPopup(DialogType.FooterLeft, new Vector2(102, 424), LanguageManager.Instance.GetTextValue("tutorial.activatedtip.2"));
			tdc.Show(0.5f);
			elementsBlocker.ShowBlocker(9);
			TipsController tipsController = gmScrnCtrl.GameMenuController.TipsController;
			TipCombinationHandler onTipCombinationHandler = null;
			onTipCombinationHandler = delegate() {
				tipsController.OnTipCombination -= onTipCombinationHandler;
				clearPopup(tdc);
				elementsBlocker.ClearBlockers();
				GameData.Instance.SetTutorialIsActiveTipDisabled();
				// The tutorial is marked completed only after a tip combination is used.
				GameData.Instance.SetTutorialCompleted( true );
			};
			tipsController.OnTipCombination += onTipCombinationHandler;
		};
		gmScrnCtrl.GameMenuController.OnShowTips += onShowTipsMenu;
	}

	private void enterOnNationsScreen() {
		// Nothing is subscribed while the tutorial is disabled, so enterOnGameScreen is then never
		// reached from here.
		if(!GameData.Instance.TutorialIsEnabled()) { return; }
		if(!startReactionIsCompleted()) {
			var tdc = createPopup(DialogType.CenterBottomToRight, new Vector2(-267,227), LanguageManager.Instance.GetTextValue("tutorial.taponnation"));
			tdc.Show(0.8f);
		}
		// The blocker is raised even when the start reaction is done and no popup is shown.
		elementsBlocker.ShowBlocker(1);
		ScreenChangedHandler onExitScreen = null; 
		// One-shot: the handler fires on the first screen change after the nations screen,
		// whatever the new screen is, and only a game screen continues the chain.
		onExitScreen = (newActiveScreen) => {
			SceneController.Instance.OnScreenChanged -= onExitScreen;
			clearAllPopups();
			elementsBlocker.ClearBlockers();
			if(newActiveScreen is GameScreenController) {
				enterOnGameScreen();
			}
		};
		SceneController.Instance.OnScreenChanged += onExitScreen;
	}
	
	private void onLeftGroupOpen() {
		Debug.Log("onLeftGroupOpen");
		GameScreenController gameScreen = (GameScreenController)SceneController.Instance.ActiveScreenController;
		// If the group is not found, centerGroup is Vector2.zero and the popup sits at the bare
		// offset from the canvas's bottom-left corner.
		Vector2 centerGroup = findCenterGroup(RegionSide.Left, 603);
		var tdc = createPopup(DialogType.RightTopArrow, Vector2.zero, LanguageManager.Instance.GetTextValue("tutorial.taponsecondgroup"));
		RectTransform rt = (RectTransform)tdc.transform;
		// Bottom-left anchors match the coordinates returned by findCenterGroup, to which the
		// offset is added.
		rt.anchorMax = rt.anchorMin = new Vector2(0,0);
		rt.anchoredPosition = centerGroup + new Vector2(282,-184);
		tdc.Show(0.3f);
		elementsBlocker.ShowBlocker(3);
		GroupsClickedHandler onRightGroupOpen = null;
		onRightGroupOpen = delegate (GroupElementController groupCtrl) {
			if(tdc == null) { return; }
			gameScreen.GameHolder.RightRegion.OnSelectGroup -= onRightGroupOpen;
			clearPopup(tdc);
			// No blocker is cleared here; bothGroupOpened raises the next one.
			bothGroupOpened();
		};
		gameScreen.GameHolder.RightRegion.OnSelectGroup += onRightGroupOpen;
	}
	
	private void bothGroupOpened() {
		GameScreenController gameScreen = (GameScreenController)SceneController.Instance.ActiveScreenController;
		SelectElementHandler onElementSelected = null;
		var tdc = createPopup(DialogType.RightTopArrow, new Vector2(-291,59), LanguageManager.Instance.GetTextValue("tutorial.taponelementfirst")  );
		tdc.Show(0.3f);
		elementsBlocker.ShowBlocker(4);
		// The same handler listens to both regions and branches on the game state at the moment of
		// the tap.
		onElementSelected = delegate(ElementController elementCtrl) {
			if(tdc == null) { return; }
			ActiveGame game = GameData.Instance.ActiveGame;
			// A tap on a right element while no left element is selected leaves this null. The
			// else branch then removes the popups, the blockers and both subscriptions, and this
			// step goes no further.
			if(game.SelectedLeftElement != null) {
				elementsBlocker.ShowBlocker(5);
				clearPopup(tdc);
				// tdc is reassigned, so the null check above now follows the second popup.
				tdc = createPopup(DialogType.LeftTopArrow, new Vector2(264,42), LanguageManager.Instance.GetTextValue("tutorial.taponelementsecond"));
				tdc.Show(0.3f);
				
				GameScreenController gmscrnCtrl = (GameScreenController)SceneController.Instance.ActiveScreenController;
				
				OnCreateDialogNewElementHD onCreateDialogNewElementHD = null;
				// Waits for the combination result dialog, then for its close, before showing the
				// group hint in onResultElementsClosed.
				onCreateDialogNewElementHD = delegate (DialogCreateNewElementHD dialog) {
					gmscrnCtrl.GameHolder.onCreateDialogNewElementHD -= onCreateDialogNewElementHD;
					
					DialogCreateNewElementHD.OnHandleClose onHandleClose = null;
					onHandleClose = delegate () {
							dialog.handleClose -= onHandleClose;
							Debug.Log("Закрыли диалоговое окно");
							onResultElementsClosed();
					};
					dialog.handleClose += onHandleClose;
				};
				gmscrnCtrl.GameHolder.onCreateDialogNewElementHD += onCreateDialogNewElementHD;
			} else {
				elementsBlocker.ClearBlockers();
				clearAllPopups();
				gameScreen.GameHolder.LeftRegion.OnSelectElement -= onElementSelected;
				gameScreen.GameHolder.RightRegion.OnSelectElement -= onElementSelected;
			}
		};
		gameScreen.GameHolder.LeftRegion.OnSelectElement += onElementSelected;
		gameScreen.GameHolder.RightRegion.OnSelectElement += onElementSelected;
	}
	
	private void firstReactionTutorial() {
		GameScreenController gameScreen = (GameScreenController)SceneController.Instance.ActiveScreenController;
		GroupsClickedHandler clickOnLeftGroup = null;
		Vector2 centerGroup = findCenterGroup(RegionSide.Left, 617);
		var tdc = createPopup(DialogType.CenterBottom, Vector2.zero, LanguageManager.Instance.GetTextValue("tutorial.opengroupstart")  );
		RectTransform rt = (RectTransform)tdc.transform;
		rt.anchorMax = rt.anchorMin = new Vector2(0,0);
		rt.anchoredPosition = centerGroup + new Vector2(87,165);
		tdc.Show( 0.5f );
		
		elementsBlocker.ShowBlocker(2);
		
		clickOnLeftGroup = delegate (GroupElementController groupCtrl) {
			if(tdc == null) { return; }
			gameScreen.GameHolder.LeftRegion.OnSelectGroup -= clickOnLeftGroup;
			clearPopup(tdc);
			Debug.Log("firstReactionTutorial");
			onLeftGroupOpen();
		};
		gameScreen.GameHolder.LeftRegion.OnSelectGroup += clickOnLeftGroup;
	}
	
	private void enterOnGameScreen() {
		ActiveGame game = GameData.Instance.ActiveGame;
		GameScreenController gmscrnCtrl = (GameScreenController)SceneController.Instance.ActiveScreenController;
		ScreenChangedHandler onExitScreen = null;
		// Other nations get no tutorial and no exit cleanup from this method.
		if(game.ActiveNation != GameData.Instance.USSR) { return; }
		onExitScreen = (newActiveScreen) => {
			SceneController.Instance.OnScreenChanged -= onExitScreen;
			// These remove the handlers added in handleGameScreenEnter; removing a delegate that
			// is not attached does nothing.
			gmscrnCtrl.GameHolder.OnWrongCombination -= wrongCombination;
			gmscrnCtrl.GameHolder.OnSuccessCombination -= successCombination;
			gmscrnCtrl.GameHolder.onCreateDialogNewElementHD -= createDialogNewElementHD;
			clearAllPopups();
		};
		SceneController.Instance.OnScreenChanged += onExitScreen;

		if(GameData.CheckTutorialCompleted()) { return; }
		// Stages are checked in tutorial order, and only the first unfinished one is started.
		if(!startReactionIsCompleted()) {
			firstReactionTutorial();
			return;
		}
		if( GameData.Instance.TutorialElementDetailsIsEnabled() ) {
			Debug.Log("onResultElementsClosed();");
			onResultElementsClosed();
			return;
		}
		if( GameData.Instance.TutorialIsActiveTipIsEnabled() ) {
			onActivatedTipToTutorial();
			return;
		}
	}
	
	private void handleGameScreenEnter() {
		GameScreenController gmscrnCtrl = (GameScreenController)SceneController.Instance.ActiveScreenController;
		ScreenChangedHandler onExitScreen = null;
		// Opening the tips menu hides any popup and blocker, whichever step showed them.
		ShowTipsMenuHandler onShowTips = delegate() {
			clearAllPopups();
			elementsBlocker.ClearBlockers();
		};
		//  Скрытие всплывающих подсказок при открытии меню
		onExitScreen = (newActiveScreen) => {
			SceneController.Instance.OnScreenChanged -= onExitScreen;
			gmscrnCtrl.GameMenuController.OnShowTips -= onShowTips;
			gmscrnCtrl.GameHolder.OnWrongCombination -= wrongCombination;
			gmscrnCtrl.GameHolder.OnSuccessCombination -= successCombination;
			gmscrnCtrl.GameHolder.onCreateDialogNewElementHD -= createDialogNewElementHD;
		};
		gmscrnCtrl.GameMenuController.OnShowTips += onShowTips;
		gmscrnCtrl.GameHolder.OnWrongCombination += wrongCombination;
		gmscrnCtrl.GameHolder.OnSuccessCombination += successCombination;
		gmscrnCtrl.GameHolder.onCreateDialogNewElementHD += createDialogNewElementHD;
		// This resumes the group hint only when the tutorial is already marked completed while the
		// element-details flag is still set.
		if(GameData.Instance.ActiveGame.ActiveNation == GameData.Instance.USSR
		   && GameData.Instance.TutorialElementDetailsIsEnabled() && GameData.CheckTutorialCompleted()) {
			onResultElementsClosed();
		}
		// Subscribed last, so this exit handler does not fire for the screen change that is being
		// handled now.
		SceneController.Instance.OnScreenChanged += onExitScreen;
	}

	private void twoElementsHint() {
		Debug.Log("twoElementsHint");
		TutorialDialogController tdc = createPopup(DialogType.RightTopArrow, new Vector2(273, -110), LanguageManager.Instance.GetTextValue("tutorial.secondelementhint"));
		tdc.Show(FADEOUT_HINT_TIMEOUT);
		GameObject blockerObj = elementsBlocker.ShowBlocker(7);
		BlockerCtrl blockerCtrl = blockerObj.GetComponent<BlockerCtrl>();
		// The blocker removes itself when clicked, which dismisses the hint.
		blockerCtrl.RemoveOnClick = true;
		blockerCtrl.MakeInteractable();
		blockerCtrl.OnBlockerClick += delegate() {
			// Clicking disables the hint for good; otherwise createDialogNewElementHD shows it
			// again on the next game-screen visit.
			GameData.Instance.SetTutorialHintTwoElementsDisabled();
			clearAllPopups();
		};
	}
	
	private void wrongCombination() {
		wrongCombinationsInSeries++;
		// For example, 19 wrong tries followed by a repeat success make 20 without a hint, because
		// only this method checks the threshold; the next wrong try makes 21 and shows it.
		if(wrongCombinationsInSeries >= WRONG_ACTS_HINT_AFTER) {
			TutorialDialogController tdc = createPopup(DialogType.CenterBottom, new Vector2(84,229), LanguageManager.Instance.GetTextValue("tutorial.tenwrongactions"));
			tdc.Show();
			GameObject blockerObj = elementsBlocker.ShowBlocker(7);
			BlockerCtrl blockerCtrl = blockerObj.GetComponent<BlockerCtrl>();
			blockerCtrl.RemoveOnClick = true;
			blockerCtrl.MakeInteractable();
			blockerCtrl.OnBlockerClick += delegate() {
				// Invoke calls the method by name, so renaming clearAllPopups silently breaks this
				// delayed clear.
				Invoke("clearAllPopups", FADEOUT_HINT_TIMEOUT);
			};
			// The count restarts right away, so the next hint needs another 20 unproductive tries.
			wrongCombinationsInSeries = 0;
		}
	}
	
	private void successCombination(ElementCombination combination) {
		if(combination.HasNewElement()) {
			wrongCombinationsInSeries = 0;
		} else {
			wrongCombinationsInSeries++;
		}
	}
	
	private void createDialogNewElementHD(DialogCreateNewElementHD dialog) {
		if(!GameData.Instance.TutorialHintTwoElementsIsEnabled()) { return; }
		// A hint is shown only when a combination yields at least two elements.
		if(dialog.countResponseElement() < 2) { return; }
		twoElementsHint();
		GameScreenController gmscrnCtrl = (GameScreenController)SceneController.Instance.ActiveScreenController;
		// Unsubscribing makes the hint show at most once per game-screen visit, even if it was
		// never clicked.
		gmscrnCtrl.GameHolder.onCreateDialogNewElementHD -= createDialogNewElementHD;
	}
	
	private Vector2 findCenterGroup(RegionSide side, long idGroup) {
		RegionController region = null;
		// GameHolder is a scene root object, not a child of this transform.
		foreach(Transform child in GameObject.Find("GameHolder").transform) {
			RegionController cntrl = child.GetComponent<RegionController>();
			if(cntrl == null) { continue; }
			if(cntrl.Side != side) { continue; }
			region = cntrl;
			break;
		}
		// Vector2.zero on any miss leaves callers placing popups at their fixed offsets only.
		if(region == null) { return Vector2.zero; }
		
		GroupElementController groupCtrl = null;
		
		foreach(var group in region.GroupsContainer.Groups) {
			if(group.GroupElements.Id != idGroup) { continue; }
			groupCtrl = group;
			break;
		}
		if(groupCtrl == null) { return Vector2.zero; }
		
		// Converts the group's world position into canvas coordinates for use as an
		// anchoredPosition.
		return ScreenUtils.toGUICoordinat(SceneController.Instance.Canvas.GetComponent<Canvas>(), groupCtrl.transform.position);
	}
}
