/*
 * Picks promo banners from the store's internet list and raises creation events after a counted
 * number of triggers. Trigger only counts while Start has been called and Stop has not.
 * TryShowBanner compares the count with the current banner's N interval. When the count is reached
 * or no banner is held, Reset clears the count and TakeBanner fetches the next candidate.
 * Listeners get each banner through the handle events, which start as empty delegates, so raising
 * them needs no null check.
 */
using System.Collections;
using System.Collections.Generic;

internal class BigBannerController : IPromoController
{

    public delegate void OnHandleCreateBanner(BannerModel model);
    public delegate void OnHandleDestroyBanner(BannerModel model);
    public delegate void OnHandleInitializeBanner();
    public delegate void OnHandleHideBanner(BannerModel model);
    public delegate void OnHandleShowBanner(BannerModel model);

    public event OnHandleInitializeBanner handleInitializeBanner = delegate { };
    public event OnHandleCreateBanner handleCreateBanner = delegate { };
    public event OnHandleDestroyBanner handleDestroyBanner = delegate { };
    public event OnHandleHideBanner handleHideBanner = delegate { };
    public event OnHandleShowBanner handleShowBanner = delegate { };

    private bool m_started = false;

    PromoStore m_store;
    public BannerModel m_current_banner;

    private int index = 0;

    public BigBannerController(PromoStore store)
    {
        m_store = store;
    }

    public void Init()
    {
        handleInitializeBanner();
    }

    public void Stop()
    {
        if (m_current_banner != null)
        {
            handleDestroyBanner(m_current_banner);
            m_current_banner = null;
        }

        m_started = false;
    }

    public void Hide()
    {
        if (m_current_banner != null)
        {
            handleDestroyBanner(m_current_banner);
            m_current_banner = null;
        }

        handleHideBanner(m_current_banner);
    }

    public void Show()
    {
        handleShowBanner(m_current_banner);
    }

    public void Start()
    {
        m_started = true;
    }

    /// <summary>
    /// Advances index and takes the store's internet banner at that position, wrapping by list
    /// size. If the banner's high texture is not ready yet, it is left unselected, its load is
    /// queued, and index is stepped back so the same position is tried again on the next pass. A
    /// null model, or one with N of zero or less, is passed over and index stays advanced.
    /// </summary>
    private void TakeBanner()
    {
        BannerModel model = m_store.GetBannerByIncrementIndexList(m_store.GetListInternetBanner(), index++);
        if (model != null && model.GetIntervalN() > 0)
        {
            if (model.IsReady(BannerPromoTextures.High))
            {
                m_current_banner = model;
            }
            else
            {
                PromoTextureStore textureStore = CorePromo.Instance.GetTextureStore();
                textureStore.LoadTextureByModel(model, BannerPromoTextures.High);
                m_current_banner = null;
                index--;
            }
        }
    }

    private void Reset()
    {
        m_current_banner = null;
        p_count_trigger = 0;
    }

    void AccessShowBanner()
    {
    }

    /// <summary>
    /// Returns true to keep counting toward the current banner. Example with N = 3: after a banner
    /// is taken with the count at 0, the next two triggers raise the count to 1 and 2 and return
    /// true. The third raises it to 3, fires handleCreateBanner and returns false, so Trigger
    /// resets and takes the next banner.
    /// </summary>
    private bool TryShowBanner()
    {
        if (m_current_banner != null)
        {
            int banner_limit = m_current_banner.GetIntervalN();
            UnityEngine.Debug.Log("[Promo] Try show big banner Limit: " + banner_limit + ", counter:" + p_count_trigger);
            if (banner_limit == 0)
            {
                return false;
            }
            else if (banner_limit > 0)
            {
                if (p_count_trigger >= banner_limit)
                {
                    handleCreateBanner(m_current_banner);
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return true;
        }
        return false;
    }

    int p_count_trigger = 0;

    public void Trigger()
    {
        if (m_started)
        {
            p_count_trigger++;
            if (!TryShowBanner())
            {
                Reset();
                TakeBanner();
            }
        }
    }

    public IEnumerator Update()
    {
        yield return null;
    }
}
