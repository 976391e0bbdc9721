using System;

namespace FendaVia.Em2s.ServiceModel.Publication.Swagger
{
    public sealed class SwaggerPublicationDocumentationGeneratorOptions
    {
        public SwaggerPublicationDocumentationGeneratorOptions(Uri baseAddress)
        {
            ValidationHelper.IsNotNull(baseAddress, nameof(baseAddress));

            BaseAddress = baseAddress;
        }

        /// <summary>
        /// The address that the paths of the document are relative to.
        /// </summary>
        public Uri BaseAddress { get; }
    }
}
