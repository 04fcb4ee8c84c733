/*
 * Signs a player into VK through the implicit OAuth flow in a web view and calls VK API methods
 * with the stored token. Auth builds the authorize URL, and waitAccessToken polls the page until
 * it lands on the blank redirect page. The fragment of that URL is parsed into a token, a user id
 * and an expiry kept in PlayerPrefs. QueryApi sends GET requests only while IsAuth holds, and the
 * wall and photo helpers build their parameters for it. The web view and the blocking overlay are
 * shared fields reset when the view closes or sends a message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using ru.cyvomex.tanks.datahelpers;
using UnityEngine;

public class VkWebViewWrapper : MonoBehaviour {

    private static string APP_ID = "YOUR_VK_APP_ID";
    private static string API_URL = "https://api.vk.com/method/{0}?access_token={1}&{2}";

    private UniWebView webView;
    private GameObject blockUi;
    private Action onAuthSuccess;
    private Action<string> apiQueryCallback;

    void Awake() {
        DontDestroyOnLoad(this);
        Instance = this;
    }

    public static VkWebViewWrapper Instance { get; private set; }

    public string AccessToken {
        get{ return PlayerPrefs.GetString("vk_access_key", null);}
    }

    public string UserId {
        get {return PlayerPrefs.GetString("vk_user_id", null);}
    }

    /// <summary>
    /// True only when all three keys exist and the stored expiry lies in the future; an unparseable
    /// date leaves DateTime.MinValue, which fails that test.
    /// </summary>
    public bool IsAuth() {
        bool result = false;
        var accessKey = PlayerPrefs.GetString("vk_access_key", null);
        var validUntilRaw = PlayerPrefs.GetString("vk_valid_until", null);
        var userId = PlayerPrefs.GetString("vk_user_id", null);
        if (accessKey != null && validUntilRaw != null && userId != null) {
            DateTime validUntilDate;
            DateTime.TryParse(validUntilRaw, out validUntilDate);
            if (validUntilDate > DateTime.Now) {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Removes what waitAccessToken saves, so IsAuth returns false afterwards.
    /// </summary>
    public void RemoveAuthData() {
        PlayerPrefs.DeleteKey("vk_access_key");
        PlayerPrefs.DeleteKey("vk_valid_until");
        PlayerPrefs.DeleteKey("vk_user_id");
    }

    public void Auth(Action callback) {
        // The overlay blocks the game UI until the view sends a message or closes.
        var prefab = Resources.Load<GameObject>("Prefabs/Blockers/Block All");
        blockUi = Instantiate(prefab);
        blockUi.transform.SetParent(SceneController.Instance.Canvas.transform, false);

        NameValueCollection queryString = new NameValueCollection();
        queryString["client_id"] = APP_ID;
        queryString["scope"] = "wall,photos";
        queryString["redirect_uri"] = "https://oauth.vk.com/blank.html";
        queryString["display"] = "touch";
        queryString["v"] = "5.28";
        // The token response type makes VK return the token in the redirect URL fragment, which
        // getData reads.
        queryString["response_type"] = "token";

        // Joins each key with its escaped value; for example, scope becomes scope=wall%2Cphotos.
        var queryStringQuery = string.Join("&", queryString.AllKeys.Select(a => a + "=" + WWW.EscapeURL(queryString[a])).ToArray());

        var authUrl = "https://oauth.vk.com/authorize?" + queryStringQuery;
        StartCoroutine(waitAccessToken(authUrl, callback));
    }

    public void PublishToWall(string message, string attachmentUid, Action<JSONObject> callback) {
        // Appends a newline and the sharing URL; owner_id is the signed-in user, so the post goes
        // to that user's own wall.
        message += "\n" + GameData.SHARING_URL_VK;
        Dictionary<string, string> parameters = new Dictionary<string, string> {
            {"owner_id", UserId},
            {"message", message},
            {"attachments", attachmentUid},
        };
        QueryApi("wall.post", parameters, callback);
    }

    /// <summary>
    /// Parses the part after the first # as key=value pairs, and with no # parses the whole string.
    /// For blank.html#access_token=abc&amp;expires_in=86400&amp;user_id=5 it yields three entries;
    /// a repeated key keeps its last value.
    /// </summary>
    private Dictionary<string, string> getData(string s) {
        var hashIndex = s.IndexOf("#");
        s = s.Substring(hashIndex + 1);
        var keysVals = s.Split('&');
        var result = new Dictionary<string, string>();
        foreach (var str in keysVals) {
            var pair = str.Split('=');
            result[pair[0]] = pair[1];
        }
        return result;
    }

    /// <summary>
    /// Closing here ends the polling loop through the null webView, so the Auth callback still
    /// runs.
    /// </summary>
    private bool OnWebViewShouldClose(UniWebView closedWebView) {
        Destroy(blockUi);
        blockUi = null;
        if (webView == closedWebView) {
            webView = null;
            return true;
        }
        return false;
    }

    IEnumerator waitAccessToken(string authUrl, Action callback) {
        string qs = string.Empty;
        // Any message destroys the view, but only a blank message with a fragment without an error
        // saves a token.
        UniWebView.ReceivedMessageDelegate onReceivedMessage = (receivedWebView, message) => {
            Destroy(blockUi);
            Destroy(webView);
            blockUi = null;
            Debug.Log(message.path);
            if (message.path != "blank")
                return;
            qs = message.args["val"];
            var data = getData(message.args["val"]);
            if (data.ContainsKey("error")) {
                Debug.Log("error_reason: " + data["error_reason"]);
            } else {
                Debug.Log("expires_in: " + data["expires_in"]);
                Debug.Log("user_id: " + data["user_id"]);

                // expires_in is in seconds, so 86400 gives one day from now. The expiry is stored
                // as local-time text, which IsAuth parses back.
                var validUntil = DateTime.Now.AddSeconds(int.Parse(data["expires_in"]));
                PlayerPrefs.SetString("vk_access_key", data["access_token"]);
                PlayerPrefs.SetString("vk_valid_until", validUntil.ToString());
                PlayerPrefs.SetString("vk_user_id", data["user_id"]);
                PlayerPrefs.Save();
            }
        };
        webView = gameObject.AddComponent<UniWebView>();
        webView.OnReceivedMessage += onReceivedMessage;
        webView.OnWebViewShouldClose += OnWebViewShouldClose;
        webView.url = authUrl;
        webView.Load();
        webView.Show();

        // Exits once qs is set or the view is gone, then runs the callback whether or not a token
        // was saved.
        while (qs == string.Empty && webView != null) {
            // Reports the full URL only after the redirect reaches blank.html, checking every 0.2
            // seconds.
            webView.EvaluatingJavaScript("(function () {" +
                                         "var href = window.location.href;" +
                                         "if (href.indexOf('https://oauth.vk.com/blank.html') == -1) return;" +
                                         "var bodyEl = document.getElementsByTagName('body')[0];" +
                                         "window.location = 'uniwebview://blank?val=' + encodeURIComponent(href);" +
                                         "})()");
            yield return new WaitForSeconds(0.2f);
        }
        callback();
    }

    #region API Query

    /// <summary>
    /// Without a valid token nothing is sent and callback is never invoked.
    /// </summary>
    public void QueryApi(string method, Dictionary<string, string> parameters, Action<JSONObject> callback) {
        if (!IsAuth())
            return;
        StartCoroutine(queryApi(method, parameters, callback));
    }

    IEnumerator queryApi(string method, Dictionary<string, string> parameters, Action<JSONObject> callback = null) {

        // Values are URL-escaped. The reply text is parsed as JSON and handed back even when VK
        // returns an error object.
        var query = string.Join("&", parameters.Keys.Select(a => a + "=" + WWW.EscapeURL(parameters[a])).ToArray());
        var url = string.Format(API_URL, method, AccessToken, query);
        var www = new WWW(url);
        yield return www;

        if (callback != null) {
            var data = new JSONObject(www.text);
            callback(data);
        }
    }
    #endregion

    public void UploadImage(string imageUrl, string uploadUrl, Action<JSONObject> callback){
        StartCoroutine(uploadImage(imageUrl, uploadUrl, callback));
    }

    /// <summary>
    /// Downloads the image first, then posts its bytes as a multipart field named photo with the
    /// file name tm.png; the JSON reply goes to callback.
    /// </summary>
    IEnumerator uploadImage(string imageUrl, string uploadUrl, Action<JSONObject> callback) {
        var image = new WWW(imageUrl);
        yield return image;

        var form = new WWWForm();
        form.AddBinaryData("photo", image.bytes, "tm.png", "image/png");
        var www = new WWW(uploadUrl, form);

        yield return www;

        var data = new JSONObject(www.text);
        callback(data);
    }

    /// <summary>
    /// Copies photo, server and hash from photoData, converting the numeric server field to text,
    /// and saves it through photos.saveWallPhoto for this user.
    /// </summary>
    public void SaveImage(JSONObject photoData, Action<JSONObject> callback) {
        Dictionary<string, string> parameters = new Dictionary<string, string> {
            {"user_id", UserId},
            {"photo", photoData.GetField("photo").str},
            {"server", photoData.GetField("server").n.ToString()},
            {"hash", photoData.GetField("hash").str},
        };
        QueryApi("photos.saveWallPhoto", parameters, callback);
    }
}
