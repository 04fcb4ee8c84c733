/*
 * A screen's Show, Hide and back-key call, without extending IHardBtnBack.
 */
namespace ru.cyvomex.tanks.controller.screen
{
	public interface IScreenController
	{
		void Show ();

		void Hide ();

		void onHardBtnBack ();
	}
}
