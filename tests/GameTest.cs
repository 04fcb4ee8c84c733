using System;
using System.IO;
using System.Reflection;
using ru.cyvomex.tanks.achievement;
using ru.cyvomex.tanks.controller.screen;
using ru.cyvomex.tanks.datahelpers;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts the game as the host does, in a fresh data folder, and drives it with the
// host's own commands.
public abstract class GameTest : IDisposable
{
	protected readonly string DataFolder = Path.Combine (Path.GetTempPath (), "game-tests", Guid.NewGuid ().ToString ("N"));

	protected GameTest ()
	{
		Engine.Reset ();
		Environment.SetEnvironmentVariable ("PLAYER_DATA", DataFolder);
		Boot ();
	}

	// The player quits and starts the game again: the engine and the game's statics as a fresh
	// process has them, the same data folder.
	protected void Start ()
	{
		Engine.Quit ();
		Engine.Reset ();
		Boot ();
	}

	private static void Boot ()
	{
		foreach (Type t in new Type[] { typeof(GameSetting), typeof(GameHistory), typeof(AchievementController) }) {
			t.GetField ("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, null);
		}
		foreach (string e in new string[] { "OnGoodBalanceChanged", "OnItemPurchased" }) {
			typeof(StoreEventsWrapper).GetField (e, BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, null);
		}
		GameHolderController.AnimationInProgress = false;
		foreach (Type t in typeof(GameData).Assembly.GetTypes ()) {
			foreach (FieldInfo f in t.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (typeof(Delegate).IsAssignableFrom (f.FieldType) && !f.IsInitOnly && f.GetValue (null) != null) {
					f.SetValue (null, WithoutDestroyedTargets ((Delegate)f.GetValue (null)));
				}
			}
		}
		// UtilLocale picks the language once a process: the saved one, else the system's (English).
		string locale = PlayerPrefs.GetString ("PLAYER_PREFS_KEY_LOCALE", "");
		SmartLocalization.LanguageManager.Instance.ChangeLanguage (locale.Length > 0 ? locale : "en");
		ElementDialogController.IsOpened = false;
		Player.Boot ();
	}

	// Handlers left by objects of the previous start are not there in a fresh process.
	private static Delegate WithoutDestroyedTargets (Delegate d)
	{
		foreach (Delegate handler in d.GetInvocationList ()) {
			if (handler.Target is UnityEngine.Object && (UnityEngine.Object)handler.Target == null) {
				d = Delegate.Remove (d, handler);
			}
		}
		return d;
	}

	public void Dispose ()
	{
		Engine.Reset ();
		Directory.Delete (DataFolder, true);
	}

	protected static void Do (string command)
	{
		Program.Command (command);
	}

	protected static void Wait (float seconds)
	{
		Engine.Run (seconds);
	}

	protected static string Screen ()
	{
		return Engine.Show ();
	}

	// From the start screen to the game screen of a nation, as a player goes there.
	protected static GameHolderController EnterNation (int nation)
	{
		Wait (3);
		if (GameObject.Find ("Canvas/Plugin(Clone)") != null) {
			Do ("click Canvas/Plugin(Clone)/Play");
			Wait (3);
		}
		Do ("click Canvas/MainScreen(Clone)/Menu/Play");
		Wait (1);
		Do ("click Canvas/NationsScreen(Clone)/Panel/Panel/Content/Nation " + nation);
		Do ("click Canvas/NationsScreen(Clone)/Panel/Panel/Content/Nation " + nation);
		Wait (2);
		return ((GameScreenController)SceneController.Instance.ActiveScreenController).GameHolder;
	}

	// The screen the game shows now, if it is a T.
	protected static T Active<T> () where T : class
	{
		return SceneController.Instance.ActiveScreenController as T;
	}

	protected static string At (Component c)
	{
		Vector3 p = Camera.main.WorldToScreenPoint (c.transform.position);
		return string.Format (System.Globalization.CultureInfo.InvariantCulture, "{0:F0} {1:F0}", p.x, p.y);
	}

	protected static void Tap (Component c)
	{
		Do ("tap " + At (c));
	}

	// The game measures some taps on the wall clock: taps on a group, or on the same element, less
	// than 500 ms apart count as one (or as a double tap).
	protected static void RealPause ()
	{
		System.Threading.Thread.Sleep (600);
	}

	protected static GroupElementController Group (RegionController region, int id)
	{
		return region.GroupsContainer.Groups.Find (g => g.GroupElements.Id == id);
	}

	protected static ElementController Tile (RegionController region, int id)
	{
		return region.ElementsContainerController.Elements.Find (e => e.Element != null && e.Element.Id == id);
	}

	// Opens a group on each side and waits for its tiles.
	protected static void OpenGroups (GameHolderController holder, int left, int right)
	{
		RealPause ();
		Tap (Group (holder.LeftRegion, left));
		Wait (1.5f);
		Tap (Group (holder.RightRegion, right));
		Wait (1.5f);
	}

	// Elements opened in an earlier game, saved as the game saves them.
	protected static void Opened (params int[] ids)
	{
		foreach (int id in ids) {
			GameData.Instance.findElements (id).makeOpened ();
		}
		GameData.Instance.SaveStatusElements ();
	}
}
