/*
 * Holds a static lookup from each of the twelve Achievement values listed to a string identifier.
 */
using System.Collections.Generic;
namespace ru.cyvomex.tanks.achievement
{
    public class Achievements
    {
        /// <summary>
        /// The field is public, static and writable, so any code can replace or edit the map.
        /// Reading a value with no entry through the indexer throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<Achievement, string> SocialAchievements = new Dictionary<Achievement, string>
        {
            { Achievement.ACHIEVEMENT_1, "YOUR_ACHIEVEMENT_ID_1" },
            { Achievement.ACHIEVEMENT_2, "YOUR_ACHIEVEMENT_ID_2" },
            { Achievement.ACHIEVEMENT_3, "YOUR_ACHIEVEMENT_ID_3" },
            { Achievement.ACHIEVEMENT_4, "YOUR_ACHIEVEMENT_ID_4" },
            { Achievement.ACHIEVEMENT_5, "YOUR_ACHIEVEMENT_ID_5" },
            { Achievement.ACHIEVEMENT_6, "YOUR_ACHIEVEMENT_ID_6" },
            { Achievement.ACHIEVEMENT_7, "YOUR_ACHIEVEMENT_ID_7" },
            { Achievement.ACHIEVEMENT_8, "YOUR_ACHIEVEMENT_ID_8" },
            { Achievement.ACHIEVEMENT_9, "YOUR_ACHIEVEMENT_ID_9" },
            { Achievement.ACHIEVEMENT_10, "YOUR_ACHIEVEMENT_ID_10" },
            { Achievement.ACHIEVEMENT_11, "YOUR_ACHIEVEMENT_ID_11" },
            { Achievement.ACHIEVEMENT_12, "YOUR_ACHIEVEMENT_ID_12" }
        };
    }
}
