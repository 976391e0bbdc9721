using System;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    public sealed class PublicationRequestManagerOptions
    {
        public PublicationRequestManagerOptions(Uri uri)
        {
            ValidationHelper.IsNotNull(uri, nameof(uri));

            Uri = uri;
        }

        /// <summary>
        /// The URI under which the web service is published.
        /// </summary>
        public Uri Uri { get; }
    }
}
