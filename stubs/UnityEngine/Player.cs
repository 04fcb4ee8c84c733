// Stand-in for Unity's player services: Debug, Time, Screen, SystemInfo, Application, PlayerPrefs.
// The stand-in device is an Android phone; the data folder is $PLAYER_DATA (default ./player-data).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild {
			get { return false; }
		}

		public static void Log (object message)
		{
			Console.WriteLine (message);
		}

		public static void LogWarning (object message)
		{
			Console.WriteLine ("Warning: " + message);
		}

		public static void LogError (object message)
		{
			Console.WriteLine ("Error: " + message);
		}

		public static void LogException (Exception exception)
		{
			Console.WriteLine ("Exception: " + exception);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public struct Resolution
	{
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 800;
	}

	public enum DeviceType
	{
		Unknown,
		Handheld,
		Console,
		Desktop
	}

	public static class SystemInfo
	{
		public static DeviceType deviceType {
			get { return DeviceType.Handheld; }
		}

		public static string deviceModel {
			get { return "Stand-in Android phone"; }
		}

		public static int systemMemorySize {
			get { return (int)(GC.GetGCMemoryInfo ().TotalAvailableMemoryBytes / (1024 * 1024)); }
		}

		// A stable id kept in the data folder.
		public static string deviceUniqueIdentifier {
			get {
				string file = Path.Combine (Application.persistentDataPath, "device-id");
				if (!File.Exists (file)) {
					File.WriteAllText (file, Guid.NewGuid ().ToString ("N"));
				}
				return File.ReadAllText (file).Trim ();
			}
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor,
		OSXPlayer,
		WindowsPlayer,
		OSXDashboardPlayer,
		IPhonePlayer,
		Android,
		MetroPlayerX86,
		MetroPlayerX64,
		MetroPlayerARM,
		WP8Player
	}

	public enum SystemLanguage
	{
		English,
		French,
		German,
		Portuguese,
		Russian,
		Spanish
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		public static int targetFrameRate = -1;

		public static RuntimePlatform platform {
			get { return RuntimePlatform.Android; }
		}

		public static bool isEditor {
			get { return false; }
		}

		public static SystemLanguage systemLanguage {
			get { return SystemLanguage.English; }
		}

		public static NetworkReachability internetReachability {
			get { return Servers.StandIns.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}

		public static string persistentDataPath {
			get {
				string path = Path.GetFullPath (Environment.GetEnvironmentVariable ("PLAYER_DATA") ?? "player-data");
				Directory.CreateDirectory (path);
				return path;
			}
		}

		public static void Quit ()
		{
			if (!Engine.HasQuit) {
				Debug.Log ("Application.Quit");
				Engine.HasQuit = true;
			}
		}

		public static void OpenURL (string url)
		{
			Debug.Log ("Application.OpenURL " + url);
			Engine.OpenedURLs.Add (url);
		}

		public static void LoadLevel (string name)
		{
			Engine.LoadLevel (name, false);
		}

		public static void LoadLevelAdditive (string name)
		{
			Engine.LoadLevel (name, true);
		}
	}

	// Real persistence: one JSON file in the data folder, written by Save() and at quit.
	public static class PlayerPrefs
	{
		private static Dictionary<string, JsonElement> values;

		private static string FilePath {
			get { return Path.Combine (Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		private static Dictionary<string, JsonElement> Values {
			get {
				if (values == null) {
					values = File.Exists (FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>> (File.ReadAllText (FilePath))
						: new Dictionary<string, JsonElement> ();
				}
				return values;
			}
		}

		internal static void Reload ()
		{
			values = null;
		}

		public static string GetString (string key, string defaultValue)
		{
			JsonElement v;
			return Values.TryGetValue (key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString () : defaultValue;
		}

		public static int GetInt (string key)
		{
			return GetInt (key, 0);
		}

		public static int GetInt (string key, int defaultValue)
		{
			JsonElement v;
			int i;
			return Values.TryGetValue (key, out v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32 (out i) ? i : defaultValue;
		}

		public static void SetString (string key, string value)
		{
			Values [key] = JsonSerializer.SerializeToElement (value);
		}

		public static void SetInt (string key, int value)
		{
			Values [key] = JsonSerializer.SerializeToElement (value);
		}

		public static void DeleteKey (string key)
		{
			Values.Remove (key);
		}

		public static void DeleteAll ()
		{
			Values.Clear ();
		}

		public static void Save ()
		{
			File.WriteAllText (FilePath, JsonSerializer.Serialize (Values));
		}
	}
}
