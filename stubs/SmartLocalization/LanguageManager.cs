// Stand-in for the SmartLocalization plug-in: texts from Resources/Localization/<code>.json (key -> text).
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
	public delegate void ChangeLanguageEventHandler (LanguageManager thisLanguageManager);

	// A plain singleton, not a MonoBehaviour, so it outlives the engine's Reset as UtilLocale does.
	public class LanguageManager
	{
		static LanguageManager instance;

		Dictionary<string, string> texts = new Dictionary<string, string> ();
		HashSet<string> missing = new HashSet<string> ();

		public string defaultLanguage = "en";
		public event ChangeLanguageEventHandler OnChangeLanguage;

		public static LanguageManager Instance {
			get {
				if (instance == null)
					instance = new LanguageManager ();
				return instance;
			}
		}

		public static bool HasInstance { get { return instance != null; } }

		public string LoadedLanguage { get; private set; }

		LanguageManager ()
		{
			LoadedLanguage = "";
			Load (defaultLanguage);
		}

		// A language with no file throws, and the loaded language stays as it was.
		public void ChangeLanguage (string languageCode)
		{
			if (!Load (languageCode))
				throw new ArgumentException ("Language not available: " + languageCode);
			if (OnChangeLanguage != null)
				OnChangeLanguage (this);
		}

		bool Load (string code)
		{
			TextAsset asset = Resources.Load<TextAsset> ("Localization/" + code);
			if (asset == null)
				return false;
			Dictionary<string, string> loaded = new Dictionary<string, string> ();
			using (JsonDocument doc = JsonDocument.Parse (asset.text)) {
				foreach (JsonProperty p in doc.RootElement.EnumerateObject ())
					loaded[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString () : p.Value.GetRawText ();
			}
			texts = loaded;
			LoadedLanguage = code;
			return true;
		}

		// A missing key gives null (the game's callers check for it) and is logged once.
		public string GetTextValue (string key)
		{
			string text;
			if (key != null && texts.TryGetValue (key, out text))
				return text;
			if (missing.Add (LoadedLanguage + "/" + key))
				Debug.LogWarning ("LanguageManager: no text for key '" + key + "' in language '" + LoadedLanguage + "'");
			return null;
		}
	}
}
