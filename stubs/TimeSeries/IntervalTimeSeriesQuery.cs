// Stand-in for the application's time-series API (Lordetro.Em2s.Application.TimeSeries), which is
// not part of this project: only the members that the publication module and its host call.
using System;

namespace Lordetro.Em2s.Application.TimeSeries
{
    public class IntervalTimeSeriesQuery
    {
        public IntervalTimeSeriesQuery(DateTime start, DateTime end)
        {
            if (start > end)
            {
                throw new ArgumentException("The start of the interval comes after its end.", nameof(start));
            }

            Start = start;
            End = end;
        }

        public DateTime Start { get; }

        public DateTime End { get; }

        public bool IsValid { get; set; }

        public bool IncludeRecordByStatus { get; set; }
    }
}
