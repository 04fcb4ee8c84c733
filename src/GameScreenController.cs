/*
 * Drives the in-game screen. Awake finds the scene's game holder, headline, center line and menu
 * components. Start subscribes to the holder's element-info and active-element events, and
 * OnDestroy removes the same handlers. Show reveals the holder and then, optionally, the UI; Hide
 * reverses both and destroys the screen object after 0.3 seconds. An info request from either
 * region opens an element dialog and raises OpenElementDialog with it.
 */
using UnityEngine;
using ru.cyvomex.tanks.controller.screen;
using ru.cyvomex.tanks.datahelpers;
using DG.Tweening;
using ru.cyvomex.tanks.utils;
using ru.cyvomex.tanks;

/// <summary>
/// Signature for listeners that receive a dialog right after it has been opened for an element.
/// </summary>
public delegate void OpenElementDialogHandler(ElementDialogController dialog);

public class GameScreenController : MonoBehaviour,IScreenController {
	[HideInInspector]
	public GameHolderController GameHolder;
	public GameMenuController GameMenuController;
	private GameHeadlineController gameHeadlineController;
	private LineCenterController lineCenterController;

	public event OpenElementDialogHandler OpenElementDialog;

	public void DisableDrawing(){
		BaseBehavior.DisableElement(gameObject);
	}

	public void EnableDrawing(){
		BaseBehavior.EnableElement(gameObject);
	}

	public void ShowUI(){
		GameMenuController.Show ();
		gameHeadlineController.Show ();
		// Counters are refreshed from the active game's current nation on every show, so they
		// match any state changed while the UI was hidden.
		gameHeadlineController.UpdateCounters (GameData.Instance.ActiveGame.ActiveNation);
		lineCenterController.Show ();
	}
	public void HideUI(){
		GameMenuController.Hide ();
		gameHeadlineController.Hide ();
		lineCenterController.Hide ();
	}

	/// <summary>
	/// When dontShowUI is true, only the game holder is revealed. The callback is passed to the
	/// holder's Show together with true.
	/// </summary>
	public void Show(bool dontShowUI , System.Action callback = null){
		GameHolder.Show (callback,true);
		if (!dontShowUI) {
			ShowUI ();
		}
	}
	public void Show(){
		Show (false, null);

	}

	public void Hide(){
		GameHolder.Hide ();
		HideUI ();
		// Destruction is delayed by 0.3 seconds, so the object still exists for that long after
		// Hide returns.
		Destroy (gameObject, 0.3f);
	}



	private void showElementInfoDialog(Element element){
		if (element != null) {
			ElementDialogController dialog = ElementDialogController.Show (element);
			// Subscribers are notified only when ElementDialogController.Show returned a dialog.
			if (dialog != null && this.OpenElementDialog != null) {
				this.OpenElementDialog (dialog);
			}
			
		}
	}
	//================================================================
	
	void Start () {
		// Runs in Start, after Awake has assigned GameHolder. OnDestroy removes exactly these
		// handlers.
		GameHolder.LeftRegion.OnElementInfo += showElementInfoDialog;
		GameHolder.RightRegion.OnElementInfo += showElementInfoDialog;
		GameHolder.OnActiveElementChanged += activeElementChanged;
	}

	void OnDestroy () {
		GameHolder.LeftRegion.OnElementInfo -= showElementInfoDialog;
		GameHolder.RightRegion.OnElementInfo -= showElementInfoDialog;
		GameHolder.OnActiveElementChanged -= activeElementChanged;
	}

	void Awake(){
		// The holder and center line are found by scene path, while Headline and Game Menu are
		// looked up among this object's children.
		GameObject gameHolderObject = GameObject.Find ("GameHolder").gameObject;
		GameObject headlineObject = transform.FindChild ("Headline").gameObject;
		GameObject lineCenterObject = GameObject.Find ("GameHolder/Line Center");

		GameHolder = gameHolderObject.GetComponent<GameHolderController>();
		gameHeadlineController = headlineObject.GetComponent<GameHeadlineController> ();
		lineCenterController = lineCenterObject.GetComponent<LineCenterController> ();
		GameMenuController = transform.FindChild ("Game Menu").GetComponent<GameMenuController>();
	}

	private void activeElementChanged(ElementController element){
		TipsController.UpdateCurrentActiveElement (element);
		
	}

	/// <summary>
	/// The hardware back button leaves the game for nation selection.
	/// </summary>
	public void onHardBtnBack(){
		SceneController.Instance.ShowNationSelection ();
	}
}
