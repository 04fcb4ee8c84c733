/*
 * Tracks which achievements the player has earned, keeps their ids in PlayerPrefs and reacts to
 * each new combination. A lazily created singleton loads the saved set once. newCombination then
 * tests every achievement not yet earned, records and reports each new one, queues it and finally
 * shows the queued popups. Reporting goes to MATHelpers and, when a local user is authenticated
 * and a social name is mapped, to the Social platform.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;
using ru.cyvomex.tanks.controller.popup;
using ru.cyvomex.tanks.achievement;

namespace ru.cyvomex.tanks.achievement
{
    public class AchievementController
    {
        /// <summary>
        /// Ids of earned achievements. The saved string is rebuilt from this whole set on every new
        /// unlock.
        /// </summary>
        private HashSet<int> isOpenAchievement;

        private static readonly string PLAYER_PREFS_KEY_OPEN_ACHIEVEMENT = "achievement";

        /// <summary>
        /// Created on the first unlock and emptied by showWaitPopupAchievement.
        /// </summary>
        private List<Achievement> waitShowPopup;

        private AchievementController()
        {
            isOpenAchievement = load();
        }

        private GameHolderController _gameHolderController;

        /// <summary>
        /// Finds the object named GameHolder on first access and caches its controller.
        /// </summary>
        public GameHolderController GameHolderController
        {
            get
            {
                if (_gameHolderController == null)
                {
                    _gameHolderController = GameObject.Find("GameHolder").GetComponent<GameHolderController>();
                }

                return _gameHolderController;
            }
        }

        /// <summary>
        /// Parses a string such as "1;4;" into {1, 4}, skipping the empty piece that Split leaves
        /// after the trailing separator. If any piece fails int.Parse, the whole load falls back to
        /// an empty set.
        /// </summary>
        private HashSet<int> load()
        {
            try
            {
                HashSet<int> openIds = new HashSet<int>();
                string savedIds = PlayerPrefs.GetString(PLAYER_PREFS_KEY_OPEN_ACHIEVEMENT, string.Empty);
                foreach (string idText in savedIds.Split(';'))
                {
                    if (idText.Length > 0)
                    {
                        openIds.Add(int.Parse(idText));
                    }
                }

                return openIds;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return new HashSet<int>();
            }
        }

        private void addNewOpenAchievement(Achievement achievement)
        {
            isOpenAchievement.Add(achievement.id);
            // The capacity guesses about three characters per id and separator; the builder grows
            // if more are needed.
            StringBuilder stringBuilder = new StringBuilder(isOpenAchievement.Count * 3);
            foreach (int id in isOpenAchievement)
            {
                stringBuilder.Append(id).Append(';');
            }

            PlayerPrefs.SetString(PLAYER_PREFS_KEY_OPEN_ACHIEVEMENT, stringBuilder.ToString());
            // Writes to disk at once rather than waiting for Unity's own save.
            PlayerPrefs.Save();
            MATHelpers.AchievementUnlocked(achievement);
            SendSocialAchievement(achievement);
        }

        public void SendSocialAchievement(Achievement achievement)
        {
            if (Social.localUser == null || !Social.localUser.authenticated)
            {
                Debug.Log("[ACHIEVEMENT] user not authorized");
                return;
            }

            if (!Achievements.SocialAchievements.ContainsKey(achievement))
            {
                Debug.Log("[ACHIEVEMENT] not found social name");
                return;
            }

            string socialAchievement = Achievements.SocialAchievements[achievement];
            // Progress 100.0 reports the achievement as fully complete; the callback only logs the
            // outcome.
            Social.ReportProgress(socialAchievement, 100.0, delegate(bool success)
            {
                Debug.Log(string.Format("Reported achievement progress: {0}, {1} = {2}", achievement.id,
                    socialAchievement, success));

                return;
            });
        }

        public void newCombination(ElementCombination combination)
        {
            foreach (Achievement achievement in Achievement.List)
            {
                // Earned achievements are skipped, so each one is unlocked and reported at most
                // once.
                if (isOpenAchievement.Contains(achievement.id))
                {
                    continue;
                }

                if (achievement.checkIsComplete(combination))
                {
                    addNewOpenAchievement(achievement);
                    if (waitShowPopup == null)
                    {
                        waitShowPopup = new List<Achievement>();
                    }

                    waitShowPopup.Add(achievement);
                }
            }

            if (waitShowPopup != null && waitShowPopup.Count > 0)
            {
                showWaitPopupAchievement();
            }
        }

        /// <summary>
        /// Takes entries from the end, so the latest unlock is shown first, with a lifetime of
        /// DEFAULT_TIME_LIFE times the number still queued plus one. With three queued, the popups
        /// get 3x, 2x and 1x in that order.
        /// </summary>
        private void showWaitPopupAchievement()
        {
            if (waitShowPopup != null)
            {
                while (waitShowPopup.Count > 0)
                {
                    Achievement achievement = waitShowPopup[waitShowPopup.Count - 1];
                    waitShowPopup.Remove(achievement);
                    AchievementPopupController.Show(
                        achievement,
                        AchievementPopupController.DEFAULT_TIME_LIFE * (waitShowPopup.Count + 1));
                }
            }
        }

        public bool isOpen(Achievement achievement)
        {
            return isOpenAchievement.Contains(achievement.id);
        }

        private static AchievementController instance;

        public static AchievementController Instance
        {
            get
            {
                if (instance == null)
                {
                    // The constructor loads the saved ids, so the first access reads PlayerPrefs.
                    instance = new AchievementController();
                }

                return instance;
            }
        }
    }
}
