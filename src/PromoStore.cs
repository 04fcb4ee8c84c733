/*
 * Holds the merged banner catalog, keyed by banner ID. It is filled from a local list file and,
 * when a connectivity check passes, from a downloaded list. Both sources arrive as text through
 * the downloader callbacks, are parsed into models, stamped with their source and merged, so a
 * later list replaces entries with the same ID. The handleConnector event fires before the merge
 * and handleUpdate after it. The index getters let controllers cycle through the whole catalog or
 * one source's subset.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class PromoStore : IPromoDelegateDownloader
{
    public delegate void OnUpdateBanners(List<BannerModel> list, PromoStoreSource sender);
    public delegate void OnConnector(List<BannerModel> list, PromoStoreSource sender);

    Dictionary<string, BannerModel> m_list_banner;

    PromoDownloader m_downloader;
    PromoJBController m_behaviour;

    public event OnUpdateBanners handleUpdate = delegate { };
    public event OnUpdateBanners handleConnector = delegate { };

    public PromoStore(PromoJBController behaviour)
    {
        m_behaviour = behaviour;
        m_downloader = new PromoDownloader(this);
        m_list_banner = new Dictionary<string, BannerModel>(2);
    }

    private void LoadLocalBanners()
    {
        string pathOfList = PromoHelper.GetPathLocalXmlFile();
        if (!string.IsNullOrEmpty(pathOfList))
        {
            Debug.Log("[Promo] Start load the list banners from file " + pathOfList);
            m_downloader.LoadFromFile(pathOfList);
        }
    }

    private void LoadExternalBanners()
    {
        string listUrl = PromoHelper.CreateBannersUrl();
        if (!string.IsNullOrEmpty(listUrl))
        {
            Debug.Log("[Promo] Start load external the list banners " + listUrl);
            m_behaviour.StartCoroutine(m_downloader.Load(listUrl));
        }
    }


    /// <summary>
    /// Listeners of handleConnector run while the dictionary still lacks this list, while those of
    /// handleUpdate see it merged.
    /// </summary>
    private void SetListBanners(List<BannerModel> list, PromoStoreSource source)
    {
        PrepareList(list, source);
        handleConnector(list, source);

        foreach (BannerModel model in list)
        {
            m_list_banner[model.GetID()] = model;
        }

        Debug.Log("[Promo] Load banner " + list.Count + " from " + source);
        handleUpdate(list, source);
    }

    private bool ExistsBanner(BannerModel model)
    {
        return m_list_banner.ContainsKey(model.GetID());
    }

    /// <summary>
    /// Returns a new list on each call, in the dictionary's enumeration order, which Dictionary
    /// does not specify. Index-based cycling relies on that order staying the same between calls.
    /// </summary>
    public List<BannerModel> GetListBanner()
    {
        return m_list_banner.Values.ToList();
    }

    public List<BannerModel> GetListInternetBanner()
    {
        List<BannerModel> list = GetListBanner();
        return list.FindAll((m) => { return m.GetSource() == PromoStoreSource.Internet; });
    }

    public List<BannerModel> GetListLocalBanner()
    {
        List<BannerModel> list = GetListBanner();
        return list.FindAll((m) => { return m.GetSource() == PromoStoreSource.File; });
    }

    private void PrepareList(List<BannerModel> list, PromoStoreSource source)
    {
        foreach (BannerModel model in list)
        {
            model.SetSource(source);
        }
    }
    public void UpdateBanners()
    {
        LoadLocalBanners();
        m_behaviour.StartCoroutine(UpdateBannersCoroutine());
    }

    /// <summary>
    /// Yielding the started coroutine suspends this one until CheckConnect completes, so
    /// m_connection is read after the check.
    /// </summary>
    private IEnumerator UpdateBannersCoroutine()
    {
        yield return m_behaviour.StartCoroutine(m_downloader.CheckConnect());
        if (m_downloader.m_connection)
        {
            LoadExternalBanners();
        }
    }

    private void HandleTextData(string text, PromoStoreSource sender)
    {
        List<BannerModel> list = PromoParse.ParseDocument(text);
        SetListBanners(list, sender);
    }

    public void HandleLoadData(WWW www)
    {
        if (!string.IsNullOrEmpty(www.text))
        {
            HandleTextData(www.text, PromoStoreSource.Internet);
        }
    }

    public void HandleFailed(string error)
    {
        Debug.LogError("[Promo] " + error);
    }

    public void HandleLoadDataFile(object content)
    {
        TextAsset ta = content as TextAsset;
        if (!string.IsNullOrEmpty(ta.text))
        {
            HandleTextData(ta.text, PromoStoreSource.File);
        }
    }

    public IEnumerator Update()
    {
        yield return null;
    }

    public int Count()
    {
        return m_list_banner.Count();
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for an unknown ID instead of returning
    /// null.
    /// </summary>
    public BannerModel GetBannerByID(string bannerId)
    {
        return m_list_banner[bannerId];
    }

    public BannerModel GetBannerByIncrementIndex(int desiredIndex)
    {
        return GetBannerByIncrementIndexList(GetListBanner(), desiredIndex);
    }
    /// <summary>
    /// Wraps any index into range: with 3 banners, 7 gives 7 % 3 = 1. C# keeps the sign of the
    /// dividend, so -1 gives -1, which Math.Max turns into 0. This also covers a counter that has
    /// overflowed past int.MaxValue. An empty list logs and returns null.
    /// </summary>
    public BannerModel GetBannerByIncrementIndexList(List<BannerModel> list, int desiredIndex)
    {
        int count = list.Count;
        if (count > 0)
        {
            desiredIndex = Math.Max(desiredIndex % count, 0);
            if (list[desiredIndex] != null)
            {
                return list[desiredIndex];
            }
        }
        else
        {
            Debug.Log("[Promo] Count banner zero");
        }
        return null;
    }
}
