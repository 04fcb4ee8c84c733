// Stand-in for GameAnalytics (GA.SettingsGA, GA.API.Design, GA.API.Business, API.GenericInfo):
// events go by WWW POST to the analytics stand-in server (api.gameanalytics.com).
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace GA
{
	public static class SettingsGA
	{
		private static readonly string session = System.Guid.NewGuid ().ToString ("N");

		public static string GameKey { get; private set; }
		internal static string UserID { get; private set; }

		/// <summary>
		/// This stub ignores secretKey and sends no Authorization header, while the GameAnalytics
		/// SDK signs each request with that key.
		/// </summary>
		public static void SetKeys (string gameKey, string secretKey)
		{
			GameKey = gameKey;
		}

		public static void SetCustomUserID (string customID)
		{
			UserID = customID;
		}

		internal static void Send (string category, Dictionary<string, object> data)
		{
			data ["user_id"] = UserID;
			data ["session_id"] = session;
			byte[] body = System.Text.Encoding.UTF8.GetBytes (JsonSerializer.Serialize (new object[] { data }));
			Dictionary<string, string> headers = new Dictionary<string, string> ();
			headers ["Content-Type"] = "application/json";
			new WWW ("http://api.gameanalytics.com/1/" + GameKey + "/" + category, body, headers);
		}
	}
}

namespace GA.API
{
	public static class Design
	{
		public static void NewEvent (string eventName)
		{
			Dictionary<string, object> data = new Dictionary<string, object> ();
			data ["event_id"] = eventName;
			SettingsGA.Send ("design", data);
		}
	}

	public static class Business
	{
		public static void NewEvent (string eventName, string currency, int amount)
		{
			Dictionary<string, object> data = new Dictionary<string, object> ();
			data ["event_id"] = eventName;
			data ["currency"] = currency;
			data ["amount"] = amount;
			SettingsGA.Send ("business", data);
		}
	}
}

public static class API
{
	public static class GenericInfo
	{
		public static string UserID {
			get { return GA.SettingsGA.UserID; }
		}
	}
}
