// Stand-in for TouchScript: the game imports TouchScript.Gestures and uses nothing from it.
namespace TouchScript.Gestures
{
	public abstract class Gesture
	{
	}
}
