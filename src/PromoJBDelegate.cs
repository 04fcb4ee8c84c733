/*
 * Carries out the banner callbacks for the two prefab banners. InitializePromo must run first,
 * because the Initialize methods need the core. Each Initialize loads its prefab from Resources,
 * creates it once, and keeps it inactive under the core's driver object. Create activates the
 * banner, passes it the model and plays the show animation. Destroy and Hide play the hide
 * animation. The small banner's Hide also deactivates it. Neither Show method does anything.
 */
using UnityEngine;

public class PromoJBDelegate : IPromoDelegate {

	private CorePromo m_core_promo;

	private GameObject m_big_banner;
    private GameObject m_small_banner;
	

	public void InitializeSmallBanner() {
        
		
		if (m_core_promo != null) { 
			
			// The path is the root, then the banner name, then the helper's prefix, for example
			// "PromoMelnoNia/SmallBanner" followed by the prefix.
			Object banner_prefab = Resources.Load(CorePromo.GetRootPath() + "SmallBanner" + PromoHelper.GetPrefixBanner());
			m_small_banner = Object.Instantiate(banner_prefab, Vector3.zero, Quaternion.identity) as GameObject;
			m_small_banner.GetComponent<PromoBannerObject>().SetSettings(BannerPromoTextures.Small);
			m_core_promo.AddChild(m_small_banner.transform);
			// Stays hidden until CreateSmallBanner activates it.
			m_small_banner.SetActive(false);
		}
		
		
	}


	public void CreateSmallBanner(BannerModel model) {

		if (m_small_banner != null) {
			
			m_small_banner.SetActive(true);
			m_small_banner.GetComponent<PromoBannerObject>().SetModel(model);

			// Sets the two bools to opposite values so that the Animator moves to the show state.
			// DestroySmallBanner flips both.
			m_small_banner.GetComponent<Animator>().SetBool("Hide", false);
			m_small_banner.GetComponent<Animator>().SetBool("Show", true);
			

		}
		
	}

	public void DestroySmallBanner(BannerModel model) {
		
	
		// Checks activeSelf so that the hide animation runs only on a banner that is showing.
		if (m_small_banner != null && m_small_banner.activeSelf) {

			m_small_banner.GetComponent<Animator>().SetBool("Hide", true);
			m_small_banner.GetComponent<Animator>().SetBool("Show", false);
			

		}
		
	}


	public void HideSmallBanner(BannerModel model) {
		if (m_small_banner != null) {
			m_small_banner.SetActive(false);
		}
	}


	public void ShowSmallBanner(BannerModel model) {

	}

	public void InitializeBigBanner() {
		
		if (m_core_promo != null) { 
			
			Object banner_prefab = Resources.Load(CorePromo.GetRootPath() + "BigBanner" + PromoHelper.GetPrefixBanner());
			m_big_banner = Object.Instantiate(banner_prefab, Vector3.zero, Quaternion.identity) as GameObject;
			m_big_banner.SetActive(false);
			// Closing or clicking the big banner calls CorePromo.HideBigBanner, which sends Hide
			// to the Big controller.
			m_big_banner.GetComponent<PromoBannerObject>().handleClose += m_core_promo.HideBigBanner;
			m_big_banner.GetComponent<PromoBannerObject>().SetSettings(BannerPromoTextures.High);
			m_core_promo.AddChild(m_big_banner.transform);

		}
	}
	
	public void CreateBigBanner(BannerModel model) {
	
	
	
		if (m_big_banner != null) {
			
			m_big_banner.SetActive(true);
			m_big_banner.GetComponent<PromoBannerObject>().SetModel(model);
			
			m_big_banner.GetComponent<Animator>().SetTrigger("Show");

		}
		
	}

	public void DestroyBigBanner(BannerModel model) {

		if (m_big_banner != null) {
			m_big_banner.GetComponent<Animator>().SetTrigger("Hide");
		}
		
	}

	/// <summary>
	/// Plays the same Hide trigger as DestroyBigBanner. The object stays active.
	/// </summary>
	public void HideBigBanner(BannerModel model) {
		
		
		if (m_big_banner != null) {
			m_big_banner.GetComponent<Animator>().SetTrigger("Hide");
		}
	}


	public void ShowBigBanner(BannerModel model) {

	}


    public void InitializePromo(CorePromo corePromo) {
		m_core_promo = corePromo;

    }
}
