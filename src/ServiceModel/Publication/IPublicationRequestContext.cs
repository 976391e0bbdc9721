using System.Collections.Generic;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    public interface IPublicationRequestContext
    {
        /// <summary>
        /// The query parameters of the request, by name.
        /// </summary>
        IReadOnlyDictionary<string, string> Parameters { get; }
    }
}
