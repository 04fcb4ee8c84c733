/*
 * Drives promo banners: Awake sets up the CorePromo singleton under the scene canvas, and Start
 * subscribes to screen, big-banner and game-initialized events and starts it. Once the game is
 * initialized, the small banner runs only while the main screen is shown.
 */
using UnityEngine;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.controller.screen;

public class PromoControllerPro : MonoBehaviour {

	private CorePromo m_corePromo;
	public static bool downloaderResources = false;

	bool CanShowBanner() {
		return true;
	}


	// Use this for initialization
	void Awake () {
        m_corePromo = CorePromo.Instance;
        m_corePromo.SetDelegate(new PromoJBDelegate());
        m_corePromo.EnableAll();
        m_corePromo.Init ();
        m_corePromo.SetParent(SceneController.Instance.Canvas.transform);
	}

	void Start () {
		if (CanShowBanner ()) {
			// Set to true on both branches, so it is true after any Start.
			downloaderResources = true;
			InitializePromo ();
			m_corePromo.Start ();
            
		} else {
			downloaderResources = true;
		}
	}

	private void InitializePromo() {
		SceneController.Instance.OnScreenChanged += HandleScreenChanged;
		MATHelpers.handleViewElement += HandleShowBigBanner;
		MATHelpers.handleEventGameInitialized += HandleGameInitilaized;	

	}

	private void HandleShowBigBanner() {
		m_corePromo.Trigger (CorePromoActions.Start, PromoTypeController.Big);
		m_corePromo.Trigger (CorePromoActions.Trigger, PromoTypeController.Big);
	}

	private void HandleScreenChanged(IScreenController scrnController) {
		if (SceneController.Instance.GameInitialized) {
			// A null screen or any screen other than MainScreenController hides and stops the
			// small banner; the main screen starts it; the order is changed in both cases.
			if (scrnController as MainScreenController == null) {
				m_corePromo.ChangeOrder();
				m_corePromo.Trigger (CorePromoActions.Hide, PromoTypeController.Small);
				m_corePromo.Trigger (CorePromoActions.Stop, PromoTypeController.Small);
			} else {
				m_corePromo.ChangeOrder();
				m_corePromo.Trigger (CorePromoActions.Start, PromoTypeController.Small);
			}
		}
	}

	private void HandleGameInitilaized() {
		// Screen changes before initialization are dropped by the check above, so this replays the
		// current screen once initialization is reported.
		HandleScreenChanged(SceneController.Instance.ActiveScreenController);
	}

	public static void StartDownloader() {
	}

	
	// Update is called once per frame
	void Update () {
		
	}
}
