/*
 * Drives the game through its share, sign-in and analytics paths and checks what comes out in
 * StandIns.Social.Posts, StandIns.Analytics.Events and the game's sign-out state. ShareFire is the
 * shared route: a double tap on tile 618 in the left region opens the element dialog, and its
 * Share button leads to one network. SocialServer.SignInAllowed is set inside the tests, so posts
 * can only appear after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ru.cyvomex.tanks.datahelpers;
using Servers;
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
	private const string Share = "Canvas/Share Dialog(Clone)/Panel/Social/Wrapper/Network/";

	private static void ShareFire (GameHolderController holder, string network)
	{
		RealPause ();
		// Two taps in a row act as a double tap and open the Element Dialog that the next click
		// uses.
		Tap (Tile (holder.LeftRegion, 618));
		Tap (Tile (holder.LeftRegion, 618));
		Do ("click Canvas/Element Dialog(Clone)/Panel/Buttons/Button Share");
		Do ("click " + Share + network);
		Wait (5);
		Do ("click Canvas/Element Dialog(Clone)/Panel/Buttons/Button Close");
		Wait (1);
	}

	[Fact]
	public void SharingPostsThroughEachNetworkOnlyWhenSignedIn ()
	{
		GameHolderController holder = EnterNation (507);
		OpenGroups (holder, 617, 603);
		ShareFire (holder, "Facebook");
		Assert.Empty (StandIns.Social.Posts);
		// Offline, the Twitter sign-in gets no request token and stops there.
		Do ("net off");
		// Console output is captured only around the offline share, and the original writer is put
		// back before the network returns and before any assertion runs.
		TextWriter output = Console.Out;
		StringWriter log = new StringWriter ();
		Console.SetOut (log);
		ShareFire (holder, "Twitter");
		Console.SetOut (output);
		Do ("net on");
		Assert.DoesNotContain ("Exception", log.ToString ());
		SocialServer.SignInAllowed = true;
		foreach (string network in new string[] { "Facebook", "Vkontakte", "Twitter" }) {
			ShareFire (holder, network);
		}
		List<string> posts = StandIns.Social.Posts.ConvertAll (p => p.Network + ": " + p.Text);
		// Exactly three posts means neither the Facebook share before sign-in was allowed nor the
		// offline Twitter share added one.
		Assert.Equal (3, posts.Count);
		Assert.All (posts, p => Assert.Contains ("Fire", p));
		Assert.Contains (StandIns.Analytics.Events, e => e.Contains ("SHARE:Twitter:Element"));
	}

	[Fact]
	public void PlayGamesSignOutIsNoticed ()
	{
		SocialServer.SignInAllowed = true;
		Wait (3);
		Assert.True (Social.localUser.authenticated);
		Assert.False (GameData.Instance.SocialAuthIsDisabled ());
		// SocialLogoutEvent looks at most every 900 ms of real time.
		System.Threading.Thread.Sleep (1000);
		Wait (0.1f);
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut ();
		System.Threading.Thread.Sleep (1000);
		Wait (0.1f);
		Assert.True (GameData.Instance.SocialAuthIsDisabled ());
	}

	[Fact]
	public void GameEventsReachTheAnalytics ()
	{
		GameHolderController holder = EnterNation (507);
		Assert.Contains (StandIns.Analytics.Events, e => e.StartsWith ("stats.example /promo/start"));
		Do ("click Canvas/GameScreen(Clone)/Game Menu/Panel/Button Headphone");
		Do ("click Canvas/Tips(Clone)/Wrapper/Button Tip Combination/Panel/Button Main");
		Wait (5);
		Do ("click Canvas/DialogCreateNewElementHD(Clone)/Buttons/Ok");
		Wait (1);
		GameData.Instance.SetTutorialCompleted ();
		Wait (1);
		// Each action is expected in two forms, and every name only has to appear inside some
		// event string.
		string[] expected = { "SHOP:USE_TIP:Show Reaction", "Use Tip", "TUTORIAL:COMPLEATED", "Tutorial Completed" };
		foreach (string name in expected) {
			Assert.Contains (StandIns.Analytics.Events, e => e.Contains (name));
		}
	}
}
