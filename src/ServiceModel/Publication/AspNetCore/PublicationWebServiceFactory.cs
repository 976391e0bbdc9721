/*
 * Turns an application into a publication controller factory. It reads
 * PublicationWebServiceOptions from the application's services and passes them on with the trace
 * source; the Uri setting is checked later, when a controller is created.
 */
using System.Diagnostics;
using Microsoft.Extensions.Options;

namespace FendaVia.Em2s.ServiceModel.Publication.AspNetCore
{
    public class PublicationWebServiceFactory : IWebServiceFactory
    {
        private readonly TraceSource traceSource;

        public PublicationWebServiceFactory(TraceSource traceSource)
        {
            ValidationHelper.IsNotNull(traceSource, nameof(traceSource));

            this.traceSource = traceSource;
        }

        public object Create(IApplication application)
        {
            ValidationHelper.IsNotNull(application, nameof(application));

            var options = application.GetService<IOptions<PublicationWebServiceOptions>>();
            return new PublicationControllerFactory(application, options, traceSource);
        }
    }
}
