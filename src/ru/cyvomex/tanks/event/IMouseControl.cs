/*
 * Polling mouse handler, implemented by MouseControl for button 0.
 */
namespace ru.cyvomex.tanks.@event
{
	public interface IMouseControl
	{
		void MouseHandler ();
	}
}
