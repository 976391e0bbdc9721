using System;
using System.Threading.Tasks;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    public interface IPublicationDataSamplesService
    {
        /// <summary>
        /// Gives the samples of the time series from start to end, or null when it does not exist.
        /// </summary>
        Task<PublicDataSamples> GetDataSamplesAsync(string id, DateTime start, DateTime end);
    }
}
