/*
 * Covers the glossary and history screens, the achievements, help and credits screens, and the
 * history store behind them. Rows flattens a panel's children into one "|"-separated string, so a
 * whole list can be compared at once. History is written straight to the "history" PlayerPrefs key
 * as "day:idA:idB" entries split by ";", where day is the Unix time in milliseconds divided by
 * 86400000. Tests either enter the game and open the glossary from the game menu or start from the
 * main screen.
 */
using System.Collections.Generic;
using System.Globalization;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.controller.screen;
using ru.cyvomex.tanks.datahelpers;
using ru.cyvomex.tanks.utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreensTests : GameTest
{
	private const string Glossary = "Canvas/GlossaryScreen(Clone)/";
	private const string Words = Glossary + "Main/GlosaryPanel/";
	private const string History = Glossary + "Main/HistoryPanel/ScrollPanel";
	private const string Dialog = "Canvas/Element Dialog(Clone)/Panel/";

	// The rows a panel holds, "|" between them: each object's name, then its texts when asked.
	private static string Rows (string panel, bool texts)
	{
		// Each direct child of the panel gives one row, taken in order.
		List<string> rows = new List<string> ();
		foreach (Transform row in GameObject.Find (panel).transform) {
			string line = row.name;
			if (texts) {
				// With texts on, every Text below the row is added after a space, nested ones
				// included.
				foreach (Text t in row.GetComponentsInChildren<Text> ()) {
					line += " " + t.text;
				}
			}
			rows.Add (line);
		}
		return string.Join ("|", rows);
	}

	/// <summary>
	/// Enters nation 507 and opens the glossary through the game menu's History button.
	/// </summary>
	private static GameHolderController OpenGlossary ()
	{
		GameHolderController holder = EnterNation (507);
		Do ("click Canvas/GameScreen(Clone)/Game Menu/Panel/Button History");
		Wait (1.5f);
		return holder;
	}

	[Fact]
	public void GlossaryListsOpenedElementsByLetterAndPutsAPictureIntoPlay ()
	{
		Wait (1);
		Opened (557);
		OpenGlossary ();
		// Letters get a header pair around their elements, letters follow in alphabetical order,
		// and an EmptyBlock closes the list.
		Assert.Equal ("Line|BorderUp C|Element: Coal|BorderDown C|Line|BorderUp F|Element: Fire|BorderDown F|Line|BorderUp I|Element: Iron|BorderDown I|"
			+ "Line|BorderUp O|Element: Ore|BorderDown O|Line|BorderUp W|Element: Worker|BorderDown W|EmptyBlock", Rows (Words + "ScrollPanel", false));
		// Letter buttons alternate between two columns: C, F, I, O, W become C|I|W and F|O.
		Assert.Equal ("C|I|W", Rows (Words + "ABCPanelMain", false));
		Assert.Equal ("F|O", Rows (Words + "ABCPanelMinor", false));
		// The header of letter O is the parent of the Text named "O"; it sits below the top, so
		// its y is negative.
		RectTransform header = (RectTransform)System.Array.Find (GameObject.Find (Words + "ScrollPanel").GetComponentsInChildren<Text> (), t => t.name == "O").transform.parent;
		Assert.True (header.anchoredPosition.y < 0);
		Do ("click " + Words + "ABCPanelMinor/O");
		// Clicking O scrolls the list by the header's depth, bringing that header to the top.
		Assert.Equal (-header.anchoredPosition.y, ((RectTransform)GameObject.Find (Words + "ScrollPanel").transform).anchoredPosition.y);
		// Clicking an element's name opens its detail dialog, while clicking its picture (below)
		// goes into play.
		Do ("click " + Words + "ScrollPanel/Element: Iron/Iron");
		Assert.Contains (Dialog + "Caption  \"Iron\"", Screen ());
		Do ("click " + Dialog + "Buttons/Button Close");
		Wait (1);
		// The picture closes the glossary, opens the element's group 556 on the left and shows its
		// tile.
		Do ("click " + Words + "ScrollPanel/Element: Iron/Image");
		Wait (1.5f);
		GameHolderController holder = Active<GameScreenController> ().GameHolder;
		Assert.Equal (556, GameData.Instance.ActiveGame.SelectedLeftGroup.Id);
		Assert.NotNull (Tile (holder.LeftRegion, 557));
		Assert.Null (GameObject.Find (Glossary.TrimEnd ('/')));
	}

	[Fact]
	public void APictureThatTakesAnOpenGroupsPlaceDropsThatSidesSelection ()
	{
		Wait (1);
		Opened (557);
		GameHolderController holder = EnterNation (507);
		OpenGroups (holder, 617, 603);
		Tap (Tile (holder.LeftRegion, 618));
		Do ("click Canvas/GameScreen(Clone)/Game Menu/Panel/Button History");
		Wait (1.5f);
		Do ("click " + Words + "ScrollPanel/Element: Iron/Image");
		Wait (1.5f);
		// The picture took the open left group's place, so the Fire selected there must be
		// dropped.
		Assert.Equal (556, GameData.Instance.ActiveGame.SelectedLeftGroup.Id);
		RealPause ();
		Tap (Tile (holder.RightRegion, 604));
		Wait (3);
		// Fire, no longer shown, must not combine with the ore.
		Assert.Null (GameObject.Find ("Canvas/DialogCreateNewElementHD(Clone)"));
		Assert.Equal (604, GameData.Instance.ActiveGame.SelectedRightElement.Id);
	}

	[Fact]
	public void HistoryShowsTheLastCombinationsByDayNewestFirst ()
	{
		Wait (1);
		// Today's day number, in the same units as the day in each history entry.
		long today = CurrentMillis.Millis / 86400000L;
		// Two entries today, one yesterday and one five days ago; the first entry in the string is
		// the newest.
		PlayerPrefs.SetString ("history", string.Format ("{0}:605:618;{0}:604:618;{1}:558:658;{2}:604:619", today, today - 1, today - 5));
		OpenGlossary ();
		// A sideways drag along the bottom strip switches the glossary to history mode (mode 1).
		Do ("drag 300 40 500 40");
		Wait (1.5f);
		Assert.Contains (Glossary.TrimEnd ('/') + "  anim{mode=1 isVisible=True}", Screen ());
		// Days older than yesterday show a short date in the current culture.
		string date = CurrentMillis.Jan1St1970.AddDays (today - 5).ToString ("d", CultureInfo.CurrentCulture);
		// Same-day entries keep their stored order; 558 with 658 gave two results, so it takes a
		// big_block with both.
		Assert.Equal ("EmplyLine|Line Today|standard_block Coal Fire Forge|standard_block Ore Fire Iron|"
			+ "EmplyLine|Line Yesterday|big_block Steel Factory Track Steel Factory Armour plate|"
			+ "EmplyLine|Line " + date + "|standard_block Ore Worker Mine|EmptyBlock", Rows (History, true));
		Do ("click " + History + "/big_block/Image");
		Assert.Contains (Dialog + "Caption  \"Steel\"", Screen ());
	}

	[Fact]
	public void OnlyASwipeFromTheBottomStripSwitchesTabsAndTheHiddenTabIsNotDrawn ()
	{
		Wait (1);
		OpenGlossary ();
		GlossaryScreenController glossary = Active<GlossaryScreenController> ();
		// A drag higher up the screen, and a 70-pixel one on the strip, both leave the mode
		// unchanged.
		Do ("drag 300 200 500 200");
		Do ("drag 300 40 370 40");
		Assert.Equal (GlossaryScreenMode.GLOSSARY, glossary.mode);
		Do ("click " + Glossary + "Menu/Panel/PanelSelectBtn/TextHistory");
		Wait (1.5f);
		Assert.Equal (GlossaryScreenMode.HISTORY, glossary.mode);
		// While history is shown, no glossary item pictures are drawn.
		Assert.DoesNotContain ("image glossary_item", Screen ());
		Do ("drag 500 40 300 40");
		Wait (1);
		Assert.Equal (GlossaryScreenMode.GLOSSARY, glossary.mode);
		Assert.Contains ("Element: Coal  image glossary_item", Screen ());
		Do ("click " + Glossary + "Menu/Back");
		Wait (1);
		Assert.NotNull (Active<GameScreenController> ());
	}

	[Fact]
	public void AchievementsScreenCountsOpenOnesDimsLockedOnesAndOpensTheirDialogs ()
	{
		Wait (1);
		// Achievements 2 and 5 are open.
		PlayerPrefs.SetString ("achievement", "2;5;");
		Start ();
		Wait (3);
		Do ("click Canvas/MainScreen(Clone)/Menu/Play");
		Wait (1);
		Do ("click Canvas/NationsScreen(Clone)/Bottom/Achievements");
		Wait (1);
		string screen = "Canvas/AchievementScreen(Clone)/";
		// The counter shows 2 of 12.
		Assert.Contains (screen + "Main/Achievements/2/12  \"2/12\"", Screen ());
		Assert.Contains (screen + "Menu/Text  \"Achievements\"", Screen ());
		List<string> icons = new List<string> ();
		foreach (Image icon in GameObject.Find (screen + "Main/ScrollMask/ScrollPanel").GetComponentsInChildren<Image> ()) {
			if (icon.name == "Icon") {
				// An icon drawn with alpha below 1 counts as dimmed, which is how locked
				// achievements are shown.
				icons.Add (icon.sprite.name + (icon.color.a < 1 ? " dim" : ""));
			}
		}
		Assert.Equal (12, icons.Count);
		// Icons follow achievement order, so only indices 1 and 4 are bright and the other ten are
		// dimmed.
		Assert.Equal ("achievement.1 dim", icons [0]);
		Assert.Equal ("achievement.2", icons [1]);
		Assert.Equal ("achievement.5", icons [4]);
		Assert.Equal (10, icons.FindAll (i => i.EndsWith (" dim")).Count);
		Do ("click " + screen + "Main/ScrollMask/ScrollPanel/TopItem/Icon");
		Assert.Contains ("Canvas/Achievement Dialog(Clone)/Panel/Caption", Screen ());
		// The locked first achievement's dialog has no Share button, while the open one's does.
		Assert.Null (GameObject.Find ("Canvas/Achievement Dialog(Clone)/Panel/Buttons/Share"));
		Do ("click Canvas/Achievement Dialog(Clone)/Panel/Buttons/Close");
		Wait (1);
		Do ("click " + screen + "Main/ScrollMask/ScrollPanel/Item/Icon");
		Assert.NotNull (GameObject.Find ("Canvas/Achievement Dialog(Clone)/Panel/Buttons/Share"));
		Do ("click Canvas/Achievement Dialog(Clone)/Panel/Buttons/Close");
		Wait (1);
		Do ("click " + screen + "Menu/Back");
		Wait (1);
		Assert.NotNull (Active<NationsScreenController> ());
		Assert.Null (GameObject.Find (screen.TrimEnd ('/')));
	}

	[Fact]
	public void HelpShowsItsTwoPanelsAndBackReturnsToTheGame ()
	{
		EnterNation (507);
		Do ("click Canvas/GameScreen(Clone)/Game Menu/Panel/Button Help");
		Wait (1);
		string help = "Canvas/HelpScreen(Clone)";
		string screen = Screen ();
		Assert.Contains (help + "  anim{isVisible=True isShowSecondPanel=False}", screen);
		Assert.Contains (help + "/FirstPanel/Menu/Text  \"How to play\"", screen);
		Assert.Contains (help + "/FirstPanel/Main/Item4/Text  \"Double tap an element to read about it.\"", screen);
		Assert.Contains (help + "/SecondPanel/Menu/Text  \"Tips and borders\"", screen);
		Assert.Contains (help + "/SecondPanel/Main/Panel2/Image/Text6  \"Red border: this pair gives nothing new.\"", screen);
		// Next only switches the help panel; Back on the second panel returns to the first, and
		// Back on the first leaves help.
		Do ("click " + help + "/FirstPanel/Main/Next");
		Assert.Contains (help + "  anim{isVisible=True isShowSecondPanel=True}", Screen ());
		Do ("click " + help + "/SecondPanel/Menu/Back");
		Assert.Contains (help + "  anim{isVisible=True isShowSecondPanel=False}", Screen ());
		Do ("click " + help + "/FirstPanel/Menu/Back");
		Wait (1);
		Assert.NotNull (Active<GameScreenController> ());
		Assert.Null (GameObject.Find (help));
	}

	[Fact]
	public void BackKeyOnHelpLeavesTheSecondPanelFirstThenReturnsToTheNations ()
	{
		Wait (3);
		Do ("click Canvas/MainScreen(Clone)/Menu/Play");
		Wait (1);
		Do ("click Canvas/NationsScreen(Clone)/Bottom/Help");
		Wait (1);
		Do ("click Canvas/HelpScreen(Clone)/FirstPanel/Main/Next");
		// Escape acts like Back: it leaves the second panel first and closes help only on the next
		// press.
		Do ("key Escape");
		Assert.Contains ("HelpScreen(Clone)  anim{isVisible=True isShowSecondPanel=False}", Screen ());
		Do ("key Escape");
		Wait (1);
		Assert.NotNull (Active<NationsScreenController> ());
	}

	[Fact]
	public void CreditsLinksOpenTheirAddressesForTheLanguageAndBackReturns ()
	{
		Wait (3);
		string credits = "Canvas/CreditsScreen(Clone)/";
		Do ("click Canvas/MainScreen(Clone)/Menu/Credits");
		Do ("click " + credits + "Studio");
		Do ("click " + credits + "Publisher");
		// Changing the locale changes the address the same link opens: the Studio link opens a
		// different address in Russian.
		UtilLocale.Instance.SetLocale ("ru");
		Do ("click " + credits + "Studio");
		Assert.Equal (new[] { "http://studio.example/index_en.html", "http://publisher.example/", "http://studio.example" }, Engine.OpenedURLs.ToArray ());
		Do ("click " + credits + "Back");
		Wait (1);
		Assert.NotNull (Active<MainScreenController> ());
		Assert.Null (GameObject.Find (credits.TrimEnd ('/')));
	}

	[Fact]
	public void RussianGlossaryIndexesCyrillicLettersInOrder ()
	{
		Wait (1);
		Opened (557, 620);
		UtilLocale.Instance.SetLocale ("ru");
		OpenGlossary ();
		// Russian names sort by Cyrillic letter, and two elements under Р share one header pair.
		Assert.Equal ("Line|BorderUp Ж|Element: Железо|BorderDown Ж|Line|BorderUp К|Element: Кузница|BorderDown К|Line|BorderUp О|Element: Огонь|BorderDown О|"
			+ "Line|BorderUp Р|Element: Рабочий|Element: Руда|BorderDown Р|Line|BorderUp У|Element: Уголь|BorderDown У|EmptyBlock", Rows (Words + "ScrollPanel", false));
		Assert.Equal ("Ж|О|У", Rows (Words + "ABCPanelMain", false));
		// The letter column's height is checked against a fixed value for this locale.
		Assert.Equal (467, ((RectTransform)GameObject.Find (Words + "ABCPanelMain").transform).sizeDelta.y);
	}

	[Fact]
	public void HistoryKeepsTheFiftyNewestCombinationsFirstAndSkipsABrokenEntry ()
	{
		Wait (1);
		// Today's day number, as the newly added entries will store it.
		long today = CurrentMillis.Millis / 86400000L;
		// A broken entry followed by 49 valid ones from day 1 makes 50 entries, so two additions
		// overflow the limit.
		PlayerPrefs.SetString ("history", "oops" + string.Concat (System.Linq.Enumerable.Repeat (";1:604:619", 49)));
		GameData data = GameData.Instance;
		GameHistory.Instance.addHistoryCombination (data.FindValidCombination (data.findElements (605), data.findElements (618)));
		GameHistory.Instance.addHistoryCombination (data.FindValidCombination (data.findElements (604), data.findElements (618)));
		string[] saved = PlayerPrefs.GetString ("history", "").Split (';');
		// Adding two gives 52 entries, so the two oldest are dropped and 50 are kept.
		Assert.Equal (50, saved.Length);
		// New entries go to the front, newest first, and the broken one is kept as stored.
		Assert.Equal (new[] { today + ":604:618", today + ":605:618", "oops" }, new[] { saved [0], saved [1], saved [2] });
		List<int[]> unpacked = GameHistory.Instance.getUnpackHistory ();
		// Unpacking skips the broken entry, so 49 of the 50 remain; the first valid old entry
		// moves up to index 2.
		Assert.Equal (49, unpacked.Count);
		Assert.Equal (new[] { (int)today, 604, 618 }, unpacked [0]);
		Assert.Equal (new[] { 1, 604, 619 }, unpacked [2]);
	}
}
