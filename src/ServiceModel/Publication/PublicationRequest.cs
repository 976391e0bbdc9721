using System;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    /// <summary>
    /// A GET request to the publication web service. Uri is what the client saw; OriginalUri holds
    /// the scheme and host that this server received.
    /// </summary>
    public sealed class PublicationRequest
    {
        public PublicationRequest(Uri uri)
        {
            ValidationHelper.IsNotNull(uri, nameof(uri));

            Uri = uri;
        }

        public Uri Uri { get; }

        public Uri OriginalUri { get; set; }

        /// <summary>
        /// Gives baseUrl, received under OriginalUri, with the scheme and authority of Uri in their
        /// place; the path is kept.
        /// </summary>
        public Uri GetOriginalBaseAddress(Uri baseUrl)
        {
            ValidationHelper.IsNotNull(baseUrl, nameof(baseUrl));

            return new UriBuilder(baseUrl) { Scheme = Uri.Scheme, Host = Uri.Host, Port = Uri.Port }.Uri;
        }
    }
}
