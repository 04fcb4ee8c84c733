/*
 * Settings dialog loaded from a Resources prefab and parented to a given transform. The data-reset
 * button works only in the editor or in debug builds and is hidden otherwise. Closing plays the
 * Hide animation and destroys the dialog 0.25 s later.
 */
using ru.cyvomex.tanks.audio;
using UnityEngine;
using UnityEngine.UI;

public class SettingsProDialogController : MonoBehaviour, IDialogController
{
	public void Awake () {
		var resetBtn = transform.Find("Panel/DataReset").gameObject;
		// Here the click deletes every PlayerPrefs key, wiping all saved data.
		if (Application.isEditor || Debug.isDebugBuild)
		    resetBtn.GetComponent<Button>().onClick.AddListener(() =>
		    {
		        Debug.Log("Delete all");
		        PlayerPrefs.DeleteAll();
		    });
		else
		    resetBtn.SetActive(false);
	}
    
    public void Show()
    {
        AudioFxSound.Instance.Play("Tank_Masters_11_1");
    }

    public void HideThenDestroy()
    {
        AudioFxSound.Instance.Play("menu_click");
        var animator = GetComponent<Animator>();
        animator.SetTrigger("Hide");
        Destroy(gameObject, 0.25f);
    }

    public void onHardBtnBack()
    {
        HideThenDestroy();
    }

    public static SettingsProDialogController Show(Transform parent)
    {
        // Loaded through Resources on each call, with no caching.
        var prefab = Resources.Load("Prefabs/Dialog/FullHD/DialogSettingsPro");
        var gameObject = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        var controller = gameObject.GetComponent<SettingsProDialogController>();
        gameObject.transform.SetParent(parent, false);
        controller.Show();
        return controller;
    }
}
