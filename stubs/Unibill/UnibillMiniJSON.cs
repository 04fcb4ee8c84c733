// Stand-in for Unibill's UnibillMiniJSON namespace: the game imports it and uses nothing from it.
namespace UnibillMiniJSON
{
	public static class Json
	{
	}
}
