/*
 * Signs a player into Twitter through an in-app web view and posts tweets with an image. Auth
 * fetches a request token, and onAuth opens the sign-in page. getPinCode polls that page with
 * JavaScript until it shows a PIN, a cancel page or an error page, and onAuth exchanges the PIN
 * for an access token that it stores in PlayerPrefs. SendTwit reads the stored token, uploads the
 * image, then posts the tweet with the returned media id. The web view, the blocking overlay and
 * the polling coroutine are shared fields, cleared when the view closes or sends a message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ru.cyvomex.tanks.datahelpers;
using UnityEngine;
using Random = UnityEngine.Random;

public class TwitterWebViewWrapper : MonoBehaviour {

    private static string CONSUMER_KEY = GameData.TWITTER_KEY;
    private static string CONSUMER_SECRET = GameData.TWITTER_SECRET;
    private static string AUTH_URL = "https://api.twitter.com/oauth/authenticate?oauth_token={0}&oauth_callback=http%3A%2F%2Fmelnonia.org";

    public static TwitterWebViewWrapper Instance { get; private set; }
    private UniWebView webView;
    private GameObject blockUi;
    private Action onAuthSuccess;
    private Action<string> apiQueryCallback;
    private Coroutine getPinCoroutine;

    public string UserId {
        // Returns null when no sign-in has been stored yet.
        get{ return PlayerPrefs.GetString("twitter_user_id", null);}
    }

    /// <summary>
    /// Only checks that an access token was stored; a missing key reads as the empty default, so
    /// the result is false.
    /// </summary>
    public bool IsAuth() {
        string authToken = PlayerPrefs.GetString("twitter_access_token", string.Empty);
        return authToken != string.Empty;
    }

    void Awake() {
        // Keeps this component alive across scene loads; the most recently awakened instance
        // becomes Instance.
        DontDestroyOnLoad(this);
        Instance = this;
    }

    /// <summary>
    /// Clears every key that onAuth writes, so IsAuth returns false afterwards.
    /// </summary>
    public void RemoveAuth() {
        PlayerPrefs.DeleteKey("twitter_access_token");
        PlayerPrefs.DeleteKey("twitter_access_token_secret");
        PlayerPrefs.DeleteKey("twitter_screen_name");
        PlayerPrefs.DeleteKey("twitter_user_id");
    }

    public void Auth(Action callback) {
        // Held until the access token arrives; onAuth's handler runs it once and then clears it.
        onAuthSuccess = callback;
        StartCoroutine(Twitter.API.GetRequestToken(
            CONSUMER_KEY,
            CONSUMER_SECRET,
            new Twitter.RequestTokenCallback(onAuth)));
    }

    /// <summary>
    /// The upload comes first because the tweet must reference the media id it returns; both steps
    /// use the token read from prefs here.
    /// </summary>
    public void SendTwit(string text, string imageUrl) {
        var accessToken = Twitter.AccessTokenResponse.FromPrefs();
        Twitter.PostTweetCallback onPosted = (res) => {
            // Shares are tagged Achievement when the image URL contains achievements, otherwise
            // Element; this runs whatever res holds.
            MATHelpers.Share("Twitter", imageUrl.Contains("achievements")? "Achievement" : "Element");

            Debug.Log(res);
        };
        Action<JSONObject> onUploaded = (data) => {
            var mediaId = data.GetField("media_id_string").str;
            StartCoroutine(Twitter.API.PostTweet(
                text,
                CONSUMER_KEY,
                CONSUMER_SECRET,
                accessToken,
                onPosted, mediaId));
        };

        StartCoroutine(Twitter.API.UploadImage(
            imageUrl,
            CONSUMER_KEY,
            CONSUMER_SECRET,
            accessToken,
            onUploaded));
    }

    /// <summary>
    /// Closing the view stops the polling coroutine, so the PIN callback never runs and no access
    /// token is requested. Returns true only for the view this wrapper currently owns.
    /// </summary>
    private bool OnWebViewShouldClose(UniWebView closedWebView) {
        if (getPinCoroutine != null) {
            StopCoroutine(getPinCoroutine);
            getPinCoroutine = null;
        }

        if (blockUi != null) {
            Destroy(blockUi.gameObject);
            blockUi = null;
        }

        if (webView == closedWebView) {
            webView = null;
            return true;
        }
        return false;
    }

    private IEnumerator getPinCode(string url, Action<string> callback) {
        var prefab = Resources.Load<GameObject>("Prefabs/Blockers/Block All");
        blockUi = Instantiate(prefab);
        blockUi.transform.SetParent(SceneController.Instance.Canvas.transform, false);

        var pinCode = string.Empty;
        UniWebView.ReceivedMessageDelegate onReceivedMessage = null;
        // Tears down the view and overlay on the first message of any kind; only a pin message
        // sets pinCode, and any other leaves it empty.
        onReceivedMessage = (receivedWebView, message) => {
            webView.Hide();
            webView.OnReceivedMessage -= onReceivedMessage;
            webView.OnWebViewShouldClose -= OnWebViewShouldClose;
            Destroy(blockUi);
            Destroy(webView);
            blockUi = null;
            getPinCoroutine = null;

            if (message.path == "pin") {
                pinCode = message.args["val"];
            }
        };

        webView = gameObject.AddComponent<UniWebView>();
        webView.OnReceivedMessage += onReceivedMessage;
        webView.OnWebViewShouldClose += OnWebViewShouldClose;
        webView.url = url;
        webView.autoShowWhenLoadComplete = true;
        webView.Load();

        // Ends once a PIN is set or the destroyed view compares equal to null under Unity's
        // overloaded ==, so a non-pin message leads to callback with an empty string.
        while (pinCode == string.Empty && webView != null) {
            // Cancel and login error pages report the value 0, which is passed on like a PIN; text
            // shorter than two characters in the first code element is ignored until the next
            // poll.
            webView.EvaluatingJavaScript("(function () {" +
            	"if (document.getElementsByClassName('oauth cancelled').length > 0) {" +
            	"window.location = 'uniwebview://pin?val=0';" +
            	"}" +
            	"if (window.location.href.indexOf('login/error') != -1) {" +
            	"window.location = 'uniwebview://pin?val=0';" +
            	"}" +
                "var codeElems = document.getElementsByTagName('code');" +
                "if (codeElems.length == 0) return;" +
                "var pin = codeElems[0].innerHTML;" +
                "if (pin.length < 2) return;" +
                "window.location = 'uniwebview://pin?val=' + encodeURIComponent(pin);" +
                "})()");
            yield return new WaitForSeconds(0.4f);
        }

        callback(pinCode);
    }

    private void onAuth(bool success, Twitter.RequestTokenResponse response) {
        // Without a request token there is no sign-in page to open.
        if (!success)
            return;

        // Stores the token, secret, screen name and user id, then runs the Auth callback once; on
        // failure nothing is saved and the callback stays set.
        Twitter.AccessTokenCallback onAccessTokenReceived = (s, res) => {
            if (!s)
                return;

            Debug.Log("ScreenName: " + res.ScreenName);

            PlayerPrefs.SetString("twitter_access_token", res.Token);
            PlayerPrefs.SetString("twitter_access_token_secret", res.TokenSecret);
            PlayerPrefs.SetString("twitter_screen_name", res.ScreenName);
            PlayerPrefs.SetString("twitter_user_id", res.UserId);
            PlayerPrefs.Save();

            if (onAuthSuccess != null) {
                onAuthSuccess();
                onAuthSuccess = null;
            }
        };

        Action<string> onPinReceived = (pin) => {
            Debug.Log("onPinReceived: " + pin);
            StartCoroutine(Twitter.API.GetAccessToken(
                CONSUMER_KEY,
                CONSUMER_SECRET,
                response.Token,
                pin,
                onAccessTokenReceived));
        };

        var authUrl = string.Format(AUTH_URL, response.Token);

        // Refuses to open a second sign-in view while one is still open, and the new request token
        // is then dropped.
        if (webView != null) {
            return;
        }
        getPinCoroutine = StartCoroutine(getPinCode(authUrl, onPinReceived));
    }
}
