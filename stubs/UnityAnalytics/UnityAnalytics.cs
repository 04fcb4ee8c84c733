// Stand-in for Unity Analytics (UnityEngine.Cloud.Analytics.UnityAnalytics): events go by WWW POST
// to the analytics stand-in server (api.uca.cloud.unity3d.com).
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		private static string appId;

		public static void StartSDK (string appId)
		{
			UnityAnalytics.appId = appId;
			Send ("appStart", new Dictionary<string, object> ());
		}

		public static void Transaction (string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
		{
			Dictionary<string, object> data = new Dictionary<string, object> ();
			data ["productid"] = productId;
			data ["amount"] = amount;
			data ["currency"] = currency;
			data ["receipt"] = receiptPurchaseData;
			data ["signature"] = signature;
			Send ("transaction", data);
		}

		public static void CustomEvent (string customEventName, IDictionary<string, object> eventData)
		{
			Dictionary<string, object> data = new Dictionary<string, object> ();
			data ["name"] = customEventName;
			data ["custom_params"] = eventData;
			Send ("custom", data);
		}

		private static void Send (string type, Dictionary<string, object> data)
		{
			data ["type"] = type;
			data ["appid"] = appId;
			data ["userid"] = SystemInfo.deviceUniqueIdentifier;
			Dictionary<string, string> headers = new Dictionary<string, string> ();
			headers ["Content-Type"] = "application/json";
			new WWW ("https://api.uca.cloud.unity3d.com/v1/events", System.Text.Encoding.UTF8.GetBytes (JsonSerializer.Serialize (data)), headers);
		}
	}
}
