/*
 * Converts a DateTime to whole milliseconds since 1970-01-01 00:00, ignoring its Kind; for
 * example, 00:00:01 that day gives 1000.
 */
using System;

namespace ObleMex.Core.Presentation.Helper
{
    public static class DateTimeExtensions
    {
        public static long ConvertToTimestamp(this DateTime dt)
        {
            var dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return Convert.ToInt64((dt - dateTime).TotalMilliseconds);
        }
    }
}
