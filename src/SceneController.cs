/*
 * Persistent scene root that swaps full-screen UI screens on the Canvas, routes per-frame mouse or
 * touch input and handles the back key. A Show method hides ActiveScreenController, loads or finds
 * the new screen prefab, parents it to Canvas, shows it, records it as active and calls
 * screenChanged after a delay. Awake sets Instance, configures frame rate, input, tweening,
 * billing, analytics and social sign-in, and finds Canvas, which every Show method needs. Start
 * then opens the promo screen or the main screen. Escape goes to a registered or Canvas dialog
 * first, and otherwise to the active screen.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.controller.screen;
using ru.cyvomex.tanks.achievement;
using ru.cyvomex.tanks.audio;
using ru.cyvomex.tanks.datahelpers;
using ru.cyvomex.tanks.@event;
using ru.cyvomex.tanks.utils;
using DG.Tweening;
using GooglePlayGames;
using GA;
using Unibill;
using UnityEngine.Cloud.Analytics;

/// <summary>
/// Receives whatever ActiveScreenController is when the delayed screenChanged runs, which may be a
/// later screen than the one that scheduled it.
/// </summary>
public delegate void ScreenChangedHandler (IScreenController screen);

public class SceneController : MonoBehaviour, IMouseControl, ITouchControl
{
	public GameObject Canvas;


	/// <summary>
	/// The screen that back-key presses and the next Show call act on; it is null only until Start
	/// opens the first screen.
	/// </summary>
	public IScreenController ActiveScreenController;
	public bool GameInitialized;

	/// <summary>
	/// Update calls only one of these per frame, chosen by device type.
	/// </summary>
	private IMouseControl mouseControl = new MouseControl ();
	private ITouchControl touchControl = new TouchControl ();

	public event ScreenChangedHandler OnScreenChanged;

	public static SceneController Instance { get; private set; }

	/// <summary>
	/// This runs through Invoke after a switch. UnloadUnusedAssets frees assets that nothing
	/// references any more, such as those of destroyed screens.
	/// </summary>
	private void screenChanged ()
	{
		Resources.UnloadUnusedAssets ();

		if (OnScreenChanged != null) {
			OnScreenChanged.Invoke (ActiveScreenController);
		}
 
	}

	//general content...
	public void ShowNationSelection ()
	{
		// The outgoing screen is hidden before the new one is made; the screen classes shown here
		// destroy themselves 0.25 s after Hide.
		if (ActiveScreenController != null) {
			ActiveScreenController.Hide ();
		}

		var screenGo = Resources.Load<GameObject> ("Prefabs/Screen/NationsScreen/NationsScreen");
		var screen = Instantiate (screenGo);
	
		// Passing false keeps the prefab's local position, rotation and scale relative to Canvas.
		screen.transform.SetParent (Canvas.transform, false);
		ActiveScreenController = screen.GetComponent<NationsScreenController> ();
		ActiveScreenController.Show ();
		
		// screenChanged runs 0.2 s later rather than in this frame.
		Invoke ("screenChanged", 0.2f);
	}

	public void ShowShopScreen ()
	{
		if (ActiveScreenController != null) {
			ActiveScreenController.Hide ();
		}
		
		var goScreenShop = (GameObject)Instantiate (HashPrefab.Instance.get ("Prefabs/Shop/Shop Screen"));
		goScreenShop.transform.SetParent (Canvas.transform, false);

		ShopScreenController componentShopScreen = goScreenShop.GetComponent<ShopScreenController> ();
		// The shop is given the outgoing, already hidden screen before ActiveScreenController is
		// overwritten.
		componentShopScreen.setLastIScreenController(ActiveScreenController);
		componentShopScreen.Show ();

	
		ActiveScreenController = componentShopScreen;
		Invoke ("screenChanged", 0.2f);
	}

	public void ShowGlossaryScreen ()
	{
		AudioFxSound.Instance.Play ("menu_click");

		// Reuses an object named GlossaryScreen if one is found in the scene, and instantiates the
		// prefab otherwise.
		GameObject glossaryScreen = GameObject.Find ("GlossaryScreen");
		if (glossaryScreen == null) {
			glossaryScreen = (GameObject)Instantiate (HashPrefab.Instance.get ("Prefabs/Screen/GlossaryScreen"));
			// SetParent without false keeps the world transform, so the lines below reset scale,
			// position and RectTransform offsets relative to the Canvas.
			glossaryScreen.transform.SetParent (Canvas.transform);
			
			glossaryScreen.transform.localScale = Vector3.one;
			glossaryScreen.transform.localPosition = Vector3.zero;
			( glossaryScreen.transform as RectTransform ).offsetMin = Vector2.zero;
			( glossaryScreen.transform as RectTransform ).offsetMax = Vector2.zero;
		}
		
		if (ActiveScreenController != null) {
			ActiveScreenController.Hide ();
		}
		
		GlossaryScreenController componentGlossaryScreenController = glossaryScreen.GetComponent<GlossaryScreenController> ();
		
		componentGlossaryScreenController.Show ();
		ActiveScreenController = componentGlossaryScreenController;

		Invoke ("screenChanged", 0.2f);
	}

	public void ShowAchievementScreen ()
	{
		AudioFxSound.Instance.Play ("menu_click");
		
		GameObject achievementScreen = GameObject.Find ("AchievementScreen");
		if (achievementScreen == null) {
			achievementScreen = (GameObject)Instantiate (HashPrefab.Instance.get ("Prefabs/Screen/AchievementScreen"));
			// Assigning parent directly also keeps the world transform, hence the same resets
			// below.
			achievementScreen.transform.parent = Canvas.transform;
			
			achievementScreen.transform.localScale = Vector3.one;
			achievementScreen.transform.localPosition = Vector3.zero;
			( achievementScreen.transform as RectTransform ).offsetMin = Vector2.zero;
			( achievementScreen.transform as RectTransform ).offsetMax = Vector2.zero;
		}
		
		if (ActiveScreenController != null) {
			ActiveScreenController.Hide ();
		}
		
		IScreenController componentAchievementScreenController = achievementScreen.GetComponent<AchievementScreenController> ();
		
		componentAchievementScreenController.Show ();
		ActiveScreenController = componentAchievementScreenController;
		
		Invoke ("screenChanged", 0.2f);
	}

	public void ShowCreditsScreen ()
	{
		if (ActiveScreenController != null) {
			ActiveScreenController.Hide ();
		}
		
		var screenGo = HashPrefab.Instance.get ("Prefabs/Screen/CreditsScreen");
		var screen = Instantiate (screenGo, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;

		screen.transform.SetParent(Canvas.transform, false);
		
		var creditsScreenController = screen.GetComponent<CreditsScreenController> ();
		creditsScreenController.Show ();
		ActiveScreenController = creditsScreenController;
		
		Invoke ("screenChanged", 0.2f);
	}

	public void ShowHelpScreen ()
	{
		if (ActiveScreenController != null) {
			ActiveScreenController.Hide ();
		}
		
		AudioFxSound.Instance.Play ("menu_click");
		
		GameObject helpScreen = GameObject.Find ("HelpScreen");
		if (helpScreen == null) {
			helpScreen = (GameObject)Instantiate (HashPrefab.Instance.get ("Prefabs/Screen/HelpScreen"));
			helpScreen.transform.SetParent (Canvas.transform);
			helpScreen.transform.localScale = Vector3.one; 
			helpScreen.transform.localPosition = Vector3.zero;
			( helpScreen.transform as RectTransform ).offsetMin = Vector2.zero;
			( helpScreen.transform as RectTransform ).offsetMax = Vector2.zero;
		}
		
		HelpScreenController helpScreenController = helpScreen.GetComponent<HelpScreenController> ();

		// Help receives the outgoing screen before it is replaced. Here ActiveScreenController is
		// assigned before Show, the reverse of the order in most other Show methods.
		helpScreenController.setLastIScreenController (ActiveScreenController);

		ActiveScreenController = helpScreenController;
		
		helpScreenController.Show ();
		
		Invoke ("screenChanged", 0.2f);
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so a zero timeScale postpones the show.
	/// </summary>
	IEnumerator showScreenDelayed (IScreenController screen, float delay)
	{
		yield return new WaitForSeconds (delay);

		// A screen left before the delay ends is not shown.
		if (ActiveScreenController == screen) {
			screen.Show ();
		}
	}

	//game state...
	public void ShowGameScreen (Nation nation=null)
	{
		if (ActiveScreenController != null) {
			ActiveScreenController.Hide ();
		}
		
		var screenGo = Resources.Load<GameObject> ("Prefabs/Screen/GameScreen/GameScreen");
		var screen = Instantiate (screenGo);

		screen.transform.SetParent (Canvas.transform, false);
		var gameScreenController = screen.GetComponent<GameScreenController> ();
		
		// With no nation, GameData.Instance.ActiveGame is left as it is; with a nation, a new
		// ActiveGame starts for it.
		if (nation != null) {
			GameData.Instance.ActiveGame = new ActiveGame (nation);
		}
		
		// The screen becomes active at once, but its Show runs after 0.4 s through the coroutine,
		// and screenChanged runs at 0.55 s, after the show.
		ActiveScreenController = gameScreenController;
		
		StartCoroutine (showScreenDelayed (gameScreenController, 0.4f));
		Invoke ("screenChanged", 0.55f);
	}

	//main menu
	public void ShowMainMenu ()
	{
		// The click sound plays only when a previous screen exists, so the first menu opened from
		// Start is silent.
		if (ActiveScreenController != null) {
			ActiveScreenController.Hide ();
			AudioFxSound.Instance.Play ("menu_click");
		}
		
		var screenGo = Resources.Load<GameObject> ("Prefabs/Screen/MainScreen/MainScreen");
		var screen = Instantiate (screenGo);
		screen.transform.SetParent (Canvas.transform, false);
		ActiveScreenController = screen.GetComponent<MainScreenController> ();

		ActiveScreenController.Show ();
		
		Invoke ("screenChanged", 0.2f);
	}

	public void ShowPromoScreen ()
	{
		if (ActiveScreenController != null) {
			ActiveScreenController.Hide ();
			AudioFxSound.Instance.Play ("menu_click");
		}
		
		var screenGo = Resources.Load<GameObject> ("Prefabs/Screen/PromoScreen/PromoScreen");
		var screen = Instantiate (screenGo);
		screen.transform.SetParent (Canvas.transform, false);
		
		ActiveScreenController = screen.GetComponent<PromoScreenController> ();
		ActiveScreenController.Show ();
		
		Invoke ("screenChanged", 0.2f);
	}

	private void Start ()
	{
		// Locale setup and the first-start check run before any screen is built.
		UtilLocale.init();

		FirstStart.check();

		// PromoConditionShow is the tutorial-completed check: a player who has completed the
		// tutorial gets the promo screen, and any other player gets the main menu.
		if (PromoConditionShow()) {
			ShowPromoScreen ();
		} else {
			ShowMainMenu ();
		}


		// Turns off social auth in GameData whenever SocialLogoutEvent fires.
		SocialLogoutEvent.OnSocialLogout += () => {
			GameData.Instance.DisableSocialAuth ();
		};

	}

	bool PromoConditionShow() {
		return GameData.CheckTutorialCompleted ();
	}

	public void TouchHandler ()
	{

		touchControl.TouchHandler ();
	}

	public void MouseHandler ()
	{
		mouseControl.MouseHandler ();
	}
	
	public void Awake ()
	{
		// Keeps this controller, and so Instance, alive across scene loads.
		DontDestroyOnLoad (this);
		Instance = this;
		
		Application.targetFrameRate = 60;
		
		// Only one touch is reported at a time.
		Input.multiTouchEnabled = false;
		
		// DOTween is initialised with capacity for 200 tweens and 10 sequences.
		DOTween.Init (true, true, LogBehaviour.Verbose).SetCapacity (200, 10);


		
		// The ready handler is attached before Initialise is called, and StoreEventsWrapper is set
		// up only when the state is SUCCESS.
		Unibiller.onBillerReady += (state) => {
			if (state ==UnibillState.SUCCESS){
				// Subscribe to additional Unibill events after Unibiller has successfully initialised.
				StoreEventsWrapper.Initialize();
			}		

		};

		Unibiller.Initialise();

		SettingsGA.SetKeys("YOUR_GAME_KEY", "YOUR_SECRET_KEY");
		// The analytics user ID is the device's unique identifier.
		SettingsGA.SetCustomUserID(SystemInfo.deviceUniqueIdentifier);

		Debug.Log ("Game Analytics init: userId: " + API.GenericInfo.UserID + ", key: " + SettingsGA.GameKey);

		UnityAnalytics.StartSDK ("YOUR_UNITY_ANALYTICS_APP_ID");


		FB.Init (() => {});
	
		// Play Games is activated as the social platform unless billing runs through the Amazon
		// Appstore.
		if (Unibiller.BillingPlatform != Unibill.Impl.BillingPlatform.AmazonAppstore) {	
			PlayGamesPlatform.Activate ();
		}

		// Canvas is found by absolute root path. Every Show method, and the achievement popup,
		// parent objects to it, so it must exist when Awake runs.
		Canvas = GameObject.Find ("/Canvas");

	}

	void Update ()
	{
		// Desktop uses mouse handling and Handheld uses touch; any other device type gets neither.
		if (SystemInfo.deviceType == DeviceType.Desktop) {
			MouseHandler ();
		} else if (SystemInfo.deviceType == DeviceType.Handheld) {
			TouchHandler ();
		} 


		// Unity maps the Android back button to Escape. The key is ignored while
		// GameHolderController.AnimationInProgress is true.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (GameHolderController.AnimationInProgress){
				return;
			}

			IHardBtnBack dialogController = findIDialogController ();
			
			if (dialogController != null) {
                        dialogController.onHardBtnBack();
			}
			else { 
				ActiveScreenController.onHardBtnBack();
			}
		}
	}

	/// <summary>
	/// Back-key handlers registered from outside. Only the first one is used, and it takes
	/// precedence over any dialog found on the Canvas.
	/// </summary>
	public List<IHardBtnBack> listHardBtnBack=new List<IHardBtnBack>();
	
	private IHardBtnBack findIDialogController ()
	{

		if (listHardBtnBack.Count>0){
			return listHardBtnBack[0];
		}

		IDialogController dialogController = null;
		
		// Scans the direct children of the Canvas in order and keeps the last one that has an
		// IDialogController, so the dialog lowest in the hierarchy gets the key; it returns null
		// when there is none.
		foreach (Transform child in transform.Find("/Canvas")) {
			IDialogController component = (IDialogController)child.GetComponent (typeof(IDialogController));
			if (component != null) {
				dialogController = component;
			}
		}
		return dialogController;
	}

	private void OnApplicationQuit ()
	{
		Application.Quit ();
	}
}
