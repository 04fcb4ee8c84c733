// Stand-in only: the registry of in-process servers that WWW reaches by host name. The host and
// the tests fill it; Engine.Reset clears it.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public abstract class StandInServer
	{
		public abstract StandInResponse Handle (StandInRequest request);
	}

	public class StandInRequest
	{
		public readonly string Method;
		public readonly string Url;
		public readonly string Host;
		public readonly string Path;
		public readonly Dictionary<string, string> Query = new Dictionary<string, string> ();
		public readonly Dictionary<string, string> Headers;
		public readonly byte[] Body;
		// The fields of an urlencoded body.
		public readonly Dictionary<string, string> Form = new Dictionary<string, string> ();

		public StandInRequest (string method, string url, Dictionary<string, string> headers, byte[] body)
		{
			Method = method;
			Url = url;
			Headers = headers;
			Body = body;
			Uri uri;
			if (Uri.TryCreate (url, UriKind.Absolute, out uri) && uri.Scheme.StartsWith ("http")) {
				Host = uri.Host;
				Path = uri.AbsolutePath;
				Parse (uri.Query.TrimStart ('?'), Query);
			}
			string type;
			if (body != null && headers.TryGetValue ("Content-Type", out type) && type.StartsWith ("application/x-www-form-urlencoded")) {
				Parse (Encoding.UTF8.GetString (body), Form);
			}
		}

		// The fields of an "a=1&b=2" query, form or answer.
		public static void Parse (string text, Dictionary<string, string> into)
		{
			foreach (string pair in text.Split ('&')) {
				if (pair.Length == 0) {
					continue;
				}
				int eq = pair.IndexOf ('=');
				string key = eq < 0 ? pair : pair.Substring (0, eq);
				string value = eq < 0 ? "" : pair.Substring (eq + 1);
				into [Uri.UnescapeDataString (key.Replace ('+', ' '))] = Uri.UnescapeDataString (value.Replace ('+', ' '));
			}
		}
	}

	public class StandInResponse
	{
		public readonly int Status;
		public readonly byte[] Body;
		public readonly string Error;

		public StandInResponse (int status, byte[] body) : this (status, body, null)
		{
		}

		public StandInResponse (int status, string text) : this (status, Encoding.UTF8.GetBytes (text), null)
		{
		}

		public StandInResponse (int status, byte[] body, string error)
		{
			Status = status;
			Body = body;
			Error = error;
		}
	}

	public static class StandInServers
	{
		private static readonly Dictionary<string, StandInServer> servers = new Dictionary<string, StandInServer> ();

		public static void Register (string host, StandInServer server)
		{
			servers [host] = server;
		}

		internal static StandInServer Find (string host)
		{
			StandInServer s;
			return servers.TryGetValue (host, out s) ? s : null;
		}

		internal static void Clear ()
		{
			servers.Clear ();
		}
	}
}
