/*
 * The nation selection screen. Awake builds one NationButton per nation, in sorted order, and
 * listens to their clicks. A click on a side card centers it in the carousel. A click on the
 * centered card locks further clicks and loads that nation's bundle into ImagesController. It then
 * preloads the game prefabs and opened group pictures, and finally opens the game screen. A failed
 * load offers a retry of the bundle load.
 */
using UnityEngine;
using System.Collections;
using ru.cyvomex.tanks.datahelpers;
using System;
using System.Collections.Generic;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.audio;


namespace ru.cyvomex.tanks.controller.screen
{
	public class NationsScreenController : MonoBehaviour, ILoadContent, IScreenController
	{
		
		private Nation m_selectedNation;
		private bool isLoading;
		
		public void Awake()
		{
			Transform content = transform.FindChild("Panel/Panel/Content");

			GameObject prefab = Resources.Load<GameObject>("Prefabs/Screen/NationsScreen/Nation Button");

			List<Nation> nations = new List<Nation>();
			foreach (KeyValuePair<int, Nation> kv in GameData.Instance.Nations) {
				nations.Add(kv.Value);
			}
			// Sort uses Nation's own comparison, so card order follows it rather than dictionary
			// order.
			nations.Sort();

			foreach (Nation nation in nations) {
				GameObject prefabInst = Instantiate(prefab);
				prefabInst.transform.SetParent(content, false);
			
				prefabInst.GetComponent<NationButton>().SetNation(nation);
				prefabInst.GetComponent<NationButton>().OnClick += clickOnNation;
			}
		}
		
		public void Show()
		{
			GetComponent<Animator>().SetTrigger("Show");

			// ImagesController holds no bundle until a nation's bundle arrives in HandleLoadData.
			ImagesController.Instance.SetAssetBundle(null);

			if (GameData.Instance.TutorialIsEnabled()) {
				CarouselHelper carouselHelper = gameObject.GetComponentInChildren<CarouselHelper>();
			}
		}

		public void Hide()
		{
			IScreenController iscreen = SceneController.Instance.ActiveScreenController;
			if (iscreen is HelpScreenController) {
				GetComponent<Animator>().SetTrigger("HideLeft");
			} else {
				GetComponent<Animator>().SetTrigger("Hide");
			}

			// The slide goes left only when help is the active screen at Hide time.
			Destroy(gameObject, 0.6f);
		}

		public void onHardBtnBack ()
		{
			SceneController.Instance.ShowMainMenu();
		}

		private void loadAssetBundleAndStartGame() {
			AssetBundleLoader abLoader = new AssetBundleLoader(this);
			StartCoroutine(abLoader.LoadBundle(GetUrlForLoading()));
		}

		public void ClickOnNation()
		{
			// Ignored once a nation is selected; otherwise it always picks the USSR nation,
			// whatever card is shown.
			if (m_selectedNation != null)
				return;
			
			m_selectedNation = GameData.Instance.USSR;
			loadAssetBundleAndStartGame();
		}

		private IEnumerator PreparePrefab()
		{
			yield return Resources.LoadAsync<GameObject>("Prefabs/ElementObject");
			yield return Resources.LoadAsync<GameObject>("Prefabs/GroupElementObject");
			yield return Resources.LoadAsync<GameObject>("Prefabs/Region");
			yield return Resources.LoadAsync<GameObject>("Prefabs/Dialog/FullHD/DialogCreateNewElementHD");
		}

		private IEnumerator PrepareImages()
		{
			List<string> images = new List<string>();

			// Only opened groups' pictures are read from the bundle.
			foreach (KeyValuePair<int, GroupElements> g in m_selectedNation.Groups) {
				if (g.Value.isOpened()) {
					images.Add(g.Value.PictureName);
				}
			}

			yield return StartCoroutine(ImagesController.Instance.LoadAsyncImagesFromBundle(images));
		}

		private IEnumerator PrepareStartGame()
		{
			yield return StartCoroutine(PreparePrefab());
			yield return StartCoroutine(PrepareImages());

			SceneController.Instance.ShowGameScreen(m_selectedNation);
		}

		#region ILoadContent
		public bool MayBeUsedCache()
		{
			return true;
		}

		public string GetUrlForLoading()
		{
			// Valid only after a nation is selected, since it reads that nation's bundle link.
			return m_selectedNation.LinkToBundle;
		}

		public int GetVersionContent()
		{
			return GameData.VERSION_ASSET_BUNDLE;
		}

		public void HandleProgress(float percent)
		{

		}

		public void HandleLoadData(WWW www)
		{
			// The bundle must reach ImagesController before PrepareImages reads pictures from it.
			ImagesController.Instance.SetAssetBundle(www.assetBundle);
			StartCoroutine(PrepareStartGame());
		}

		public void HandleStartLoading()
		{
			GetComponent<Animator>().SetTrigger("Loading");
		}

		public void HandleFailed(string error)
		{
			ConnectionFailedCtrl.Create(delegate(bool result) {
				// The retry reloads the selected nation's bundle whatever the dialog result.
				// isLoading stays set, so cards remain locked.
				loadAssetBundleAndStartGame();
			});
		}
		#endregion ILoadContent

		public void clickOnNation(NationButton btn) {

			CarouselHelper ch = GetComponentInChildren<CarouselHelper>();
			NationButton center = ch.CenterElement.GetComponent<NationButton>();

			// isLoading is never cleared here, so once a load starts every later click is ignored.
			if (isLoading) {
				return;
			}
			
			if(btn != center) {
				ch.CenterTo(btn.transform);
			} else {
				isLoading = true;
				btn.GetComponent<Animator>().SetTrigger("Loading");
				m_selectedNation = btn.Nation;
				loadAssetBundleAndStartGame();				
			}
		}
	}
}
