/*
 * Gives the finished description of the web service that a fluent builder assembled.
 */
namespace FendaVia.Em2s.ServiceModel.Publication.Fluent
{
    public interface IPublicationWebServiceBuilder
    {
        WebServiceDescription Build();
    }
}
