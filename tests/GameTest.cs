using System;
using System.IO;
using System.Reflection;
using ru.cyvomex.tanks.achievement;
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
		Environment.SetEnvironmentVariable ("PLAYER_DATA", DataFolder);
		Start ();
	}

	// What the next start of the player sees: the engine and the game's statics as a fresh process
	// has them, the same data folder.
	protected void Start ()
	{
		Engine.Reset ();
		foreach (Type t in new Type[] { typeof(GameSetting), typeof(GameHistory), typeof(AchievementController) }) {
			t.GetField ("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, null);
		}
		foreach (string e in new string[] { "OnGoodBalanceChanged", "OnItemPurchased" }) {
			typeof(StoreEventsWrapper).GetField (e, BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, null);
		}
		Player.Boot ();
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
}
