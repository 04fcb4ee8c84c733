using UnityEngine;

/// <summary>
/// Promo addresses and paths, the banner prefab suffix, the store link and the promo statistics.
/// </summary>
public static class PromoHelper
{
    private const string BANNERS_URL = "http://content.example/promo/banners.xml";
    private const string STATS_URL = "http://stats.example/promo/";

    public static void SendStat(BannerModel model)
    {
        SendEvent("click", Param("banner", model.GetID()));
    }

    public static void OpenStore(string url)
    {
        Application.OpenURL(url);
    }

    public static void SendStatInAppEvent(string itemId, string receipt)
    {
        SendEvent("inapp", Param("item", itemId) + Param("receipt", receipt));
    }

    public static void SendStatStartGame()
    {
        SendEvent("start", string.Empty);
    }

    /// <summary>
    /// Fire and forget: the request starts when the WWW is created and its answer is not read.
    /// </summary>
    private static void SendEvent(string name, string query)
    {
        new WWW(STATS_URL + name + "?device=" + WWW.EscapeURL(SystemInfo.deviceUniqueIdentifier)
            + Param("game", PromoDeviceManager.getCurrentGameId()) + query);
    }

    private static string Param(string name, string value)
    {
        return "&" + name + "=" + WWW.EscapeURL(value ?? string.Empty);
    }

    /// <summary>
    /// "HD" on tablet and desktop screens, nothing on phones: SmallBanner/BigBanner prefab suffix.
    /// </summary>
    public static string GetPrefixBanner()
    {
        return PromoDeviceManager.isScreenHD() ? "HD" : string.Empty;
    }

    public static string GetPathLocalXmlFile()
    {
        return CorePromo.GetRootPath() + "banners";
    }

    public static string CreateBannersUrl()
    {
        return BANNERS_URL + "?platform=" + WWW.EscapeURL(PromoDeviceManager.getCurrentPlatform())
            + Param("screen", PromoDeviceManager.getCurrentScreen())
            + Param("paid", PromoDeviceManager.getCurrentPaidType())
            + Param("game", PromoDeviceManager.getCurrentGameId())
            + Param("store", PromoDeviceManager.getCurrentStore())
            + Param("version", PromoDeviceManager.getCurrentVersion());
    }

    public static string FixSlashPath(string path)
    {
        return path.Replace('\\', '/');
    }
}
