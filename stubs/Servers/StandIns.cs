// Stand-in only: registers the stand-in servers by host name (the host and the tests call
// RegisterAll) and holds the switch that takes them all offline.
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Servers
{
	public static class StandIns
	{
		public static GameServer Game { get; private set; }
		public static ContentServer Content { get; private set; }
		public static AnalyticsServer Analytics { get; private set; }
		public static SocialServer Social { get; private set; }
		private static ConnectivityServer connectivity;

		// While false every stand-in server is unreachable (the phone is offline).
		public static bool Online = true;

		// fresh: new servers with empty state; else the last ones again (the game restarted against
		// the same servers).
		public static void RegisterAll (bool fresh = true)
		{
			if (fresh || Game == null) {
				Game = new GameServer ();
				Content = new ContentServer (Path.Combine (AppContext.BaseDirectory, "Content"));
				Analytics = new AnalyticsServer ();
				Social = new SocialServer ();
				connectivity = new ConnectivityServer ();
				Online = true;
			}
			StandInServers.Register ("api.parse.com", Game);
			StandInServers.Register ("content.example", Content);
			StandInServers.Register ("static.cdn.example", Content);
			foreach (string host in new string[] { "api.gameanalytics.com", "api.uca.cloud.unity3d.com", "stats.example" }) {
				StandInServers.Register (host, Analytics);
			}
			foreach (string host in SocialServer.Hosts) {
				StandInServers.Register (host, Social);
			}
			StandInServers.Register ("www.google.com", connectivity);
		}
	}

	public abstract class OnlineServer : StandInServer
	{
		public sealed override StandInResponse Handle (StandInRequest request)
		{
			if (!StandIns.Online) {
				return new StandInResponse (0, new byte[0], "Could not resolve host: " + request.Host);
			}
			return Answer (request);
		}

		protected abstract StandInResponse Answer (StandInRequest request);

		protected static StandInResponse Json (int status, object value)
		{
			return new StandInResponse (status, JsonSerializer.Serialize (value));
		}
	}
}
