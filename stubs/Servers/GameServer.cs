// Stand-in for the game's Parse server (api.parse.com/1/functions: authorize, event, *_validate):
// keeps each device's tip balances, border end times and events, and checks purchase receipts.
// Its store outlives the app: GameServer.json in the data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace Servers
{
	public class GameServer : OnlineServer
	{
		public class Device
		{
			public readonly Dictionary<string, int> Tips = new Dictionary<string, int> ();
			public readonly Dictionary<string, DateTime> BorderEnds = new Dictionary<string, DateTime> ();
			public readonly List<string> Events = new List<string> ();

			public int SecondsLeft (string border)
			{
				DateTime end;
				return BorderEnds.TryGetValue (border, out end) ? Math.Max (0, (int)(end - DateTime.UtcNow).TotalSeconds) : 0;
			}
		}

		private static readonly string[] tips = { "tip_element", "tip_group", "tip_reaction" };
		private static readonly string[] borders = { "border_noreaction", "border_lastelement", "border_duplicate" };
		// What each product credits: a balance and an amount (tips, or seconds of a border).
		private static readonly Dictionary<string, KeyValuePair<string, int>> products = new Dictionary<string, KeyValuePair<string, int>> {
			{ "tip.element.item", new KeyValuePair<string, int> ("tip_element", 1) },
			{ "tip.group.item", new KeyValuePair<string, int> ("tip_group", 1) },
			{ "tip.combination.item", new KeyValuePair<string, int> ("tip_reaction", 1) },
			{ "dthd.tip.elements.pack", new KeyValuePair<string, int> ("tip_element", 10) },
			{ "dthd.tip.group.pack", new KeyValuePair<string, int> ("tip_group", 10) },
			{ "dthd.tip.combination.pack", new KeyValuePair<string, int> ("tip_reaction", 10) },
			{ "dthd.border.noreactionnew", new KeyValuePair<string, int> ("border_noreaction", 43200) },
			{ "dthd.border.lastelementnew", new KeyValuePair<string, int> ("border_lastelement", 43200) },
			{ "dthd.border.duplicatenew", new KeyValuePair<string, int> ("border_duplicate", 43200) }
		};

		// Devices by id (SystemInfo.deviceUniqueIdentifier).
		public readonly Dictionary<string, Device> Devices = new Dictionary<string, Device> ();
		private readonly HashSet<string> orders = new HashSet<string> ();

		private class Store
		{
			public Dictionary<string, Device> Devices;
			public HashSet<string> Orders;
		}

		private static readonly JsonSerializerOptions storeFormat = new JsonSerializerOptions {
			IncludeFields = true,
			PreferredObjectCreationHandling = System.Text.Json.Serialization.JsonObjectCreationHandling.Populate
		};

		private static string StoreFile {
			get { return Path.Combine (Application.persistentDataPath, "GameServer.json"); }
		}

		// Reads the store the server kept before.
		public GameServer ()
		{
			if (File.Exists (StoreFile)) {
				Store store = JsonSerializer.Deserialize<Store> (File.ReadAllText (StoreFile), storeFormat);
				Devices = store.Devices;
				orders = store.Orders;
			}
		}

		// The store's signature of a purchase (the stand-in billing signs with it, the server checks it).
		internal static string Signature (string purchaseData)
		{
			// Unlike Google Play, which signs the purchase data with RSA under the app's key and
			// sends the signature in base64, this is a SHA-256 of the data alone, in lowercase
			// hex.
			return Convert.ToHexString (SHA256.HashData (Encoding.UTF8.GetBytes (purchaseData))).ToLowerInvariant ();
		}

		private static string Field (Dictionary<string, string> form, string name)
		{
			string value;
			return form.TryGetValue (name, out value) ? value : null;
		}

		// Fields the game escaped once more before adding them to the form.
		private static string Unescape (string s)
		{
			return s == null ? null : Uri.UnescapeDataString (s.Replace ('+', ' '));
		}

		private static double Number (string s)
		{
			double d;
			return double.TryParse ((s ?? "").Replace (',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
		}

		protected override StandInResponse Answer (StandInRequest request)
		{
			string function = request.Path.Substring (request.Path.LastIndexOf ('/') + 1);
			Dictionary<string, string> form = request.Form;
			string id = Field (form, "id");
			if (request.Method != "POST" || !request.Path.StartsWith ("/1/functions/") || id == null) {
				return Json (400, new { code = 141, error = "Bad request" });
			}
			Device device;
			Devices.TryGetValue (id, out device);
			bool ok;
			if (function == "authorize") {
				if (device == null) {
					device = new Device ();
					Devices [id] = device;
					bool isNew = Field (form, "is_new_device") == "1";
					foreach (string t in tips) {
						device.Tips [t] = isNew ? 10 : (int)Number (Field (form, t));
					}
					foreach (string b in borders) {
						device.BorderEnds [b] = DateTime.UtcNow.AddSeconds (isNew ? 0 : Math.Max (0, Number (Field (form, b))));
					}
				}
				string events = Unescape (Field (form, "events"));
				if (!string.IsNullOrEmpty (events)) {
					foreach (JsonElement e in JsonDocument.Parse (events).RootElement.EnumerateArray ()) {
						JsonElement receipt;
						Apply (device, e.GetProperty ("type").GetString (), e.TryGetProperty ("receipt", out receipt) ? Unescape (receipt.GetString ()) : null);
					}
				}
				ok = true;
			} else if (device == null) {
				ok = false;
			} else if (function == "event") {
				ok = Apply (device, Field (form, "type"), null);
			} else if (function.EndsWith ("_validate")) {
				string receipt = Field (form, "receipt");
				if (receipt == null && Field (form, "original_json") != null) {
					Dictionary<string, string> r = new Dictionary<string, string> ();
					r ["json"] = Unescape (Field (form, "original_json"));
					r ["signature"] = Field (form, "signature");
					receipt = JsonSerializer.Serialize (r);
				}
				ok = Apply (device, Field (form, "product_id"), receipt ?? "");
			} else {
				return Json (400, new { code = 141, error = "Invalid function: " + function });
			}
			Debug.Log ("[GameServer] /" + function + " " + id + (ok ? "" : " refused"));
			if (!ok) {
				return Json (200, new { result = false });
			}
			File.WriteAllText (StoreFile, JsonSerializer.Serialize (new Store { Devices = Devices, Orders = orders }, storeFormat));
			Dictionary<string, int> result = new Dictionary<string, int> (device.Tips);
			foreach (string b in borders) {
				result [b] = device.SecondsLeft (b);
			}
			return Json (200, new { result = result });
		}

		// A tip used, the tutorial completed, or (with a receipt) a purchase to check and credit.
		private bool Apply (Device device, string type, string receipt)
		{
			KeyValuePair<string, int> credit = new KeyValuePair<string, int> ();
			bool known = type != null && products.TryGetValue (type, out credit);
			if (receipt != null) {
				if (!known || !Valid (receipt, type)) {
					Debug.Log ("[GameServer] Invalid purchase of " + type);
					return false;
				}
				if (credit.Key.StartsWith ("tip")) {
					device.Tips [credit.Key] += credit.Value;
				} else {
					DateTime end = device.BorderEnds [credit.Key];
					device.BorderEnds [credit.Key] = (end > DateTime.UtcNow ? end : DateTime.UtcNow).AddSeconds (credit.Value);
				}
				device.Events.Add ("purchase " + type);
			} else if (known && credit.Value == 1) {
				device.Tips [credit.Key] = Math.Max (0, device.Tips [credit.Key] - 1);
				device.Events.Add (type);
			} else if (type == "tutorialCompleted") {
				device.Events.Add (type);
			} else {
				return false;
			}
			return true;
		}

		// A Google Play receipt: the purchase data (this product, an order not seen before) and its signature.
		private bool Valid (string receipt, string productId)
		{
			try {
				JsonElement r = JsonDocument.Parse (receipt).RootElement;
				string json = r.GetProperty ("json").GetString ();
				JsonElement data = JsonDocument.Parse (json).RootElement;
				string order = data.GetProperty ("orderId").GetString ();
				return r.GetProperty ("signature").GetString () == Signature (json) && data.GetProperty ("productId").GetString () == productId && orders.Add (order);
			} catch (Exception) {
				return false;
			}
		}
	}
}
