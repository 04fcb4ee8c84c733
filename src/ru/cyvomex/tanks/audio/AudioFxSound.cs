/*
 * Plays sound effects from Resources/Audio/Sound through a growing pool of child AudioSources.
 * Each Play asks the AudioSource property for the first source that is not playing, and a new
 * child at volume 0.25 is created when all are busy, so overlapping sounds each get their own
 * source. A clip is cached by name after its first successful load. Every play path checks
 * GameSetting.Instance.IsSound at the moment of playing, and Instance finds the PoolAudioFxSound
 * object by name.
 */
using System.Collections;
using System.Collections.Generic;
using ru.cyvomex.tanks.datahelpers;
using UnityEngine;

namespace ru.cyvomex.tanks.audio
{
    public class AudioFxSound : MonoBehaviour
    {
        private Dictionary<string, AudioClip> hashClip = new Dictionary<string, AudioClip>();

        private List<AudioSource> _poolAudioSource = new List<AudioSource>();

        private static AudioFxSound _instance;

        private AudioClip get(string clip)
        {
            // A name that fails to load is not cached, so it is loaded again on every call and
            // null is returned.
            if (!hashClip.ContainsKey(clip))
            {
                AudioClip audioClip = Resources.Load<AudioClip>("Audio/Sound/" + clip);
                if (audioClip != null)
                {
                    hashClip.Add(clip, audioClip);
                }

                return audioClip;
            }

            return hashClip[clip];
        }

        public AudioSource AudioSource
        {
            get
            {
                foreach (AudioSource audioSource in _poolAudioSource)
                {
                    if (!audioSource.isPlaying)
                    {
                        return audioSource;
                    }
                }

                return incrementAudioSource();
            }
        }

        private void Start()
        {
            // Creates one source in advance so the pool starts non-empty.
            incrementAudioSource();
        }

        private AudioSource incrementAudioSource()
        {
            var gameObject = new GameObject("AudioFxSound");
            gameObject.transform.parent = transform;
            var audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.volume = 0.25f;
            _poolAudioSource.Add(audioSource);
            return audioSource;
        }

        public void PlayRandomClips(string clip1, string clip2 = null, string clip3 = null)
        {
            if (!GameSetting.Instance.IsSound)
            {
                return;
            }

            List<string> variants = new List<string>();
            variants.Add(clip1);
            if (clip2 != null)
            {
                variants.Add(clip2);
            }

            if (clip3 != null)
            {
                variants.Add(clip3);
            }

            // Random.Range with int bounds excludes the upper bound, so each non-null variant is
            // equally likely; with two clips it picks index 0 or 1.
            Play(variants[Random.Range(0, variants.Count)]);
        }

        public void Play(string clip)
        {
            if (!GameSetting.Instance.IsSound)
            {
                return;
            }

            // Both lines read the property. Setting a clip does not start playback, so the second
            // read returns the same idle source.
            AudioSource.clip = get(clip);
            AudioSource.Play();
        }

        public void PlayDelayed(string clipName, float delay)
        {
            StartCoroutine(playDelayed(clipName, delay));
        }

        /// <summary>
        /// The sound setting is checked after the wait, inside Play, not when the delay starts.
        /// </summary>
        private IEnumerator playDelayed(string clipName, float delay)
        {
            Debug.Log("Wait for delay");
            yield return new WaitForSeconds(delay);
            Play(clipName);
            Debug.Log("Played with delay");
        }

        public static AudioFxSound Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = GameObject.Find("PoolAudioFxSound").GetComponent<AudioFxSound>();
                }

                return _instance;
            }
        }
    }
}
