/*
 * The main menu screen, which also loads game content the first time it is shown. If
 * SceneController.GameInitialized is set, Show moves the animator to State 2. Otherwise it sets
 * State 1, downloads each nation's asset bundle in turn, then flags the game initialized, tries
 * platform sign-in and moves to State 2. As the ILoadContent target, it reports progress in the
 * Loading label and unloads each bundle once fetched. On failure it stops loading and offers a
 * retry.
 */
using UnityEngine;
using System.Collections;
using ru.cyvomex.tanks.datahelpers;
using UnityEngine.UI;
using System;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.audio;
using System.Collections.Generic;
using SmartLocalization;

namespace ru.cyvomex.tanks.controller.screen
{
    public class MainScreenController : MonoBehaviour, ILoadContent, IScreenController
    {

		private AssetBundleLoader m_assetBundleLoader;
		private Text loadingText;
		private string loadingLocalized;
		private Resolution p_resolution;

		/// <summary>
		/// Loads the nations screen prefab asynchronously; the loaded object is not kept here.
		/// </summary>
		private IEnumerator preloadNationScreenObjects()
		{
			yield return Resources.LoadAsync<GameObject>("Prefabs/Screen/NationsScreen/NationsScreen");
		}

        void Awake()
        {
			loadingText = transform.FindChild("Logo/Loading").GetComponent<Text>();
        }

		public static void FixImageScale()
		{

			Transform dad = GameObject.Find("Canvas/MainScreen(Clone)/Logo/Dad").transform;
			Debug.Log("Camera.main.aspect = " + Camera.main.aspect);
			// Screens wider than 1.4, such as 16:9 at 1.78, shrink Dad to 0.75, while 4:3 at 1.33
			// keeps full size. The lookup uses a fixed scene path, so MainScreen(Clone) must sit
			// under Canvas.
			if (Camera.main.aspect > 1.4f)
			{
				dad.localScale = new Vector3(0.75f, 0.75f, 1);
			}
			else
			{
				dad.localScale = new Vector3(1, 1, 1);
			}
		}

		void Start() {
			HandleProgress(0f);
			FixImageScale();
		}

		public void Show()
		{
			Animator animator = GetComponent<Animator>();
			if (SceneController.Instance.GameInitialized) {
				animator.SetInteger("State", 2);
				StartCoroutine(preloadNationScreenObjects());
			} else {
				animator.SetInteger("State", 1);
				StartCoroutine(initializeGame(delegate { 
					authorizeUser();
					animator.SetInteger("State", 2); 
					StartCoroutine(preloadNationScreenObjects()); 

					MATHelpers.GameInitialized();
				}));
			}
		}

		public IEnumerator initializeGame(System.Action callback) {
			// HandleFailed stops this preload with all its bundle loads, so a retry from the
			// dialog starts it afresh.
			yield return StartCoroutine("PreloadResources");
			 
			SceneController.Instance.GameInitialized = true;
			callback();
		}
		
		private IEnumerator PreloadResources()
		{
			yield return StartCoroutine(preloadAssets());
		}

		public void Hide()
		{
			Animator animator = GetComponent<Animator>();
			animator.SetInteger("State", 0);
			Destroy(gameObject, 0.5f);
		}

		public void HideForTutorial()
		{
			Animator animator = GetComponent<Animator>();
			animator.SetTrigger("HideTutorial");
		}

		public void BtnPlayClick()
		{
			IScreenController screen = SceneController.Instance.ActiveScreenController;
			if (screen != null && screen is NationsScreenController) {
				return;
			}

			AudioFxSound.Instance.Play("menu_click");
			SceneController.Instance.ShowNationSelection();
		}
		
		public void BtnPreferencesClick()
		{
			SettingsProDialogController.Show(SceneController.Instance.Canvas.transform);
		}
		
		public void BtnCreditsClick()
		{
			SceneController.Instance.ShowCreditsScreen();
		}

		public void onHardBtnBack ()
		{
			ConfirmExitDialogCtrl.Confirm(delegate(bool res) {
				
				if (res) {
					Application.Quit();
				}
				
			});
		}

		/// <summary>
		/// Collects every nation's bundle link, skipping nations without one, and loads them one
		/// after another. After the last load it waits one more second.
		/// </summary>
		public IEnumerator preloadAssets() {
			m_assetBundleLoader = new AssetBundleLoader(this);

			List<string> urls = new List<string>();
			foreach (KeyValuePair<int, Nation> kv in GameData.Instance.Nations)
			{
				if (kv.Value.LinkToBundle != null)
				{
					urls.Add(kv.Value.LinkToBundle);
				}
			}
			
			foreach (string url in urls)
			{
				yield return StartCoroutine(m_assetBundleLoader.LoadBundle(url));
			}

			yield return new WaitForSeconds(1);
		}
	
		


		#region ILoadContent
		public string GetUrlForLoading()
		{
			return string.Empty;
		}

		public bool MayBeUsedCache()
		{
			return true;
		}

		public int GetVersionContent()
		{
			return GameData.VERSION_ASSET_BUNDLE;
		}

		/// <summary>
		/// Sign-in is skipped on the Amazon store, when the user is already authenticated, or on
		/// Android once a failure has disabled it. A failed Authenticate records that through
		/// DisableSocialAuth.
		/// </summary>
		private void authorizeUser() {
			if (Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.AmazonAppstore) {
				return;
			}

			if (Social.localUser.authenticated) {
				//logged
				return;
			}

			if (Application.platform == RuntimePlatform.Android && GameData.Instance.SocialAuthIsDisabled()) {
				//Google Play disabled for this session game
				return;
			}

			Social.localUser.Authenticate(delegate(bool res){
				Debug.Log("Social.localUser.Authenticate: " + res);

				if (!res) {
					GameData.Instance.DisableSocialAuth();
				}

			});
		}

        public void HandleProgress(float progress)
        {
			// Progress from 0 to 1 is scaled to 0 to 99, so a finished bundle reads 99. For
			// example, 0.5 gives 49.5, which rounds to even as "50". The localized text needs a
			// {0} slot for the number.
			string percent	= Mathf.RoundToInt(progress*99).ToString();
			string loadingFormat = LanguageManager.Instance.GetTextValue("mainscreen.loading");
			this.loadingText.text = string.Format(loadingFormat, percent);

        }

        public void HandleLoadData(WWW www)
        {
			// Unload(false) frees the bundle but keeps any objects already loaded from it.
			HandleProgress(1);
			www.assetBundle.Unload(false);
			Debug.Log("Completed loading: " + www.url);
        }

        public void HandleFailed(string error)
        {
			// The retry callback ignores the dialog result and always calls Show again.
			StopAllCoroutines();
			ConnectionFailedCtrl.Create(delegate(bool result) {
				Show();
			});
			
        }

        public void HandleStartLoading()
        {
        }

		#endregion ILoadContent
	}
}
