/*
 * Polling touch handler; TouchControl feeds its first finger into MouseControl's dispatch.
 */
namespace ru.cyvomex.tanks.@event
{
	public interface ITouchControl
	{
		void TouchHandler ();
	}
}
