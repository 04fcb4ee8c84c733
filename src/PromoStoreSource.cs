/// <summary>
/// Where a banner list came from, as given to IPromoStoreDelegate.HandleListBanners.
/// </summary>
public enum PromoStoreSource
{
    Internet,
    File
}
