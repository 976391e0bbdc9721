/*
 * Formats messages in the current UI culture and parses a fixed set of ISO 8601 forms.
 */
using System;
using System.Globalization;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    public static class StringHelper
    {
        public static string FormatCurrentUICulture(this string format, params object[] args)
        {
            return String.Format(CultureInfo.CurrentUICulture, format, args);
        }

        /// <summary>
        /// Reads an ISO 8601 date and time as UTC; anything else, null included, gives null.
        /// </summary>
        public static DateTime? TryParseFromIso8601Format(this string value)
        {
            // A date alone reads as midnight UTC. K accepts "Z", an offset or nothing, and an
            // offset of +02:00 is moved two hours back to UTC. Seconds may carry up to seven
            // fraction digits, and the minute form has no seconds.
            string[] formats = { "yyyy-MM-dd", "yyyy-MM-ddTHH:mmK", "yyyy-MM-ddTHH:mm:ss.FFFFFFFK" };
            if (DateTime.TryParseExact(value, formats, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime result))
            {
                return result;
            }
            return null;
        }
    }
}
