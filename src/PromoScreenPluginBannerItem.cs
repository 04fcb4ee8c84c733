/*
 * Shows one banner in the slider, with its description as the title and its Medium texture as the
 * background, and opens the banner's store when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromoScreenPluginBannerItem : MonoBehaviour {

	private BannerModel m_model;

	void Start () {
	}

	public void SetModel(BannerModel model){
		m_model = model;
		UpdateView();
	}

	private void UpdateView(){

		if(m_model !=null){

			//show title in textview
			Transform titleTransform = transform.Find("Title");
			Text title = titleTransform.GetComponent<Text>();
			title.text = m_model.GetDescription();

			Transform bgTransform = transform.Find("Bg");
			Image bitmap = bgTransform.GetComponent<Image>();


			PromoTextureStore textureStore = CorePromo.Instance.GetTextureStore();
            
			// File-sourced banners get the sprite at once; the others get it through a callback
			// that may run after this method returns.
			if(m_model.GetSource()==PromoStoreSource.File){
				//load background sync
				bitmap.sprite = textureStore.GetSyncSpriteByModel(m_model, BannerPromoTextures.Medium);
			}else{
				textureStore.GetSpriteByModel(m_model, BannerPromoTextures.Medium, delegate(Sprite sprite) {
					bitmap.sprite = sprite;
				});
			}
		}
	}

	public void HandleClick(){
		CorePromo.OpenStore(m_model);
	}

	void Update () {
	}
}
