/*
 * Carries what a PublicationController needs: a web service description that is checked for null
 * at construction and read-only afterwards, plus a documentation folder and default hierarchy that
 * may stay null.
 */
namespace FendaVia.Em2s.ServiceModel.Publication.AspNetCore
{
    public sealed class PublicationControllerOptions
    {
        private readonly WebServiceDescription webService;

        public PublicationControllerOptions(WebServiceDescription webService)
        {
            ValidationHelper.IsNotNull(webService, nameof(webService));

            this.webService = webService;
        }

        public WebServiceDescription WebService
        { 
            get => webService;
        }

        public string DocumentationPath { get; set; }
        public string DefaultHierarchy { get; set; }
    }
}
