// Stand-in for the application's time-series API (Lordetro.Em2s.Application.TimeSeries), which is
// not part of this project: only the members that the publication module and its host call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Lordetro.Em2s.Application.TimeSeries
{
    public sealed record DataSamplesComment(string Message, string CreatedBy, DateTime CreatedDateTime);

    /// <summary>
    /// The comments on the sample at Time.
    /// </summary>
    public sealed record DataSamplesCommentTime(DateTime Time, IReadOnlyList<DataSamplesComment> Comments);

    public sealed record DataSamplesComments(IReadOnlyList<DataSamplesCommentTime> Times);

    public sealed record IntervalTime(DateTime Start, DateTime End);

    public sealed record DataSamplesCommentCriteria(IntervalTime Interval);

    public interface IDataSamplesCommentManager
    {
        Task<DataSamplesComments> FindAsync(TimeSeriesDataContainer container, ScalarTimeSeries timeSeries, DataSamplesCommentCriteria criteria, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Keeps the comments in memory, by container and time series.
    /// </summary>
    public class DataSamplesCommentManager : IDataSamplesCommentManager
    {
        private readonly Dictionary<(TimeSeriesDataContainer, ScalarTimeSeries), List<DataSamplesCommentTime>> comments = new();

        public void Add(TimeSeriesDataContainer container, ScalarTimeSeries timeSeries, IEnumerable<DataSamplesCommentTime> times)
        {
            if (!comments.TryGetValue((container, timeSeries), out List<DataSamplesCommentTime> list))
            {
                comments[(container, timeSeries)] = list = new List<DataSamplesCommentTime>();
            }
            list.AddRange(times);
        }

        /// <summary>
        /// The comments whose time lies in the interval of the criteria, both ends included.
        /// </summary>
        public Task<DataSamplesComments> FindAsync(TimeSeriesDataContainer container, ScalarTimeSeries timeSeries, DataSamplesCommentCriteria criteria, CancellationToken cancellationToken)
        {
            IEnumerable<DataSamplesCommentTime> found = comments.GetValueOrDefault((container, timeSeries)) ?? new List<DataSamplesCommentTime>();
            List<DataSamplesCommentTime> times = found
                .Where(time => time.Time >= criteria.Interval.Start && time.Time <= criteria.Interval.End)
                .ToList();
            return Task.FromResult(new DataSamplesComments(times));
        }
    }
}
