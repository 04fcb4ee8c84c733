/*
 * Keeps item balances as PlayerPrefs integers keyed by product id, saves after each change and
 * announces it through StoreEventsWrapper.GoodBalanceChanged. BuyItem only starts a Unibiller
 * purchase.
 */
using UnityEngine.Cloud.Analytics;

public class ShopInventoryWrapper {

    public static void TakeItem(string productId, int count = 1) {
        int balance = UnityEngine.PlayerPrefs.GetInt(productId, 0);
        // If the balance is below count, nothing is taken or saved and no event is raised.
        if (balance >= count) {
            UnityEngine.PlayerPrefs.SetInt(productId, balance - count);
            UnityEngine.PlayerPrefs.Save();
            StoreEventsWrapper.GoodBalanceChanged(productId);
        }
    }

    public static int GetItemBalance(string productId) {
        return UnityEngine.PlayerPrefs.GetInt(productId, 0);
    }

    public static void BuyItem(string productId) {
        UnityEngine.Debug.Log("Unibiller.initiatePurchase: " + productId);
        Unibiller.initiatePurchase(productId, string.Empty);
    }

    public static void GiveItem(string productId, int count) {
        int balance = UnityEngine.PlayerPrefs.GetInt(productId, 0);
        UnityEngine.PlayerPrefs.SetInt(productId, balance + count);
        UnityEngine.PlayerPrefs.Save();
        StoreEventsWrapper.GoodBalanceChanged(productId);
    }

    public static void SetItem(string productId, int count) {
        int balance = GetItemBalance(productId);
        // Moves the balance to count by the difference: balance 5 with count 2 takes 3, balance 1
        // with count 4 gives 3, and equal values do nothing.
        if (balance > count) {
            TakeItem(productId, balance - count);
        }
        else if (balance < count) {
            GiveItem(productId, count - balance);
        }
    }
}
