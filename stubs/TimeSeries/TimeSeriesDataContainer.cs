// Stand-in for the application's time-series API (Lordetro.Em2s.Application.TimeSeries), which is
// not part of this project: only the members that the publication module and its host call.
using System.Threading;
using System.Threading.Tasks;

namespace Lordetro.Em2s.Application.TimeSeries
{
    public sealed record TimeSeriesDataContainer(string Name);

    public interface ITimeSeriesDataContainerManager
    {
        Task<TimeSeriesDataContainer> GetDefaultAsync(CancellationToken cancellationToken);
    }

    /// <summary>
    /// Holds the one container of an application that has no containers of its own.
    /// </summary>
    public class TimeSeriesDataContainerManager : ITimeSeriesDataContainerManager
    {
        private readonly TimeSeriesDataContainer defaultContainer = new TimeSeriesDataContainer("Default");

        public Task<TimeSeriesDataContainer> GetDefaultAsync(CancellationToken cancellationToken) => Task.FromResult(defaultContainer);
    }
}
