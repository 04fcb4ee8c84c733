/// <summary>
/// Builds, shows and hides the banner views for CorePromo and its banner controllers.
/// </summary>
public interface IPromoDelegate
{
    void InitializePromo(CorePromo corePromo);

    void InitializeSmallBanner();

    void CreateSmallBanner(BannerModel model);

    void DestroySmallBanner(BannerModel model);

    void HideSmallBanner(BannerModel model);

    void ShowSmallBanner(BannerModel model);

    void InitializeBigBanner();

    void CreateBigBanner(BannerModel model);

    void DestroyBigBanner(BannerModel model);

    void HideBigBanner(BannerModel model);

    void ShowBigBanner(BannerModel model);
}
