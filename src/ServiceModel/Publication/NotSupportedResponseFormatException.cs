using System;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    /// <summary>
    /// Thrown when the requested response format is not served.
    /// </summary>
    public class NotSupportedResponseFormatException : Exception
    {
        public NotSupportedResponseFormatException(string format)
            : base(PublicationResources.NotSupportedResponseFormat.FormatCurrentUICulture(format))
        {
        }
    }
}
