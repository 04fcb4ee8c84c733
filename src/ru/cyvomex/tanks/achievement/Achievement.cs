/*
 * Defines achievements, each an id paired with a predicate that decides whether the combination
 * just made earns it. Twelve static instances hold the rules. Some look only at the ids in
 * combination.result, while others count opened USSR groups or elements through GameData.Instance
 * and ignore the combination. Several rules share one pattern: any result id from a fixed set
 * triggers a check that every id in that set is already open. List returns the twelve in id order,
 * checkIsComplete runs the stored predicate, and Image loads a sprite whose name is built from the
 * id.
 */
using ru.cyvomex.tanks.datahelpers;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ru.cyvomex.tanks.achievement
{
    /// <summary>
    /// Predicate signature: returning true means the given combination completes the achievement.
    /// </summary>
    public delegate bool checkCompleteAchievement(ElementCombination combination);

    public class Achievement
    {
        /// <summary>
        /// Also forms the sprite path in Image.
        /// </summary>
        public readonly int id;
        private readonly checkCompleteAchievement callbackCheckComplete;

        public Achievement(int id, checkCompleteAchievement callbackCheckComplete)
        {
            this.id = id;
            this.callbackCheckComplete = callbackCheckComplete;
        }

        /// <summary>
        /// Earned when any result element has id 571.
        /// </summary>
        public static Achievement ACHIEVEMENT_1 = new Achievement(1, delegate(ElementCombination combination)
        {
            foreach (Element element in combination.result)
            {
                if (element.Id == 571)
                {
                    return true;
                }
            }

            return false;
        });

        /// <summary>
        /// Needs the first result element to belong to the USSR nation and at least 8 USSR groups
        /// reporting isOpened(). With 7 opened groups, for example, it returns false.
        /// </summary>
        public static Achievement ACHIEVEMENT_2 = new Achievement(2, delegate(ElementCombination combination)
        {
            try
            {
                Nation USSR = GameData.Instance.USSR;
                if (combination.result[0].Group.Nation != USSR)
                {
                    return false;
                }

                int openedGroups = 0;
                foreach (KeyValuePair<int, GroupElements> entry in USSR.Groups)
                {
                    GroupElements group = entry.Value;
                    if (group.isOpened())
                    {
                        openedGroups++;
                    }
                }

                return openedGroups >= 8;
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
                return false;
            }
        });

        /// <summary>
        /// Earned when the result holds 573 while 538 is already open, or 538 while 573 is open, so
        /// the pair completes in either order.
        /// </summary>
        public static Achievement ACHIEVEMENT_3 = new Achievement(3, delegate(ElementCombination combination)
        {
            foreach (Element element in combination.result)
            {
                if (element.Id == 573 && GameData.Instance.findElements(538).IsOpen())
                {
                    return true;
                }

                if (element.Id == 538 && GameData.Instance.findElements(573).IsOpen())
                {
                    return true;
                }
            }

            return false;
        });

        /// <summary>
        /// Counts opened elements across all USSR groups and needs 25. The combination is not
        /// examined, so any combination can trigger this once the count is reached.
        /// </summary>
        public static Achievement ACHIEVEMENT_4 = new Achievement(4, delegate(ElementCombination combination)
        {
            int openedElements = 0;
            Nation USSR = GameData.Instance.USSR;
            foreach (KeyValuePair<int, GroupElements> entry in USSR.Groups)
            {
                GroupElements group = entry.Value;
                foreach (Element element in group.Elements)
                {
                    if (element.IsOpen())
                    {
                        openedElements++;
                    }
                }
            }

            return openedElements >= 25;
        });

        /// <summary>
        /// Earned when the result holds any one of 577, 579 or 580, whereas ACHIEVEMENT_8 needs all
        /// three to be open.
        /// </summary>
        public static Achievement ACHIEVEMENT_5 = new Achievement(5, delegate(ElementCombination combination)
        {
            foreach (Element element in combination.result)
            {
                if (element.Id == 577 || element.Id == 579 || element.Id == 580)
                {
                    return true;
                }
            }

            return false;
        });

        /// <summary>
        /// Same count as ACHIEVEMENT_4, with a threshold of 50 opened USSR elements.
        /// </summary>
        public static Achievement ACHIEVEMENT_6 = new Achievement(6, delegate(ElementCombination combination)
        {
            int openedElements = 0;
            Nation USSR = GameData.Instance.USSR;
            foreach (KeyValuePair<int, GroupElements> entry in USSR.Groups)
            {
                GroupElements group = entry.Value;
                foreach (Element element in group.Elements)
                {
                    if (element.IsOpen())
                    {
                        openedElements++;
                    }
                }
            }

            return openedElements >= 50;
        });

        /// <summary>
        /// Ids that trigger ACHIEVEMENT_7, all of which must be open for it to be earned.
        /// </summary>
        private static readonly HashSet<int> needElementsToAchievement7 = new HashSet<int>
        {
            565,
            566,
            567,
            568,
            569,
            570,
            571,
            572,
            573,
            574
        };

        /// <summary>
        /// Decides at the first result element found in the set. If all ten ids are open it returns
        /// true, otherwise false. Later result elements could not change the outcome, because every
        /// trigger leads to the same check.
        /// </summary>
        public static Achievement ACHIEVEMENT_7 = new Achievement(7, delegate(ElementCombination combination)
        {
            foreach (Element element in combination.result)
            {
                if (needElementsToAchievement7.Contains(element.Id))
                {
                    foreach (int elementId in needElementsToAchievement7)
                    {
                        if (!GameData.Instance.findElements(elementId).IsOpen())
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }

            return false;
        });

        private static readonly HashSet<int> needElementsToAchievement8 = new HashSet<int>
        {
            577,
            579,
            580
        };

        /// <summary>
        /// Same trigger-then-check-all pattern over 577, 579 and 580.
        /// </summary>
        public static Achievement ACHIEVEMENT_8 = new Achievement(8, delegate(ElementCombination combination)
        {
            foreach (Element element in combination.result)
            {
                if (needElementsToAchievement8.Contains(element.Id))
                {
                    foreach (int elementId in needElementsToAchievement8)
                    {
                        if (!GameData.Instance.findElements(elementId).IsOpen())
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }

            return false;
        });

        private static readonly HashSet<int> needElementsToAchievement9 = new HashSet<int>
        {
            563,
            651,
            590
        };

        /// <summary>
        /// Same pattern over 563, 651 and 590.
        /// </summary>
        public static Achievement ACHIEVEMENT_9 = new Achievement(9, delegate(ElementCombination combination)
        {
            foreach (Element element in combination.result)
            {
                if (needElementsToAchievement9.Contains(element.Id))
                {
                    foreach (int elementId in needElementsToAchievement9)
                    {
                        if (!GameData.Instance.findElements(elementId).IsOpen())
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }

            return false;
        });

        private static readonly HashSet<int> needElementsToAchievement10 = new HashSet<int>
        {
            536,
            545,
            541
        };

        /// <summary>
        /// Same pattern over 536, 545 and 541.
        /// </summary>
        public static Achievement ACHIEVEMENT_10 = new Achievement(10, delegate(ElementCombination combination)
        {
            foreach (Element element in combination.result)
            {
                if (needElementsToAchievement10.Contains(element.Id))
                {
                    foreach (int elementId in needElementsToAchievement10)
                    {
                        if (!GameData.Instance.findElements(elementId).IsOpen())
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }

            return false;
        });

        private static readonly HashSet<int> needElementsToAchievement11 = new HashSet<int>
        {
            576,
            577,
            579,
            580,
            581,
            582,
            583,
            584,
            585
        };

        /// <summary>
        /// Same pattern over nine ids: 576 through 585 without 578.
        /// </summary>
        public static Achievement ACHIEVEMENT_11 = new Achievement(11, delegate(ElementCombination combination)
        {
            foreach (Element element in combination.result)
            {
                if (needElementsToAchievement11.Contains(element.Id))
                {
                    foreach (int elementId in needElementsToAchievement11)
                    {
                        if (!GameData.Instance.findElements(elementId).IsOpen())
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }

            return false;
        });

        /// <summary>
        /// Earned only when the first result element is a USSR element and every element in every
        /// USSR group is open; a single closed element returns false. Exceptions are logged and
        /// treated as not earned.
        /// </summary>
        public static Achievement ACHIEVEMENT_12 = new Achievement(12, delegate(ElementCombination combination)
        {
            try
            {
                Nation USSR = GameData.Instance.USSR;
                if (combination.result[0].Group.Nation != USSR)
                {
                    return false;
                }

                foreach (KeyValuePair<int, GroupElements> entry in USSR.Groups)
                {
                    GroupElements group = entry.Value;
                    foreach (Element element in group.Elements)
                    {
                        if (!element.IsOpen())
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
                return false;
            }
        });

        /// <summary>
        /// Built on the first read of List and then reused.
        /// </summary>
        private static List<Achievement> list;

        public static List<Achievement> List
        {
            get
            {
                // Adds the twelve instances in id order, and AchievementController checks
                // achievements in this order.
                if (list == null)
                {
                    list = new List<Achievement>();
                    list.Add(ACHIEVEMENT_1);
                    list.Add(ACHIEVEMENT_2);
                    list.Add(ACHIEVEMENT_3);
                    list.Add(ACHIEVEMENT_4);
                    list.Add(ACHIEVEMENT_5);
                    list.Add(ACHIEVEMENT_6);
                    list.Add(ACHIEVEMENT_7);
                    list.Add(ACHIEVEMENT_8);
                    list.Add(ACHIEVEMENT_9);
                    list.Add(ACHIEVEMENT_10);
                    list.Add(ACHIEVEMENT_11);
                    list.Add(ACHIEVEMENT_12);
                }

                return list;
            }
        }

        public Sprite Image
        {
            // Calls Resources.Load on every access; id 3, for example, loads
            // Images/Achievement/achievement.3.
            get { return Resources.Load<Sprite>("Images/Achievement/achievement." + id); }
        }

        /// <summary>
        /// Runs the predicate passed to the constructor.
        /// </summary>
        public bool checkIsComplete(ElementCombination combination)
        {
            return callbackCheckComplete.Invoke(combination);
        }
    }
}
