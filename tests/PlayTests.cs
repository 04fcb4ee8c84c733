/*
 * Runs the core play loop through scene-level helpers: entering nation 507, opening a group on
 * each side, then tapping or dragging tiles and checking both the live scene and the saved
 * PlayerPrefs keys ("openedElements", "history", "achievement"). Each test builds its state in
 * order: Opened marks elements found, Start restarts the app so saved state is reloaded, and then
 * the screen is entered. Checks read a text dump of the scene from Screen(), with a path, two
 * spaces, then a quoted text, image or animation state. Fixed element ids tie the tests together;
 * for example, 618 with 604 makes element 557, shown as "Iron".
 */
using System.Collections.Generic;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.achievement;
using ru.cyvomex.tanks.datahelpers;
using Servers;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
	/// <summary>
	/// Path of the result dialog that opens after a successful combination; later tests append
	/// child paths to it.
	/// </summary>
	private const string Result = "Canvas/DialogCreateNewElementHD(Clone)";

	[Fact]
	public void TappingAGroupShowsItsTilesAndTappingAgainClosesIt ()
	{
		GameHolderController holder = EnterNation (507);
		RegionController left = holder.LeftRegion;
		Tap (Group (left, 617));
		Wait (1.5f);
		Assert.Equal (new[] { "Fire", "Worker", "" }, left.ElementsContainerController.Elements.ConvertAll (e => e.transform.Find ("Back/Canvas/Text").GetComponent<UnityEngine.UI.Text> ().text).ToArray ());
		// While group 617 is open, the other group 603 on the same side is collapsed to zero
		// width.
		Assert.Equal (0, Group (left, 603).transform.localScale.x);
		RealPause ();
		Tap (Group (left, 617));
		Wait (1.5f);
		// Tapping the open group again empties the tile list, clears the side's selection and
		// grows the hidden group back.
		Assert.Empty (left.ElementsContainerController.Elements);
		Assert.Null (GameData.Instance.ActiveGame.SelectedLeftGroup);
		Assert.True (Group (left, 603).transform.localScale.x > 0);
	}

	[Fact]
	public void TappingOneElementInEachPanelCombinesThem ()
	{
		GameHolderController holder = EnterNation (507);
		OpenGroups (holder, 617, 603);
		Tap (Tile (holder.LeftRegion, 618));
		Tap (Tile (holder.RightRegion, 604));
		Wait (3);
		// Left 618 with right 604 creates 557, so the dialog shows the single-element briefing and
		// the "Iron" card.
		Assert.Contains (Result + "/Briefing  \"New element created\"", Screen ());
		Assert.Contains (Result + "/Group/ScrollView/Content/ElementFullInfo(Clone)/PanelElements/InfoDetail/Panel/Texts/Title/Text  \"Iron\"", Screen ());
		Assert.Contains ("{\"id\":557", PlayerPrefs.GetString ("openedElements", "").Replace (" ", ""));
		// A history entry is "day:idA:idB" with the smaller id first, so this pair is stored as
		// day:604:618 whatever side was tapped first.
		Assert.Matches ("^[0-9]+:604:618$", PlayerPrefs.GetString ("history", ""));
		Do ("click " + Result + "/Buttons/Ok");
		Wait (1.5f);
		Assert.Equal (3, holder.LeftRegion.GroupsContainer.Groups.Count);
		// The new element adds a group on the left, making three, and the headline counter reads 5
		// of 52.
		Assert.Contains ("Headline/Elements  \"5/52\"", Screen ());
		GroupElementController metals = Group (holder.LeftRegion, 556);
		// The group holding the new element counts one unseen element until that group is opened.
		Assert.Equal ("1", metals.transform.Find ("New Elements/Num").GetComponent<TextMesh> ().text);
		RealPause ();
		Tap (metals);
		Wait (1.5f);
		Assert.False (GameData.Instance.findElements (557).IsNewElement);
		Assert.False (metals.NewElements.GetComponent<SpriteRenderer> ().enabled);
		// The opening time must not change when the app restarts, and the history must still hold
		// exactly the one entry.
		long opened = GameData.Instance.findElements (557).getDateIsOpen ();
		Start ();
		Wait (1);
		Assert.Equal (opened, GameData.Instance.findElements (557).getDateIsOpen ());
		Assert.Single (GameHistory.Instance.getUnpackHistory ());
	}

	[Fact]
	public void AWrongPairPlaysTheWrongAnimationAndSound ()
	{
		GameHolderController holder = EnterNation (507);
		OpenGroups (holder, 617, 617);
		Tap (Tile (holder.LeftRegion, 618));
		Tap (Tile (holder.RightRegion, 619));
		string screen = Screen ();
		// A failed pair plays one of three numbered sound clips, so the regex accepts any of them.
		Assert.Matches ("AudioFxSound  playing Tank_Masters_9_[123]", screen);
		Assert.Matches ("ElementObject\\(Clone\\)  anim\\{Selected=False playing Wrong\\}", screen);
		Assert.Null (GameObject.Find (Result));
		// No result dialog opens and the left selection is cleared, so the next tap starts a new
		// pair.
		Assert.Null (GameData.Instance.ActiveGame.SelectedLeftElement);
	}

	[Fact]
	public void DraggingATileOntoAnotherCombinesAndADropOnNothingReturnsIt ()
	{
		Wait (1);
		// The tutorial is marked done and the app restarted before dragging.
		GameData.Instance.SetTutorialCompleted ();
		Start ();
		GameHolderController holder = EnterNation (507);
		OpenGroups (holder, 617, 603);
		ElementController fire = Tile (holder.LeftRegion, 618);
		Vector3 start = fire.transform.position;
		// Dropping at screen point 640,100, where no tile lies, must put the tile back exactly
		// where it started.
		Do ("drag " + At (fire) + " 640 100");
		Wait (1);
		Assert.Equal (start, fire.transform.position);
		// Dropping Fire onto right tile 605 combines them the same way taps do and opens element
		// 620.
		Do ("drag " + At (fire) + " " + At (Tile (holder.RightRegion, 605)));
		Wait (3);
		Assert.True (GameData.Instance.findElements (620).IsOpen ());
		Assert.Contains (Result + "/Briefing", Screen ());
	}

	[Fact]
	public void ResultDialogSlidesThroughSeveralElementsAndShares ()
	{
		Wait (1);
		// Opening these four first makes group 656 available and lets 558 with 658 give two
		// results at once.
		Opened (557, 620, 558, 658);
		GameHolderController holder = EnterNation (507);
		OpenGroups (holder, 556, 656);
		Tap (Tile (holder.LeftRegion, 558));
		Tap (Tile (holder.RightRegion, 658));
		Wait (3);
		string screen = Screen ();
		// With two results, the briefing switches to the plural text and the dialog adds paging
		// arrows.
		Assert.Contains (Result + "/Briefing  \"New elements created\"", screen);
		Assert.Contains ("Texts/Title/Text  \"Track\"", screen);
		Assert.Contains ("Texts/Title/Text  \"Armour plate\"", screen);
		Assert.Contains (Result + "/Group/ScrollView/ArrowRight", screen);
		// On the first slide only the right arrow shows; on the last slide only the left one does.
		Assert.DoesNotContain (Result + "/Group/ScrollView/ArrowLeft", screen);
		Do ("click " + Result + "/Group/ScrollView/ArrowRight");
		Wait (0.5f);
		screen = Screen ();
		Assert.Contains (Result + "/Group/ScrollView/ArrowLeft", screen);
		Assert.DoesNotContain (Result + "/Group/ScrollView/ArrowRight", screen);
		// Sign-in is let through so that sharing can reach the social network; the post carries
		// the slide on screen, here the second, "Armour plate".
		SocialServer.SignInAllowed = true;
		Do ("click " + Result + "/Buttons/Share");
		Do ("click Canvas/Share Dialog(Clone)/Panel/Social/Wrapper/Network/Facebook");
		Wait (5);
		Assert.Equal ("Armour plate", StandIns.Social.Posts [0].Text);
		Do ("click " + Result + "/Group/ScrollView/ArrowLeft");
		Wait (0.5f);
		Assert.Contains (Result + "/Group/ScrollView/ArrowRight", Screen ());
		Do ("click " + Result + "/Buttons/Ok");
		Wait (1.5f);
		Assert.Null (GameObject.Find ("Canvas/Share Dialog(Clone)"));
		Assert.Null (GameObject.Find (Result));
		// Closing the dialog also closes the share dialog, and the right region then lists six
		// groups.
		Assert.Equal (6, holder.RightRegion.GroupsContainer.Groups.Count);
	}

	[Fact]
	public void CombinationThatCompletesAnAchievementShowsItsPopUp ()
	{
		Wait (1);
		Opened (557, 620, 558, 658, 640, 598, 641);
		GameHolderController holder = EnterNation (507);
		OpenGroups (holder, 639, 595);
		Tap (Tile (holder.LeftRegion, 641));
		Tap (Tile (holder.RightRegion, 598));
		Wait (3);
		// The achievement is saved only when the result dialog is closed, not when the combination
		// is made.
		Assert.Equal ("", PlayerPrefs.GetString ("achievement", ""));
		Do ("click " + Result + "/Buttons/Ok");
		// Saved achievements are ids, each followed by ";", so achievement 1 alone is "1;".
		Assert.Equal ("1;", PlayerPrefs.GetString ("achievement", ""));
		Assert.Contains ("Canvas/Achievement PopUp(Clone)/Caption", Screen ());
		Do ("click Canvas/Achievement PopUp(Clone)");
		Wait (1);
		Assert.Null (GameObject.Find ("Canvas/Achievement PopUp(Clone)"));
		// Tapping the pop-up swaps it for the achievement dialog, which offers sharing.
		Assert.NotNull (GameObject.Find ("Canvas/Achievement Dialog(Clone)/Panel/Buttons/Share"));
	}

	[Fact]
	public void DoubleTapOpensTheElementDetails ()
	{
		GameHolderController holder = EnterNation (507);
		OpenGroups (holder, 617, 603);
		// Two quick taps on the same tile open its detail dialog instead of selecting it.
		Tap (Tile (holder.LeftRegion, 618));
		Tap (Tile (holder.LeftRegion, 618));
		string screen = Screen ();
		Assert.Contains ("Canvas/Element Dialog(Clone)/Panel/Caption  \"Fire\"", screen);
		Assert.Contains ("Panel/Grid/ElementImage/Image  image e_618_big", screen);
		Do ("click Canvas/Element Dialog(Clone)/Panel/Buttons/Button Share");
		Assert.NotNull (GameObject.Find ("Canvas/Share Dialog(Clone)"));
		Do ("click Canvas/Share Dialog(Clone)/Panel/Close");
		Do ("click Canvas/Element Dialog(Clone)/Panel/Buttons/Button Close");
		Wait (1);
		Assert.Null (GameObject.Find ("Canvas/Element Dialog(Clone)"));
	}

	[Fact]
	public void BordersMarkLastElementsElementsWithoutReactionAndDuplicates ()
	{
		Wait (1);
		GameData.Instance.SetTutorialCompleted ();
		// 557 is already made, so its pair 604 with 618 counts as a duplicate below.
		Opened (557, 657, 536);
		Start ();
		GameHolderController holder = EnterNation (507);
		Do ("click Canvas/GameScreen(Clone)/Game Menu/Panel/Button Shop");
		Wait (1);
		foreach (string border in new string[] { "No Reaction", "Last Element", "Duplicate" }) {
			// The three borders are bought in the shop and each product is then marked paid; the
			// borders only show after that.
			Do ("click Canvas/Shop Screen(Clone)/Borders/" + border + "/Buy");
		}
		foreach (string border in new string[] { "dthd.border.noreactionnew", "dthd.border.lastelementnew", "dthd.border.duplicatenew" }) {
			Unibiller.MarkPaid (border);
		}
		Wait (1);
		Do ("click Canvas/Shop Screen(Clone)/Exit");
		Wait (1);
		OpenGroups (holder, 508, 656);
		// Tile 536 gets the last-element border and 657 the no-reaction border.
		Assert.Equal ("border_last_element", Border (Tile (holder.LeftRegion, 536)));
		Assert.Equal ("border_no_reaction", Border (Tile (holder.RightRegion, 657)));
		RealPause ();
		Tap (Group (holder.LeftRegion, 508));
		Tap (Group (holder.RightRegion, 656));
		Wait (1.5f);
		OpenGroups (holder, 603, 617);
		// With nothing selected, Fire on the right has no border.
		Assert.Null (Border (Tile (holder.RightRegion, 618)));
		Tap (Tile (holder.LeftRegion, 604));
		// Selecting 604 on the left marks Fire as a duplicate, since that pair already made Iron;
		// selecting 605 instead clears the mark.
		Assert.Equal ("border_duplicate", Border (Tile (holder.RightRegion, 618)));
		Tap (Tile (holder.LeftRegion, 605));
		Assert.Null (Border (Tile (holder.RightRegion, 618)));
	}

	/// <summary>
	/// Returns the border sprite's name while its renderer is enabled, or null when the border is
	/// hidden.
	/// </summary>
	private static string Border (ElementController tile)
	{
		SpriteRenderer border = tile.transform.Find ("Border").GetComponent<SpriteRenderer> ();
		return border.enabled ? border.sprite.name : null;
	}

	[Fact]
	public void AchievementsAreEarnedByTheirRules ()
	{
		Wait (1);
		GameData data = GameData.Instance;
		Opened (557, 620, 558, 658, 640, 598, 641);
		// Builds combinations straight from game data, with no scene, so achievement rules can be
		// checked one by one.
		ElementCombination lightTank = data.FindValidCombination (data.findElements (641), data.findElements (598));
		ElementCombination iron = data.FindValidCombination (data.findElements (604), data.findElements (618));
		// Takes the first combination whose first component belongs to nation 700, to check that
		// rule 2 depends on the nation.
		ElementCombination germany = data.Combinations.Find (c => c.componentA.Group.Nation.Id == 700);
		Assert.True (Achievement.ACHIEVEMENT_1.checkIsComplete (lightTank));
		Assert.False (Achievement.ACHIEVEMENT_1.checkIsComplete (iron));
		Assert.False (Achievement.ACHIEVEMENT_2.checkIsComplete (iron));
		Opened (509, 536, 629);
		// Opening 509, 536 and 629 brings the counted USSR groups to 8, which makes rule 2 pass
		// for Iron.
		Assert.Equal (8, data.USSR.GetGroupsCount (true));
		Assert.True (Achievement.ACHIEVEMENT_2.checkIsComplete (iron));
		Assert.False (Achievement.ACHIEVEMENT_2.checkIsComplete (germany));
		Assert.False (Achievement.ACHIEVEMENT_4.checkIsComplete (iron));
		AchievementController.Instance.newCombination (lightTank);
		// Both rule 1 and rule 2 now hold for the light tank, so one call saves "1;2;".
		Assert.Equal ("1;2;", PlayerPrefs.GetString ("achievement", ""));
	}
}
