/// <summary>
/// A struct, so CorePromo has usable settings even when SetSettings is never called.
/// </summary>
public struct PromoSettings
{
    public bool p_smallBannerEnabled;
    public bool p_bigBannerEnabled;
}
