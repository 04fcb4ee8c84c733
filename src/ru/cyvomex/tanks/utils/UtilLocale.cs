/*
 * Picks and persists the game's language on top of LanguageManager. The singleton constructor
 * restores a supported locale saved in PlayerPrefs, falling back to the system language,
 * subscribes to LanguageManager's change event and applies the locale; each later change is
 * forwarded to handleSuccessChangeLanguage. SetLocale applies only codes from the supported list,
 * makes the code the default and saves it, and raises handleFailedChangeLanguage if any of those
 * steps throws. init only touches Instance so that this setup runs.
 */
using System;
using UnityEngine;
using System.Text;
using SmartLocalization;

namespace ru.cyvomex.tanks.utils
{
	public class UtilLocale {

		private static string PLAYER_PREFS_KEY_LOCALE = "PLAYER_PREFS_KEY_LOCALE";
		
		private static string[] accessLocale = {"ru","en","fr","de","pt","es"};
			
		public delegate void OnSuccessChangeLanguage(LanguageManager thisLanguageManager);
		public delegate void OnFailedChangeLanguage();

		/// <summary>
		/// Both events start with empty delegates, so they can be invoked without null checks even
		/// with no subscribers.
		/// </summary>
		public event OnSuccessChangeLanguage handleSuccessChangeLanguage = delegate(LanguageManager thisLanguageManager) {};
		public event OnFailedChangeLanguage handleFailedChangeLanguage = delegate() {};

		/// <summary>
		/// Built during the type's static initialization, which runs the constructor below and its
		/// language setup.
		/// </summary>
		public static readonly UtilLocale Instance = new UtilLocale();

		private UtilLocale() {

			// Get locale default, which set in playerprefs or changeLocale
			string locale = null;
			try{
				string localeKeep = PlayerPrefs.GetString(PLAYER_PREFS_KEY_LOCALE, string.Empty);
				// A saved value is used only when it is non-empty and in accessLocale; anything
				// else, or an exception from PlayerPrefs, falls back to the system language.
				if(localeKeep!=null && localeKeep.Length>0 && isAccessLocale(localeKeep)){
					locale = localeKeep;
				}
			} catch(Exception e){
				locale = null;
				Debug.LogException(e);
			}

			// Locale set first
			if(locale==null){
				locale = ConvertLocale( Application.systemLanguage );
			}
			// Конфигурирование локали

			LanguageManager thisLanguageManager = LanguageManager.Instance;
			
			// Подписываем на события локали
			thisLanguageManager.OnChangeLanguage +=
				new ChangeLanguageEventHandler(HandleChangeLanguageManager);
			
			// The handler is attached before ChangeLanguage, so a change event raised for this
			// first locale is not missed.
			thisLanguageManager.ChangeLanguage(locale);
		}

		public string[] GetAccessLocale(){
			// Returns the internal array itself, so a caller changing it also changes which codes
			// isAccessLocale accepts.
			return accessLocale;
		}

		/// <summary>
		/// Maps the five supported non-English system languages to their codes; English and every
		/// other language give "en", e.g. Italian gives "en".
		/// </summary>
		private string ConvertLocale( SystemLanguage language ){
			string resultLanguage = "en";
			switch(language){
				case SystemLanguage.Russian:
					resultLanguage = "ru";
					break;
				case SystemLanguage.French:
					resultLanguage = "fr";
					break;
				case SystemLanguage.German:
					resultLanguage = "de";
					break;
				case SystemLanguage.Spanish:
					resultLanguage = "es";
					break;
				case SystemLanguage.Portuguese:
					resultLanguage = "pt";
					break;
				case SystemLanguage.English:
					resultLanguage = "en";
					break;
				default:
					resultLanguage = "en";
					break;
			}
			return resultLanguage;
		}

		// locale - ["ru","en","fr","de","pt","es"]
		public void SetLocale(string locale){
			// Unsupported codes are ignored: nothing changes, nothing is saved and neither event
			// is raised here.
			if(isAccessLocale(locale)) {
				LanguageManager thisLanguageManager = LanguageManager.Instance;
				try{
					// выставляем локаль
					thisLanguageManager.ChangeLanguage(locale);

					// задача системы по умолчанию записывать эту же локаль, что и пользователь
					// она будет запускаться в случае, если пользователь локалью не воспользуется
					thisLanguageManager.defaultLanguage = locale;

					// Saved so the constructor restores this choice on the next launch instead of
					// the system language.
					PlayerPrefs.SetString(PLAYER_PREFS_KEY_LOCALE, locale);
					PlayerPrefs.Save();
				}catch(Exception){
					handleFailedChangeLanguage();
				}
			}
		}

		public string GetLocale(){
			LanguageManager thisLanguageManager = LanguageManager.Instance;
			// Reports the language LanguageManager has loaded, not the saved preference.
			return thisLanguageManager.LoadedLanguage;
		}

		/// <summary>
		/// Exact, case-sensitive match, so "EN" is rejected.
		/// </summary>
		private bool isAccessLocale(string locale){
			foreach(string item in accessLocale){
				if(item.Equals(locale)){
					return true;
				}
			}

			return false;
		}

		public static void init(){
			UtilLocale utilLocale = UtilLocale.Instance;
			// Only forces Instance to exist; the returned locale is discarded.
			utilLocale.GetLocale();
		}
		
		private void HandleChangeLanguageManager(LanguageManager thisLanguageManager) {
			handleSuccessChangeLanguage(thisLanguageManager);
			Debug.Log("OnChangeLanguage: " + thisLanguageManager.LoadedLanguage);
		}
	}
}
