using System;
using UnityEngine;
using UnityEngine.UI;

public class MusicCheckbox : MonoBehaviour
{

    public void OnChanged(bool val)
    {
        // Uses its own PlayerPrefs key, separate from GameSetting.IsMusic, stored as 1 or 0.
        PlayerPrefs.SetInt("MusicEnabled", System.Convert.ToInt32(val));
        PlayerPrefs.Save();
    }

    // Use this for initialization
    void Start()
    {
        Toggle toggle = this.GetComponent<Toggle>();
        // A missing key reads as 0, so the toggle starts off on first run.
        toggle.isOn = PlayerPrefs.GetInt("MusicEnabled") == 1;

    }

    // Update is called once per frame
    void Update()
    {

    }
}
