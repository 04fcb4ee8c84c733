/*
 * Keeps the music and sound switches, both on by default, in a single lazily created instance. The
 * instance reads them from PlayerPrefs when created and writes both back whenever either changes.
 * The stored text has the form "music:1;sound:0;".
 */
using System;
using System.Text;
using UnityEngine;

namespace ru.cyvomex.tanks.datahelpers
{
    public class GameSetting
    {

        private static readonly string PLAYER_PREFS_KEY_SETTING = "setting";

        private static GameSetting instance;

        private bool _isMusic = true;

        public bool IsMusic {
            get {
                return _isMusic;
            }
            set {
                _isMusic = value;
                Debug.Log ("_isMusic=" + _isMusic);
                // Each assignment saves both flags, even when the value is unchanged.
                save ();
            }
        }

        private bool _isSound = true;
        public bool IsSound {
            get {
                return _isSound;
            }
            set {
                _isSound = value;
                save ();
            }
        }

        private GameSetting ()
        {
            load ();
        }

        private void load ()
        {
            try {
                string data = PlayerPrefs.GetString (PLAYER_PREFS_KEY_SETTING, string.Empty);
                string[] parts = data.Split (';');
                foreach (string param in parts) {
                    if (param.Length > 0) {
                        string[] pair = param.Split (':');
                        // Unknown keys are ignored, and any value other than "1" means off. A part
                        // without ':' throws at pair[1], and the catch keeps whatever was read
                        // before it.
                        if (pair [0].Equals ("music")) {
                            _isMusic = pair [1].Equals ("1");
                        } else if (pair [0].Equals ("sound")) {
                            _isSound = pair [1].Equals ("1");
                        }
                    }
                }
            } catch (Exception ex) {
                Debug.LogException (ex);
            }
        }

        public void save ()
        {
            StringBuilder builder = new StringBuilder (20);
            // Reads through the properties, whose getters only return the fields, so saving does
            // not recurse.
            builder.Append ("music:").Append (IsMusic ? '1' : '0').Append (';');
            builder.Append ("sound:").Append (IsSound ? '1' : '0').Append (';');
            PlayerPrefs.SetString (PLAYER_PREFS_KEY_SETTING, builder.ToString ());
            PlayerPrefs.Save ();
        }

        public static GameSetting Instance {
            get {
                if (instance == null) {
                    instance = new GameSetting ();
                }
                return instance;
            }
        }
    }
}
