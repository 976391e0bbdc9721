/*
 * Acts as the MVC controller factory that builds a fully configured PublicationController for each
 * request. Every CreateController call resolves the builder and services from the application,
 * builds the web service description, and creates a new request manager and logger, so none of
 * these is reused across requests. The configured Uri must be set before the first request, or
 * creation throws. Documentation is served from a relative folder named Publication, which the
 * controller resolves against the process's current directory.
 */
using System.Diagnostics;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.TraceSource;
using Microsoft.Extensions.Options;
using FendaVia.Em2s.ServiceModel.Publication;
using FendaVia.Em2s.ServiceModel.Publication.Fluent;

namespace FendaVia.Em2s.ServiceModel.Publication.AspNetCore
{
    internal class PublicationControllerFactory : IControllerFactory
	{
        private readonly IApplication application;
        private readonly IOptions<PublicationWebServiceOptions> options;
        private readonly TraceSource traceSource;



        public PublicationControllerFactory(IApplication application, IOptions<PublicationWebServiceOptions> options, TraceSource traceSource)
		{
            ValidationHelper.IsNotNull(application, nameof(application));
            ValidationHelper.IsNotNull(options, nameof(options));
			ValidationHelper.IsNotNull(traceSource, nameof(traceSource));

            this.application = application;
            this.options = options;
            this.traceSource = traceSource;
        }




        public object CreateController(ControllerContext context)
		{
			if (options.Value.Uri == null)
			{
                throw new System.InvalidOperationException(PublicationResources.NoUriSpecifiedForPublicationWebService);
			}

            var builder = application.GetService<IPublicationWebServiceBuilder>();
            var publicationService = application.GetService<IPublicationService>();
            var publicationDataSamplesService = application.GetService<IPublicationDataSamplesService>();
            WebServiceDescription webServiceDescription = builder.Build();
            var publicationOptions = new PublicationControllerOptions(webServiceDescription)
            {
                DocumentationPath = "Publication",
                DefaultHierarchy = options.Value.DefaultHierarchy
            };

            var publicationRequestManager = new PublicationRequestManager(webServiceDescription, application, new PublicationRequestManagerOptions(options.Value.Uri));
            // Each trace listener gets its own provider that shares the source's switch, so
            // controller logs reach every listener the switch allows. The logger category is the
            // trace source's name.
            var loggerFactory = new LoggerFactory();
            foreach (TraceListener listener in this.traceSource.Listeners)
            {
                loggerFactory.AddProvider(new TraceSourceLoggerProvider(this.traceSource.Switch, listener));
            }
            ILogger logger = loggerFactory.CreateLogger(this.traceSource.Name);

            // Setting ControllerContext gives the controller the current Request, which every one
            // of its actions reads.
            return new PublicationController(publicationRequestManager, publicationOptions, logger, publicationService, publicationDataSamplesService)
            {
                ControllerContext = context
            };
        }
        


        public void ReleaseController(ControllerContext context, object controller)
		{
			// Do nothing
		}





	}
}
