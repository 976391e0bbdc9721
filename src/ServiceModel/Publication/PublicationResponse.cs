/*
 * Holds the JSON body stream and its format. The manager rewinds the stream before creating this
 * object, so reading starts at the first byte.
 */
using System.IO;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    public sealed class PublicationResponse
    {
        public PublicationResponse(Stream content, ResponseFormat format)
        {
            ValidationHelper.IsNotNull(content, nameof(content));
            ValidationHelper.IsNotNull(format, nameof(format));

            Content = content;
            Format = format;
        }

        public Stream Content { get; }

        public ResponseFormat Format { get; }
    }
}
