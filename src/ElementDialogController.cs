/*
 * Shows a modal card for one Element and lets the user pass it on to the share dialog. The static
 * Show builds the card from a cached prefab placed under the scene canvas. It fills the caption,
 * picture, description and localized share-button text through fixed child paths, stores the
 * element and marks the dialog as open. HideThenDestroy clears that mark, plays the Hide
 * animation, destroys the object shortly after and notifies CloseElementDialog subscribers. The
 * back button goes through the same hide path.
 */
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.audio;
using ru.cyvomex.tanks.utils;
using SmartLocalization;
using UnityEngine.UI;
using UnityEngine;

public delegate void CloseElementDialogHandler(ElementDialogController dialog);
public class ElementDialogController : MonoBehaviour, IDialogController, IHardBtnBack
{
    /// <summary>
    /// Shared by all instances: while true, the static Show refuses to build a second card. Show()
    /// sets it and HideThenDestroy clears it.
    /// </summary>
    public static bool IsOpened = false;
    /// <summary>
    /// Set by the static Show; OnShareBtn hands it to ShareDialogCtrlNew.Create(Element).
    /// </summary>
    public Element element;
    public event CloseElementDialogHandler CloseElementDialog;

    void Start()
    {

    }

    void Update()
    {

    }

    void OnDestroy()
    {
        // Runs once the card is destroyed, so assets that only this dialog held, such as its
        // sprite, can be unloaded.
        Resources.UnloadUnusedAssets();
    }


    void Show()
    {
        IsOpened = true;
        AudioFxSound.Instance.Play("Tank_Masters_11_1");
    }

    public void HideThenDestroy()
    {
        IsOpened = false;
        AudioFxSound.Instance.Play("menu_click");
        var animator = GetComponent<Animator>();
        animator.SetTrigger("Hide");
        // The object lives 0.5 s longer, which gives the Hide animation time to play.
        Destroy(this.gameObject, 0.5f);
        // Subscribers are told at once, before the delayed Destroy runs, so the dialog they
        // receive still exists.
        if (CloseElementDialog != null)
            CloseElementDialog(this);
    }

    public void SetCaption(string val)
    {
        // The prefab must contain this child path; the other setters depend on their own fixed
        // paths in the same way.
        Text label = transform.FindChild("Panel/Caption").GetComponent<Text>();
        label.text = val;
    }

    public void SetImage(Sprite sprite)
    {
        Image image = transform.FindChild("Panel/Grid/ElementImage/Image").GetComponent<Image>();
        image.sprite = sprite;
    }

    public void SetDescription(string val)
    {
        Text label = transform.FindChild("Panel/Grid/Detail/Text").GetComponent<Text>();
        label.text = val;
    }

    public void SetTextBtnShare(string val)
    {
        Text label = transform.FindChild("Panel/Buttons/Button Share/Text").GetComponent<Text>();
        label.text = val;
    }


    public static ElementDialogController Show(Element element)
    {
        // Callers get null instead of a dialog while one is already open.
        if (IsOpened)
            return null;

        var languageManager = LanguageManager.Instance;

        var dialog = (GameObject)Instantiate(HashPrefab.Instance.get("Prefabs/Element Dialog"), Vector3.zero, Quaternion.identity);
        // Passing false keeps the prefab's local layout rather than its world position under the
        // canvas.
        dialog.transform.SetParent(SceneController.Instance.Canvas.transform, false);
        var controller = dialog.GetComponent<ElementDialogController>();
        controller.SetCaption(element.Caption);
        var sprite = ImagesController.Instance.GetSpriteByName(element.PictureName);
        controller.SetImage(sprite);
        controller.SetDescription(element.Description);
        controller.SetTextBtnShare(languageManager.GetTextValue("screen.game.button.share"));
        controller.element = element;
        controller.Show();

        return controller;
    }

    public void OnShareBtn()
    {
        AudioFxSound.Instance.Play("Tank_Masters_11_1");
        ShareDialogCtrlNew.Create(this.element);
    }

    public void onHardBtnBack()
    {
        HideThenDestroy();
    }
}
