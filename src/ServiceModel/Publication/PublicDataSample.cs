using System;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    /// <summary>
    /// Value is null for a missing sample.
    /// </summary>
    public sealed record PublicDataSample(DateTime Time, double? Value);
}
