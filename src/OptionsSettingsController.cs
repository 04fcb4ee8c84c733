/*
 * Toggles sound and music in GameSetting and mirrors each flag in a Status object, which is active
 * when the option is on. After the music toggle, playback is started or stopped to match the new
 * value.
 */
using ru.cyvomex.tanks.audio;
using ru.cyvomex.tanks.datahelpers;
using UnityEngine;
using UnityEngine.UI;

public class OptionsSettingsController : MonoBehaviour
{
    private GameObject m_sound;
    private GameObject m_music;

    private void Awake()
    {
        // Looked up once here; SetupOptions runs on every toggle and relies on these references.
        m_sound = transform.Find("Panel/SideOptions/Options/Sound/Status").gameObject;
        m_music = transform.Find("Panel/SideOptions/Options/Music/Status").gameObject;
        SetupOptions();
    }

    private void SetupOptions()
    {
        m_sound.SetActive(GameSetting.Instance.IsSound);
        m_music.SetActive(GameSetting.Instance.IsMusic);
    }


    private void HandleMusic()
    {
        if (GameSetting.Instance.IsMusic)
        {
            AudioFxMusic.Instance.play();
        }
        else
        {
            AudioFxMusic.Instance.stop();
        }
    }

    public void PressedToggleSound()
    {
        AudioFxSound.Instance.Play("menu_click");
        GameSetting.Instance.IsSound = !GameSetting.Instance.IsSound;
        SetupOptions();
    }

    public void PressedToggleMusic()
    {
        AudioFxSound.Instance.Play("menu_click");
        // The flag is flipped before the refresh and HandleMusic, so both read the new value.
        GameSetting.Instance.IsMusic = !GameSetting.Instance.IsMusic;
        SetupOptions();
        HandleMusic();
    }
}
