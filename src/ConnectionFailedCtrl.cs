/*
 * Tells the player that a connection failed and reports their response to a callback. Create
 * instantiates the dialog under the scene canvas, stores the callback and plays a sound. A button,
 * or the back key passing false, calls BtnClicked, which answers once, triggers the hide animation
 * and destroys the object 0.5 s later.
 */
using System;
using DG.Tweening;
using UnityEngine;
using ru.cyvomex.tanks.utils;
using ru.cyvomex.tanks.audio;
using SmartLocalization;
using UnityEngine.UI;

public class ConnectionFailedCtrl : MonoBehaviour, IDialogController, IHardBtnBack
{
    public Action<bool> Callback;

	public void Show()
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
            Callback = null;
        }
        Hide();
        Destroy(gameObject, 0.5f);
    }

    public void onHardBtnBack()
    {
        BtnClicked(false);
    }

    public static void Create(Action<bool> callback)
    {
        var prefab = HashPrefab.Instance.get("Prefabs/Dialog/ConnectionFailed");
        var dialogGO = Instantiate(prefab) as GameObject;

        dialogGO.transform.SetParent(SceneController.Instance.Canvas.transform, false);

        var controller = dialogGO.GetComponent<ConnectionFailedCtrl>();
        controller.Callback = callback;
        controller.Show();
    }
}
