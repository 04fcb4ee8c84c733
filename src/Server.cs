/*
 * Talks to a remote functions endpoint for device authorization, tip and tutorial events and
 * purchase receipt validation, applying the user data each successful reply returns to shop
 * balances and border timers. Events that cannot be sent are kept as a JSON array in PlayerPrefs
 * under "offline_events", and AuthorizeUser uploads them when connectivity returns or before the
 * next request. Requests run one at a time through makeRequest, and any network error marks the
 * connection lost, which schedules a reachability check every 90 seconds until the network is
 * reachable. Awake sets Instance and Start authorizes once.
 */
using System.Collections;
using UnityEngine;

using JsonArray = System.Collections.Generic.List<System.Object>;
using JsonObject =  System.Collections.Generic.Dictionary<string,System.Object>;


public class Server : MonoBehaviour {

	/// <summary>
	/// Set while a WWW request is in flight; makeRequest calls arriving meanwhile wait and retry.
	/// </summary>
	private bool queryInProgress = false;
	private readonly string SERVER_URL = "https://api.parse.com/1/functions";
	
	private readonly string APPLICATION_ID = "YOUR_PARSE_APPLICATION_ID";
	private readonly string API_KEY = "YOUR_PARSE_REST_API_KEY";

	/// <summary>
	/// Seconds between reachability checks while the connection is marked lost.
	/// </summary>
	private readonly float CHECK_INTERNER_CONNECTION_EVERY = 90.0f;

	private bool hasInternerConnection = true;

	public bool HasInternetConnection {
		get { return hasInternerConnection; }
		// Setting false cancels any pending check and schedules one new check, so repeated
		// failures do not stack checks; setting true with stored offline events starts
		// AuthorizeUser to upload them.
		set {
			hasInternerConnection = value;
			if (!hasInternerConnection) {
				CancelInvoke("checkInternetConnection");
				Invoke("checkInternetConnection", CHECK_INTERNER_CONNECTION_EVERY);
			} else if (hasInternerConnection) {
				JSONObject offlineEvents = getCurrentOfflineEvents();
				Debug.Log("[Server] Interner connected, offlineEvents = " + offlineEvents.list.Count);
				if (offlineEvents.list.Count > 0) {
					AuthorizeUser();
				}
			}
		}
	}

	private void checkInternetConnection() {
		// Assigning through the property schedules another check while still unreachable, which
		// forms the polling loop.
		HasInternetConnection = Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static Server Instance {
		get;
		private set;
	}

	#region Utils

	private int getCurrentTimestamp() {
		// Whole seconds since the Unix epoch in UTC, truncated to int.
		return (int)((System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds);
	}

	private IEnumerator makeRequest(string url, WWWForm form, System.Action<JSONObject> callback) {
		if (queryInProgress) {
			// Busy: after 2 s a fresh coroutine retries the same request and this one ends, so it
			// keeps retrying until the flag clears.
			yield return new WaitForSeconds(2f);

			StartCoroutine(makeRequest(url, form, callback));
			yield break;
		}

		var headers	= form.headers;
		byte[] rawData = form.data;
		headers["X-Parse-REST-API-Key"] = API_KEY;
		headers["X-Parse-Application-Id"] = APPLICATION_ID;

		queryInProgress = true;
		WWW www = new WWW(SERVER_URL + url, rawData, headers);
		Debug.Log("[Server] Query url: " + SERVER_URL + url + ", data: " + System.Text.Encoding.UTF8.GetString(form.data));
		yield return www;
		// Cleared before the callback runs, so a callback may start its own request at once.
		queryInProgress = false;
		Debug.Log("[Server] Response www.text: " + www.text);
		
		if (!string.IsNullOrEmpty(www.error)) {
			// A failed request marks the connection lost, which schedules the next check, and
			// still calls back with an empty object; callers find no "result" field and take their
			// failure path.
			HasInternetConnection = false;
			callback(new JSONObject());
			Debug.LogWarning("[Server] Error in makeRequest: '" + www.error + "', checkInternetConnection will be called in " + CHECK_INTERNER_CONNECTION_EVERY + " seconds..");
		} else {
			JSONObject json = new JSONObject(www.text);
			callback(json);
		}
	}

	private void makeRequestWrapper(string url, WWWForm form, System.Action<JSONObject> callback) {
		// if we have saved events, we need to authorize user before executing this request
		if (PlayerPrefs.GetString("offline_events", string.Empty) != string.Empty) {
			AuthorizeUser((error) => {
				if (error == null) {
					StartCoroutine(makeRequest(url, form, callback));
					return;
				}
				Debug.LogWarning("[Server] Error in user authorization in makeRequestWrapper, error: " + error);
				callback(new JSONObject());
			});
			return;
		}

		StartCoroutine(makeRequest(url, form, callback));
	}

	private void processUserObj(JSONObject dataObj) {
		// User info
		ShopInventoryWrapper.SetItem("tip.element.item", (int)dataObj.GetField("tip_element").n);
		ShopInventoryWrapper.SetItem("tip.group.item", (int)dataObj.GetField("tip_group").n);
		ShopInventoryWrapper.SetItem("tip.combination.item", (int)dataObj.GetField("tip_reaction").n);
		ru.cyvomex.tanks.datahelpers.GameData.Instance.EnableElementBordersOn(dataObj.GetField("border_noreaction").n, "dthd.border.noreactionnew");
		ru.cyvomex.tanks.datahelpers.GameData.Instance.EnableElementBordersOn(dataObj.GetField("border_lastelement").n, "dthd.border.lastelementnew");
		ru.cyvomex.tanks.datahelpers.GameData.Instance.EnableElementBordersOn(dataObj.GetField("border_duplicate").n, "dthd.border.duplicatenew");
	}

	/// <summary>
	/// Maps the running platform to the device_type sent on authorize; editors other than the macOS
	/// one report "Unknown".
	/// </summary>
	private string getDeviceType() {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			return "iOS";
		} else if (Application.platform == RuntimePlatform.Android) {
			return "Android";
		} else if (Application.platform == RuntimePlatform.MetroPlayerARM ||
		           Application.platform == RuntimePlatform.MetroPlayerX64 ||
		           Application.platform == RuntimePlatform.MetroPlayerX86 ||
		           Application.platform == RuntimePlatform.WP8Player) {
			return "Windows Metro";
		} else if (Application.platform == RuntimePlatform.OSXPlayer ||
		           Application.platform == RuntimePlatform.OSXEditor) {
			return "OSX";
		} else {
			return "Unknown";
		}
	}
	#endregion

	#region Offline Events
	private JSONObject getCurrentOfflineEvents() {
		// A missing key yields an empty array, so callers can add and count without a null check.
		string events = PlayerPrefs.GetString("offline_events", "[]");
		return new JSONObject(events);
	}

	/// <summary>
	/// The whole array is read, appended to, written back and saved at once, so the event survives
	/// the app closing.
	/// </summary>
	private void addOfflineEvents(JSONObject newEvent) {
		JSONObject json = getCurrentOfflineEvents();
		json.Add(newEvent);

		string newEvents = json.ToString();
		PlayerPrefs.SetString("offline_events", newEvents); 
		PlayerPrefs.Save();
	}

	private void resetOffliveEvents() {
		PlayerPrefs.DeleteKey("offline_events");
	}

	private void saveOfflinePurchase(ShopItemModel item, string receipt) {
		JSONObject purchase = new JSONObject();
		purchase.AddField ("type", item.ProductId);
		purchase.AddField ("id", SystemInfo.deviceUniqueIdentifier);
		purchase.AddField ("time", getCurrentTimestamp ());
		purchase.AddField ("receipt", WWW.EscapeURL(receipt));

		addOfflineEvents (purchase);
	}

	private void saveOfflineUseTip(string tipId) {
		JSONObject tipEvent = new JSONObject();
		tipEvent.AddField ("type", tipId);
		tipEvent.AddField ("id", SystemInfo.deviceUniqueIdentifier);
		tipEvent.AddField ("time", getCurrentTimestamp ());

		addOfflineEvents (tipEvent);
	}

	private void saveOfflineCompleteTutorial() {
		JSONObject tutorialEvent = new JSONObject();
		tutorialEvent.AddField ("id", SystemInfo.deviceUniqueIdentifier);
		tutorialEvent.AddField ("time", getCurrentTimestamp ());
		tutorialEvent.AddField ("type", "tutorialCompleted");

		addOfflineEvents (tutorialEvent);
	}
	#endregion

	#region Server requests
	public void AuthorizeUser(System.Action<string> callback = null) {
		// A null callback becomes a no-op, so Start and the connection setter need not pass one.
		if (callback == null)
			callback = (string str) => {};

		// While marked offline nothing is sent and stored events stay in PlayerPrefs.
		if (!hasInternerConnection) {
			callback("No internet connection");
			return;
		}

		Debug.Log("[Server] AuthorizeUser...");
		WWWForm form = new WWWForm();
		form.AddField ("id", SystemInfo.deviceUniqueIdentifier.ToString ());
		form.AddField ("device_type", getDeviceType());
		form.AddField ("device_model", SystemInfo.deviceModel.ToString ());
		form.AddField ("tip_element", ShopInventoryWrapper.GetItemBalance("tip.element.item"));
		form.AddField ("tip_group", ShopInventoryWrapper.GetItemBalance("tip.group.item"));
		form.AddField ("tip_reaction", ShopInventoryWrapper.GetItemBalance("tip.combination.item"));
		form.AddField ("time", getCurrentTimestamp().ToString());
		// The events sent leave the store now: events saved while this request runs stay for the
		// next one, and a second authorize does not send these again. A failure puts them back.
		JSONObject events = getCurrentOfflineEvents();
		resetOffliveEvents();
		form.AddField ("events", WWW.EscapeURL(events.ToString()));
		// Sends "1" while the tutorial is still enabled on this device.
		form.AddField ("is_new_device", ru.cyvomex.tanks.datahelpers.GameData.Instance.TutorialIsEnabled() ? "1" : "0");
		form.AddField ("hd", "1");
		form.AddField ("store", Unibiller.BillingPlatform.ToString());
		form.AddField ("border_noreaction", ru.cyvomex.tanks.datahelpers.GameData.Instance.BordersEnabledTimeLeft("dthd.border.noreactionnew").TotalSeconds.ToString());
		form.AddField ("border_lastelement", ru.cyvomex.tanks.datahelpers.GameData.Instance.BordersEnabledTimeLeft("dthd.border.lastelementnew").TotalSeconds.ToString());
		form.AddField ("border_duplicate", ru.cyvomex.tanks.datahelpers.GameData.Instance.BordersEnabledTimeLeft("dthd.border.duplicatenew").TotalSeconds.ToString());
		

		StartCoroutine(makeRequest("/authorize", form, delegate(JSONObject dataObj) {
			
			// A missing or boolean "result" counts as failure; the removed events are appended
			// back so the next authorize resends them.
			if (!dataObj.HasField ("result") || dataObj.GetField("result").IsBool) {
				foreach (JSONObject e in events.list)
					addOfflineEvents(e);
				callback("Result field is false");
				return;
			}
			
			processUserObj(dataObj.GetField("result"));
			
			callback(null);
		}));
	}

	public void UseTip(string eventType, System.Action<string> callback) {
		// Offline: the tip use is stored for the next authorize and the callback gets an error at
		// once.
		if (!hasInternerConnection) {
			saveOfflineUseTip(eventType);
			callback("No internet connection");
			return;
		}

		WWWForm form = new WWWForm();
		form.AddField ("id", SystemInfo.deviceUniqueIdentifier);
		form.AddField ("type", eventType);
		form.AddField ("time", getCurrentTimestamp());
		
		makeRequestWrapper("/event", form, delegate(JSONObject dataObj) {

			// This path also covers network errors from makeRequest, so the event is queued either
			// way.
			if (!dataObj.HasField("result") || dataObj.GetField("result").IsBool) {
				saveOfflineUseTip(eventType);
				callback("Result field is false");
				return;
			}
			
			processUserObj(dataObj.GetField("result"));
			callback(null);
		});
	}

	public void TutorialCompleted(System.Action<string> callback) {
		if (!hasInternerConnection) {
			saveOfflineCompleteTutorial();
			callback("No internet connection");
			return;
		}

		WWWForm form = new WWWForm();
		form.AddField ("id", SystemInfo.deviceUniqueIdentifier);
		form.AddField ("time", getCurrentTimestamp());
		form.AddField ("type", "tutorialCompleted");
		
		makeRequestWrapper("/event", form, delegate(JSONObject dataObj) {
			
			// As with tips, any failure queues the completion for the next authorize.
			if (!dataObj.HasField("result") || dataObj.GetField("result").IsBool) {
				saveOfflineCompleteTutorial();
				callback("Result field is false");
				return;
			}

			processUserObj(dataObj.GetField("result"));
			callback(null);
		});
	}

	public void Purchase(ShopItemModel item, string receipt, System.Action<string> callback) {
		Debug.Log("[Server] Purchasing item ProductId=" + item.ProductId + ", receipt=" + receipt);

		if (!hasInternerConnection) {
			saveOfflinePurchase(item, receipt);
			callback("No internet connection");
			return;
		}

		WWWForm form = new WWWForm();
		form.AddField ("id", SystemInfo.deviceUniqueIdentifier);
		form.AddField ("product_id", item.ProductId);
		form.AddField ("isHD", "1");

		string method = null;

		// The editor check comes first, so the macOS editor validates through the test method
		// rather than the macOS one.
		if (Application.isEditor) {
			Debug.Log("[Server] isEditor purchase");
			method = "/test_validate";
		}

		else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			method = "/ios_validate";
			form.AddField ("receipt", receipt);
			form.AddField ("time", getCurrentTimestamp());
		} else if (Application.platform == RuntimePlatform.Android) {
			if (Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.AmazonAppstore) {
				Debug.Log("[Server] Amazon purchase, receipt: " + receipt);
				method = "/amazon_validate";
				form.AddField ("receipt", receipt);
			} else {
				// On non-Amazon Android billing the receipt string is itself JSON; its "json"
				// field is sent URL-escaped and its "signature" field as is.
				JSONObject dataObj = new JSONObject(receipt);

				method = "/android_validate";
				string originalJson = dataObj.GetField("json").str;
				originalJson = WWW.EscapeURL(originalJson);
				form.AddField ("original_json", originalJson);
				form.AddField ("signature", dataObj.GetField("signature").str);
			}

		} else if (Application.platform == RuntimePlatform.OSXPlayer ||
		           Application.platform == RuntimePlatform.OSXEditor) {
			method = "/osx_validate";
			form.AddField ("receipt", receipt);
			form.AddField ("time", getCurrentTimestamp());
		} else if (Application.platform == RuntimePlatform.MetroPlayerARM ||
		           Application.platform == RuntimePlatform.MetroPlayerX64 ||
		           Application.platform == RuntimePlatform.MetroPlayerX86 ||
		           Application.platform == RuntimePlatform.WP8Player) {
			method = "/wp_validate";
			form.AddField ("receipt", receipt);
		}

		// Unlisted platforms, such as Windows or Linux standalone, get an error and nothing is
		// stored offline.
		if (method == null) {
			callback("Unknown platform for validate receipt: " + Application.platform);
			return;
		}

		makeRequestWrapper(method, form, delegate(JSONObject dataObj) {

			if (!dataObj.HasField("result") || dataObj.GetField("result").IsBool) {
				// A rejected or failed validation queues the purchase with its receipt, so it goes
				// out again among the next authorize's events.
				saveOfflinePurchase(item, receipt);
				callback("Result field is false");
				return;
			}
			
			processUserObj(dataObj.GetField("result"));
			callback(null);
		});
	}
	#endregion

	#region UnityFuncs
	void Start() {
		AuthorizeUser();
	}

	void Awake() {
		// Keeps this component alive across scene loads so Instance stays valid; each Awake
		// overwrites the static with its own component.
		Object.DontDestroyOnLoad (this);
		Instance = this;
	}
	#endregion
}
