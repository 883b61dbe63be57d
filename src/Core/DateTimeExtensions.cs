/*
 * Converts between DateTime values and Unix time counted in seconds or milliseconds.
 */
using System;

namespace TelneDor.Core
{
    public static class DateTimeExtensions
    {
        public static long ToEpoch(this DateTime p_date)
        {
            // Integer division truncates toward zero, so 1999 ms gives 1 second.
            return p_date.ToMillis() / 1000;
        }

        public static long ToMillis(this DateTime p_date)
        {
            // The epoch takes the input's Kind, so for a Local time both dates are treated as
            // local clock times and no UTC offset is applied. The cast drops fractional
            // milliseconds.
            DateTime jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, p_date.Kind);
            return (long)(p_date - jan1st1970).TotalMilliseconds;
        }

        public static DateTime FromEpochMillis(long timestamp)
        {
            var jan1st1970 = new DateTime(year: 1970, month: 1, day: 1, hour: 0, minute: 0,
                second: 0, kind: DateTimeKind.Utc);
            return jan1st1970.AddMilliseconds(timestamp);
        }

        public static DateTime FromEpoch(long timestamp)
        {
            return FromEpochMillis(timestamp * 1000);
        }
    }
}
