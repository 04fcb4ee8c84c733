/*
 * Plays the tutorial from the main menu to the first tip and checks each step's hint text and
 * numbered blocker, the completion flag and the event the server receives. Sees matches the start
 * of the hint and requires a Blocker object whose number is one of 1 to 6, 8 or 9, with 2 shown
 * again after the first element is made.
 */
using ru.cyvomex.tanks.controller.screen;
using ru.cyvomex.tanks.datahelpers;
using Servers;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
	private static void Sees (string hint, int blocker)
	{
		string screen = Screen ();
		// Only the start of the hint is matched, because the text continues after the quoted part.
		Assert.Contains ("Panel/Text  \"" + hint, screen);
		Assert.Contains ("/Canvas/Blocker" + blocker + "(Clone)", screen);
	}

	[Fact]
	public void TutorialLeadsFromTheNationToATipAndIsReported ()
	{
		Wait (3);
		Do ("click Canvas/MainScreen(Clone)/Menu/Play");
		Wait (1);
		Sees ("Tap the nation", 1);
		Do ("click Canvas/NationsScreen(Clone)/Panel/Panel/Content/Nation 507");
		Wait (2);
		GameHolderController holder = ((GameScreenController)SceneController.Instance.ActiveScreenController).GameHolder;
		Sees ("Open this group", 2);
		Tap (Group (holder.LeftRegion, 617));
		Wait (1.5f);
		Sees ("Now open", 3);
		Tap (Group (holder.RightRegion, 603));
		Wait (1.5f);
		Sees ("Tap an element on the left", 4);
		Tap (Tile (holder.LeftRegion, 618));
		Sees ("Now tap", 5);
		Tap (Tile (holder.RightRegion, 604));
		Wait (3);
		Do ("click Canvas/DialogCreateNewElementHD(Clone)/Buttons/Ok");
		Wait (1.5f);
		Sees ("Well done", 2);
		// The pause comes before the taps, as in the double tap that follows.
		RealPause ();
		Tap (Group (holder.LeftRegion, 617));
		Wait (1.5f);
		Sees ("Double tap", 6);
		RealPause ();
		Tap (Tile (holder.LeftRegion, 618));
		Tap (Tile (holder.LeftRegion, 618));
		Do ("click Canvas/Element Dialog(Clone)/Panel/Buttons/Button Close");
		Wait (1);
		Sees ("Stuck?", 8);
		Do ("click Canvas/GameScreen(Clone)/Game Menu/Panel/Button Headphone");
		Wait (1);
		Sees ("Tap Show Reaction", 9);
		Assert.False (GameData.CheckTutorialCompleted ());
		Do ("click Canvas/Tips(Clone)/Wrapper/Button Tip Combination/Panel/Button Main");
		// The tutorial is marked complete as soon as the tip is clicked, before any wait. The
		// server event is checked only after 4 seconds.
		Assert.True (GameData.CheckTutorialCompleted ());
		Wait (4);
		Assert.Contains ("tutorialCompleted", StandIns.Game.Devices [SystemInfo.deviceUniqueIdentifier].Events);
	}
}
