using System;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// Rounds to the nearest second, keeping the kind.
        /// </summary>
        public static DateTime RoundToSeconds(this DateTime value)
        {
            long seconds = (value.Ticks + TimeSpan.TicksPerSecond / 2) / TimeSpan.TicksPerSecond;
            return new DateTime(seconds * TimeSpan.TicksPerSecond, value.Kind);
        }
    }
}
