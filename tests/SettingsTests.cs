/*
 * Drives the settings dialog and the back key from the main screen, checking each toggle by
 * whether a child Status object exists, the saved "setting" key, and what the audio objects are
 * playing. Sound, music and language choices must outlive a restart with Start(). Escape is
 * checked on each screen in turn, from the settings dialog to the game.
 */
using ru.cyvomex.tanks.controller.screen;
using ru.cyvomex.tanks.utils;
using Servers;
using SmartLocalization;
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest
{
	private const string Settings = "Canvas/DialogSettingsPro(Clone)/Panel/";

	/// <summary>
	/// True while the object at the path exists in the scene; hidden options drop their Status
	/// child.
	/// </summary>
	private static bool Active (string path)
	{
		return GameObject.Find (path) != null;
	}

	[Fact]
	public void SettingsSwitchSoundMusicLanguageAndSocialLogIns ()
	{
		Wait (3);
		Do ("click Canvas/MainScreen(Clone)/Menu/Preferences");
		Assert.True (Active (Settings + "SideOptions/Options/Sound/Status"));
		Do ("click " + Settings + "SideOptions/Options/Sound");
		Assert.False (Active (Settings + "SideOptions/Options/Sound/Status"));
		Do ("click " + Settings + "SideOptions/Options/Music");
		// With both switched off, the settings key holds "music:0;sound:0;".
		Assert.Equal ("music:0;sound:0;", PlayerPrefs.GetString ("setting", ""));
		Assert.DoesNotContain ("/AudioFxMusic  playing", Screen ());
		Do ("click " + Settings + "SideOptions/Options/Music");
		// Turning music back on restarts the theme at once.
		Assert.Contains ("/AudioFxMusic  playing theme", Screen ());
		Do ("click " + Settings + "SideLanguage/Wrapper/List/ru");
		Assert.Equal ("ru", LanguageManager.Instance.LoadedLanguage);
		Assert.Contains (Settings + "SideLanguage/Wrapper/List/ru  image selected", Screen ());
		// Choosing Russian marks its flag selected and also relabels the main menu behind the
		// dialog.
		Assert.Contains ("Menu/Play/Text  \"Играть\"", Screen ());
		Do ("click " + Settings + "SideOptions/Social/Wrapper/Network/Facebook");
		Wait (1);
		// With sign-in refused, the social network stays unmarked; once sign-in is allowed, the
		// same click marks it.
		Assert.False (Active (Settings + "SideOptions/Social/Wrapper/Network/Facebook/Status"));
		SocialServer.SignInAllowed = true;
		Do ("click " + Settings + "SideOptions/Social/Wrapper/Network/Facebook");
		Wait (1);
		Assert.True (Active (Settings + "SideOptions/Social/Wrapper/Network/Facebook/Status"));
		Do ("click " + Settings + "Close");
		Wait (1);
		Assert.False (Active ("Canvas/DialogSettingsPro(Clone)"));
	}

	[Fact]
	public void LanguageButtonSwitchesTextsAndSpritesAndIsKept ()
	{
		Wait (3);
		// The logo sprite follows the language, so texts and images both switch.
		Assert.Contains ("Logo/Title  image title_en", Screen ());
		Do ("click Canvas/MainScreen(Clone)/Menu/Language");
		string screen = Screen ();
		Assert.Contains ("Logo/Title  image title_ru", screen);
		Assert.Contains ("Menu/Credits/Text  \"Авторы\"", screen);
		Assert.Contains ("Menu/Language  image ru", screen);
		Start ();
		Wait (3);
		// The language chosen survives a restart, and one more press switches back to English.
		Assert.Equal ("ru", UtilLocale.Instance.GetLocale ());
		Assert.Contains ("Menu/Play/Text  \"Играть\"", Screen ());
		Do ("click Canvas/MainScreen(Clone)/Menu/Language");
		Assert.Equal ("en", UtilLocale.Instance.GetLocale ());
	}

	[Fact]
	public void BackClosesTheTopDialogFirstThenLeavesTheScreen ()
	{
		Wait (3);
		Do ("click Canvas/MainScreen(Clone)/Menu/Preferences");
		// Escape closes the settings dialog without also raising the exit confirmation.
		Do ("key Escape");
		Wait (1);
		Assert.False (Active ("Canvas/DialogSettingsPro(Clone)"));
		Assert.False (Active ("Canvas/Confirm Exit Dialog(Clone)"));
		Do ("click Canvas/MainScreen(Clone)/Menu/Credits");
		Do ("key Escape");
		Wait (1);
		// Escape from credits, and from the nations screen, both lead back to the main screen.
		Assert.IsType<MainScreenController> (SceneController.Instance.ActiveScreenController);
		Do ("click Canvas/MainScreen(Clone)/Menu/Play");
		Do ("key Escape");
		Wait (1);
		Assert.IsType<MainScreenController> (SceneController.Instance.ActiveScreenController);
		Wait (1);
		GameHolderController holder = EnterNation (507);
		OpenGroups (holder, 617, 603);
		Tap (Tile (holder.LeftRegion, 618));
		Tap (Tile (holder.LeftRegion, 618));
		// Escape closes the element dialog but stays on the game screen.
		Do ("key Escape");
		Wait (1);
		Assert.False (Active ("Canvas/Element Dialog(Clone)"));
		Assert.IsType<GameScreenController> (SceneController.Instance.ActiveScreenController);
	}

	[Fact]
	public void MusicAndSoundPlayOnlyWhenOn ()
	{
		Wait (3);
		Do ("click Canvas/MainScreen(Clone)/Menu/Preferences");
		Do ("click " + Settings + "SideOptions/Options/Sound");
		Do ("click " + Settings + "SideOptions/Options/Music");
		Do ("click " + Settings + "Close");
		Wait (1);
		Do ("click Canvas/MainScreen(Clone)/Menu/Play");
		// With sound off, entering the nations screen plays no effect; with music off, none plays
		// after a restart either.
		Assert.DoesNotContain ("/AudioFxSound  playing", Screen ());
		Start ();
		Wait (3);
		Assert.DoesNotContain ("/AudioFxMusic  playing", Screen ());
	}
}
