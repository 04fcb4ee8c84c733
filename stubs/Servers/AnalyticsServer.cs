// Stand-in for the analytics services (GameAnalytics, Unity Analytics, the promo statistics at
// stats.example): keeps and logs every event.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Servers
{
	public class AnalyticsServer : OnlineServer
	{
		// Each event as "host path data" (data: the body, or the decoded query of a GET).
		public readonly List<string> Events = new List<string> ();

		protected override StandInResponse Answer (StandInRequest request)
		{
			string data = request.Body != null ? Encoding.UTF8.GetString (request.Body) : Uri.UnescapeDataString (new Uri (request.Url).Query.TrimStart ('?').Replace ('+', ' '));
			string e = request.Host + " " + request.Path + " " + data;
			Events.Add (e);
			Debug.Log ("[Analytics] " + e);
			return Json (200, new { status = "ok", events = Events.Count });
		}
	}
}
