/*
 * Marks the active language in a settings list where each supported locale has a child named after
 * its code. Awake subscribes to UtilLocale's success and failure events and then marks the current
 * locale. OnDestroy unsubscribes. HandleSetLanguage, the UI hook, asks UtilLocale to switch. A
 * successful switch re-runs the marking, so the highlight follows the locale UtilLocale actually
 * reports.
 */
using System;
using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ru.cyvomex.tanks.audio;
using ru.cyvomex.tanks.utils;
using Random = UnityEngine.Random;

public class LanguageSettingsController : MonoBehaviour
{
    private void Awake()
    {
        BindLocale();
        SetupActiveLanguage();
    }

    private void OnDestroy()
    {
        UnBindLocale();
    }

    private void SetupActiveLanguage()
    {
        var supportedLocales = UtilLocale.Instance.GetAccessLocale();
        var currentLocale = UtilLocale.Instance.GetLocale();
       
        foreach (var locale in supportedLocales)
        {
            // The child name must equal the locale string, e.g. "ru" resolves to ".../List/ru".
            // Only the entry equal to the current locale keeps its Image enabled.
            var image = transform.Find("Panel/SideLanguage/Wrapper/List/" + locale).GetComponent<Image>();
            image.enabled = currentLocale.Equals(locale);
        }
    }
    
    /*
     * Binding locale
     */
    private void BindLocale()
    {
        UtilLocale.Instance.handleSuccessChangeLanguage += OnSuccessChangeLanguage;
        UtilLocale.Instance.handleFailedChangeLanguage += OnFailedChangeLanguage;
    }

    private void UnBindLocale()
    {
        // Without this, the UtilLocale singleton would keep calling handlers on a destroyed
        // component.
        UtilLocale.Instance.handleSuccessChangeLanguage -= OnSuccessChangeLanguage;
        UtilLocale.Instance.handleFailedChangeLanguage -= OnFailedChangeLanguage;
    }


    public void HandleSetLanguage(string locale)
    {
        Debug.Log("try change language on " + locale);
        AudioFxSound.Instance.Play("menu_click");
        SetLanguage(locale);
    }

    private void SetLanguage(string locale)
    {
        UtilLocale.Instance.SetLocale(locale);
    }

    private void OnFailedChangeLanguage()
    {
        Debug.Log("Fail change language");
    }

    private void OnSuccessChangeLanguage(LanguageManager thisLanguageManager)
    {
        Debug.Log("Success change language");
        SetupActiveLanguage();
    }
}
