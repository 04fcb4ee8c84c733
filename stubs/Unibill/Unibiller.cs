// Stand-in for Unibill (Unibiller, PurchasableItem, UnibillState, BillingPlatform): a Google Play
// store whose catalogue is Resources/unibillInventory.json. Nothing is paid until a test calls MarkPaid.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace Unibill.Impl
{
	public enum BillingPlatform
	{
		GooglePlay,
		AmazonAppstore
	}
}

public enum UnibillState
{
	SUCCESS,
	CRITICAL_ERROR
}

public class PurchasableItem
{
	public string Id { get; internal set; }
	public string LocalId { get; internal set; }
	public string localizedTitle { get; internal set; }
	public string localizedPriceString { get; internal set; }
	public string isoCurrencySymbol { get; internal set; }
	public string receipt { get; internal set; }

	public override string ToString ()
	{
		return Id + " " + localizedPriceString;
	}
}

public static class Unibiller
{
	private static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem> ();
	private static readonly List<string> waiting = new List<string> ();
	private static readonly List<string> payments = new List<string> ();
	private static readonly JsonSerializerOptions plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseComplete;

	static Unibiller ()
	{
		Engine.Resetters.Add (delegate {
			onBillerReady = null;
			onPurchaseComplete = null;
			waiting.Clear ();
			payments.Clear ();
		});
		Engine.Tickers.Add (Complete);
	}

	public static Unibill.Impl.BillingPlatform BillingPlatform {
		get { return Unibill.Impl.BillingPlatform.GooglePlay; }
	}

	public static void Initialise ()
	{
		items.Clear ();
		TextAsset inventory = Resources.Load<TextAsset> ("unibillInventory");
		if (inventory != null) {
			foreach (JsonElement e in JsonDocument.Parse (inventory.text).RootElement.GetProperty ("items").EnumerateArray ()) {
				PurchasableItem item = new PurchasableItem ();
				item.Id = item.LocalId = e.GetProperty ("id").GetString ();
				item.localizedTitle = e.GetProperty ("title").GetString ();
				item.localizedPriceString = e.GetProperty ("price").GetString ();
				item.isoCurrencySymbol = e.GetProperty ("currency").GetString ();
				items [item.Id] = item;
			}
		}
		Debug.Log ("[Unibill] " + items.Count + " products on " + BillingPlatform);
		if (onBillerReady != null) {
			onBillerReady (items.Count > 0 ? UnibillState.SUCCESS : UnibillState.CRITICAL_ERROR);
		}
	}

	public static PurchasableItem GetPurchasableItemById (string id)
	{
		PurchasableItem item;
		return id != null && items.TryGetValue (id, out item) ? item : null;
	}

	public static void initiatePurchase (string productId, string developerPayload)
	{
		if (GetPurchasableItemById (productId) == null) {
			Debug.LogWarning ("[Unibill] Unknown product " + productId);
			return;
		}
		Debug.Log ("[Unibill] Purchase of " + productId + " waits for payment");
		waiting.Add (productId);
	}

	// Stand-in only: the player pays for one purchase of the product (a waiting one, or the next).
	public static void MarkPaid (string productId)
	{
		payments.Add (productId);
	}

	// Each frame: a waiting purchase that has been paid completes with a Google Play receipt.
	private static void Complete ()
	{
		foreach (string id in waiting.ToArray ()) {
			if (!payments.Remove (id)) {
				continue;
			}
			waiting.Remove (id);
			PurchasableItem item = items [id];
			Dictionary<string, object> data = new Dictionary<string, object> ();
			data ["orderId"] = "GPA." + Guid.NewGuid ().ToString ("N").Substring (0, 20);
			data ["productId"] = item.LocalId;
			data ["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds ();
			data ["purchaseState"] = 0;
			string json = JsonSerializer.Serialize (data, plain);
			Dictionary<string, string> receipt = new Dictionary<string, string> ();
			receipt ["json"] = json;
			receipt ["signature"] = Servers.GameServer.Signature (json);
			item.receipt = JsonSerializer.Serialize (receipt, plain);
			Debug.Log ("[Unibill] Purchase of " + id + " completed");
			if (onPurchaseComplete != null) {
				onPurchaseComplete (item);
			}
		}
	}
}
