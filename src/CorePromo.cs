/*
 * Sets up and runs the promo banners through one shared CorePromo instance. Call SetDelegate and
 * SetSettings before Init, because Init reads both. Init builds the hidden driver object from a
 * Resources prefab, then the banner and texture stores, then one controller per enabled banner
 * type, each wired to the delegate's callbacks. Last, it starts a once-a-second loop that updates
 * the controllers and both stores until Dispose. Callers drive each banner type through Trigger,
 * and DebugPromoJB is a scene component that runs the whole sequence and binds buttons to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class CorePromo {

	/// <summary>
	/// Created eagerly and does no setup of its own, so every field stays unset until the setters
	/// and Init are called.
	/// </summary>
	private static readonly CorePromo _instance = new CorePromo();
	
	/// <summary>
	/// Holds at most one controller per banner type. A type that was disabled at Init has no entry
	/// until Trigger with Start adds one.
	/// </summary>
	private Dictionary<PromoTypeController, IPromoController> m_ctrls;
	/// <summary>
	/// Component on the instantiated prefab. It runs every coroutine for the stores and the update
	/// loop, and banner objects are parented under its transform.
	/// </summary>
	private PromoJBController m_behaviour;

	private PromoStore m_store;
	private PromoTextureStore m_texture_store;

	private PromoSettings m_settings;
	private IPromoDelegate m_promo_delegate;

	/// <summary>
	/// Flag for the update loop, checked once per pass. Dispose clears it so the loop ends after
	/// the pass it is in.
	/// </summary>
	private bool p_initialize = true;

	public static CorePromo Instance{
		get {return _instance; }
	}

	/// <summary>
	/// Resources-relative root for every prefab path here, for example GetRootPath() + "Promo"
	/// gives "PromoMelnoNia/Promo".
	/// </summary>
	public static string GetRootPath() {
		return "PromoMelnoNia/";
	}

	public static string GetPathInternetResources() {

		// Sits under Application.persistentDataPath, which is writable at runtime, unlike the
		// Resources paths.
		return Application.persistentDataPath + "/PromoMelnoNia/Cache/";
		
	}
	

	public static string GetPathLocalResources() {
		return "PromoMelnoNia/textures/local/images/";
	}


	public static void OpenStore(BannerModel model) {
		PromoHelper.SendStat(model);
		PromoHelper.OpenStore(model.GetURLStore());
	}

	public void SetDelegate(IPromoDelegate promoDelegate) {
		m_promo_delegate = promoDelegate;
	}

	public void SetSettings(PromoSettings settings) {
		m_settings = settings;
	}

	/// <summary>
	/// Needs SetSettings first, because it writes into m_settings. It only matters before Init,
	/// since SetupBanners reads these flags once.
	/// </summary>
	public void EnableAll() {

        m_settings.p_smallBannerEnabled = true;
        m_settings.p_bigBannerEnabled   = true;
	}


    /// <summary>
    /// Init and Trigger both call this so that no controller is wired to a missing delegate.
    /// </summary>
    private void CheckDefineDelegate() {

        if (m_promo_delegate == null) {
            throw new Exception("Cannot find delegate definition");
        }

    }


	public void Init() {


        CheckDefineDelegate();
		// Gives the delegate the core before any banner is set up. PromoJBDelegate's Initialize
		// methods do nothing while they have no core.
		m_promo_delegate.InitializePromo(this);
		p_initialize = true;
		


		// The order matters. The stores take m_behaviour, the controllers take m_store, and the
		// update loop reads the controllers and both stores, so each step must come after the ones
		// it depends on.
		CreateBehaviour();
		SetupStores();
		SetupBanners();
		SetupUpdate();



	}

	public void SetParent(Transform parent) {
		if ( m_behaviour != null) {
			m_behaviour.transform.SetParent(parent, false);
		}
	}

	public void ChangeOrder() {
		if ( m_behaviour != null) {
			m_behaviour.transform.SetParent(m_behaviour.transform.parent, false);
        }
	}

	/// <summary>
	/// Does nothing before Init, because there is no driver object to parent under yet.
	/// </summary>
	public void AddChild(Transform child) {
        if (m_behaviour != null) {
            child.SetParent(m_behaviour.transform, false);
        }
	}


	/// <summary>
	/// Valid only after Init, because m_store is created there.
	/// </summary>
	public void Start() {
		m_store.UpdateBanners();
	}

	private void SetupUpdate() {
		if (m_behaviour != null) {
			m_behaviour.StartCoroutine(UpdateCoroutine());
		}
	}

	private void SetupBanners() {
        // Each Init replaces the map, so controllers from an earlier Init are dropped.
        m_ctrls = new Dictionary<PromoTypeController, IPromoController>();
		if (m_settings.p_bigBannerEnabled) { 
		    SetupBigBanner();
		}
		if (m_settings.p_smallBannerEnabled) { 
		    SetupSmallBanner();
		}
	}

	private void SetupSmallBanner() {

		SmallBannerController ctrl_small_banner = new SmallBannerController(m_store);
		// Subscribes the handlers before ctrl.Init so that any event the controller raises while
		// initialising reaches the delegate.
		ctrl_small_banner.handleCreateBanner += m_promo_delegate.CreateSmallBanner;
		ctrl_small_banner.handleDestroyBanner += m_promo_delegate.DestroySmallBanner;
		ctrl_small_banner.handleInitializeBanner += m_promo_delegate.InitializeSmallBanner;
		ctrl_small_banner.handleHideBanner += m_promo_delegate.HideSmallBanner;
		ctrl_small_banner.handleShowBanner += m_promo_delegate.ShowSmallBanner;
		ctrl_small_banner.Init();

		// The indexer replaces an existing entry for the same type instead of throwing, as Add
		// would.
		m_ctrls[PromoTypeController.Small] = ctrl_small_banner;
	}

	private void SetupBigBanner() {

		BigBannerController ctrl_big_banner = new BigBannerController(m_store);
		ctrl_big_banner.handleCreateBanner += m_promo_delegate.CreateBigBanner;
		ctrl_big_banner.handleDestroyBanner += m_promo_delegate.DestroyBigBanner;
		ctrl_big_banner.handleInitializeBanner += m_promo_delegate.InitializeBigBanner;
		ctrl_big_banner.handleHideBanner +=m_promo_delegate.HideBigBanner;
		ctrl_big_banner.handleShowBanner +=m_promo_delegate.ShowBigBanner;
		ctrl_big_banner.Init();
		m_ctrls[PromoTypeController.Big] = ctrl_big_banner;
	}

	private void SetupStores() {

		SetupPromoStore();
		SetupPromoTextureStore();
		// Must run after both stores exist. Banner lists the store raises through handleConnector
		// then go straight to the texture store.
		m_store.handleConnector += m_texture_store.HandleListBanners;
	}

	private void SetupPromoStore() {
		m_store = new PromoStore(m_behaviour);
	}

	private void SetupPromoTextureStore() {
		m_texture_store = new PromoTextureStore(m_behaviour);
	}

	public PromoStore GetPromoStore() {
		return m_store;
	}

	public PromoTextureStore GetTextureStore() {
		return m_texture_store;
	}

	


	/// <summary>
	/// A second Init destroys the old promo object before a new one is made.
	/// </summary>
	private void CreateBehaviour() {

		if (m_behaviour != null) {

			UnityEngine.Object.Destroy(m_behaviour.gameObject);
		}
		
		UnityEngine.Object promo_prefab = Resources.Load(GetRootPath() + "Promo");
		GameObject behaviour_go = UnityEngine.Object.Instantiate(promo_prefab, Vector3.zero, Quaternion.identity) as GameObject;
		m_behaviour = behaviour_go.GetComponent<PromoJBController>();

	}

	/// <summary>
	/// A type that was disabled at Init has no controller; Start sets one up and starts it, and
	/// other actions do nothing.
	/// </summary>
	public void Trigger(CorePromoActions action, PromoTypeController controllerType) {

        CheckDefineDelegate();

		// Reload Cotroller if is null
		IPromoController ctrl;
		// When the type is missing, TryGetValue leaves ctrl null.
		m_ctrls.TryGetValue(controllerType, out ctrl);
		// Example: Trigger(Start, Big) when big banners were disabled at Init. SetupBigBanner adds
		// the controller, the second lookup finds it, and the switch below calls Start on it.
		if (CorePromoActions.Start == action && ctrl == null) {

            if (controllerType == PromoTypeController.Big) {
			    SetupBigBanner ();
		    }

            if (PromoTypeController.Small == controllerType) { 
                SetupSmallBanner();
            }
			m_ctrls.TryGetValue(controllerType, out ctrl);
		}
		
		
		
		
		if ( ctrl != null) {
			switch(action) {
			case CorePromoActions.Start:
				ctrl.Start();
				break;
			case CorePromoActions.Stop:
				ctrl.Stop();
				break;
			case CorePromoActions.Hide:
				ctrl.Hide();
				break;
			case CorePromoActions.Trigger:
				ctrl.Trigger();
				break;
            case CorePromoActions.Show:
                ctrl.Show();
                break;
			}
		}
	}

	/// <summary>
	/// Takes no parameters, so it fits PromoBannerObject.handleClose. PromoJBDelegate subscribes it
	/// so that closing the big banner hides it.
	/// </summary>
	public void HideBigBanner() {
		Trigger(CorePromoActions.Hide, PromoTypeController.Big);
	}

	public void StopSmallBanner() {
		Trigger(CorePromoActions.Stop, PromoTypeController.Small);
	}

	/// <summary>
	/// Each pass runs every controller's Update coroutine to completion, one after another, then
	/// the store, then the texture store, then waits one second. The period is therefore one second
	/// plus the time all the updates take.
	/// </summary>
	IEnumerator UpdateCoroutine() {
		
		while (p_initialize) {

			foreach( KeyValuePair<PromoTypeController, IPromoController> p in m_ctrls) {
				yield return m_behaviour.StartCoroutine(p.Value.Update());
			}

			yield return m_behaviour.StartCoroutine(m_store.Update());
			yield return m_behaviour.StartCoroutine(m_texture_store.Update());
			yield return new WaitForSeconds(1f);
		}
	}

	


	/// <summary>
	/// Destroying the driver's GameObject also stops the coroutines running on it.
	/// </summary>
	public void Dispose() {

		p_initialize = false;
		UnityEngine.Object.Destroy(m_behaviour.gameObject);
	}

}


/// <summary>
/// Scene component that runs the setup sequence in Start and sends UI button clicks to Trigger.
/// </summary>
public class DebugPromoJB : MonoBehaviour {
	
	private CorePromo m_corePromo;
	
	void Start () {
		
		m_corePromo = CorePromo.Instance;
    	m_corePromo.SetDelegate(new PromoJBDelegate());
		m_corePromo.EnableAll();
		m_corePromo.Init();
		// Must come after Init, because SetParent does nothing until the driver object exists.
		m_corePromo.SetParent(GameObject.Find("Canvas").transform);
		
		
		InitPlugin();
		
	}
	
	public void InitPlugin() {
		
		// The plugin is optional. When the object is not found, the plugin is not linked.
		GameObject gmOb = GameObject.Find("Canvas/Plugin");
		
		if (gmOb != null) {
			PromoScreenPlugin plugin = gmOb.GetComponent<PromoScreenPlugin>();
			plugin.SetCorePromo(m_corePromo);
		}
		
	}
	
	
	
	public void onBtnStop() {
		m_corePromo.Trigger(CorePromoActions.Stop, PromoTypeController.Small);
	}
	
	public void onBtnStart() {
		m_corePromo.Trigger(CorePromoActions.Start, PromoTypeController.Small);
	}
	
	public void onBtnShowBig() {

		// Start comes first so that a big controller is created if big banners were disabled. The
		// Trigger action then goes to a controller that exists.
		m_corePromo.Trigger(CorePromoActions.Start, PromoTypeController.Big);
 		m_corePromo.Trigger(CorePromoActions.Trigger, PromoTypeController.Big);
	}
	
	public void onBtnHideBig() {
		m_corePromo.Trigger(CorePromoActions.Hide, PromoTypeController.Big);
	}
	
	
	
	// Update is called once per frame
	void Update () {
	}
}
