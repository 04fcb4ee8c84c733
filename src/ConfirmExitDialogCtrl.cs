/*
 * Asks the player to confirm leaving and passes the answer to a callback. Confirm creates the
 * dialog under the scene canvas, stores the callback and plays the opening sound. Unity's Start
 * then fills in the localized prompt and the Cancel label once the object is live. BtnClicked,
 * which the back key also reaches with false, answers once, triggers the hide animation and
 * destroys the dialog half a second later.
 */
using System;
using DG.Tweening;
using UnityEngine;
using ru.cyvomex.tanks.utils;
using ru.cyvomex.tanks.audio;
using SmartLocalization;
using UnityEngine.UI;

public class ConfirmExitDialogCtrl : MonoBehaviour, IDialogController, IHardBtnBack
{
    public Action<bool> Callback;

    private void Show()
    {
        var animator = GetComponent<Animator>();
        animator.SetTrigger("Show");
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
            // Dropping the callback keeps a second click during the fade-out from answering again.
            Callback = null;
        }
        Hide();
        Destroy(gameObject, 0.5f);
    }

    private void Start()
    {
        var languageManager = LanguageManager.Instance;
        var caption = transform.FindChild("Dialog/Text").GetComponent<Text>();
		caption.text = languageManager.GetTextValue ("dialog.exitconfirm.text");

		var button = transform.FindChild("Dialog/Button Cancel/Text").GetComponent<Text>();
		button.text = languageManager.GetTextValue ("dialog.confirm.buttons.cancel");
    }

	public static void Confirm(Action<bool> callback)
    {
        var prefab = HashPrefab.Instance.get("Prefabs/Dialog/Confirm Exit Dialog");
        var dialogGO = Instantiate(prefab) as GameObject;

        dialogGO.transform.SetParent(SceneController.Instance.Canvas.transform, false);

        var controller = dialogGO.GetComponent<ConfirmExitDialogCtrl>();
		controller.Callback = callback;
        AudioFxSound.Instance.Play("Tank_Masters_11_1");
    }

    public void onHardBtnBack()
    {
        BtnClicked(false);
    }
}
