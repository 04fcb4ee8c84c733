/*
 * Bridges Unibiller purchase completion into the game. Initialize hooks onPurchaseComplete and
 * subscribes the tracker to OnItemPurchased, so a completed purchase fills the model's market
 * fields, raises OnItemPurchased, plays a sound, reports to Server and calls MATHelpers.Purchase.
 * Initialize must run only once, because each call adds both handlers again and duplicates every
 * report.
 */
using System;
using UnityEngine.Cloud.Analytics;
using ru.cyvomex.tanks.audio;

public delegate void GoodBalanceChangedHandler(ShopItemModel item);
public delegate void ItemPurchasedHandler(ShopItemModel item, string receipt);

public class StoreEventsWrapper {

	public static event GoodBalanceChangedHandler OnGoodBalanceChanged;
    public static event ItemPurchasedHandler OnItemPurchased;
	
	public static void ItemPurchased(string productId, string receipt){
        // shopItem is null for an unknown id and is passed to subscribers as it is.
        ShopItemModel shopItem = InGameStoreWrapper.GetItemByItemId(productId);
        if (OnItemPurchased != null)
		    OnItemPurchased(shopItem, receipt);
	}
	
	public static void GoodBalanceChanged(string productId){
        ShopItemModel shopItem = InGameStoreWrapper.GetItemByItemId(productId);
        if (OnGoodBalanceChanged != null)
            OnGoodBalanceChanged(shopItem);
	}
	
	static Action<PurchasableItem> unibillerPurchaseComplete = (item) => 
    {
        UnityEngine.Debug.Log("Unibiller.onPurchaseComplete called");

        // Copies the store's currency, title and local id onto the shared static model, so later
        // readers of that model see them.
        ShopItemModel shopItem = InGameStoreWrapper.GetItemByItemId(item.Id);
        
        shopItem.MarketCurrencyCode = item.isoCurrencySymbol;
        shopItem.MarketTitle = item.localizedTitle;
        shopItem.ProductId = item.LocalId;

        if (OnItemPurchased != null)
            OnItemPurchased(shopItem, item.receipt);
    };
	
    static ItemPurchasedHandler trackPurchaseTransaction = (ShopItemModel item, string receipt) =>
    {
        AudioFxSound.Instance.Play("Tank_Masters_15");

        UnityEngine.Debug.Log("Server.Instance.Purchase");
        Server.Instance.Purchase(item, receipt, (error) => {
            if (error != null) {
                UnityEngine.Debug.LogWarning("Can't complete purchase, error: " + error);
            }
        });
        MATHelpers.Purchase(item, receipt);
    };
    					
    public static void Initialize() {
        Unibiller.onPurchaseComplete += unibillerPurchaseComplete;

        OnItemPurchased += trackPurchaseTransaction;
    }

}
