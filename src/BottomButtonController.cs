/*
 * Bottom button that plays menu_click when clicked, and on Start fills its Button/Text child with
 * the localized core.buttons.ok text.
 */
using ru.cyvomex.tanks.audio;
using UnityEngine;
using UnityEngine.UI;

public class BottomButtonController : MonoBehaviour
{
    public void ClickEvent()
    {
        AudioFxSound.Instance.Play("menu_click");
    }

    void Start()
    {
        transform.FindChild("Button/Text").GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("core.buttons.ok");
    }

    void Update()
    {
        
    }
}
