// Stand-in for the Facebook SDK (FB, FBResult, InitDelegate, Facebook.FacebookDelegate): login and
// feed posts go through WWW to the social stand-in server (www.facebook.com, graph.facebook.com).
using System;
using System.Text.Json;
using UnityEngine;

namespace Facebook
{
	public delegate void FacebookDelegate (FBResult result);
}

public delegate void InitDelegate ();

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }

	public FBResult (string text, string error)
	{
		Text = text;
		Error = error;
	}
}

public static class FB
{
	private static string token;
	private static int generation;

	public static bool IsInitialized { get; private set; }
	public static string UserId { get; private set; }

	public static bool IsLoggedIn {
		get { return token != null; }
	}

	static FB ()
	{
		Engine.Resetters.Add (delegate {
			IsInitialized = false;
			Logout ();
			generation++;
		});
	}

	public static void Init (InitDelegate onInitComplete)
	{
		IsInitialized = true;
		if (onInitComplete != null) {
			onInitComplete ();
		}
	}

	public static void Login (string scope, Facebook.FacebookDelegate callback)
	{
		WWW www = new WWW ("https://www.facebook.com/dialog/oauth?response_type=token&scope=" + WWW.EscapeURL (scope ?? ""));
		When (www, delegate {
			if (www.error == null) {
				JsonElement root = JsonDocument.Parse (www.text).RootElement;
				token = root.GetProperty ("access_token").GetString ();
				UserId = root.GetProperty ("user_id").GetString ();
			}
			Debug.Log ("[Facebook] Login: " + (www.error ?? UserId));
			Reply (callback, www);
		});
	}

	public static void Logout ()
	{
		token = null;
		UserId = null;
	}

	public static void Feed (string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink, string reference, System.Collections.Generic.Dictionary<string, string[]> properties, Facebook.FacebookDelegate callback)
	{
		WWWForm form = new WWWForm ();
		form.AddField ("access_token", token ?? "");
		// This stub does not send actionName, actionLink or properties, while the Facebook SDK
		// passes them on with the feed post.
		string[] names = { "to", "link", "name", "caption", "description", "picture", "source", "ref" };
		string[] values = { toId, link, linkName, linkCaption, linkDescription, picture, mediaSource, reference };
		for (int i = 0; i < names.Length; i++) {
			if (!string.IsNullOrEmpty (values [i])) {
				form.AddField (names [i], values [i]);
			}
		}
		WWW www = new WWW ("https://graph.facebook.com/me/feed", form);
		When (www, delegate {
			Reply (callback, www);
		});
	}

	private static void Reply (Facebook.FacebookDelegate callback, WWW www)
	{
		if (callback != null) {
			callback (new FBResult (www.text, www.error));
		}
	}

	// Calls back once the request is done, from the frame loop; a reset drops it.
	private static void When (WWW www, Action done)
	{
		int started = generation;
		Action tick = null;
		tick = delegate {
			if (started == generation && !www.isDone) {
				return;
			}
			Engine.Tickers.Remove (tick);
			if (started == generation) {
				done ();
			}
		};
		Engine.Tickers.Add (tick);
	}
}
