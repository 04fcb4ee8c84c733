/// <summary>
/// Which banner image a PromoTextureStore task fetches: Small, Medium or High.
/// </summary>
public enum BannerPromoTextures
{
    Small,
    Medium,
    High
}
