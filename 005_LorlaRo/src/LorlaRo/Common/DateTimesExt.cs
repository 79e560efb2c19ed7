using System;

namespace LorlaRo.Common
{
    public static class DateTimesExt
    {
        /// <summary>
        /// Cuts the time down to a whole number of spans: 10:42:31 truncated to one minute gives
        /// 10:42:00. A zero span leaves the time as it is.
        /// </summary>
        public static DateTime Truncate(this DateTime dateTime, TimeSpan timeSpan)
        {
            if (timeSpan == TimeSpan.Zero)
            {
                return dateTime;
            }
            return dateTime.AddTicks(-(dateTime.Ticks % timeSpan.Ticks));
        }
    }
}
