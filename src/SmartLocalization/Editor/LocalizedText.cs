/*
 * Keeps a UI Text showing the localized string for localizedKey. Start caches the Text, subscribes
 * to LanguageManager's change event and fills the text once at once, then each later language
 * change refreshes it.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour
    {
        public string localizedKey = "INSERT_KEY_HERE";

		private Text textObject;
		
		void Start()
		{
			textObject = GetComponent<Text>();

			LanguageManager languageManager = LanguageManager.Instance;
			languageManager.OnChangeLanguage += new ChangeLanguageEventHandler(OnChangeLanguage);
			OnChangeLanguage(languageManager);
		}

		void OnDestroy()
		{
			// HasInstance is checked before touching Instance, so unsubscribing is skipped when no
			// manager exists at teardown.
			if (LanguageManager.HasInstance)
			{
				LanguageManager.Instance.OnChangeLanguage -= new ChangeLanguageEventHandler(OnChangeLanguage);
		    }
        }

        private void OnChangeLanguage(LanguageManager thisLanguageManager)
		{
            textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
        }
    }
}
