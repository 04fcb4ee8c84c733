/*
 * Keeps the player's most recent combinations, newest first, as strings of a day count and the two
 * component ids. The list is stored in PlayerPrefs as one semicolon-joined string. A lazily
 * created single instance loads the list once. Each added entry trims the list to MAX_SIZE_HISTORY
 * and writes it back, and getUnpackHistory turns entries into integer triples.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ru.cyvomex.tanks.utils;
using UnityEngine;

namespace ru.cyvomex.tanks.datahelpers {
    /// <summary>
    /// История, хранящая несколько последних комбинаций
    /// </summary>
    public class GameHistory {

        /// <summary>
        /// Public and not readonly, so a change applies at the next add.
        /// </summary>
        public static int MAX_SIZE_HISTORY = 50;
        private static readonly string PLAYER_PREFS_KEY_HISTORY = "history";

        private List<string> history;

        private static GameHistory instance;

        private GameHistory () {
            history = load ();
        }

        private List<string> load () {
            try {
                string data = PlayerPrefs.GetString (PLAYER_PREFS_KEY_HISTORY, string.Empty);
                // Empty parts, from an empty string or doubled separators, are dropped.
                string[] parts = data.Split (';');
                List<string> his = new List<string> ();
                foreach (string s in parts) {
                    if (s.Length > 0) {
                        his.Add (s);
                    }
                }
                return his;
            } catch(Exception ex) {
                Debug.LogException (ex);
                return new List<string> ();
            }
        }

        private void save () {
            StringBuilder builder = new StringBuilder (history.Count * 9);
            for (int i = 0; i < history.Count; i++) {
                string node = history [i];
                if (node == null || node.Length == 0)
                    continue;
                builder.Append (node);
                if (i < history.Count - 1) {
                    // No trailing separator is written, so entries A and B are saved as "A;B".
                    builder.Append (';');
                }
            }
            PlayerPrefs.SetString (PLAYER_PREFS_KEY_HISTORY, builder.ToString ());
        }

        public void addHistoryCombination (ElementCombination combination) {
            // Milliseconds divided by 86400000 give whole days. For components 12 and 40 the entry
            // is the day count followed by ":12:40".
            long days = CurrentMillis.Millis / 86400000L;
            history.Insert (0, new StringBuilder ().Append (days).Append (':').Append (combination.componentA.Id).Append (':').Append (combination.componentB.Id).ToString ());
            // The oldest entries sit at the end, so trimming drops them first.
            while (history.Count > MAX_SIZE_HISTORY) {
                history.RemoveAt (history.Count - 1);
            }
            save ();
        }

        public List<int[]> getUnpackHistory () {
            List<int[]> result = new List<int[]> (history.Count);
            for (int i = 0; i < history.Count; i++) {
                string node = history [i];
                try {
                    string[] parts = node.Split (':');
                    int[] data = { 
                        int.Parse(parts[0]),
                        int.Parse(parts[1]),
                        int.Parse(parts[2])
                    };
                    result.Add (data);
                } catch (Exception ex) {
                    Debug.LogException (ex);
                    // A malformed entry is removed from the in-memory list, and i steps back so
                    // the next entry is not skipped. The removal is written only at the next add.
                    history.RemoveAt (i--);
                }
            }
            return result;
        }

        public static GameHistory Instance {
            get {
                if (instance == null) {
                    instance = new GameHistory ();
                }
                return instance;
            }
        }
    }
}
