/*
 * Sets the Image sprite on its GameObject to ruSprite when the loaded language is "ru" and to
 * enSprite for any other language, at Start and on every language change until destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

namespace ru.cyvomex.tanks.utils {
	public class LocalizedSprite : MonoBehaviour {
		public Sprite enSprite;
		public Sprite ruSprite;

		Image imageObject;
		
		void Start () {
			imageObject = GetComponent<Image>();

			LanguageManager languageManager = LanguageManager.Instance;			
			languageManager.OnChangeLanguage += OnChangeLanguage;
			OnChangeLanguage(languageManager);
		}
		
		/// <summary>
		/// Unsubscribing stops the manager from calling into a destroyed component.
		/// </summary>
		void OnDestroy() {
			if (LanguageManager.HasInstance) {
				LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;    
			}
		}

		void OnChangeLanguage(LanguageManager thisLanguageManager){
			string currentLanguage = thisLanguageManager.LoadedLanguage; 

			if (currentLanguage.Equals("ru")) {
				imageObject.sprite = ruSprite;
			}else{
				imageObject.sprite = enSprite;
			}
		}
	}
}
