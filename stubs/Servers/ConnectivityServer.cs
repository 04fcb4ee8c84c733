// Stand-in for www.google.com, the address the promo code fetches to check the connection: a page
// while online (StandIns.Online).
using UnityEngine;

namespace Servers
{
	public class ConnectivityServer : OnlineServer
	{
		protected override StandInResponse Answer (StandInRequest request)
		{
			return new StandInResponse (200, "<html><body>" + request.Path + "</body></html>");
		}
	}
}
