/*
 * Converts between UTC times and Unix time stamps, counted in seconds or milliseconds since
 * midnight of 1970-01-01 UTC, and cuts a date down to its day. The time's Kind is never checked,
 * so a local time passed in is measured as if it were UTC.
 */
using System;

namespace GALLANIX
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// Its Kind is Utc, and AddSeconds and AddMilliseconds keep that Kind, so the times built
        /// from stamps are UTC.
        /// </summary>
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long ToUnixTimeStampFromUtc(this DateTime utcTime)
        {
            // The cast drops any fraction: 1.9 seconds after the epoch gives 1, and -1.5 seconds
            // gives -1.
            return (long)(utcTime - UnixEpoch).TotalSeconds;
        }

        public static long ToUnixTimeStampInMilisecondsFromUtc(DateTime utcTime)
        {
            return (long)(utcTime - UnixEpoch).TotalMilliseconds;
        }

        public static DateTime FromUnixTimeStampToUtcTime(long unixTimeStamp)
        {
            return UnixEpoch.AddSeconds(unixTimeStamp);
        }

        public static DateTime FromUnixTimeStampInMilisecondsToUtcTime(long unixTimeStamp)
        {
            return UnixEpoch.AddMilliseconds(unixTimeStamp);
        }

        /// <summary>
        /// The day of the date, without its time.
        /// </summary>
        public static DateTime GetDate(this DateTime dateTime)
        {
            // Keeps the Kind of the input and sets its time to midnight.
            return dateTime.Date;
        }
    }
}
