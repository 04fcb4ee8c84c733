// Stand-in for the MobileAppTracking plug-in: the game imports Com.MobileAppTracking and uses nothing.
namespace Com.MobileAppTracking
{
	public static class MATBinding
	{
	}
}
