/*
 * Publication settings: Uri must be set when a controller is created, and DefaultHierarchy serves
 * entities requests that name no hierarchy.
 */
using System;
using FendaVia.Em2s.ServiceModel.Publication;

namespace FendaVia.Em2s.ServiceModel.Publication.AspNetCore
{
    public sealed class PublicationWebServiceOptions
    {
        public PublicationWebServiceOptions()
        {
        }

        public Uri Uri { get; set; }

        public string DefaultHierarchy { get; set; }
    }
}
