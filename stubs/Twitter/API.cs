// Stand-in for the Twitter API helper (Twitter.API and its callbacks), compiled into the game's
// project beside its TokenResponse.cs: OAuth and posting through WWW to the social stand-in server.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Twitter
{
	public delegate void RequestTokenCallback (bool success, RequestTokenResponse response);

	public delegate void AccessTokenCallback (bool success, AccessTokenResponse response);

	public delegate void PostTweetCallback (bool success);

	public static class API
	{
		private const string RequestTokenURL = "https://api.twitter.com/oauth/request_token";
		private const string AccessTokenURL = "https://api.twitter.com/oauth/access_token";
		private const string UploadURL = "https://upload.twitter.com/1.1/media/upload.json";
		private const string PostTweetURL = "https://api.twitter.com/1.1/statuses/update.json";

		public static IEnumerator GetRequestToken (string consumerKey, string consumerSecret, RequestTokenCallback callback)
		{
			WWWForm form = Form (consumerKey, null);
			form.AddField ("oauth_callback", "oob");
			WWW www = new WWW (RequestTokenURL, form);
			yield return www;
			Dictionary<string, string> answer = Answer (www);
			if (answer == null) {
				callback (false, null);
				yield break;
			}
			RequestTokenResponse response = new RequestTokenResponse ();
			response.Token = answer ["oauth_token"];
			response.TokenSecret = answer ["oauth_token_secret"];
			callback (true, response);
		}

		public static IEnumerator GetAccessToken (string consumerKey, string consumerSecret, string requestToken, string pin, AccessTokenCallback callback)
		{
			WWWForm form = Form (consumerKey, requestToken);
			form.AddField ("oauth_verifier", pin);
			WWW www = new WWW (AccessTokenURL, form);
			yield return www;
			Dictionary<string, string> answer = Answer (www);
			if (answer == null) {
				callback (false, null);
				yield break;
			}
			AccessTokenResponse response = new AccessTokenResponse ();
			response.Token = answer ["oauth_token"];
			response.TokenSecret = answer ["oauth_token_secret"];
			response.UserId = answer ["user_id"];
			response.ScreenName = answer ["screen_name"];
			callback (true, response);
		}

		public static IEnumerator UploadImage (string imageUrl, string consumerKey, string consumerSecret, AccessTokenResponse token, Action<JSONObject> callback)
		{
			WWW image = new WWW (imageUrl);
			yield return image;
			WWWForm form = Form (consumerKey, token.Token);
			form.AddBinaryData ("media", image.error == null ? image.bytes : new byte[0], "media.png", "image/png");
			WWW www = new WWW (UploadURL, form);
			yield return www;
			callback (new JSONObject (www.text));
		}

		public static IEnumerator PostTweet (string text, string consumerKey, string consumerSecret, AccessTokenResponse token, PostTweetCallback callback, string mediaId)
		{
			WWWForm form = Form (consumerKey, token.Token);
			form.AddField ("status", text);
			if (!string.IsNullOrEmpty (mediaId)) {
				form.AddField ("media_ids", mediaId);
			}
			WWW www = new WWW (PostTweetURL, form);
			yield return www;
			Debug.Log ("[Twitter] PostTweet: " + (www.error ?? www.text));
			callback (www.error == null);
		}

		// A form carrying the OAuth header (consumer key and, once known, the token).
		private static WWWForm Form (string consumerKey, string token)
		{
			WWWForm form = new WWWForm ();
			// Twitter requires each request to be signed with the consumer and token secrets. This
			// header carries no signature, nonce or timestamp, and the consumerSecret arguments go
			// unused.
			form.headers ["Authorization"] = "OAuth oauth_consumer_key=\"" + Uri.EscapeDataString (consumerKey ?? "") + "\"" + (token == null ? "" : ", oauth_token=\"" + Uri.EscapeDataString (token) + "\"");
			return form;
		}

		// The fields of a "a=1&b=2" answer, or null on an error.
		private static Dictionary<string, string> Answer (WWW www)
		{
			if (www.error != null) {
				Debug.Log ("[Twitter] " + www.url + ": " + www.error + " " + www.text);
				return null;
			}
			Dictionary<string, string> fields = new Dictionary<string, string> ();
			StandInRequest.Parse (www.text, fields);
			return fields;
		}
	}
}
