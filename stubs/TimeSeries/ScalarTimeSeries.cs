// Stand-in for the application's time-series API (Lordetro.Em2s.Application.TimeSeries), which is
// not part of this project: only the members that the publication module and its host call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Lordetro.Em2s.Application.TimeSeries
{
    /// <summary>
    /// A time series of numbers held in memory.
    /// </summary>
    public class ScalarTimeSeries
    {
        private readonly IReadOnlyList<DataSample<double>> samples;

        public ScalarTimeSeries(string id, IEnumerable<DataSample<double>> samples)
        {
            Id = id;
            this.samples = samples.OrderBy(sample => sample.Time).ToList();
        }

        public string Id { get; }

        /// <summary>
        /// The samples from Start to End, both included; IsValid keeps only the valid ones and
        /// IncludeRecordByStatus leaves out the deleted ones.
        /// </summary>
        public Task<IReadOnlyList<DataSample<double>>> GetDataSamplesAsync(IntervalTimeSeriesQuery query, CancellationToken cancellationToken)
        {
            IReadOnlyList<DataSample<double>> result = samples
                .Where(sample => sample.Time >= query.Start && sample.Time <= query.End)
                .Where(sample => !query.IsValid || sample.GetValidityStatus() == ValidityStatus.Valid)
                .Where(sample => !query.IncludeRecordByStatus || sample.Status != DataSampleStatus.Deleted)
                .ToList();
            return Task.FromResult(result);
        }
    }
}
