// Stand-in for UniWebView (UniWebView, UniWebViewMessage): a plain browser. Load fetches the url
// through WWW and follows redirects (a page whose text starts with "Location: <url>"); scripts run
// on the current page (PageScript); a "uniwebview://path?args" address becomes OnReceivedMessage.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UniWebViewMessage
{
	public readonly string path;
	public readonly Dictionary<string, string> args = new Dictionary<string, string> ();

	public UniWebViewMessage (string raw)
	{
		string rest = raw.Substring (raw.IndexOf ("://") + 3);
		int q = rest.IndexOf ('?');
		path = q < 0 ? rest : rest.Substring (0, q);
		if (q >= 0) {
			StandInRequest.Parse (rest.Substring (q + 1), args);
		}
	}
}

public class UniWebView : MonoBehaviour
{
	public delegate void ReceivedMessageDelegate (UniWebView webView, UniWebViewMessage message);

	public delegate bool WebViewShouldCloseDelegate (UniWebView webView);

	public event ReceivedMessageDelegate OnReceivedMessage;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;

	public string url;
	public bool autoShowWhenLoadComplete;
	private WWW loading;
	private string page = "";
	private string pageUrl = "about:blank";
	private bool shown;

	public void Load ()
	{
		loading = new WWW (url);
	}

	public void Show ()
	{
		shown = true;
		Debug.Log ("[UniWebView] Show " + pageUrl);
	}

	public void Hide ()
	{
		shown = false;
		Debug.Log ("[UniWebView] Hide");
	}

	public void EvaluatingJavaScript (string javaScript)
	{
		string address;
		try {
			address = PageScript.Run (javaScript, pageUrl, page);
		} catch (Exception e) {
			Debug.LogWarning ("[UniWebView] Script error: " + e.Message);
			return;
		}
		if (address == null) {
			return;
		}
		if (address.StartsWith ("uniwebview://")) {
			Debug.Log ("[UniWebView] Message " + address);
			if (OnReceivedMessage != null) {
				OnReceivedMessage (this, new UniWebViewMessage (address));
			}
		} else {
			url = address;
			Load ();
		}
	}

	private void Update ()
	{
		if (loading != null && loading.isDone) {
			string text = loading.text;
			string from = loading.url;
			loading = null;
			if (text.StartsWith ("Location: ")) {
				url = text.Substring (10).Split ('\n') [0].Trim ();
				Load ();
				return;
			}
			pageUrl = from;
			page = text;
			Debug.Log ("[UniWebView] Loaded " + pageUrl);
			if (autoShowWhenLoadComplete) {
				Show ();
			}
		}
		// The Android back key closes a shown web view when its owner agrees.
		if (shown && Input.GetKeyDown (KeyCode.Escape) && (OnWebViewShouldClose == null || OnWebViewShouldClose (this))) {
			Hide ();
			Destroy (this);
		}
	}
}
