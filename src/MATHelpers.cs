/*
 * Routes game events to analytics: each public method reports one event to UnityAnalytics, to
 * Design or Business from GA.API, or to PromoHelper, then raises a matching static event. Every
 * event starts with an empty handler, so it can be raised without subscribers and without a null
 * check. Purchase also repacks the store receipt into a small JSON object, shaped differently per
 * billing platform.
 */
using UnityEngine;
using Com.MobileAppTracking;
using Unibill.Impl;
using System.Text;
using System.Globalization;
using GA.API;
using UnityEngine.Cloud.Analytics;
using System.Collections.Generic;

public delegate void OnEventOpenElement(ru.cyvomex.tanks.Element element);
public delegate void OnEventPurchase();
public delegate void OnEventTutorialCompleted();
public delegate void OnEventShare();
public delegate void OnEventUseTip();
public delegate void OnEventGameInitialized();
public delegate void OnEventAchievementUnlocked();
public delegate void OnEventViewElement();

public class MATHelpers : MonoBehaviour {	
	
	public static event OnEventOpenElement handleEventOpenElement = (ru.cyvomex.tanks.Element element) => {};
	public static event OnEventPurchase handlePurchase = () => {};
	public static event OnEventTutorialCompleted handleTutorialCompleted = () => {};
	public static event OnEventShare handleShare = () => {};
	public static event OnEventUseTip handleUseTip = () => {};
	public static event OnEventGameInitialized handleEventGameInitialized = () => {};
	public static event OnEventAchievementUnlocked handleAchievementUnlocked = () => {};
	public static event OnEventViewElement handleViewElement = () => {};
	
	public static void AchievementUnlocked(ru.cyvomex.tanks.achievement.Achievement achievement){
		Design.NewEvent("ACHIEVEMENT:" + achievement.id);

		handleAchievementUnlocked();
	}
	
	public static void Purchase(ShopItemModel shopItemModel, string receiptItem){				
		// The invariant culture makes "0.99" parse the same under locales that use a comma as the
		// decimal separator.
		UnityAnalytics.Transaction(shopItemModel.ItemId, System.Decimal.Parse(shopItemModel.Cost, System.Globalization.CultureInfo.InvariantCulture), "USD", null, null);

        Design.NewEvent("SHOP:BUY:" + shopItemModel.ItemId);
        // Business takes an integer amount in cents. A Cost of "2.99" becomes 299, and RoundToInt
        // absorbs float rounding error.
        Business.NewEvent(shopItemModel.ItemId, "USD", Mathf.RoundToInt(float.Parse(shopItemModel.Cost, System.Globalization.CultureInfo.InvariantCulture)*100f));
		
		handlePurchase();

		// In the editor, analytics and subscribers still run, but no receipt is parsed or sent to
		// PromoHelper.
		if (Application.isEditor)
			return;
		
		if (Unibiller.BillingPlatform == BillingPlatform.AmazonAppstore) {
			// On AmazonAppstore, the URL-escaped receiptId and the userId are repacked and handed
			// to PromoHelper as plain JSON text.
			JSONObject receipt = new JSONObject(receiptItem);
			
			string purchaseToken = WWW.EscapeURL(receipt.GetField("receiptId").str);
			string userId = receipt.GetField("userId").str;
            // The doubled braces are literal braces, giving for example {"purchaseToken": "abc",
            // "userId": "u1"}.
            receiptItem = string.Format("{{\"purchaseToken\": \"{0}\", \"userId\": \"{1}\"}}", purchaseToken, userId);

			byte[] toEncodeAsBytes  = System.Text.Encoding.UTF8.GetBytes(receiptItem);
			string encodedReceipt = System.Convert.ToBase64String(toEncodeAsBytes);
			
            PromoHelper.SendStatInAppEvent(shopItemModel.ItemId, receiptItem);
		}
		else {
			// Other platforms supply json and signature fields. These are repacked as Data/Sig,
			// UTF-8 encoded and sent in Base64.
			JSONObject receipt = new JSONObject(receiptItem);
			
			string data = WWW.EscapeURL(receipt.GetField("json").str);
			string signature = receipt.GetField("signature").str;

            receiptItem = string.Format("{{\"Data\": \"{0}\", \"Sig\": \"{1}\"}}", data, signature);

            byte[] toEncodeAsBytes = System.Text.Encoding.UTF8.GetBytes(receiptItem);
			string encodedReceipt = System.Convert.ToBase64String(toEncodeAsBytes);
            
            PromoHelper.SendStatInAppEvent(shopItemModel.ItemId, encodedReceipt);
		}
	}
	
	public static void TutorialCompleted(){
		UnityAnalytics.CustomEvent("Tutorial Completed", new Dictionary<string, object>());
		
		Design.NewEvent("TUTORIAL:COMPLEATED");

		handleTutorialCompleted();
	}
	
	public static void Share(string socialName, string shareType){
		Dictionary<string, object> shareEvent = new Dictionary<string, object>();
		shareEvent["social"] = socialName;
		shareEvent["type"] = shareType;

		UnityAnalytics.CustomEvent("Share", shareEvent);
		
		Design.NewEvent("SHARE:"+socialName+":"+shareType);
		
		handleShare();
	}
	
	public static void GameInitialized(){		
		handleEventGameInitialized();

        PromoHelper.SendStatStartGame();
	}
	
	public static void ViewNewElement(){
		handleViewElement();
	}
	
	public static void UseTip(string tipName){
		Dictionary<string, object> useTipEvent = new Dictionary<string, object>();
		useTipEvent["type"] = tipName;
		
		UnityAnalytics.CustomEvent("Use Tip", useTipEvent);
		
		Design.NewEvent("SHOP:USE_TIP:"+ tipName);
		
		handleUseTip();
	}
	
	public static void OpenElement(ru.cyvomex.tanks.Element element){
		ru.cyvomex.tanks.Nation nation = element.Group.Nation;
		
		int count = nation.GetElementsCount(true);

		// A progress event fires when the count is a multiple of 15, such as 15 or 30. A COMPLETED
		// event fires when it equals GetElementsCount(false), and both can fire for the same
		// element.
		if (count% 15 == 0){
			Design.NewEvent("PROGRESS:" + nation.code + ":" + count);
		}
		
		if (count == nation.GetElementsCount(false)){
			Design.NewEvent("PROGRESS:" + nation.code + ":COMPLETED");
		}

		handleEventOpenElement(element);
	}
}
