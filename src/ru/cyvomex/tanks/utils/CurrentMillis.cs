/*
 * Gives the milliseconds elapsed since the Unix epoch in UTC, truncated to long, so one second
 * after the epoch yields 1000.
 */
using System;

namespace ru.cyvomex.tanks.utils
{
    public static class CurrentMillis
    {
            public static readonly DateTime Jan1St1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            /// <summary>
            /// Получить текущее время в милилисекундах
            /// </summary>
            public static long Millis
            {
                get { return (long)((DateTime.UtcNow - Jan1St1970).TotalMilliseconds); }
            }
        
    }
}
