/*
 * Flag button that switches the locale between "en" and "ru" on each click. isRu holds the chosen
 * side; it is flipped and the matching locale is passed to UtilLocale. The sprite is then chosen
 * from the locale UtilLocale reports, not from isRu.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.cyvomex.tanks.audio;
using ru.cyvomex.tanks.utils;
using SmartLocalization;

public class SwitchLanguageButton : MonoBehaviour
{
    public Sprite enFlag;
    public Sprite ruFlag;

    private Image _image;

    /// <summary>
    /// The Image is found on first access and cached after that.
    /// </summary>
    public Image Image
    {
        get
        {
            if (_image == null)
            {
                _image = GetComponent<Image>();
            }
            return _image;
        }
    }

    /// <summary>
    /// Index 0 is "en" and index 1 is "ru"; switchNextLanguage picks by isRu.
    /// </summary>
    private string[] locales = new string[]{"en", "ru"};
    private bool isRu = true;

    // Use this for initialization
    void Start()
    {
        updateImage();
        isRu = UtilLocale.Instance.GetLocale().Equals("ru");
    }

    public void switchNextLanguage()
    {
        AudioFxSound.Instance.Play("menu_click");
        isRu = !isRu;
        if (isRu)
        {
            setLanguage(locales[1]);
        }
        else
        {
            setLanguage(locales[0]);
        }
    }

    private void setLanguage(string locale)
    {
        UtilLocale.Instance.SetLocale(locale);
        updateImage();
    }

    private void updateImage()
    {
        // Any locale other than "ru" shows the English flag.
        if (UtilLocale.Instance.GetLocale().Equals("ru"))
        {
            Image.sprite = ruFlag;
        }
        else
        {
            Image.sprite = enFlag;
        }

    }
}
