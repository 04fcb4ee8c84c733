/*
 * Shows a modal confirmation for buying a tip and reports the player's choice through a one-shot
 * callback. ConfirmPurhcaseTip builds the dialog from a cached prefab under the scene canvas and
 * stores the callback. It fills the caption, icon, description and OK label from the tip type,
 * then plays the opening sound. Either button goes through BtnClicked, and so does the back key as
 * a refusal; BtnClicked answers once and then removes the dialog.
 */
using System;
using DG.Tweening;
using UnityEngine;
using ru.cyvomex.tanks.utils;
using ru.cyvomex.tanks.audio;
using SmartLocalization;
using UnityEngine.UI;

public class ConfirmDialogCtrl : MonoBehaviour, IDialogController, IHardBtnBack
{
    public Action<bool> Callback;

    public void SetTipData(TipType type)
    {
        var languageManager = LanguageManager.Instance;
        var caption = transform.FindChild("Panel/Text").GetComponent<Text>();
        var icon = transform.FindChild("Panel/Panel/Image").GetComponent<Image>();
        var description = transform.FindChild("Panel/Panel/Description").GetComponent<Text>();
        // The key uses the enum's numeric value, so a tip type whose value is 3 reads
        // "dialog.confirm.3.text".
        caption.text = languageManager.GetTextValue(string.Format("dialog.confirm.{0}.text", (int)type));
        icon.sprite = type.GetIcon();
        description.text = type.GetDescription();
        // The OK button's label is the tip's cost.
        SetOkBtnText(type.GetCost());
    }

    public void SetOkBtnText(String text)
    {
        var caption = transform.FindChild("Panel/Buttons/Ok/Text").GetComponent<Text>();
        caption.text = text;
    }

    private void Show()
    {
        AudioFxSound.Instance.Play("Tank_Masters_11_1");
    }

    private void Hide()
    {
        var animator = GetComponent<Animator>();
        animator.SetTrigger("Hide");
    }

    public void BtnClicked(bool okPressed)
    {
        if (Callback != null)
        {
            Callback(okPressed);
            // The callback is cleared after the call, so a later click or back press during the
            // half-second hide cannot answer a second time.
            Callback = null;
        }
        Hide();
        Destroy(gameObject, 0.5f);
    }

    public static void ConfirmPurhcaseTip(TipType tipType, Action<bool> callback)
    {
        var prefab = HashPrefab.Instance.get("Prefabs/Dialog/Confirm Dialog");
        var dialogGO = Instantiate(prefab) as GameObject;

        dialogGO.transform.SetParent(SceneController.Instance.Canvas.transform, false);

        var controller = dialogGO.GetComponent<ConfirmDialogCtrl>();
        controller.Callback = callback;
        controller.SetTipData(tipType);
        controller.Show();
    }

    public void onHardBtnBack()
    {
        BtnClicked(false);
    }
}
