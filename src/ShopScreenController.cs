/*
 * A shop screen that remembers which screen opened it. On exit it returns to the game screen if
 * that was a GameScreenController, and to help otherwise. Hide fires the Hide trigger and destroys
 * the object after 0.5 s.
 */
using UnityEngine;
using ru.cyvomex.tanks.datahelpers;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.audio;

public class ShopScreenController : MonoBehaviour, ru.cyvomex.tanks.controller.screen.IScreenController {
	
	private ru.cyvomex.tanks.controller.screen.IScreenController lastIScreenController;

	void Start () {
		
	}
	
	public void Show()
	{
	}
	

	public void Hide()
	{
		Animator animator = GetComponent<Animator>();
		animator.SetTrigger("Hide");
		Destroy(gameObject, 0.5f);
	}


	public void setLastIScreenController(ru.cyvomex.tanks.controller.screen.IScreenController lastIScreenController){
		this.lastIScreenController = lastIScreenController;
	}
	

	public void BtnExit()
	{
		AudioFxSound.Instance.Play("menu_click");

		if (lastIScreenController is GameScreenController)
		{
			ActiveGame game = GameData.Instance.ActiveGame;
			// With no active game the game screen still opens, with null for the nation.
			if (game != null)
			{
				SceneController.Instance.ShowGameScreen(game.ActiveNation);
			}
			else
			{
				SceneController.Instance.ShowGameScreen(null);
			}
		}
		else
		{
			SceneController.Instance.ShowHelpScreen();
		}
	}

	
	
	public void onHardBtnBack ()
	{
		BtnExit();
	}
}
