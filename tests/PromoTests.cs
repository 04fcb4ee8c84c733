/*
 * Checks the promo banners: a small banner that rotates on the main menu, a big banner that
 * appears during play, and a promo screen shown at start. Banners are found by scene path, and
 * their ids come from the banner's model; clicks are checked against the URLs the engine opened
 * and the analytics events sent. Timing matters throughout, so each test waits a fixed time before
 * each check.
 */
using System.Collections.Generic;
using System.IO;
using ru.cyvomex.tanks.datahelpers;
using Servers;
using UnityEngine;
using Xunit;

public class PromoTests : GameTest
{
	/// <summary>
	/// Returns the id of the small banner now on screen, or null when none is shown.
	/// </summary>
	private static string SmallBanner ()
	{
		GameObject banner = GameObject.Find ("Canvas/Promo(Clone)/SmallBanner(Clone)");
		return banner == null ? null : banner.GetComponent<PromoBannerObject> ().m_model.GetID ();
	}

	[Fact]
	public void SmallBannerRotatesOnTheMainMenuAndOpensItsStore ()
	{
		Wait (3);
		HashSet<string> shown = new HashSet<string> ();
		// Samples once a second for 40 seconds; at least two different ids prove the banner
		// rotates.
		for (int i = 0; i < 40; i++) {
			Wait (1);
			if (SmallBanner () != null) {
				shown.Add (SmallBanner ());
			}
		}
		Assert.True (shown.Count >= 2);
		Assert.True (File.Exists (Path.Combine (DataFolder, "PromoMelnoNia/Cache/ships.png")));
		// Waits with no limit until a banner is back, so the click below has a target.
		while (SmallBanner () == null) {
			Wait (0.5f);
		}
		string id = SmallBanner ();
		Do ("click Canvas/Promo(Clone)/SmallBanner(Clone)");
		// The store address ends with the id's text after its first "_"; "a_b" gives "b", and an
		// id without "_" is used whole, since IndexOf returns -1.
		Assert.Contains ("http://store.example/apps/" + id.Substring (id.IndexOf ('_') + 1), Engine.OpenedURLs);
		Assert.Contains (StandIns.Analytics.Events, e => e.StartsWith ("stats.example /promo/click") && e.Contains ("banner=" + id));
		Do ("click Canvas/MainScreen(Clone)/Menu/Play");
		Wait (1);
		Assert.Null (SmallBanner ());
	}

	[Fact]
	public void BigBannerFollowsNewElements ()
	{
		Wait (40);
		GameHolderController holder = EnterNation (507);
		int[][] pairs = { new[] { 618, 604 }, new[] { 618, 605 }, new[] { 619, 604 }, new[] { 619, 605 } };
		int shownAfter = 0;
		// shownAfter counts the combinations made before the big banner appeared; if it never
		// appears, all four are made and the image check below fails.
		foreach (int[] pair in pairs) {
			if (GameObject.Find ("Canvas/Promo(Clone)/BigBanner(Clone)") != null) {
				break;
			}
			shownAfter++;
			OpenGroups (holder, 617, 603);
			Tap (Tile (holder.LeftRegion, pair [0]));
			Tap (Tile (holder.RightRegion, pair [1]));
			Wait (3);
			Do ("click Canvas/DialogCreateNewElementHD(Clone)/Buttons/Ok");
			Wait (2);
		}
		Assert.InRange (shownAfter, 2, 4);
		Assert.Contains ("/Canvas/Promo(Clone)/BigBanner(Clone)/Image  image ships", Screen ());
		Do ("click Canvas/Promo(Clone)/BigBanner(Clone)/Close");
		Wait (1);
		Assert.Null (GameObject.Find ("Canvas/Promo(Clone)/BigBanner(Clone)"));
	}

	[Fact]
	public void PromoScreenShowsBannersAndPlayGoesToTheMainMenu ()
	{
		Wait (1);
		// The tutorial is marked done and the app restarted so that the promo screen shows first.
		GameData.Instance.SetTutorialCompleted ();
		Start ();
		Wait (3);
		const string plugin = "Canvas/Plugin(Clone)/";
		Assert.Contains (plugin + "Right/ScrollView/Content/BannerItem(Clone)/Title  \"Puzzle Rails: build a railway\"", Screen ());
		PromoScrollRectSnap carousel = GameObject.Find (plugin + "Right/ScrollView").GetComponent<PromoScrollRectSnap> ();
		Do ("click " + plugin + "Right/ArrowRight");
		// One press of the right arrow moves the carousel to page 2.
		Assert.Equal (2, carousel.GetCurrentPage ());
		Do ("click " + plugin + "Right/ScrollView/Content/BannerItem(Clone)");
		Assert.Contains ("http://store.example/apps/puzzle", Engine.OpenedURLs);
		Do ("click " + plugin + "Play");
		Wait (1);
		Assert.Null (GameObject.Find ("Canvas/Plugin(Clone)"));
		Assert.NotNull (GameObject.Find ("Canvas/MainScreen(Clone)"));
	}
}
