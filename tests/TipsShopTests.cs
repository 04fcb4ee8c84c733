/*
 * Drives the tips panel and the shop through UI clicks and compares three things: the local item
 * balances from ShopInventoryWrapper, the labels on screen, and the device record kept by
 * StandIns.Game. A tip costs one from a balance that starts at 10 and is reported to the server as
 * an event. Offline tips wait in the "offline_events" PlayerPrefs entry until the connection is
 * back. A purchase is credited only after Unibiller.MarkPaid, and a border purchase sets a
 * countdown in hours and minutes. The path constants are joined with child names to build
 * GameObject.Find and "click" paths.
 */
using System.Linq;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.controller.screen;
using ru.cyvomex.tanks.datahelpers;
using Servers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TipsShopTests : GameTest
{
	private const string Menu = "Canvas/GameScreen(Clone)/Game Menu/Panel/";
	private const string Tips = "Canvas/Tips(Clone)/Wrapper/";
	private const string Shop = "Canvas/Shop Screen(Clone)/";
	private const string Confirm = "Canvas/Confirm Dialog(Clone)/Panel/";
	private const string Tip = "Canvas/DialogCreateNewElementHD(Clone)";

	private static GameServer.Device Device ()
	{
		// The device record is found by this machine's unique identifier, so balances and events
		// on the server side are read for the same device the game runs as.
		return StandIns.Game.Devices [SystemInfo.deviceUniqueIdentifier];
	}

	private static int Balance (string item)
	{
		return ShopInventoryWrapper.GetItemBalance (item);
	}

	private static string Count (string button)
	{
		// GameObject.Find returns null for a missing path, so asking for the count of a button
		// that shows none throws rather than returning a value.
		return GameObject.Find (Tips + button + "/Panel/Button Main/Count/Text").GetComponent<Text> ().text;
	}

	private static string Label (string path)
	{
		return GameObject.Find (path).GetComponent<Text> ().text;
	}

	[Fact]
	public void TipsPanelShowsBalancesAndEachTipCostsOneAndReachesTheServer ()
	{
		GameHolderController holder = EnterNation (507);
		Do ("click " + Menu + "Button Headphone");
		Assert.Contains ("Canvas/Tips(Clone)  anim{isVisible=True}", Screen ());
		Assert.Equal (new[] { "10", "10", "10" }, new[] { Count ("Button Tip Element"), Count ("Button Tip Combination"), Count ("Button Tip Group") });
		Assert.Equal ("Show Groups", Label (Tips + "Button Tip Group/Panel/Button Main/Caption"));

		// A selection in the left group that the tip replaces is dropped with it.
		OpenGroups (holder, 617, 603);
		Tap (Tile (holder.LeftRegion, 618));
		ActiveGame game = GameData.Instance.ActiveGame;
		Assert.Equal (618, game.SelectedLeftElement.Id);
		// The group tip opens 603 on the left and 617 on the right. It drops the earlier left
		// selection of 618, which now shows in the right region, and closes the tips panel.
		Do ("click " + Tips + "Button Tip Group/Panel/Button Main");
		Wait (2);
		Assert.Equal (new[] { 603, 617 }, new[] { game.SelectedLeftGroup.Id, game.SelectedRightGroup.Id });
		Assert.Null (game.SelectedLeftElement);
		Assert.NotNull (Tile (holder.LeftRegion, 604));
		Assert.NotNull (Tile (holder.RightRegion, 618));
		Assert.Null (GameObject.Find ("Canvas/Tips(Clone)"));
		// One use takes the balance from 10 to 9, and the server's tip_group count matches.
		Assert.Equal (9, Balance ("tip.group.item"));
		Assert.Equal (9, Device ().Tips ["tip_group"]);

		Do ("click " + Menu + "Button Headphone");
		Do ("click " + Tips + "Button Tip Combination/Panel/Button Main");
		Wait (4);
		Assert.Contains (Tip + "/Briefing  \"New element created\"", Screen ());
		// The count of open elements goes up because the combination tip creates the new element
		// itself.
		Assert.Equal (5, GameData.Instance.USSR.GetElementsCount (true));
		Do ("click " + Tip + "/Buttons/Ok");
		Wait (1.5f);
		Assert.Equal (9, Balance ("tip.combination.item"));

		Do ("click " + Menu + "Button Headphone");
		Do ("click " + Tips + "Button Tip Element/Panel/Button Main");
		Wait (3);
		string screen = Screen ();
		Assert.Contains (Tip + "/Briefing  \"You can make this element\"", screen);
		Assert.DoesNotContain ("UnknownElement", screen);
		string[] shown = GameObject.Find (Tip).GetComponentsInChildren<Text> ().Select (t => t.text).ToArray ();
		// Finds the recipe whose two inputs and result all appear among the dialog's texts. If
		// none matches, Find returns null and the next line throws, which also fails the test.
		ElementCombination pair = GameData.Instance.Combinations.Find (c => shown.Contains (c.componentA.Caption) && shown.Contains (c.componentB.Caption) && shown.Contains (c.result [0].Caption));
		Assert.False (pair.result [0].IsOpen ());
		Do ("click " + Tip + "/Buttons/Ok");
		Wait (1.5f);
		Assert.NotNull (Active<GameScreenController> ());
		Assert.Equal (9, Balance ("tip.element.item"));
		// The server holds one event per used tip, in the order they were used.
		Assert.Equal (new[] { "tip.group.item", "tip.combination.item", "tip.element.item" }, Device ().Events.ToArray ());
		Assert.Equal (9, Device ().Tips ["tip_element"]);
	}

	[Fact]
	public void AnElementTipShowsAResultNotYetOpened ()
	{
		EnterNation (507);
		// Armour plate is the one element left: Steel with Factory makes Track, already open, and it.
		foreach (GroupElements group in GameData.Instance.USSR.Groups.Values) {
			// Opening every element but 640 in each group leaves a single element still closed.
			Opened (group.Elements.FindAll (e => e.Id != 640).ConvertAll (e => e.Id).ToArray ());
		}
		// The tip picks one of the two pairs that make it at random.
		for (int i = 0; i < 6; i++) {
			// A used tip closes the panel, so each round opens it again. Track must never be
			// shown, as it is already open.
			Do ("click " + Menu + "Button Headphone");
			Do ("click " + Tips + "Button Tip Element/Panel/Button Main");
			string[] shown = GameObject.Find (Tip).GetComponentsInChildren<Text> ().Select (t => t.text).ToArray ();
			Assert.Contains ("Armour plate", shown);
			Assert.DoesNotContain ("Track", shown);
			Do ("click " + Tip + "/Buttons/Ok");
			Wait (1.5f);
		}
	}

	[Fact]
	public void BuyingIsCreditedOnlyWhenPaidAndValidatedByTheServer ()
	{
		EnterNation (507);
		Do ("click " + Menu + "Button Headphone");
		Do ("click " + Tips + "Button Tip Group/Panel/Button Buy");
		Assert.Equal ("Buy a pack of group tips?", Label (Confirm + "Text"));
		Assert.Equal ("$1.99", Label (Confirm + "Buttons/Ok/Text"));
		Do ("click " + Confirm + "Buttons/Ok");
		Wait (1);
		Assert.Null (GameObject.Find ("Canvas/Confirm Dialog(Clone)"));
		// Confirming the dialog alone credits nothing and reports no event. The balance moves from
		// 10 to 20 only after payment is marked, so one pack adds 10.
		Assert.Equal (10, Balance ("tip.group.item"));
		Assert.Empty (Device ().Events);
		Unibiller.MarkPaid ("dthd.tip.group.pack");
		Wait (1);
		Assert.Equal (20, Balance ("tip.group.item"));
		Assert.Equal ("20", Count ("Button Tip Group"));
		Assert.Equal (new[] { "purchase dthd.tip.group.pack" }, Device ().Events.ToArray ());

		Do ("click " + Tips + "Button Shop/Button Main");
		Do ("click " + Shop + "Borders/Duplicate/Buy");
		Wait (1);
		Assert.False (GameData.Instance.BordersIsEnabled ("dthd.border.duplicatenew"));
		Unibiller.MarkPaid ("dthd.border.duplicatenew");
		Wait (1);
		// A duplicate border lasts 12 hours, which is 43200 seconds. The lower bounds allow up to
		// about 100 seconds to pass, and the label reads hours.minutes, so it shows 12.00 or 11.59
		// once a minute has gone.
		Assert.InRange (GameData.Instance.BordersEnabledTimeLeft ("dthd.border.duplicatenew").TotalHours, 11.9, 12);
		Assert.InRange (Device ().SecondsLeft ("border_duplicate"), 43100, 43200);
		Assert.Matches ("^(11.59|12.00)$", Label (Shop + "Borders/Duplicate/Time"));
	}

	[Fact]
	public void ShopShowsPricesAndBorderTimeAndExitReturnsWhereItCameFrom ()
	{
		EnterNation (507);
		// 3600 seconds is one hour, so the label shows 01.00 or, a minute later, 00.59. A border
		// that was never bought shows an empty time.
		GameData.Instance.EnableElementBordersOn (3600, "dthd.border.noreactionnew");
		Do ("click " + Menu + "Button Shop");
		Wait (1);
		Assert.NotNull (Active<ShopScreenController> ());
		Assert.Null (GameObject.Find ("Canvas/GameScreen(Clone)"));
		Assert.Equal (new[] { "$0.99", "$2.99", "$1.99", "$0.99", "$0.99", "$0.99" }, new[] { "Tips/Elements Pack", "Tips/Combination Pack", "Tips/Group Pack", "Borders/No Reaction", "Borders/Last Element", "Borders/Duplicate" }.Select (p => Label (Shop + p + "/Buy/Text")));
		Assert.Matches ("^(00.59|01.00)$", Label (Shop + "Borders/No Reaction/Time"));
		Assert.Equal ("", Label (Shop + "Borders/Duplicate/Time"));
		// Whichever way the shop is left (Exit or Escape), the test expects to land back on the
		// screen it came from: the game screen with nation 507 still active, or the help screen.
		Do ("click " + Shop + "Exit");
		Wait (1);
		Assert.NotNull (Active<GameScreenController> ());
		Assert.Null (GameObject.Find ("Canvas/Shop Screen(Clone)"));
		Assert.Equal (507, GameData.Instance.ActiveGame.ActiveNation.Id);

		Do ("click " + Menu + "Button Headphone");
		Do ("click " + Tips + "Button Shop/Button Main");
		Wait (1);
		Assert.NotNull (Active<ShopScreenController> ());
		Assert.Null (GameObject.Find ("Canvas/Tips(Clone)"));
		Do ("key Escape");
		Wait (1);
		Assert.NotNull (Active<GameScreenController> ());

		Do ("click " + Menu + "Button Help");
		Wait (1);
		Do ("click Canvas/HelpScreen(Clone)/SecondPanel/Main/Shop");
		Wait (1);
		Assert.NotNull (Active<ShopScreenController> ());
		Do ("click " + Shop + "Exit");
		Wait (1);
		Assert.NotNull (Active<HelpScreenController> ());
	}

	[Fact]
	public void TheServerKeepsBalancesAcrossStartsAndOfflineTipsAreSentWhenTheConnectionReturns ()
	{
		EnterNation (507);
		Do ("click " + Menu + "Button Headphone");
		Do ("click " + Tips + "Button Tip Group/Panel/Button Main");
		Wait (2);
		Start ();
		EnterNation (507);
		Assert.Equal (9, Balance ("tip.group.item"));

		Do ("net off");
		Do ("click " + Menu + "Button Headphone");
		Do ("click " + Tips + "Button Tip Group/Panel/Button Main");
		Wait (2);
		// Offline, the local balance still drops to 8 and the use is queued as JSON in
		// offline_events.
		Assert.Equal (8, Balance ("tip.group.item"));
		Assert.Contains ("\"type\":\"tip.group.item\"", PlayerPrefs.GetString ("offline_events", ""));
		Do ("net on");
		Wait (80);
		// The server still reads 9 after the 80-second wait, so the queued tip has not been sent
		// yet.
		Assert.Equal (9, Device ().Tips ["tip_group"]);
		// A tip used while the queued one is on its way: each is counted once.
		Do ("click " + Menu + "Button Headphone");
		// Polls until the game sees the connection, at most 400 times 0.05, which is 20 seconds of
		// waits.
		for (int i = 0; i < 400 && !Server.Instance.HasInternetConnection; i++) {
			Wait (0.05f);
		}
		Do ("click " + Tips + "Button Tip Group/Panel/Button Main");
		Wait (5);
		Assert.Equal ("", PlayerPrefs.GetString ("offline_events", ""));
		// Both the queued tip and the new one reach the server once each: 9 minus 2 is 7, the
		// queue is empty, and the local balance agrees.
		Assert.Equal (7, Device ().Tips ["tip_group"]);
		Assert.Equal (7, Balance ("tip.group.item"));
	}

	[Fact]
	public void ATipWithoutBalanceOrWithoutANewCombinationDoesNothing ()
	{
		EnterNation (507);
		ShopInventoryWrapper.SetItem ("tip.group.item", 0);
		Do ("click " + Menu + "Button Headphone");
		// With a balance of 0 the count label is gone, and a click opens no groups and leaves the
		// panel open.
		Assert.Null (GameObject.Find (Tips + "Button Tip Group/Panel/Button Main/Count"));
		Do ("click " + Tips + "Button Tip Group/Panel/Button Main");
		Wait (1);
		Assert.Null (GameData.Instance.ActiveGame.SelectedLeftGroup);
		Assert.NotNull (GameObject.Find ("Canvas/Tips(Clone)"));

		foreach (GroupElements group in GameData.Instance.USSR.Groups.Values) {
			// Once every element is open no new combination is left, so both tips show no dialog,
			// keep their balance of 10 and send no event.
			Opened (group.Elements.ConvertAll (e => e.Id).ToArray ());
		}
		Do ("click " + Tips + "Button Tip Combination/Panel/Button Main");
		Do ("click " + Tips + "Button Tip Element/Panel/Button Main");
		Wait (1);
		Assert.Null (GameObject.Find (Tip));
		Assert.Equal (new[] { 0, 10, 10 }, new[] { Balance ("tip.group.item"), Balance ("tip.combination.item"), Balance ("tip.element.item") });
		Assert.Empty (Device ().Events);
	}

	[Fact]
	public void CancelledPurchasesCreditNothing ()
	{
		EnterNation (507);
		Do ("click " + Menu + "Button Headphone");
		Do ("click " + Tips + "Button Tip Element/Panel/Button Buy");
		// Cancel and Escape both dismiss the dialog without starting a purchase, so marking the
		// packs as paid afterwards credits nothing.
		Do ("click " + Confirm + "Buttons/Cancel");
		Do ("click " + Tips + "Button Tip Combination/Panel/Button Buy");
		Do ("key Escape");
		Wait (1);
		Assert.Null (GameObject.Find ("Canvas/Confirm Dialog(Clone)"));
		Unibiller.MarkPaid ("dthd.tip.elements.pack");
		Unibiller.MarkPaid ("dthd.tip.combination.pack");
		Wait (1);
		Assert.Equal (10, Balance ("tip.element.item"));
		Assert.Equal (10, Balance ("tip.combination.item"));
		Assert.Empty (Device ().Events);
	}
}
