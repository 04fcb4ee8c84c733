/*
 * Receives a banner list together with whether it came from Internet or File.
 */
using System.Collections.Generic;

public interface IPromoStoreDelegate
{
    void HandleListBanners(List<BannerModel> list, PromoStoreSource sender);
}
