using System;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    /// <summary>
    /// Thrown when a request URI names no entity set, object or property of the web service.
    /// </summary>
    public class UriNotMatchException : Exception
    {
        public UriNotMatchException(Uri uri)
            : base(PublicationResources.UriNotMatch.FormatCurrentUICulture(uri))
        {
        }
    }
}
