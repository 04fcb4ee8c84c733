/*
 * Unity UI component for one shown banner. SetSettings picks the texture variant, then SetModel
 * requests the sprite for that variant from the shared texture store. Clicking the banner opens
 * the store page and then raises handleClose, and so does the close button.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromoBannerObject : MonoBehaviour {


	public delegate void OnHandleClose();
	/// <summary>
	/// Starts with an empty delegate, so it can be invoked with no subscribers and without a null
	/// check.
	/// </summary>
	public event OnHandleClose handleClose = delegate{};
	
	public BannerModel m_model;
	public BannerPromoTextures m_type_texture;

	// Use this for initialization
	void Start () {

	}


	public void SetSettings(BannerPromoTextures typeTexture) {
		
		m_type_texture = typeTexture;
		
	}
	
	public void SetModel(BannerModel model) {
		m_model = model;
		UpdateView();
	}
	
	private void UpdateView()  {
		
		//Set Image
		Transform tr_img = this.transform.Find("Image");
		Image bitmap = tr_img.GetComponent<Image>();
		var imageStore = CorePromo.Instance.GetTextureStore();

		// The callback sets the sprite whenever the texture store delivers it. m_type_texture must
		// be set before this call.
		imageStore.GetSpriteByModel(m_model, m_type_texture, (sprite) => {bitmap.sprite = sprite;} );

		
	}
	
	
	// Update is called once per frame
	void Update () {
		
	}

	public void HandleClick() {

		if (m_model != null) {
			CorePromo.OpenStore(m_model);
		}
		handleClose();
	}

	public void OnHandleDisabled() {
		this.gameObject.SetActive(false);
	}

	public void HandleCloseClick() {
		handleClose();
	}
}
