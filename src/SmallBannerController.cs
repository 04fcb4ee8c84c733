/*
 * Rotates small banners from the whole store. Each Update run shows one banner for its M interval
 * and then pauses for its Z interval. It runs only between Start and Stop, and Trigger does
 * nothing here, so timing alone drives it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

internal class SmallBannerController : IPromoController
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

    public SmallBannerController(PromoStore store)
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
        }

        m_started = false;
    }

    public void Start()
    {
        m_started = true;
    }

    public void Trigger()
    {

    }

    public void Show()
    {
        handleShowBanner(m_current_banner);
    }

    public void Hide()
    {
        handleHideBanner(m_current_banner);
    }

    /// <summary>
    /// The index advances on every call, so a banner whose small texture is not ready is skipped
    /// until the rotation comes round to it again.
    /// </summary>
    private void TakeBanner()
    {
        BannerModel model = m_store.GetBannerByIncrementIndex(index++);
        if (model != null && model.IsReady(BannerPromoTextures.Small))
        {
            m_current_banner = model;
        }
        else
        {
            m_current_banner = null;
        }
    }

    /// <summary>
    /// One run of this coroutine handles at most one banner; nothing in it loops.
    /// </summary>
    public IEnumerator Update()
    {
        if (m_started)
        {
            TakeBanner();
            if (m_current_banner != null)
            {
                handleCreateBanner.Invoke(m_current_banner);
                yield return new WaitForSeconds(m_current_banner.GetIntervalM());
                // Stop has already destroyed the banner if it came during the wait.
                if (m_started)
                    handleDestroyBanner.Invoke(m_current_banner);
                // Stop leaves m_current_banner set, so this pause still reads the same model.
                yield return new WaitForSeconds(m_current_banner.GetIntervalZ());
            }
        }
        yield return null;
    }
}
