// Stand-in for the social services: Facebook (login dialog, graph feed), VK (sign-in page, API,
// photo upload) and Twitter (OAuth, PIN sign-in page, media upload, tweets). Sign-in is refused
// unless a test allows it; posts and uploads are kept so a test can read them back.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Servers
{
	public class SocialServer : OnlineServer
	{
		public class Post
		{
			public string Network;
			public string User;
			public string Text;
			public Dictionary<string, string> Fields;
			public byte[] Image;
		}

		public static readonly string[] Hosts = { "www.facebook.com", "graph.facebook.com", "oauth.vk.com", "api.vk.com", "pu.vk.com", "api.twitter.com", "upload.twitter.com" };

		// Stand-in only: sign-in (Play Games, Facebook, the VK and Twitter sign-in pages) is refused
		// unless a test allows it. Engine.Reset turns it off.
		public static bool SignInAllowed;

		public readonly List<Post> Posts = new List<Post> ();
		// Uploaded images by id (VK photo, Twitter media id).
		private readonly Dictionary<string, byte[]> uploads = new Dictionary<string, byte[]> ();
		private readonly Dictionary<string, string> tokens = new Dictionary<string, string> ();
		private readonly Dictionary<string, string> pins = new Dictionary<string, string> ();
		private readonly Dictionary<string, string> users = new Dictionary<string, string> ();
		private int serial;

		static SocialServer ()
		{
			Engine.Resetters.Add (delegate {
				SignInAllowed = false;
			});
		}

		protected override StandInResponse Answer (StandInRequest r)
		{
			string where = r.Host + r.Path;
			// Facebook's real dialog is a sign-in page that redirects back with the token. This
			// one answers directly with JSON holding a new token and user id, or a 403
			// OAuthException while SignInAllowed is false.
			if (where == "www.facebook.com/dialog/oauth") {
				if (!SignInAllowed) {
					return Json (403, new { error = new { message = "The user refused the sign-in", type = "OAuthException" } });
				}
				string fb = SignIn ("facebook");
				return Json (200, new { access_token = fb, user_id = tokens [fb] });
			}
			if (where == "graph.facebook.com/me/feed") {
				string user = User (Field (r.Form, "access_token"));
				if (user == null) {
					return Json (401, new { error = new { message = "Invalid OAuth access token", type = "OAuthException", code = 190 } });
				}
				return Json (200, new { id = user + "_" + Keep ("facebook", user, Field (r.Form, "name"), r.Form, null) });
			}
			// VK's real authorize address shows a sign-in page first; this one redirects at once,
			// with the token or access_denied in the fragment.
			if (where == "oauth.vk.com/authorize") {
				string back = Field (r.Query, "redirect_uri");
				if (!SignInAllowed) {
					return Redirect (back + "#error=access_denied&error_reason=user_denied&error_description=User%20denied%20your%20request");
				}
				string token = SignIn ("vk");
				// The day-long expires_in is not enforced: a token stays valid while this server
				// object lives.
				return Redirect (back + "#access_token=" + token + "&expires_in=86400&user_id=" + tokens [token]);
			}
			if (r.Host == "oauth.vk.com" || where == "api.twitter.com/login/error") {
				return new StandInResponse (200, "<html><body>" + r.Path + "</body></html>");
			}
			if (r.Host == "api.vk.com") {
				return Vk (r.Path.Substring (r.Path.LastIndexOf ('/') + 1), r.Query);
			}
			if (where == "pu.vk.com/upload") {
				byte[] photo = FilePart (r, "photo");
				if (photo == null || photo.Length == 0) {
					return Json (200, new { error = "no photo" });
				}
				string key = Upload (photo);
				return Json (200, new { server = serial, photo = key, hash = Hash (key) });
			}
			if (r.Host == "api.twitter.com" || r.Host == "upload.twitter.com") {
				return Twitter (r);
			}
			return new StandInResponse (404, "Not Found");
		}

		private StandInResponse Vk (string method, Dictionary<string, string> q)
		{
			string user = User (Field (q, "access_token"));
			if (user == null) {
				return Json (200, new { error = new { error_code = 5, error_msg = "User authorization failed" } });
			}
			if (method == "photos.getWallUploadServer") {
				return Json (200, new { response = new { upload_url = "https://pu.vk.com/upload?user=" + user } });
			}
			if (method == "photos.saveWallPhoto") {
				string key = Field (q, "photo");
				if (key == null || !uploads.ContainsKey (key) || Field (q, "hash") != Hash (key)) {
					return Json (200, new { error = new { error_code = 100, error_msg = "photo is undefined" } });
				}
				return Json (200, new { response = new object[] { new { id = "photo" + user + "_" + key, owner_id = user } } });
			}
			if (method == "wall.post") {
				byte[] image;
				string attachment = Field (q, "attachments") ?? "";
				uploads.TryGetValue (attachment.Substring (attachment.LastIndexOf ('_') + 1), out image);
				return Json (200, new { response = new { post_id = Keep ("vk", user, Field (q, "message"), q, image) } });
			}
			return Json (200, new { error = new { error_code = 3, error_msg = "Unknown method passed" } });
		}

		private StandInResponse Twitter (StandInRequest r)
		{
			string auth;
			r.Headers.TryGetValue ("Authorization", out auth);
			Match m = Regex.Match (auth ?? "", "oauth_token=\"([^\"]*)\"");
			string token = m.Success ? Uri.UnescapeDataString (m.Groups [1].Value) : Field (r.Query, "oauth_token");
			if (r.Path == "/oauth/request_token") {
				// Twitter checks an OAuth 1.0a signature on every request. This server only checks
				// that a consumer key is present and reads the oauth_token; it checks no
				// signature.
				if (!(auth ?? "").Contains ("oauth_consumer_key")) {
					return new StandInResponse (401, "Missing consumer key");
				}
				string request = Guid.NewGuid ().ToString ("N");
				pins [request] = null;
				return new StandInResponse (200, "oauth_token=" + request + "&oauth_token_secret=" + Hash (request) + "&oauth_callback_confirmed=true");
			}
			if (r.Path == "/oauth/authenticate") {
				if (token == null || !pins.ContainsKey (token)) {
					return Redirect ("https://api.twitter.com/login/error?reason=token");
				}
				if (!SignInAllowed) {
					return new StandInResponse (200, "<html><body><div class=\"oauth cancelled\"><p>The sign-in was refused.</p></div></body></html>");
				}
				// Twitter shows a PIN only after the user signs in and authorizes. Here the
				// seven-digit PIN page (1000000 to 9999999) appears at once.
				pins [token] = (1000000 + RandomNumberGenerator.GetInt32 (9000000)).ToString ();
				return new StandInResponse (200, "<html><body><div id=\"oauth_pin\"><p>Enter this PIN:</p><code>" + pins [token] + "</code></div></body></html>");
			}
			if (r.Path == "/oauth/access_token") {
				string pin;
				if (token == null || !pins.TryGetValue (token, out pin) || pin == null || pin != Field (r.Form, "oauth_verifier")) {
					return new StandInResponse (401, "Invalid request token");
				}
				pins.Remove (token);
				string access = SignIn ("twitter");
				return new StandInResponse (200, "oauth_token=" + access + "&oauth_token_secret=" + Hash (access) + "&user_id=" + tokens [access] + "&screen_name=player" + tokens [access]);
			}
			string user = User (token);
			if (user == null) {
				return Json (401, new { errors = new object[] { new { code = 89, message = "Invalid or expired token" } } });
			}
			if (r.Path == "/1.1/media/upload.json") {
				byte[] media = FilePart (r, "media");
				if (media == null || media.Length == 0) {
					return Json (400, new { errors = new object[] { new { code = 324, message = "Media is empty" } } });
				}
				string id = Upload (media);
				return Json (200, new { media_id = long.Parse (id), media_id_string = id, size = media.Length });
			}
			if (r.Path == "/1.1/statuses/update.json") {
				byte[] image;
				uploads.TryGetValue (Field (r.Form, "media_ids") ?? "", out image);
				return Json (200, new { id_str = Keep ("twitter", user, Field (r.Form, "status"), r.Form, image).ToString (), text = Field (r.Form, "status") });
			}
			return new StandInResponse (404, "Not Found");
		}

		// A new access token for the network's one user.
		private string SignIn (string network)
		{
			if (!users.ContainsKey (network)) {
				users [network] = (1000 + ++serial).ToString ();
			}
			string token = Guid.NewGuid ().ToString ("N");
			tokens [token] = users [network];
			Debug.Log ("[Social] " + network + " sign-in of user " + users [network]);
			return token;
		}

		private string User (string token)
		{
			string user;
			return token != null && tokens.TryGetValue (token, out user) ? user : null;
		}

		private int Keep (string network, string user, string text, Dictionary<string, string> fields, byte[] image)
		{
			Post p = new Post ();
			p.Network = network;
			p.User = user;
			p.Text = text;
			p.Fields = new Dictionary<string, string> (fields);
			p.Image = image;
			Posts.Add (p);
			Debug.Log ("[Social] " + network + " post by " + user + ": " + text + (image != null ? " (image " + image.Length + " bytes)" : ""));
			return ++serial;
		}

		private string Upload (byte[] data)
		{
			string id = (++serial).ToString ();
			uploads [id] = data;
			return id;
		}

		private string Hash (string key)
		{
			byte[] data;
			uploads.TryGetValue (key, out data);
			return GameServer.Signature (key + ":" + (data == null ? "" : Convert.ToBase64String (data))).Substring (0, 16);
		}

		private static StandInResponse Redirect (string url)
		{
			return new StandInResponse (302, "Location: " + url);
		}

		private static string Field (Dictionary<string, string> fields, string name)
		{
			string value;
			return fields.TryGetValue (name, out value) ? value : null;
		}

		// The bytes of a file field in a multipart form.
		private static byte[] FilePart (StandInRequest r, string name)
		{
			string type;
			if (r.Body == null || !r.Headers.TryGetValue ("Content-Type", out type) || !type.Contains ("boundary=")) {
				return null;
			}
			string body = Encoding.Latin1.GetString (r.Body);
			int at = body.IndexOf ("name=\"" + name + "\"");
			if (at < 0) {
				return null;
			}
			int start = body.IndexOf ("\r\n\r\n", at) + 4;
			int end = body.IndexOf ("\r\n--" + type.Substring (type.IndexOf ("boundary=") + 9), start);
			return Encoding.Latin1.GetBytes (body.Substring (start, end - start));
		}
	}
}
