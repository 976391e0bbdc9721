// Stand-in for the application's time-series API (Lordetro.Em2s.Application.TimeSeries), which is
// not part of this project: only the members that the publication module and its host call.
using System;
using System.Collections.Generic;

namespace Lordetro.Em2s.Application.TimeSeries
{
    public enum DataSampleStatus { Original, Modified, Deleted }

    public enum DataSampleQuality { Good, Uncertain, Bad }

    public enum ValidityStatus { Invalid, Valid }

    public sealed record DataSampleTag(string Name, string Value);

    public class DataSample
    {
        public DateTime Time { get; init; }

        public DataSampleStatus Status { get; init; }

        public DataSampleQuality Quality { get; init; }

        public DateTime? UpdatedTime { get; init; }

        public IReadOnlyList<DataSampleTag> Tags { get; init; } = Array.Empty<DataSampleTag>();
    }

    public class DataSample<T> : DataSample
    {
        public T Value { get; init; }

        public bool IsMissing { get; init; }

        public ValidityStatus Validity { get; init; }

        public ValidityStatus GetValidityStatus() => Validity;
    }
}
