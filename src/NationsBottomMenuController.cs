/*
 * Bottom-bar button handlers that hand navigation to the SceneController singleton: main menu,
 * achievements or help.
 */
using UnityEngine;
using ru.cyvomex.tanks.audio;

public class NationsBottomMenuController : MonoBehaviour {

	public void BtnExit()
	{
		SceneController.Instance.ShowMainMenu();
	}
	
	public void BtnAchievements()
	{
		SceneController.Instance.ShowAchievementScreen();
	}
	
	public void BtnHelp()
	{
		SceneController.Instance.ShowHelpScreen();
	}
}
