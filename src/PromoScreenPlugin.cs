/*
 * Fills a scroll view with banner items from the promo store and relays its buttons. SetCorePromo
 * subscribes to the store's updates and loads the current list. Each list adds the banners not yet
 * shown, matched by ID, whose Medium texture is ready, and requests downloads for the rest.
 * OnDestroy removes the subscription. Arrow buttons step the snap component, which is given the
 * banner count after every update.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

public class PromoScreenPlugin : MonoBehaviour {
	
	public delegate void OnHandleClickPlayButton();
	/// <summary>
	/// Starting with an empty delegate lets handlePlay() run with no subscribers without a null
	/// reference.
	/// </summary>
	public event OnHandleClickPlayButton handlePlay = delegate{};

	public delegate void OnHandleClickBanner();
	public event OnHandleClickBanner handleClickBanner = delegate{};

	public GameObject prefabBannerItem;

	private CorePromo m_core_promo;

	private Transform m_list_container;

	private Transform m_scroll_view;

	private List<BannerModel> m_list;

	void Awake(){
		m_list = new List<BannerModel>();
		// Paths are relative to this object; a renamed child leaves these fields null.
		m_list_container = transform.Find("Right/ScrollView/Content");
		m_scroll_view = transform.Find("Right/ScrollView");
	}

	void Start () {
	}
	
	void Update () {
	}
	
	void OnDestroy()
	{
		// Unsubscribing keeps the store from calling into a destroyed plugin.
		if(m_core_promo!=null){
			UnAttachStore();
		}
		m_core_promo = null;
	}

	public void SetCorePromo(CorePromo corePromo){
		m_core_promo = corePromo;
		AttachStore();
	}

	private void AttachStore(){
		PromoStore store = m_core_promo.GetPromoStore();
		store.handleUpdate += UpdateBannerStore;
		UpdateBanners(store.GetListBanner());
	}

	private void UnAttachStore(){
		PromoStore store = m_core_promo.GetPromoStore();
		store.handleUpdate -= UpdateBannerStore;
	}

	private void UpdateBannerStore(List<BannerModel> list, PromoStoreSource sender){
		UpdateBanners(list);
	}

	private void UpdateBanners(List<BannerModel> list){
		foreach(BannerModel item in list){
			if(ExistsBanner(item)==false){
				// A banner whose texture isn't ready is skipped for now and is only reconsidered
				// when a later list is passed in.
				if(item.IsReady(BannerPromoTextures.Medium)){
					m_list.Add(item);
					AddBannerToSlider(item);
				}else{
					PromoTextureStore textureStore = CorePromo.Instance.GetTextureStore();
					textureStore.LoadTextureByModel(item, BannerPromoTextures.Medium, PromoTextureStore.PRIORITY_DOWNLOAD);
				}
			}
		}
		PrepareScroll();
	}

	private bool ExistsBanner(BannerModel model){
		return m_list.Exists(delegate (BannerModel item) {
			// Models with the same ID count as one banner, so repeated updates never add a
			// duplicate.
			return item.GetID().Equals(model.GetID());
		});
	}

	private void PrepareScroll(){
		PromoScrollRectSnap snap = m_scroll_view.GetComponent<PromoScrollRectSnap>();
		if(snap!=null){
			snap.UpdateCountScreens(m_list.Count);
		}
	}

	void removeAll(){
		foreach (Transform child in m_list_container){
			Destroy(child.gameObject);
		}
	}

	void AddBannerToSlider(BannerModel model){
		GameObject bannerItem = Instantiate(prefabBannerItem, Vector3.zero, Quaternion.identity) as GameObject;
		PromoScreenPluginBannerItem bannerController = bannerItem.GetComponent<PromoScreenPluginBannerItem>();
		bannerController.SetModel(model);

		// With false, the item keeps the prefab's local position and scale instead of its world
		// placement.
		bannerItem.transform.SetParent(m_list_container, false);
	}

	public void HandleClickBanner(){
		handleClickBanner();
	}
	
	public void HandleRightArrow(){
		PromoScrollRectSnap snap = m_scroll_view.GetComponent<PromoScrollRectSnap>();
		if(snap!=null){
			snap.MoveRight();
		}
	}
	
	public void HandleLeftArrow(){
		PromoScrollRectSnap snap =  m_scroll_view.GetComponent<PromoScrollRectSnap>();
		if(snap!=null){
			snap.MoveLeft();
		}
	}
	
	public void HandleClickPlay(){
		handlePlay();
	}
}
