/*
 * Background music player bound to the AudioSource on its own GameObject. It starts playing on
 * Start only when GameSetting.Instance.IsMusic is set, and play and stop drive the cached source
 * directly. Instance finds the object named AudioFxMusic on first use and caches it.
 */
using UnityEngine;
using ru.cyvomex.tanks.datahelpers;

namespace ru.cyvomex.tanks.audio
{
    public class AudioFxMusic : MonoBehaviour
    {
        private AudioSource _audioSource;

        private static AudioFxMusic _instance = null;

        public AudioSource AudioSource
        {
            get
            {
                if (_audioSource == null)
                {
                    _audioSource = GetComponent<AudioSource>();
                }

                return _audioSource;
            }
        }

        private void Start()
        {
            if (GameSetting.Instance.IsMusic)
            {
                play();
            }
        }

        public void play()
        {
            AudioSource.Play();
        }

        public void stop()
        {
            AudioSource.Stop();
        }

        public static AudioFxMusic Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = GameObject.Find("AudioFxMusic").GetComponent<AudioFxMusic>();
                }

                return _instance;
            }
        }
    }
}
