/*
 * Describes one shop product: a fixed name, description, id and a cost string that MATHelpers
 * reports as USD. It also has market fields filled on purchase completion and a lookup of the
 * store's localized price.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;

public class ShopItemModel {
    public string Name;
    public string Description;
    public string ItemId;
    public string Cost; 
    public string MarketCurrencyCode;
    public string MarketTitle;
    public string ProductId;
    public string WP8PriceString;

    public ShopItemModel(string name, string description, string itemId, string cost) {
        this.Name = name;
        this.Description = description;
        this.ItemId = itemId;
        this.Cost = cost;
    }

    public string GetMarketCost() {
        PurchasableItem item = Unibiller.GetPurchasableItemById(ItemId);
        return item.localizedPriceString;
    }
}
