/*
 * Contact of the web service, written into the OpenAPI document info.
 */
namespace FendaVia.Em2s.ServiceModel.Publication
{
    public sealed record Contact(string Name, string Email);
}
