using System.Collections.Generic;
using System.IO;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.controller.screen;
using ru.cyvomex.tanks.datahelpers;
using Servers;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	private const string Menu = "Canvas/MainScreen(Clone)/Menu/";
	private const string Nations = "Canvas/NationsScreen(Clone)/Panel/Panel/Content/";

	[Fact]
	public void MainMenuPreloadsSignsInAndOpensItsScreens ()
	{
		string labels = "";
		// Steps 15 single frames rather than calling Wait, so each loading label text along the
		// way is recorded; a frame with no label adds nothing.
		for (int i = 0; i < 15; i++) {
			Engine.Step (Engine.FrameTime);
			GameObject label = GameObject.Find ("Canvas/MainScreen(Clone)/Logo/Loading");
			labels += label == null ? "" : label.GetComponent<UnityEngine.UI.Text> ().text + ";";
		}
		// The label must read 0% first, then some value from 1 to 99, then 99%; for example
		// "Loading 0%;Loading 37%;Loading 99%;" matches.
		Assert.Matches ("Loading 0%;.*Loading [1-9][0-9]?%;.*Loading 99%;", labels);
		Assert.DoesNotContain (Menu, Screen ());
		Wait (3);
		string screen = Screen ();
		Assert.Contains ("MainScreen(Clone)  anim{State=2}", screen);
		Assert.Contains (Menu + "Play", screen);
		Assert.DoesNotContain ("Logo/Loading", screen);
		Assert.True (SceneController.Instance.GameInitialized);
		Assert.True (GameData.Instance.SocialAuthIsDisabled ());
		Assert.Equal (2, Directory.GetFiles (Path.Combine (DataFolder, "Cache")).Length);
		Do ("click " + Menu + "Credits");
		Assert.NotNull (Active<CreditsScreenController> ());
		Do ("click Canvas/CreditsScreen(Clone)/Back");
		Wait (1);
		Assert.DoesNotContain ("Logo/Loading", Screen ());
		Do ("click " + Menu + "Preferences");
		Assert.NotNull (GameObject.Find ("Canvas/DialogSettingsPro(Clone)"));
		Do ("click Canvas/DialogSettingsPro(Clone)/Panel/Close");
		Wait (1);
		Do ("click " + Menu + "Play");
		Assert.NotNull (Active<NationsScreenController> ());
	}

	[Fact]
	public void FailedBundleDownloadOffersARetry ()
	{
		// Register replaces any server by host name, so downloads from content.example now reach
		// this ContentServer, and ConnectionFailed is expected to follow.
		StandInServers.Register ("content.example", new ContentServer (DataFolder));
		Wait (2);
		Assert.NotNull (GameObject.Find ("Canvas/ConnectionFailed(Clone)"));
		Assert.Contains ("MainScreen(Clone)  anim{State=1}", Screen ());
		Wait (3);
		Assert.False (SceneController.Instance.GameInitialized);
		StandIns.RegisterAll (false);
		Do ("click Canvas/ConnectionFailed(Clone)/Button Retry");
		Wait (3);
		Assert.Null (GameObject.Find ("Canvas/ConnectionFailed(Clone)"));
		Assert.True (SceneController.Instance.GameInitialized);
		Assert.Contains ("MainScreen(Clone)  anim{State=2}", Screen ());
	}

	[Fact]
	public void BackOnTheMainMenuAsksBeforeLeaving ()
	{
		Wait (3);
		// Escape opens the exit question, a second Escape closes it without quitting, and only Ok
		// on the reopened dialog quits.
		Do ("key Escape");
		Assert.Contains ("\"Leave the game?\"", Screen ());
		Do ("key Escape");
		Wait (1);
		Assert.Null (GameObject.Find ("Canvas/Confirm Exit Dialog(Clone)"));
		Assert.False (Engine.HasQuit);
		Do ("key Escape");
		Do ("click Canvas/Confirm Exit Dialog(Clone)/Dialog/Button Ok");
		Assert.True (Engine.HasQuit);
	}

	[Fact]
	public void TappingTheCentredNationStartsItsGame ()
	{
		Wait (3);
		Do ("click " + Menu + "Play");
		Transform content = GameObject.Find (Nations.TrimEnd ('/')).transform;
		List<string> order = new List<string> ();
		foreach (Transform child in content) {
			order.Add (child.name);
		}
		Assert.Equal (new[] { "Nation 507", "Nation 700" }, order.ToArray ());
		CarouselHelper carousel = content.parent.GetComponent<CarouselHelper> ();
		// The first click on a nation that is not centred only centres it; the nations screen
		// stays.
		Do ("click " + Nations + "Nation 700");
		Assert.Equal ("Nation 700", carousel.CenterElement.name);
		Assert.NotNull (Active<NationsScreenController> ());
		// A click on the centred 700 starts its game; the click on 507 that follows is expected
		// not to change which nation opens.
		Do ("click " + Nations + "Nation 700");
		Do ("click " + Nations + "Nation 507");
		Wait (2);
		Assert.IsType<GameScreenController> (SceneController.Instance.ActiveScreenController);
		Assert.Equal (700, GameData.Instance.ActiveGame.ActiveNation.Id);
		Assert.Contains ("g_701", ImagesController.Instance.images.Keys);
	}

	[Fact]
	public void FailedNationDownloadOffersARetryThatOpensTheGame ()
	{
		Wait (3);
		StandInServers.Register ("content.example", new ContentServer (DataFolder));
		// With the Cache folder gone, LoadFromCacheOrDownload finds no cache file and must
		// download the nation from the failing server.
		Directory.Delete (Path.Combine (DataFolder, "Cache"), true);
		Do ("click " + Menu + "Play");
		Do ("click " + Nations + "Nation 507");
		Wait (2);
		Assert.NotNull (GameObject.Find ("Canvas/ConnectionFailed(Clone)"));
		Assert.NotNull (Active<NationsScreenController> ());
		StandIns.RegisterAll (false);
		Do ("click Canvas/ConnectionFailed(Clone)/Button Retry");
		Wait (2);
		Assert.Null (GameObject.Find ("Canvas/ConnectionFailed(Clone)"));
		Assert.IsType<GameScreenController> (SceneController.Instance.ActiveScreenController);
		Assert.Equal (507, GameData.Instance.ActiveGame.ActiveNation.Id);
	}

	[Fact]
	public void GameScreenShowsOpenedGroupsAndCountersAndBackLeavesIt ()
	{
		Wait (3);
		Do ("click " + Menu + "Play");
		Do ("click " + Nations + "Nation 507");
		// Polls in 0.05 s steps, at most 40 times (2 s), and stops as soon as the game screen is
		// the active one.
		for (int i = 0; i < 40 && Active<GameScreenController> () == null; i++) {
			Wait (0.05f);
		}
		// Back before the new game screen has shown its panels.
		Do ("key Escape");
		Wait (1);
		Assert.NotNull (Active<NationsScreenController> ());
		Assert.Null (GameObject.Find ("Canvas/GameScreen(Clone)"));
		Do ("click " + Nations + "Nation 507");
		Wait (2);
		GameHolderController holder = Active<GameScreenController> ().GameHolder;
		foreach (RegionController region in new RegionController[] { holder.LeftRegion, holder.RightRegion }) {
			Assert.Equal (new[] { 603, 617 }, region.GroupsContainer.Groups.ConvertAll (g => g.GroupElements.Id).ToArray ());
		}
		string screen = Screen ();
		Assert.Contains ("Headline/Elements  \"4/52\"", screen);
		Assert.Contains ("Headline/Groups  \"2/12\"", screen);
		Assert.Contains ("Game Menu  anim{show=True}", screen);
		// Matches takes a regular expression, hence the escaped braces; the tap point is the one
		// Screen prints for the group.
		Assert.Matches ("Group 603  anim\\{State=1\\}  tap 202 376", screen);
		Do ("key Escape");
		Wait (1);
		Assert.NotNull (Active<NationsScreenController> ());
	}

	[Fact]
	public void BundleLoaderReportsProgressThenDataOrFailure ()
	{
		Wait (1);
		Recorder ok = new Recorder (), missing = new Recorder ();
		SceneController.Instance.StartCoroutine (new AssetBundleLoader (ok).LoadBundle ("http://content.example/bundles/ussr"));
		SceneController.Instance.StartCoroutine (new AssetBundleLoader (missing).LoadBundle ("http://content.example/bundles/none"));
		Wait (1);
		Assert.Equal ("start progress data", ok.Calls);
		Assert.Equal ("start progress failed 404 Not Found", missing.Calls);
		Assert.NotNull (ok.Bundle.Load ("e_604_big", typeof(Sprite)));
		Assert.Null (ok.Bundle.Load ("e_000_big", typeof(Sprite)));
	}

	private class Recorder : ILoadContent
	{
		public string Calls = "";
		public AssetBundle Bundle;

		public string GetUrlForLoading () { return ""; }
		public int GetVersionContent () { return 1; }
		public bool MayBeUsedCache () { return false; }
		public void HandleStartLoading () { Calls += "start"; }
		/// <summary>
		/// Adds " progress" only when the record does not already end with it, so a run of progress
		/// calls is recorded once: start, progress, progress, data gives "start progress data".
		/// </summary>
		public void HandleProgress (float progress) { if (!Calls.EndsWith ("progress")) Calls += " progress"; }
		public void HandleLoadData (WWW www) { Calls += " data"; Bundle = www.assetBundle; }
		public void HandleFailed (string error) { Calls += " failed " + error; }
	}
}
