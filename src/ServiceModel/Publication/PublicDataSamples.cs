/*
 * The samples of one time series, paired with its id.
 */
using System.Collections.Generic;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    public sealed record PublicDataSamples(string Id, IReadOnlyList<PublicDataSample> Samples);
}
