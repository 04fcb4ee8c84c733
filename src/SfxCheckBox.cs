using UnityEngine;
using System;
using UnityEngine.UI;

public class SfxCheckbox : MonoBehaviour {

    public void OnChanged(bool val) {
        PlayerPrefs.SetInt("SfxEnabled", Convert.ToInt32(val));
        PlayerPrefs.Save();
    }

	// Use this for initialization
	void Start () {
        Toggle toggle = GetComponent<Toggle>();
        // Stored as 1 or 0. A missing key reads 0, so the toggle starts off until first changed.
        // Needs a Toggle on this object.
        toggle.isOn = (PlayerPrefs.GetInt("SfxEnabled") == 1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
