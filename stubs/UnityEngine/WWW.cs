// Stand-in for UnityEngine.WWW, WWWForm and Caching. file:// reads the file; http(s):// goes to the
// in-process stand-in server registered for the host name (StandInServers); another host is
// unreachable. A request finishes on the stand-in clock.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private const float Latency = 0.2f;
		private readonly float startTime;
		private StandInResponse response;
		private string cacheFile;
		private bool finished;
		private AssetBundle bundle;

		public string url { get; private set; }

		public WWW (string url) : this (url, null, null)
		{
		}

		public WWW (string url, WWWForm form) : this (url, form.data, form.headers)
		{
		}

		public WWW (string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			startTime = Time.time;
			StandInRequest request = new StandInRequest (postData == null ? "GET" : "POST", url, headers ?? new Dictionary<string, string> (), postData);
			Send (request);
		}

		private WWW (string url, string cacheFile)
		{
			this.url = url;
			this.cacheFile = cacheFile;
			startTime = Time.time;
			if (File.Exists (cacheFile)) {
				response = new StandInResponse (200, File.ReadAllBytes (cacheFile));
			} else {
				Send (new StandInRequest ("GET", url, new Dictionary<string, string> (), null));
			}
		}

		public static WWW LoadFromCacheOrDownload (string url, int version)
		{
			string name = Convert.ToBase64String (Encoding.UTF8.GetBytes (url)).Replace ('/', '_') + "_" + version;
			string dir = Path.Combine (Application.persistentDataPath, "Cache");
			Directory.CreateDirectory (dir);
			return new WWW (url, Path.Combine (dir, name));
		}

		private void Send (StandInRequest request)
		{
			if (url.StartsWith ("file://")) {
				string path = url.Substring (7);
				response = File.Exists (path) ? new StandInResponse (200, File.ReadAllBytes (path)) : new StandInResponse (404, new byte[0]);
				return;
			}
			StandInServer server = request.Host == null ? null : StandInServers.Find (request.Host);
			if (server != null) {
				try {
					response = server.Handle (request);
				} catch (Exception e) {
					Debug.LogException (e);
					response = new StandInResponse (500, new byte[0]);
				}
				return;
			}
			response = new StandInResponse (0, new byte[0], "Could not resolve host: " + request.Host);
		}

		public bool isDone {
			get {
				if (!finished) {
					finished = response != null && Time.time >= startTime + Latency - 0.0001f;
					if (finished && cacheFile != null && error == null && !File.Exists (cacheFile)) {
						File.WriteAllBytes (cacheFile, response.Body);
					}
				}
				return finished;
			}
		}

		public float progress {
			get { return isDone ? 1 : Mathf.Clamp01 ((Time.time - startTime) / Latency); }
		}

		public override bool keepWaiting {
			get { return !isDone; }
		}

		public string error {
			get {
				if (!isDone) {
					return null;
				}
				if (response.Error != null) {
					return response.Error;
				}
				return response.Status >= 200 && response.Status < 300 ? null : response.Status + " " + (response.Status == 404 ? "Not Found" : "Error");
			}
		}

		public byte[] bytes {
			get { return isDone ? response.Body : new byte[0]; }
		}

		public string text {
			get { return isDone ? Encoding.UTF8.GetString (response.Body) : ""; }
		}

		public Texture2D texture {
			get { return Texture2D.FromBytes (bytes, System.IO.Path.GetFileNameWithoutExtension (url.Split ('?') [0])); }
		}

		public AssetBundle assetBundle {
			get {
				if (bundle == null && isDone && error == null) {
					// The bundle is built from the body read as text here, unlike Unity, which
					// loads a built binary asset bundle.
					bundle = AssetBundle.FromText (text);
				}
				return bundle;
			}
		}

		/// <summary>
		/// Empty here, unlike Unity, where Dispose aborts the request and frees its resources.
		/// </summary>
		public void Dispose ()
		{
		}

		public static string EscapeURL (string s)
		{
			return Uri.EscapeDataString (s).Replace ("%20", "+");
		}
	}

	public class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>> ();
		private readonly List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>> ();
		public readonly Dictionary<string, string> headers = new Dictionary<string, string> ();
		private const string Boundary = "standinformboundary";

		public void AddField (string fieldName, string value)
		{
			fields.Add (new KeyValuePair<string, string> (fieldName, value));
		}

		public void AddField (string fieldName, int i)
		{
			AddField (fieldName, i.ToString ());
		}

		public void AddBinaryData (string fieldName, byte[] contents, string fileName, string mimeType)
		{
			// fileName and mimeType are dropped here: the part names its file after the field and
			// sends no Content-Type, unlike Unity, which sends the given name and type.
			files.Add (new KeyValuePair<string, byte[]> (fieldName, contents));
		}

		public byte[] data {
			get {
				if (files.Count == 0) {
					headers ["Content-Type"] = "application/x-www-form-urlencoded";
					List<string> parts = new List<string> ();
					foreach (KeyValuePair<string, string> f in fields) {
						parts.Add (WWW.EscapeURL (f.Key) + "=" + WWW.EscapeURL (f.Value));
					}
					return Encoding.UTF8.GetBytes (string.Join ("&", parts));
				}
				headers ["Content-Type"] = "multipart/form-data; boundary=" + Boundary;
				MemoryStream s = new MemoryStream ();
				foreach (KeyValuePair<string, string> f in fields) {
					Write (s, "--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
				}
				foreach (KeyValuePair<string, byte[]> f in files) {
					Write (s, "--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"; filename=\"" + f.Key + "\"\r\n\r\n");
					s.Write (f.Value, 0, f.Value.Length);
					Write (s, "\r\n");
				}
				Write (s, "--" + Boundary + "--\r\n");
				return s.ToArray ();
			}
		}

		private static void Write (Stream s, string text)
		{
			byte[] b = Encoding.UTF8.GetBytes (text);
			s.Write (b, 0, b.Length);
		}
	}

	public static class Caching
	{
		/// <summary>
		/// Always true here, unlike Unity, which can report the cache as disabled or not yet ready.
		/// </summary>
		public static bool enabled {
			get { return true; }
		}

		public static bool ready {
			get { return true; }
		}
	}
}
