using System;

namespace LorlaRo.Common
{
    public static class DateTimes
    {
        /// <summary>
        /// Javascript timestamps are in Unixtime format.
        /// </summary>
        /// <param name="unixTimestamp"></param>
        /// <returns></returns>
        public static DateTime ConvertFromUnixTimestamp(double unixTimestamp)
        {
            // Seconds since 1970-01-01 UTC, returned with Kind set to Utc. JavaScript millisecond
            // values must be divided by 1000 first.
            DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return origin.AddSeconds(unixTimestamp);
        }
    }
}
