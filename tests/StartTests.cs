/*
 * Checks what a fresh start creates and what survives a restart through Start(). These include tip
 * balances, the first screen, loaded nation data, element open state, recipe lookup, and settings
 * and achievements kept in PlayerPrefs. Most tests call Wait(1) first, so the data has loaded
 * before they read or change GameData.Instance.
 */
using System.Collections.Generic;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.achievement;
using ru.cyvomex.tanks.controller.screen;
using ru.cyvomex.tanks.datahelpers;
using ru.cyvomex.tanks.utils;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void FirstStartGivesTipsAndShowsTheMainMenu ()
	{
		// Three steps of one frame each are enough for the starting balance of 3 per tip kind,
		// before any longer wait.
		Engine.Step (Engine.FrameTime);
		Engine.Step (Engine.FrameTime);
		Engine.Step (Engine.FrameTime);
		Assert.Equal (3, ShopInventoryWrapper.GetItemBalance (InGameStore.TIP_ELEMENT_PRODUCT_ID));
		Assert.Equal (3, ShopInventoryWrapper.GetItemBalance (InGameStore.TIP_GROUP_PRODUCT_ID));
		Assert.Equal (3, ShopInventoryWrapper.GetItemBalance (InGameStore.TIP_COMBINATION_PRODUCT_ID));
		Wait (3);
		Assert.IsType<MainScreenController> (SceneController.Instance.ActiveScreenController);
		Assert.Contains ("/Canvas/MainScreen(Clone)/Menu/Play", Screen ());
		Assert.Equal ("en", UtilLocale.Instance.GetLocale ());
	}

	[Fact]
	public void CompletedTutorialStartsOnThePromoScreen ()
	{
		Wait (1);
		// The flag is set after loading and before the restart, so the next start reads it and
		// opens the promo screen rather than the main menu.
		GameData.Instance.SetTutorialCompleted ();
		Start ();
		Wait (2);
		Assert.IsType<PromoScreenController> (SceneController.Instance.ActiveScreenController);
		Assert.Contains ("/Canvas/Plugin(Clone)/Play", Screen ());
	}

	[Fact]
	public void DataLoadsAndOpenedElementsStayOpen ()
	{
		Wait (1);
		GameData data = GameData.Instance;
		// Comparing arrays also checks the key order: 507 first, then 700.
		Assert.Equal (new[] { 507, 700 }, new List<int> (data.Nations.Keys).ToArray ());
		Assert.Equal (12, data.USSR.GetGroupsCount ());
		Assert.True (data.Combinations.Count > 50);
		Assert.NotEmpty (data.GroupElementLayouts);
		Element steel = data.findElements (558);
		Assert.False (steel.IsOpen ());
		steel.makeOpened ();
		// The element is saved before Start(). After the restart GameData.Instance is a new
		// object, yet 558 is still open while 598, never opened, stays closed.
		data.SaveStatusElements ();
		Start ();
		Wait (1);
		Assert.NotSame (data, GameData.Instance);
		Assert.True (GameData.Instance.findElements (558).IsOpen ());
		Assert.False (GameData.Instance.findElements (598).IsOpen ());
	}

	[Fact]
	public void RecipesAreFoundInBothOrdersAndTheFirstRecipeWins ()
	{
		Wait (1);
		GameData data = GameData.Instance;
		Element ore = data.findElements (604), fire = data.findElements (618), coal = data.findElements (605);
		ElementCombination steel = data.FindValidCombination (ore, fire);
		Assert.Equal (557, steel.result [0].Id);
		// Lookup ignores argument order and returns the very same combination object.
		Assert.Same (steel, data.FindValidCombination (fire, ore));
		Assert.Null (data.FindValidCombination (ore, coal));
		ElementCombination again = new ElementCombination (fire, ore);
		again.AddResultElement (coal);
		data.AddCombination (again);
		// A second recipe for the same pair does not replace the first one: FindValidCombination
		// still returns steel and not the new one that makes coal.
		Assert.Same (steel, data.FindValidCombination (ore, fire));
	}

	[Fact]
	public void SettingsAndAchievementsAreStoredAsStrings ()
	{
		Wait (1);
		GameSetting.Instance.IsSound = false;
		// Settings are stored as key:value pairs ending in ';', with 1 for on and 0 for off.
		// Turning sound off leaves music at 1.
		Assert.Equal ("music:1;sound:0;", PlayerPrefs.GetString ("setting", ""));
		// The achievement string lists open achievement numbers, each followed by ';'. After the
		// restart 4 is open and 2, not listed, is not.
		PlayerPrefs.SetString ("achievement", "1;4;");
		PlayerPrefs.Save ();
		Start ();
		Wait (1);
		Assert.False (GameSetting.Instance.IsSound);
		Assert.True (GameSetting.Instance.IsMusic);
		Assert.True (AchievementController.Instance.isOpen (Achievement.ACHIEVEMENT_4));
		Assert.False (AchievementController.Instance.isOpen (Achievement.ACHIEVEMENT_2));
	}
}
